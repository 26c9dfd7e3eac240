using System;
using System.Drawing;
using System.Windows.Forms;

namespace dotNetPOS.Libraries.Controls
{
    /// <summary>
    /// 屏幕小键盘 (keys over a background image). The keys are labels, which never take the focus,
    /// so each key press goes to the control that has it, as from the keyboard.
    /// </summary>
    public class KeyBoardWithBg : UserControl
    {
        private static readonly string[,] _keys = new string[,] {
            { "7", "8", "9", "←" },
            { "4", "5", "6", "Esc" },
            { "1", "2", "3", "Enter" },
            { "0", "00", ".", "Tab" } };

        private static readonly string[,] _sendKeys = new string[,] {
            { "7", "8", "9", "{BACKSPACE}" },
            { "4", "5", "6", "{ESC}" },
            { "1", "2", "3", "{ENTER}" },
            { "0", "00", ".", "{TAB}" } };

        public KeyBoardWithBg()
        {
            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    Label key = new Label();
                    key.Text = _keys[row, col];
                    key.Tag = _sendKeys[row, col];
                    key.TextAlign = ContentAlignment.MiddleCenter;
                    key.BackColor = Color.Transparent;
                    key.BorderStyle = BorderStyle.FixedSingle;
                    key.Click += new EventHandler(Key_Click);
                    Controls.Add(key);
                }
            }
            Resize += new EventHandler(KeyBoardWithBg_Resize);
        }

        private void KeyBoardWithBg_Resize(object sender, EventArgs e)
        {
            int w = Width / 4, h = Height / 4;
            for (int i = 0; i < Controls.Count; i++)
            {
                Controls[i].SetBounds((i % 4) * w, (i / 4) * h, w - 2, h - 2);
            }
        }

        private void Key_Click(object sender, EventArgs e)
        {
            SendKeys.Send((string)((Control)sender).Tag);
        }
    }
}
