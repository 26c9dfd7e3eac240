/*
 * Holds one column's name, type, size and null setting, and formats its size as a parenthesised
 * suffix.
 */
using System;
namespace ZenroRen.Model
{
    public class ColumnInfo
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public int? Length { get; set; }
        public int? digits { get; set; }
        public string NullValue { get; set; }

        /// <summary>
        /// Length 10 with no digits gives "(10)", Length 18 with digits 2 gives "(18,2)"; without
        /// Length the result is empty even when digits is set.
        /// </summary>
        public string GetLength()
        {
            if (this.Length != null && this.digits == null)
            {
                return string.Format("({0})", this.Length.Value);
            }
            else if (this.Length != null && this.digits != null)
            {
                return string.Format("({0},{1})", this.Length.Value, this.digits.Value);
            }
            return string.Empty;
        }
    }

}
