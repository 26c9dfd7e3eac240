/*
 * A modal WinForms dialog that lets the cashier pick one "other" payment method, enter an amount
 * and a remark, and hands them back through ReturnPayWay, ReturnMoney, ReturnMemo and IsCancel. A
 * constructor stores the default code and total amount, and Load fills the combo box from payment
 * records filtered by product code and flags, then preselects the default. Choosing an item
 * recalculates the amount from its stored rate. OK (button, or Return in any of the three inputs)
 * validates the entries, may ask for a supervisor grant, then clears IsCancel and closes. The
 * Activated, Deactivate and FormClosed events, together with CheckCWG, decide when the customer
 * display is sent a clear command.
 */
using System.Windows.Forms;
using dotNetPOS.Libraries.Common;
using System;
using dotNetPOS.Libraries.Models;
using System.Collections.Generic;
using dotNetPOS.Libraries.Utils;
using dotNetPOS.Libraries.Controls;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;

namespace dotNetPOS.Libraries.BLL
{
    /// <summary>
    /// 窗体：付款方式录入
    /// </summary>
    public class FrmPayWay : Form
    {
        private Label lbTitle;
        private Label label1;
        private ComboBox cbPayWay;
        private Label label2;
        private TextBox txtAmount;
        private Label label3;
        private TextBox txtRemark;
        private KeyBoardWithBg keyBoardWithBg1;
        private Label lbSeperate;
        private Label label12;
        private PanelEx panelEx1;
        private PanelEx panelEx2;
        /// <summary>
        /// Container for designer components; it is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// 返回付款方式
        /// </summary>
        public string ReturnPayWay
        {
            // Only meaningful when IsCancel is false: OK can set it and still return early on a
            // failed check, leaving IsCancel true.
            get { return _returnText; }
        }

        /// <summary>
        /// Holds the caller's default code until Load uses it for preselection and clears it; only
        /// OK sets it again.
        /// </summary>
        private string _returnText = "";

        /// <summary>
        /// Applied in Load, where false disables the combo box and, for hbposev9 with
        /// IsUseBackColor, stops 'CRD' being filtered out.
        /// </summary>
        private bool _isSelectEnable = true;

        /// <summary>
        /// 传入的付款金额
        /// </summary>
        public decimal PayAmt
        {
            get { return _payAmt; }
        }

        private decimal _payAmt = 0;

        private string _returnMemo = "";
        /// <summary>
        /// 返回的备注信息
        /// </summary>
        public string ReturnMemo
        {
            get { return _returnMemo.ToDBC(); }
        }

        /// <summary>
        /// Stays 0 when the amount text does not parse as a decimal.
        /// </summary>
        private decimal _returnMoney = 0;
        /// <summary>
        /// 返回的付款金额
        /// </summary>
        public decimal ReturnMoney
        {
            get { return _returnMoney; }
        }

        /// <summary>
        /// Starts true, so closing by Escape, by the cancel handler or by Load's empty-list path
        /// all report a cancel; only a fully validated OK clears it.
        /// </summary>
        private bool _isCancel = true;
        /// <summary>
        /// 是否放弃了录入
        /// </summary>
        public bool IsCancel
        {
            get { return _isCancel; }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="defaultPayWay">默认显示的付款方式代码</param>
        /// <param name="payAmt">付款总金额</param>
        public FrmPayWay(string defaultPayWay, decimal payAmt, string isSpecPW)
        {
            InitializeComponent();
            Text = RetailGlobal.AppTitle;
            txtAmount.Text = payAmt.ToString("0.00");
            MaximizeBox = false;
            MinimizeBox = false;
            ControlBox = false;
            // Only the exact string "PW" disables the combo box; any other value leaves it
            // selectable.
            if (isSpecPW == "PW")
            {
                cbPayWay.Enabled = false;
            }
            _returnText = defaultPayWay;
            _payAmt = payAmt;
        }
        public FrmPayWay(string defaultPayWay, decimal payAmt)
        {
            InitializeComponent();
            Text = RetailGlobal.AppTitle;
            txtAmount.Text = payAmt.ToString("0.00");
            MaximizeBox = false;
            MinimizeBox = false;
            ControlBox = false;

            _returnText = defaultPayWay;
            _payAmt = payAmt;
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="defaultPayWay">默认显示的付款方式代码</param>
        /// <param name="payAmt">付款总金额</param>
        public FrmPayWay(string defaultPayWay, decimal payAmt, bool selectEnbale)
        {
            InitializeComponent();
            Text = RetailGlobal.AppTitle;
            txtAmount.Text = payAmt.ToString("0.00");
            MaximizeBox = false;
            MinimizeBox = false;
            ControlBox = false;
            // Stored here and applied in Load, because the combo box's state is read there.
            _isSelectEnable = selectEnbale;
            _returnText = defaultPayWay;
            _payAmt = payAmt;
        }
        /// <summary>
        /// Set when the form is activated or a remark or amount matches a card pattern; while set,
        /// Deactivate clears the customer display. FormClosed resets it.
        /// </summary>
        Boolean isNotPrivate = false;
        private void FrmTextInput_Load(object sender, EventArgs e)
        {
            // Saves the amount box's designer colour so Activated can restore it later.
            _lbNeedPayForeColor = txtAmount.ForeColor;
            List<t_bd_payment_info> pays = null;
            cbPayWay.Items.Clear();
            if (!_isSelectEnable)
            {
                cbPayWay.Enabled = false;
            }
            // The product code picks the SQL-style filter passed to GetPaymentInfo; the final
            // branch covers every other product.
            if (RetailGlobal.ProductCode == "hbposev9")
            {
                if (RetailGlobal.IsUseBackColor)
                {
                    pays = RetailGlobal.Bll.GetPaymentInfo("pay_way not in ('CHQ'" + (_isSelectEnable ? ", 'CRD'" : "") + ",'VIP','SAV','MOY','GIF','RTN','SHP','LEV','LEP','CHG','EKT','EKTM','KZC','ORD','ZFB','WXZ','WXF','SHC','EXP')");
                }
                else {
                    pays = RetailGlobal.Bll.GetPaymentInfo("pay_way not in ('CHQ','VIP','SAV','MOY','GIF','RTN','LEV','LEP','CHG','EKT','EKTM','KZC','ORD','ZFB','WXZ','WXF','SWX','SZF','SHC','EXP')");
                }
            }
            else if (RetailGlobal.ProductCode == "hbposv7" || RetailGlobal.ProductCode == "hbposv8")
                pays = RetailGlobal.Bll.GetPaymentInfo("pay_way in ('CHG','HKD','ORD','RMB','USD')");
            else
                pays = RetailGlobal.Bll.GetPaymentInfo("pay_way not in ('CHG','MOY','RPA','RTN')");

            int selIndex = -1;
            int n = 0;
            foreach (t_bd_payment_info p in pays)
            {
                // Only records with pay_flag '0' are listed; a '1' in the third character of
                // other_flag also hides a record.
                if (p.pay_flag == '0')//付款标记(或“0”付款,“1”不付款,通常用于与第三方交换数据)
                {
                    if (!string.IsNullOrEmpty(p.other_flag) && p.other_flag.Length > 2 && p.other_flag.Substring(2, 1) == "1")
                    {
                        continue;
                    }
                    //付款方式[编码],汇率];付款方式从基础资料中读取
                    cbPayWay.Items.Add(new ListItem("[" + p.pay_way + "]" + p.pay_name, p.rate.ToString()));
                    // Case-insensitive match, so a default of "rmb" still selects "[RMB]…". If
                    // several match, the last one wins.
                    if (p.pay_way.ToUpper() == _returnText.ToUpper()) selIndex = n;
                    n++;
                }
            }
            cbPayWay.DisplayMember = "Key";
            cbPayWay.ValueMember = "Value";
            // Cleared so that ReturnPayWay is empty unless OK later sets it.
            _returnText = "";
            pays.Clear();
            if (cbPayWay.Items.Count > 0)
            {
                // Setting SelectedIndex fires cbPayWay_SelectedIndexChanged, which replaces the
                // amount the constructor wrote into txtAmount.
                if (selIndex == -1) cbPayWay.SelectedIndex = 0;
                else cbPayWay.SelectedIndex = selIndex;
            }
            else
            {
                // With no usable payment method the form closes at once and IsCancel stays true.
                MsgBox.Show("其他付款方式未设置，请到后台进行设置！");
                Close();
            }
            // Focus goes to the first enabled input, in the order combo box, amount, remark.
            if (cbPayWay.Enabled) { cbPayWay.Focus(); }
            else if (txtAmount.Enabled) { txtAmount.Select(); }
            else { txtRemark.Select(); }
        }

        /// <summary>
        /// OK按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // The item's Key is the display text "[code]name". Taking the text up to ']' and then
            // dropping the first character pulls out the code, so "[RMB]Cash" becomes "[RMB" and
            // then "RMB".
            string returnText = (cbPayWay.SelectedItem as ListItem).Key;
            if (returnText.Length == 0) return;
            int index = returnText.IndexOf(']');
            returnText = returnText.Substring(0, index);

            _returnMemo = txtRemark.Text.ToString();
            // The remark is checked for card-like input before the length check, so the display
            // can be cleared even when the remark is then rejected.
            CheckCWG(_returnMemo);
            if (_returnMemo.Length > 100)
            {
                MsgBox.Show("备注内容长度不能超过100个字符！");
                return;
            }
            _returnText = returnText.Substring(1);
            // A failed parse leaves _returnMoney at 0 and is not reported.
            decimal.TryParse(txtAmount.Text.Trim(), out _returnMoney);
            CheckCWG(_returnMoney.ToString());
            if (_returnText == "CRD")
            {
                // For CRD the entered amount may equal but not exceed the amount passed in, e.g.
                // 100.00 due allows 100.00 but not 100.01.
                if (_payAmt < _returnMoney)
                {
                    MsgBox.Show("银联付款付款金额不能大于应付金额" + _payAmt + "！");
                    return;
                }
            }

            //用于控制现金付款授权
            if (cbPayWay.Enabled && (_returnText == "RMB" || _returnText == "USD" || _returnText == "HKD") && Gfunc.PosCheckGrant(RetailGlobal.CashierNo, PosGrant.PaywayRMB) != 1)
            {
                FrmJudgeGrant frmGrant = new FrmJudgeGrant(PosGrant.PaywayRMB);
                frmGrant.ShowDialog();
                if (string.IsNullOrEmpty(frmGrant.CashierId))
                {
                    MsgBox.Show("您没有现金付款的权限！", RetailGlobal.AppTitle);
                    return;
                }
                string cashierId = frmGrant.CashierId;
                // Records which cashier authorised the payment on behalf of the current one.
                RetailGlobal.Bll.WriteRetailLog("GRA", 0, "现金付款授权", RetailGlobal.CashierNo, cashierId, 0, false);
            }

            //用于控制积分付款授权
            if (_returnText == "JFP" && Gfunc.PosCheckGrant(RetailGlobal.CashierNo, PosGrant.PaywayJFP) != 1)
            {
                FrmJudgeGrant frmGrant = new FrmJudgeGrant(PosGrant.PaywayJFP);
                frmGrant.ShowDialog();
                if (string.IsNullOrEmpty(frmGrant.CashierId))
                {
                    MsgBox.Show("您没有积分付款的权限！", RetailGlobal.AppTitle);
                    return;
                }
                string cashierId = frmGrant.CashierId;
                RetailGlobal.Bll.WriteRetailLog("GRA", 0, "积分付款授权", RetailGlobal.CashierNo, cashierId, 0, false);
            }

            // Reached only after every check above has passed.
            _isCancel = false;

            Close();
        }

        /// <summary>
        /// Cancel按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 选择付款方式后重新计算付款金额
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbPayWay_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Parses the selected item's ToString() as a decimal and divides PayAmt by it, e.g.
            // 100 / 0.5 gives "200.00". A zero divisor makes decimal division throw
            // DivideByZeroException.
            string amt = (PayAmt / Convert.ToDecimal(cbPayWay.SelectedItem.ToString())).ToString("0.00");
            txtAmount.Text = amt;
            txtAmount.Enabled = true;
            // For a JFP item the computed amount is locked and cannot be edited.
            if (cbPayWay.Text.ToString().Contains("JFP")) txtAmount.Enabled = false;
        }

        /// <summary>
        /// 快捷调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmPayWay_KeyDown(object sender, KeyEventArgs e)
        {
            // The remark is trimmed and converted to half-width when Return confirms it, before the
            // shortcut keys run.
            if (e.KeyCode == Keys.Return) txtRemark.Text = txtRemark.Text.Trim().ToDBC();
            // This handler is attached to the KeyDown events of the three inputs rather than to
            // the form, so the shortcuts only work while one of them has focus.
            switch (e.KeyCode)
            {
                case Keys.F1:
                    cbPayWay.Focus();
                    break;
                case Keys.F2:
                    txtAmount.Focus();
                    break;
                case Keys.F3:
                    txtRemark.Focus();
                    break;
                case Keys.Return:
                    // Return goes through the same validation as the OK button, so it can leave
                    // the form open.
                    btnOk_Click(sender, e);
                    break;
                case Keys.Escape:
                    btnCancel_Click(sender, e);
                    break;
            }
        }

        private void FrmPayWay_Activated(object sender, EventArgs e)
        {
            txtAmount.ForeColor = _lbNeedPayForeColor;
            isNotPrivate = true;
        }

        private void FrmPayWay_Deactivate(object sender, EventArgs e)
        {
            // Sends a clear command only after the form has been activated or card-like input was
            // seen. Any failure from the display is ignored.
            if (isNotPrivate)
            {
                if (RetailGlobal.PosDisplay != null)
                {
                    try
                    {
                        RetailGlobal.PosDisplay.SendClearCmd(PosOpState.PAY);
                    }
                    catch (Exception) { }
                }
            }
        }

        private void FrmPayWay_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Reset so that a reused instance does not clear the display before it is activated
            // again.
            isNotPrivate = false;
        }

        private void CheckCWG(string strInpt)
        {
            bool flg = false;
            // Inputs of 16 characters or fewer are never treated as card data.
            if (!string.IsNullOrEmpty(strInpt) && strInpt.Length > 16)
            {
                // The total formatted as "0.00" is removed from the front and then from the end.
                // With a total of 12.50, "12.50" followed by 18 digits starting "10" is cut to
                // those 18 digits, which then match the first pattern.
                if (strInpt.StartsWith(_payAmt.ToString("0.00")))
                {
                    strInpt = strInpt.Substring(strInpt.IndexOf(_payAmt.ToString("0.00")) + _payAmt.ToString("0.00").Length);
                }
                if (strInpt.EndsWith(_payAmt.ToString("0.00")))
                {
                    strInpt = strInpt.Substring(0, strInpt.IndexOf(_payAmt.ToString("0.00")));
                }
                // A match with either card-number pattern clears the customer display and sets
                // isNotPrivate.
                Regex r = new Regex("^(10|11|12|13|14|15)\\d{16}");
                if (!(flg = r.IsMatch(strInpt)))
                {
                    r = new Regex("^(25|26|27|28|29|30)\\d{14,22}");
                    flg = r.IsMatch(strInpt);
                }
                if (flg)
                {
                    if (RetailGlobal.PosDisplay != null)
                    {
                        try
                        {
                            RetailGlobal.PosDisplay.SendClearCmd(PosOpState.PAY);
                        }
                        catch (Exception)
                        { }
                        // Set only when a display exists, so Deactivate sends another clear later.
                        isNotPrivate = true;
                    }
                }
            }
        }

        private Color _lbNeedPayForeColor = Color.Black;

        private void panelEx_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                PanelEx panel = sender as PanelEx;
                if (panel != null)
                {
                    Rectangle rect = panel.ClientRectangle;
                    using (Pen pen = new Pen(panel.BorderColor, 1f))
                    {
                        // Draws a 1-pixel rounded border with radius 10, inset one pixel so the
                        // line stays inside the client area. Drawing errors are ignored.
                        e.Graphics.DrawPath(pen, UI_Helper.CreateRoundRect(rect.X + 1F, rect.Y + 1F, rect.Width - 1F, rect.Height - 1F, 10f));
                    }
                }
            }
            catch { }
        }

        private void txtAmount_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Codes 0 to 31 (backspace, for example) always pass. Above that, only digits and a
            // first '.' are allowed, so typing '.' into "12.5" is rejected. Pasted text is not
            // filtered here.
            if (e.KeyChar > 31)
            {
                if (e.KeyChar == '.')
                {
                    if (txtAmount.Text.IndexOf('.') >= 0)
                    {
                        e.Handled = true;
                    }
                }
                else if (!Char.IsDigit(e.KeyChar))
                {
                    e.Handled = true;
                }
            }
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. KeyPreview is true, but FrmPayWay_KeyDown is attached only to the
        /// three inputs. Load is wired to FrmTextInput_Load.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FrmPayWay));
            this.lbTitle = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbPayWay = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lbSeperate = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.panelEx2 = new dotNetPOS.Libraries.Controls.PanelEx(this.components);
            this.txtRemark = new System.Windows.Forms.TextBox();
            this.panelEx1 = new dotNetPOS.Libraries.Controls.PanelEx(this.components);
            this.txtAmount = new System.Windows.Forms.TextBox();
            this.keyBoardWithBg1 = new dotNetPOS.Libraries.Controls.KeyBoardWithBg();
            this.panelEx2.SuspendLayout();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbTitle
            // 
            this.lbTitle.BackColor = System.Drawing.Color.White;
            this.lbTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbTitle.Font = new System.Drawing.Font("微软雅黑", 14.25F, System.Drawing.FontStyle.Bold);
            this.lbTitle.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.lbTitle.Location = new System.Drawing.Point(0, 0);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new System.Drawing.Size(360, 40);
            this.lbTitle.TabIndex = 0;
            this.lbTitle.Text = "其他付款";
            this.lbTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.label1.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.label1.Location = new System.Drawing.Point(21, 96);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(118, 21);
            this.label1.TabIndex = 6;
            this.label1.Text = "付款名称(F1)：";
            // 
            // cbPayWay
            // 
            this.cbPayWay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPayWay.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.cbPayWay.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.cbPayWay.FormattingEnabled = true;
            this.cbPayWay.Location = new System.Drawing.Point(145, 93);
            this.cbPayWay.Name = "cbPayWay";
            this.cbPayWay.Size = new System.Drawing.Size(195, 29);
            this.cbPayWay.TabIndex = 7;
            this.cbPayWay.SelectedIndexChanged += new System.EventHandler(this.cbPayWay_SelectedIndexChanged);
            this.cbPayWay.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmPayWay_KeyDown);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.label2.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.label2.Location = new System.Drawing.Point(21, 134);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(118, 21);
            this.label2.TabIndex = 8;
            this.label2.Text = "金　　额(F2)：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.label3.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.label3.Location = new System.Drawing.Point(21, 174);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(118, 21);
            this.label3.TabIndex = 10;
            this.label3.Text = "备注信息(F3)：";
            // 
            // lbSeperate
            // 
            this.lbSeperate.BackColor = System.Drawing.Color.FromArgb(221, 221, 221);
            this.lbSeperate.Location = new System.Drawing.Point(0, 39);
            this.lbSeperate.Name = "lbSeperate";
            this.lbSeperate.Size = new System.Drawing.Size(360, 1);
            this.lbSeperate.TabIndex = 16;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label12.ForeColor = System.Drawing.Color.FromArgb(0, 160, 233);
            this.label12.Location = new System.Drawing.Point(15, 53);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(85, 21);
            this.label12.TabIndex = 17;
            this.label12.Text = "│付款信息";
            // 
            // panelEx2
            // 
            this.panelEx2._setRoundRadius = 0;
            this.panelEx2.BorderColor = System.Drawing.Color.FromArgb(221, 221, 221);
            this.panelEx2.BorderType = System.Windows.Forms.DockStyle.None;
            this.panelEx2.Controls.Add(this.txtRemark);
            this.panelEx2.Location = new System.Drawing.Point(145, 168);
            this.panelEx2.Name = "panelEx2";
            this.panelEx2.Size = new System.Drawing.Size(195, 34);
            this.panelEx2.TabIndex = 18;
            this.panelEx2.Paint += new System.Windows.Forms.PaintEventHandler(this.panelEx_Paint);
            // 
            // txtRemark
            // 
            this.txtRemark.BackColor = System.Drawing.Color.White;
            this.txtRemark.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtRemark.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.txtRemark.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.txtRemark.Location = new System.Drawing.Point(3, 6);
            this.txtRemark.Name = "txtRemark";
            this.txtRemark.Size = new System.Drawing.Size(189, 22);
            this.txtRemark.TabIndex = 11;
            this.txtRemark.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmPayWay_KeyDown);
            // 
            // panelEx1
            // 
            this.panelEx1._setRoundRadius = 0;
            this.panelEx1.BorderColor = System.Drawing.Color.FromArgb(221, 221, 221);
            this.panelEx1.BorderType = System.Windows.Forms.DockStyle.None;
            this.panelEx1.Controls.Add(this.txtAmount);
            this.panelEx1.Location = new System.Drawing.Point(145, 128);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(195, 34);
            this.panelEx1.TabIndex = 18;
            this.panelEx1.Paint += new System.Windows.Forms.PaintEventHandler(this.panelEx_Paint);
            // 
            // txtAmount
            // 
            this.txtAmount.BackColor = System.Drawing.Color.White;
            this.txtAmount.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtAmount.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.txtAmount.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.txtAmount.Location = new System.Drawing.Point(3, 6);
            this.txtAmount.Name = "txtAmount";
            this.txtAmount.Size = new System.Drawing.Size(189, 22);
            this.txtAmount.TabIndex = 9;
            this.txtAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtAmount.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmPayWay_KeyDown);
            this.txtAmount.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAmount_KeyPress);
            // 
            // keyBoardWithBg1
            // 
            this.keyBoardWithBg1.BackColor = System.Drawing.Color.Transparent;
            this.keyBoardWithBg1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("keyBoardWithBg1.BackgroundImage")));
            this.keyBoardWithBg1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.keyBoardWithBg1.Location = new System.Drawing.Point(19, 217);
            this.keyBoardWithBg1.Name = "keyBoardWithBg1";
            this.keyBoardWithBg1.Size = new System.Drawing.Size(323, 178);
            this.keyBoardWithBg1.TabIndex = 12;
            // 
            // FrmPayWay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(360, 416);
            this.ControlBox = false;
            this.Controls.Add(this.panelEx2);
            this.Controls.Add(this.panelEx1);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.lbSeperate);
            this.Controls.Add(this.keyBoardWithBg1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbPayWay);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lbTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmPayWay";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FixedDialog";
            this.Activated += new System.EventHandler(this.FrmPayWay_Activated);
            this.Deactivate += new System.EventHandler(this.FrmPayWay_Deactivate);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmPayWay_FormClosed);
            this.Load += new System.EventHandler(this.FrmTextInput_Load);
            this.panelEx2.ResumeLayout(false);
            this.panelEx2.PerformLayout();
            this.panelEx1.ResumeLayout(false);
            this.panelEx1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
