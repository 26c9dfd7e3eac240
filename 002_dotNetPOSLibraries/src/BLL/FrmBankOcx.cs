/*
 * Hosts the bank-terminal ActiveX control on a small form that is hidden from the taskbar, so
 * other code can drive the terminal through the public control field.
 */
using System.Windows.Forms;

namespace dotNetPOS.Libraries.BLL
{
    /// <summary>
    /// 窗体：承载 Callanex 银联控件(AxCallanexcomocx1),银联接口 28 通过 axCallanexcomocx11 调用终端
    /// </summary>
    public class FrmBankOcx : Form
    {
        public AxRenbeRix.AxCallanexcomocx1 axCallanexcomocx11;

        public FrmBankOcx()
        {
            InitializeComponent();
            // 控件在窗体显示前就被调用,须先创建
            axCallanexcomocx11.CreateControl();
        }

        private void InitializeComponent()
        {
            this.axCallanexcomocx11 = new AxRenbeRix.AxCallanexcomocx1();
            ((System.ComponentModel.ISupportInitialize)(this.axCallanexcomocx11)).BeginInit();
            this.SuspendLayout();
            // 
            // axCallanexcomocx11
            // 
            this.axCallanexcomocx11.Enabled = true;
            this.axCallanexcomocx11.Location = new System.Drawing.Point(12, 12);
            this.axCallanexcomocx11.Name = "axCallanexcomocx11";
            this.axCallanexcomocx11.Size = new System.Drawing.Size(100, 50);
            this.axCallanexcomocx11.TabIndex = 0;
            // 
            // FrmBankOcx
            // 
            this.ClientSize = new System.Drawing.Size(284, 120);
            this.Controls.Add(this.axCallanexcomocx11);
            this.Name = "FrmBankOcx";
            this.ShowInTaskbar = false;
            this.Text = "FrmBankOcx";
            ((System.ComponentModel.ISupportInitialize)(this.axCallanexcomocx11)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
