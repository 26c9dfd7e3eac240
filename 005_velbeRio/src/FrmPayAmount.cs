/*
 * Dialog that shows the amount held in a BankParm and writes the cashier's entry back into that
 * same object, which the caller reads through input.
 */
using System;
using System.Windows.Forms;

namespace velbeRio
{
    /// <summary>
    /// 收银员确认消费金额; 取消或关闭窗体时金额为 0
    /// </summary>
    public class FrmPayAmount : Form
    {
        private BankParm _input;
        private TextBox txtAmount;
        private Button btnOK;
        private Button btnCancel;

        public BankParm input { get { return _input; } }

        public FrmPayAmount(string bankName, BankParm input)
        {
            _input = input;
            InitializeComponent();
            Text = bankName;
            txtAmount.Text = input.Amount.ToString();
        }

        private void InitializeComponent()
        {
            txtAmount = new TextBox { Name = "txtAmount", Left = 100, Top = 12, Width = 160 };
            btnOK = new Button { Name = "btnOK", Text = "确定", Left = 100, Top = 50 };
            btnCancel = new Button { Name = "btnCancel", Text = "取消", DialogResult = DialogResult.Cancel, Left = 185, Top = 50 };
            btnOK.Click += new EventHandler(btnOK_Click);
            Controls.Add(new Label { Text = "消费金额:", Left = 12, Top = 15, Width = 85 });
            Controls.AddRange(new Control[] { txtAmount, btnOK, btnCancel });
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
            // When parsing fails, TryParse sets Amount to 0, so "12.5x" gives 0, yet the dialog
            // still closes with OK.
            decimal.TryParse(txtAmount.Text.Trim(), out _input.Amount);
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // This also runs after btnOK_Click's Close, which is why the test is on DialogResult
            // rather than on which button was pressed.
            if (DialogResult != DialogResult.OK) _input.Amount = 0;
            base.OnFormClosing(e);
        }
    }
}
