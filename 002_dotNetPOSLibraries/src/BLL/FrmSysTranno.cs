/*
 * Shows the original receipt number and asks for the system trace number of the bank transaction
 * to reverse. OK or Enter stores the trimmed entry in returnNO. Cancel, Escape or closing the
 * window leaves it empty.
 */
using System;
using System.Windows.Forms;
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.BLL
{
    /// <summary>
    /// 窗体：银联退货时录入原交易的系统流水号(银行小票上的凭证号/参考号)
    /// </summary>
    public class FrmSysTranno : Form
    {
        private Label lbTitle;
        private Label lbFlowNo;
        private Label label1;
        private TextBox txtNo;
        private Button btnOk;
        private Button btnCancel;

        private string _returnNO = "";
        /// <summary>
        /// 录入的系统流水号,"" 表示放弃
        /// </summary>
        public string returnNO
        {
            get { return _returnNO; }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="flowNo">原小票单号</param>
        public FrmSysTranno(string flowNo)
        {
            InitializeComponent();
            Text = RetailGlobal.AppTitle;
            lbFlowNo.Text = "原单号：" + flowNo;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // A blank entry confirmed with OK also gives "", which callers cannot tell apart from
            // cancelling.
            _returnNO = txtNo.Text.Trim();
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            _returnNO = "";
            Close();
        }

        private void InitializeComponent()
        {
            this.lbTitle = new System.Windows.Forms.Label();
            this.lbFlowNo = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtNo = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbTitle
            // 
            this.lbTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbTitle.Font = new System.Drawing.Font("微软雅黑", 14.25F, System.Drawing.FontStyle.Bold);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new System.Drawing.Size(360, 40);
            this.lbTitle.Text = "银联撤消";
            this.lbTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbFlowNo
            // 
            this.lbFlowNo.AutoSize = true;
            this.lbFlowNo.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.lbFlowNo.Location = new System.Drawing.Point(21, 55);
            this.lbFlowNo.Name = "lbFlowNo";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.label1.Location = new System.Drawing.Point(21, 96);
            this.label1.Name = "label1";
            this.label1.Text = "系统流水号：";
            // 
            // txtNo
            // 
            this.txtNo.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.txtNo.Location = new System.Drawing.Point(125, 93);
            this.txtNo.Name = "txtNo";
            this.txtNo.Size = new System.Drawing.Size(215, 29);
            this.txtNo.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(145, 140);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(90, 32);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "确定";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(250, 140);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 32);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmSysTranno
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(360, 190);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.txtNo);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lbFlowNo);
            this.Controls.Add(this.lbTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSysTranno";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
