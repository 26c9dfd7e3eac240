/*
 * Extends the base payment-entry dialog with a transaction-mode group for bank card payments
 * (normal, quick/coupon, instalment or points) plus an instalment-count box. The group is built
 * after the base constructor has laid out and scaled the form. It is placed just below that
 * layout, and the form is lengthened to fit. Once the dialog closes, callers read ReturnWay for
 * the mode code and ReturnFenqi for the count.
 */
using System;
using System.Windows.Forms;

namespace dotNetPOS.Libraries.BLL
{
    /// <summary>
    /// 窗体：银行卡付款录入,在付款方式录入之外选择交易方式(普通/快捷(优惠券)/分期/积分)和分期期数
    /// </summary>
    public class FrmPayWayNew : FrmPayWay
    {
        private GroupBox gbWay;
        private RadioButton rbNormal;
        private RadioButton rbQuick;
        private RadioButton rbFenqi;
        private RadioButton rbPoint;
        private Label lbFenqi;
        private TextBox txtFenqi;

        /// <summary>
        /// 交易方式:0 普通,1 快捷/优惠券,2 分期,3 积分
        /// </summary>
        public decimal ReturnWay
        {
            get
            {
                // The four buttons share gbWay, so only one can be checked at a time. Because
                // rbNormal starts checked, the result is 0 unless another mode is picked.
                if (rbQuick.Checked) return 1;
                if (rbFenqi.Checked) return 2;
                if (rbPoint.Checked) return 3;
                return 0;
            }
        }

        /// <summary>
        /// 分期期数(仅分期付款时有值)
        /// </summary>
        public string ReturnFenqi
        {
            // Returns the trimmed text as typed, at most two characters long. It is empty whenever
            // another mode is chosen, even if digits were typed before switching.
            get { return rbFenqi.Checked ? txtFenqi.Text.Trim() : ""; }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="defaultPayWay">默认显示的付款方式代码</param>
        /// <param name="payAmt">付款总金额</param>
        public FrmPayWayNew(string defaultPayWay, decimal payAmt, bool selectEnbale)
            : base(defaultPayWay, payAmt, selectEnbale)
        {
            // This must run after the base constructor, because placing the group reads the base
            // form's final ClientSize.
            InitializeWay();
        }

        private void rbFenqi_CheckedChanged(object sender, EventArgs e)
        {
            // Disabling the box keeps any typed text, but ReturnFenqi ignores that text while the
            // option is off.
            txtFenqi.Enabled = rbFenqi.Checked;
        }

        private void InitializeWay()
        {
            this.gbWay = new System.Windows.Forms.GroupBox();
            this.rbNormal = new System.Windows.Forms.RadioButton();
            this.rbQuick = new System.Windows.Forms.RadioButton();
            this.rbFenqi = new System.Windows.Forms.RadioButton();
            this.rbPoint = new System.Windows.Forms.RadioButton();
            this.lbFenqi = new System.Windows.Forms.Label();
            this.txtFenqi = new System.Windows.Forms.TextBox();
            // Layout stays suspended while the new controls are configured and resumes at the end,
            // which avoids repeated layout passes.
            this.gbWay.SuspendLayout();
            this.SuspendLayout();
            // 
            // rbNormal
            // 
            this.rbNormal.Checked = true;
            this.rbNormal.Location = new System.Drawing.Point(10, 20);
            this.rbNormal.Name = "rbNormal";
            this.rbNormal.Size = new System.Drawing.Size(75, 24);
            this.rbNormal.Text = "普通";
            // 
            // rbQuick
            // 
            this.rbQuick.Location = new System.Drawing.Point(90, 20);
            this.rbQuick.Name = "rbQuick";
            this.rbQuick.Size = new System.Drawing.Size(75, 24);
            this.rbQuick.Text = "快捷/券";
            // 
            // rbFenqi
            // 
            this.rbFenqi.Location = new System.Drawing.Point(170, 20);
            this.rbFenqi.Name = "rbFenqi";
            this.rbFenqi.Size = new System.Drawing.Size(75, 24);
            this.rbFenqi.Text = "分期";
            this.rbFenqi.CheckedChanged += new System.EventHandler(this.rbFenqi_CheckedChanged);
            // 
            // rbPoint
            // 
            this.rbPoint.Location = new System.Drawing.Point(250, 20);
            this.rbPoint.Name = "rbPoint";
            this.rbPoint.Size = new System.Drawing.Size(75, 24);
            this.rbPoint.Text = "积分";
            // 
            // lbFenqi
            // 
            this.lbFenqi.AutoSize = true;
            this.lbFenqi.Location = new System.Drawing.Point(10, 53);
            this.lbFenqi.Name = "lbFenqi";
            this.lbFenqi.Text = "分期期数：";
            // 
            // txtFenqi
            // 
            this.txtFenqi.Enabled = false;
            this.txtFenqi.Location = new System.Drawing.Point(90, 50);
            // Two characters allow instalment counts up to 99.
            this.txtFenqi.MaxLength = 2;
            this.txtFenqi.Name = "txtFenqi";
            this.txtFenqi.Size = new System.Drawing.Size(60, 21);
            // 
            // gbWay
            // 
            this.gbWay.Controls.Add(this.rbNormal);
            this.gbWay.Controls.Add(this.rbQuick);
            this.gbWay.Controls.Add(this.rbFenqi);
            this.gbWay.Controls.Add(this.rbPoint);
            this.gbWay.Controls.Add(this.lbFenqi);
            this.gbWay.Controls.Add(this.txtFenqi);
            // Below the keypad, in the base form's size as its font scaling left it (416 high as designed).
            this.gbWay.Location = new System.Drawing.Point(19, this.ClientSize.Height - 16);
            this.gbWay.Name = "gbWay";
            // With Y at height minus 16 and a group height of 80, the group's bottom is height +
            // 64 and the form becomes height + 74, e.g. 416 becomes 490.
            this.gbWay.Size = new System.Drawing.Size(323, 80);
            this.gbWay.Text = "交易方式";
            // 
            // FrmPayWayNew
            // 
            this.ClientSize = new System.Drawing.Size(this.ClientSize.Width, this.gbWay.Bottom + 10);
            this.Controls.Add(this.gbWay);
            this.Name = "FrmPayWayNew";
            this.gbWay.ResumeLayout(false);
            this.gbWay.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
