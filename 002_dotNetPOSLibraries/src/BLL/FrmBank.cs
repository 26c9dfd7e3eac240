/*
 * Lets the cashier pick one of eight numbered bank functions, by button or by digit key, with an
 * optional argument such as an original trace number. Picking a function stores "number/argument"
 * and closes the dialog. Cancel, Escape or closing the window leaves SelectedFuncName empty.
 */
using System;
using System.Windows.Forms;
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.BLL
{
    /// <summary>
    /// 窗体：银联功能选择(1 签到;2-8 签退、结算、查询、重打印等,各银行按编号自行解释)
    /// </summary>
    public class FrmBank : Form
    {
        private Label lbTitle;
        private Label label1;
        private TextBox txtArgument;
        private FlowLayoutPanel pnlFunc;
        private Button btnCancel;

        private string _selectedFuncName = "";
        /// <summary>
        /// 选中的功能,格式 "编号/参数"(参数如原流水号,可为空);"" 表示未选择
        /// </summary>
        public string SelectedFuncName
        {
            get { return _selectedFuncName; }
        }

        public FrmBank()
        {
            InitializeComponent();
            Text = RetailGlobal.AppTitle;
        }

        private void btnFunc_Click(object sender, EventArgs e)
        {
            // Tag holds the function number, so button 3 with argument " 123 " gives "3/123". With
            // no argument the result still ends in a slash, e.g. "1/".
            _selectedFuncName = ((Button)sender).Tag.ToString() + "/" + txtArgument.Text.Trim();
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            _selectedFuncName = "";
            Close();
        }

        private void FrmBank_KeyDown(object sender, KeyEventArgs e)
        {
            // 数字键 1-8 直接选择对应功能(参数输入框中的数字除外)
            if (!txtArgument.Focused && e.KeyCode >= Keys.D1 && e.KeyCode <= Keys.D8)
            {
                // Keys.D1 to Keys.D8 are consecutive, so D3 minus D1 is 2, which selects the third
                // button added to the panel.
                btnFunc_Click(pnlFunc.Controls[e.KeyCode - Keys.D1], e);
            }
        }

        private void InitializeComponent()
        {
            string[] funcNames = { "签到", "功能2", "功能3", "功能4", "功能5", "功能6", "功能7", "功能8" };
            this.lbTitle = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtArgument = new System.Windows.Forms.TextBox();
            this.pnlFunc = new System.Windows.Forms.FlowLayoutPanel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbTitle
            // 
            this.lbTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbTitle.Font = new System.Drawing.Font("微软雅黑", 14.25F, System.Drawing.FontStyle.Bold);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new System.Drawing.Size(360, 40);
            this.lbTitle.Text = "银联功能";
            this.lbTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlFunc
            // 
            this.pnlFunc.Location = new System.Drawing.Point(15, 50);
            this.pnlFunc.Name = "pnlFunc";
            this.pnlFunc.Size = new System.Drawing.Size(330, 170);
            for (int i = 0; i < funcNames.Length; i++)
            {
                Button btn = new Button();
                btn.Name = "btnFunc" + (i + 1);
                btn.Tag = (i + 1).ToString();
                btn.Text = (i + 1) + "." + funcNames[i];
                btn.Size = new System.Drawing.Size(155, 36);
                btn.Click += new System.EventHandler(this.btnFunc_Click);
                this.pnlFunc.Controls.Add(btn);
            }
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 233);
            this.label1.Name = "label1";
            this.label1.Text = "参数(原流水号)：";
            // 
            // txtArgument
            // 
            this.txtArgument.Location = new System.Drawing.Point(125, 230);
            this.txtArgument.Name = "txtArgument";
            this.txtArgument.Size = new System.Drawing.Size(215, 21);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(250, 265);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 32);
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmBank
            // 
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(360, 310);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.txtArgument);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pnlFunc);
            this.Controls.Add(this.lbTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmBank";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmBank_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
