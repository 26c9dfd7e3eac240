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
            // On layout, not on resize: a form's font scaling sizes the keypad and then scales the keys
            // again, which pushed the right column and bottom row out of it under Mono.
            Layout += new LayoutEventHandler(KeyBoardWithBg_Layout);
        }

        private void KeyBoardWithBg_Layout(object sender, LayoutEventArgs e)
        {
            int w = Width / 4, h = Height / 4;
            for (int i = 0; i < Controls.Count; i++)
            {
                Controls[i].SetBounds((i % 4) * w, (i / 4) * h, w - 2, h - 2);
            }
        }

        private void Key_Click(object sender, EventArgs e)
        {
            string keys = (string)((Control)sender).Tag;
            Control box = FindForm() == null ? null : FindForm().ActiveControl;
            // SendKeys types into the active window, which Mono learns only from a window manager or the
            // X input focus; with neither (a bare X server such as Xvfb) it types nothing. The key then
            // goes to the focused control as the message loop hands it on: WM_KEYDOWN for a named key,
            // WM_CHAR for what it types (a text box deletes on the backspace character).
            if (Form.ActiveForm != null || box == null) { SendKeys.Send(keys); return; }
            Keys key = keys == "{BACKSPACE}" ? Keys.Back : keys == "{ESC}" ? Keys.Escape : keys == "{ENTER}" ? Keys.Enter : keys == "{TAB}" ? Keys.Tab : Keys.None;
            if (key != Keys.None) Deliver(box, 0x100, (int)key);
            foreach (char c in key == Keys.None ? keys : key == Keys.Back ? "\b" : "") Deliver(box, 0x102, c);
        }

        private static void Deliver(Control box, int msg, int wParam)
        {
            Message m = Message.Create(box.Handle, msg, (IntPtr)wParam, IntPtr.Zero);
            if (!box.PreProcessMessage(ref m)) box.WindowTarget.OnMessage(ref m);
        }
    }
}
