/*
 * Builds a string of count spaces one at a time; zero or less gives an empty string.
 */
using Microsoft;

namespace velbeRio
{
    public class Util
   {
        public static string Space(int count)
        {
            string s = "";
            for (int i = 0; i < count; i++)
            {
                s += " ";
            }

            return s;
        }
   }

}
