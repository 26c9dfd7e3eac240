// Stand-in for the assistant's external updater (EvmetorScmAssistant.Updater.exe), which the supplier
// platform ships inside its update package and ZenroRen's UpdateHelper.CopyUpdateFile starts as
//   EvmetorScmAssistant.Updater.exe <unpacked package folder> <assistant's exe path>
// with spaces in both written as "&nbsp;". It copies every unpacked file over the assistant's folder,
// keeping the package's sub-folders.
using System;
using System.IO;
using System.Reflection;

namespace EvmetorScmAssistant.Updater
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: EvmetorScmAssistant.Updater.exe <unpacked folder> <exe path>");
                return 2;
            }
            string source = args[0].Replace("&nbsp;", " ");
            string target = Path.GetDirectoryName(args[1].Replace("&nbsp;", " "));
            string self = Path.GetFullPath(Assembly.GetExecutingAssembly().Location);
            int copied = 0;
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string relative = file.Substring(source.Length).TrimStart('\\', '/');
                string destination = Path.Combine(target, relative);
                // The running updater can't overwrite itself on Windows; the program copied it out already.
                if (string.Equals(Path.GetFullPath(destination), self, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(destination));
                File.Copy(file, destination, true);
                copied++;
            }
            Console.WriteLine("updated {0} file(s) in {1}", copied, target);
            return 0;
        }
    }
}
