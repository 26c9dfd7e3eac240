/*
 * Wraps the WinForms MessageBox so callers get the program title by default: each shorter Show
 * overload fills in one argument and calls the next, ending in MessageBox.Show, while ShowYesNo
 * adds the question icon.
 */
using System.Windows.Forms;

namespace dotNetPOS.Libraries.Common
{
    /// <summary>
    /// 消息框
    /// </summary>
    public static class MsgBox
    {
        public static DialogResult Show(string text)
        {
            return Show(text, RetailGlobal.AppTitle);
        }

        public static DialogResult Show(string text, string caption)
        {
            return Show(text, caption, MessageBoxButtons.OK);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(text, caption, buttons);
        }

        public static DialogResult ShowYesNo(string text)
        {
            return ShowYesNo(text, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// The default button decides which answer Enter picks; Button1 is Yes.
        /// </summary>
        public static DialogResult ShowYesNo(string text, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(text, RetailGlobal.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, defaultButton);
        }
    }
}
