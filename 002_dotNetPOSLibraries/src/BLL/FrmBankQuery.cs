/*
 * Shows a fixed notice after a bank query telling the cashier that the results are on the
 * terminal. OK or Enter closes it, and the form returns nothing to the caller.
 */
using System;
using System.Windows.Forms;
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.BLL
{
    /// <summary>
    /// 窗体：银联查询完成后的提示(查询结果由终端自行显示/打印)
    /// </summary>
    public class FrmBankQuery : Form
    {
        private Label lbMessage;
        private Button btnOk;

        public FrmBankQuery()
        {
            InitializeComponent();
            Text = RetailGlobal.AppTitle;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.lbMessage = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbMessage
            // 
            this.lbMessage.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.lbMessage.Location = new System.Drawing.Point(12, 20);
            this.lbMessage.Name = "lbMessage";
            this.lbMessage.Size = new System.Drawing.Size(300, 50);
            this.lbMessage.Text = "银联查询已完成,请查看银联终端。";
            this.lbMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(117, 80);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(90, 32);
            this.btnOk.Text = "确定";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // FrmBankQuery
            // 
            this.AcceptButton = this.btnOk;
            this.ClientSize = new System.Drawing.Size(324, 130);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lbMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmBankQuery";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
