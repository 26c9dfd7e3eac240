/*
 * Dialog that shows the original reference number in a BankParm and writes the cashier's entry
 * back into that same object, for the caller to read through input.
 */
using System;
using System.Windows.Forms;

namespace velbeRio
{
    /// <summary>
    /// 收银员输入原交易参考号; 取消或关闭窗体时参考号为空
    /// </summary>
    public class FrmSysTranno : Form
    {
        private BankParm _input;
        private TextBox txtReferenceNo;
        private Button btnOK;
        private Button btnCancel;

        public BankParm input { get { return _input; } }

        public FrmSysTranno(string bankName, BankParm input)
        {
            _input = input;
            InitializeComponent();
            Text = bankName;
            txtReferenceNo.Text = input.ReferenceNo;
        }

        private void InitializeComponent()
        {
            txtReferenceNo = new TextBox { Name = "txtReferenceNo", Left = 100, Top = 12, Width = 160 };
            btnOK = new Button { Name = "btnOK", Text = "确定", Left = 100, Top = 50 };
            btnCancel = new Button { Name = "btnCancel", Text = "取消", DialogResult = DialogResult.Cancel, Left = 185, Top = 50 };
            btnOK.Click += new EventHandler(btnOK_Click);
            Controls.Add(new Label { Text = "原参考号:", Left = 12, Top = 15, Width = 85 });
            Controls.AddRange(new Control[] { txtReferenceNo, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(280, 90);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Trimmed, so an entry of only spaces becomes "", the same value a cancelled dialog
            // leaves.
            _input.ReferenceNo = txtReferenceNo.Text.Trim();
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The value is cleared even when one was passed in, so an empty ReferenceNo is how the
            // caller tells that no reference was confirmed.
            if (DialogResult != DialogResult.OK) _input.ReferenceNo = "";
            base.OnFormClosing(e);
        }
    }
}
