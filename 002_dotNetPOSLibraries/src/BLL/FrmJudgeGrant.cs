/*
 * Checks a supervisor's id and password against t_rm_cashier in the item database, then checks
 * whether that person holds the grant passed to the constructor. Only when both checks pass is the
 * id kept and the dialog closed. Enter submits, Escape closes, and callers treat an empty
 * CashierId as refused.
 */
using System;
using System.Data.SQLite;
using System.Drawing;
using System.Windows.Forms;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Utils;

namespace dotNetPOS.Libraries.BLL
{
    /// <summary>
    /// 窗体：授权. A supervisor enters his id and password; CashierId is his id when he holds the
    /// grant, otherwise it stays empty.
    /// </summary>
    public class FrmJudgeGrant : Form
    {
        private readonly PosGrant _grant;
        private TextBox txtCashierId;
        private TextBox txtPassword;
        private Label lbMessage;
        private string _cashierId = string.Empty;

        public FrmJudgeGrant(PosGrant grant)
        {
            _grant = grant;
            InitializeComponent();
        }

        /// <summary>
        /// 授权人编号 (empty = not granted)
        /// </summary>
        public string CashierId
        {
            get { return _cashierId; }
        }

        private void InitializeComponent()
        {
            Label label1 = new Label() { Text = "授权人编号", Location = new Point(20, 22), AutoSize = true };
            Label label2 = new Label() { Text = "密码", Location = new Point(20, 56), AutoSize = true };
            txtCashierId = new TextBox() { Location = new Point(100, 18), Size = new Size(150, 22), Name = "txtCashierId" };
            txtPassword = new TextBox() { Location = new Point(100, 52), Size = new Size(150, 22), Name = "txtPassword", PasswordChar = '*' };
            lbMessage = new Label() { Location = new Point(20, 88), Size = new Size(240, 20), ForeColor = Color.Red, Name = "lbMessage" };
            Controls.AddRange(new Control[] { label1, label2, txtCashierId, txtPassword, lbMessage });
            Text = "授权";
            ClientSize = new Size(280, 116);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            KeyPreview = true;
            KeyDown += new KeyEventHandler(FrmJudgeGrant_KeyDown);
        }

        private void FrmJudgeGrant_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                btnOk_Click(sender, e);
            else if (e.KeyCode == Keys.Escape)
                Close();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            string id = txtCashierId.Text.Trim();
            object pw = RetailGlobal.Bll._dal.dbPosItem.GetObjectSingle(
                "select cashier_pw from t_rm_cashier where cashier_id = @cashier_id",
                new SQLiteParameter[] { new SQLiteParameter("@cashier_id", id) });
            // An id with no row gives null and fails here. Both the stored and the typed password
            // are trimmed before they are compared.
            if (pw == null || SIString.TryStr(pw).Trim() != txtPassword.Text.Trim())
            {
                // On failure the form stays open and shows a message, so the supervisor can try
                // again.
                lbMessage.Text = "授权人编号或密码错误！";
                return;
            }
            // This reads cashier_grant for the same id. A grant whose value is 3 needs '1' at the
            // third character, e.g. "0010".
            if (Gfunc.PosCheckGrant(id, _grant) != 1)
            {
                lbMessage.Text = "授权人没有此权限！";
                return;
            }
            _cashierId = id;
            Close();
        }
    }
}
