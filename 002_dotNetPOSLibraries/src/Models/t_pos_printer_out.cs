namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// These are public fields, not properties. Text starts empty rather than null until assigned.
    /// </summary>
    public class t_pos_printer_out
    {
        /// <summary>
        /// 是否使用大字体打印
        /// </summary>
        public bool BigFont = false;
        /// <summary>
        /// 单据内容
        /// </summary>
        public string Text = "";
    }
}
