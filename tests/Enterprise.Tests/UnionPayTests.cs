/*
 * Drives bank-card payment classes through IUnionPay as the POS program does. The constructor
 * resets the payment, cashier and printer rows in item.db, the pay-flow and log rows in sale.db,
 * the static RetailGlobal and bank settings, the registry key and the print files; Dispose puts
 * back the statics it saved. Payment calls block in modal dialogs, so Dialogs answers them from a
 * WinForms timer that ticks inside their modal loops. Slips land in a file named LPT1 in the
 * current directory, and Printed reads that file. Most Bank00 tests run SetUpBank00 first and
 * Bank00Sale next, then check results, messages and the slip.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using dotNetPOS.Libraries.BLL;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.UnionPay;
using dotNetPOS.Libraries.UnionPay.BankPay;
using Microsoft.Win32;
using Xunit;
using BankResult = dotNetPOS.Libraries.Models.Bank;

// Bank-card payments as the POS program makes them: it fills the static bank settings, picks a BankNN
// by its number and calls IUnionPay. The cashier's dialogs (and message boxes) are answered by a
// WinForms timer inside their modal loops.
public class UnionPayTests : IDisposable
{
    /// <summary>
    /// The receipt flow number passed to every payment call and written into the t_rm_payflow rows
    /// that refunds look up.
    /// </summary>
    const string Flow = "01202612140001";
    /// <summary>
    /// Field initializers run before the constructor body, so these hold the values from before
    /// this test, and Dispose restores them.
    /// </summary>
    readonly decimal dctMax = RetailGlobal.PosDctMax;
    readonly bool saleTotal = RetailGlobal.IsPayAsSaleTotalAmt, useYlk = RetailGlobal.IsUseYLK;
    readonly string port = RetailGlobal.PrinterPort, printer = RetailGlobal.PosPrinter.PrinterName, dir = Environment.CurrentDirectory;

    public UnionPayTests()
    {
        // Relative names such as LPT1, print.txt and toprint.txt then resolve beside the program,
        // where Clean and Printed look for them.
        Environment.CurrentDirectory = Application.StartupPath;
        LocalDb.Ensure();
        // The statements are sent as one command, one after another, so each test starts from the
        // same rows.
        Sql(true, "delete from t_bd_payment_info; delete from t_rm_cashier; delete from t_sys_pos_printer");
        // HID has other_flag '001' and EXT has pay_flag '1'.
        // FrmPayWayListsWaysChecksAmountAndMemoAndAsksForGrant expects only CRD, RMB and USD in
        // the list, so these two rows are the ones the dialog must leave out.
        Sql(true, "insert into t_bd_payment_info(pay_way, pay_flag, pay_name, rate, other_flag) values ('CRD','0','银行卡',1,'000'), ('RMB','0','人民币',1,'000'), ('USD','0','美元',6.4,'000'), ('HID','0','隐藏',1,'001'), ('EXT','1','外部',1,'000')");
        // Cashier 1001 has grant '0'. Supervisor 9001 has a grant of forty '1' characters, and
        // FrmJudgeGrant accepts that supervisor's id and password.
        Sql(true, "insert into t_rm_cashier(cashier_id, cashier_name, cashier_pw, cashier_grant) values ('1001','收银员','1','0'), ('9001','主管','9',@g)",
            new SQLiteParameter("@g", new string('1', 40)));
        // The device name matches PrinterName set below. The cut codes 27 and 105 are ESC and 'i',
        // which the slip test expects at the end of a printed slip.
        Sql(true, "insert into t_sys_pos_printer(dev_name, dev_std, port_type, printer_hz, printer_cut) values ('POS58', 0, 'LPT', '1', '27,105')");
        Sql(false, "delete from t_rm_payflow; delete from t_rm_operator_log");
        RetailGlobal.CashNo = "01";
        RetailGlobal.CashierNo = "1001";
        RetailGlobal.BranchNo = "0001";
        RetailGlobal.FlowNo = 1;
        RetailGlobal.IsPayAsSaleTotalAmt = true;
        RetailGlobal.IsUseYLK = true;
        RetailGlobal.YLprinterAllow = false;
        RetailGlobal.PrintCut = true;
        RetailGlobal.PrinterPort = "LPT1";
        RetailGlobal.PosPrinter.PrinterName = "POS58";
        BankResult.Card_inter = "1";
        BankResult.Print_card = "1";
        BankResult.Print_num = 1;
        // Bank34 and Bank37 must return this value as the card number.
        Environment.SetEnvironmentVariable("ALLINPAY_CARD", "6222021001112223334");
        // Clearing here means a registry key or print file left by an earlier test or run cannot
        // make a test pass.
        Clean();
    }

    public void Dispose()
    {
        Clean();
        RetailGlobal.PosDctMax = dctMax;
        RetailGlobal.IsPayAsSaleTotalAmt = saleTotal;
        RetailGlobal.IsUseYLK = useYlk;
        RetailGlobal.PrinterPort = port;
        RetailGlobal.PosPrinter.PrinterName = printer;
        Environment.CurrentDirectory = dir;
        Environment.SetEnvironmentVariable("ALLINPAY_CARD", null);
    }

    /// <summary>
    /// Deleting the whole velbeRio key tree, with no error if it is absent, makes Bank00 start
    /// unconfigured. File.Delete does nothing for a file that is not there.
    /// </summary>
    static void Clean()
    {
        Registry.LocalMachine.DeleteSubKeyTree(velbeRio.Config.RegKeyPath, false);
        foreach (string f in new[] { "toprint.txt", "print.txt", "LPT1" }) File.Delete(f);
    }

    /// <summary>
    /// Opens a fresh connection on each call, so no connection stays open between steps. It returns
    /// the first column of the first row, or null when the SQL yields no rows.
    /// </summary>
    static object Sql(bool item, string sql, params SQLiteParameter[] ps)
    {
        using (var c = new SQLiteConnection("Data Source=" + Path.Combine(Application.StartupPath, item ? "item.db" : "sale.db")))
        {
            c.Open();
            var cmd = c.CreateCommand();
            cmd.CommandText = sql;
            cmd.Parameters.AddRange(ps);
            return cmd.ExecuteScalar();
        }
    }

    /// <summary>
    /// Code page 936 is used so the Chinese slip text compares as written. A missing file reads as
    /// "", meaning nothing was printed.
    /// </summary>
    static string Printed()
    {
        return File.Exists("LPT1") ? Encoding.GetEncoding(936).GetString(File.ReadAllBytes("LPT1")) : "";
    }

    /// <summary>
    /// GetMethod with NonPublic does not find private methods declared on a base class, so the loop
    /// walks up the base types. If no type has the handler, m stays null and the Invoke throws.
    /// </summary>
    static void Click(Form f, string handler)
    {
        Type t = f.GetType();
        MethodInfo m = null;
        for (; m == null && t != null; t = t.BaseType) m = t.GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic);
        m.Invoke(f, new object[] { null, EventArgs.Empty });
    }

    /// <summary>
    /// Takes the first match anywhere in the control tree; a name with no match throws an index
    /// error.
    /// </summary>
    static void Set(Form f, string control, string text)
    {
        f.Controls.Find(control, true)[0].Text = text;
    }

    // Answers each modal form once it is shown; message boxes are recorded and closed.
    sealed class Dialogs : IDisposable
    {
        /// <summary>
        /// A WinForms timer ticks on the UI thread's message loop, including the nested loop of
        /// ShowDialog, which is how answers reach a blocked payment call.
        /// </summary>
        readonly Timer timer = new Timer { Interval = 50 };
        /// <summary>
        /// Each form is handled at most once, even while it stays open across later ticks.
        /// </summary>
        readonly List<Form> seen = new List<Form>();
        readonly Dictionary<Type, Action<Form>> answers = new Dictionary<Type, Action<Form>>();
        public readonly List<string> Messages = new List<string>();

        public Dialogs()
        {
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    // Skips forms that are not yet shown, forms already handled, and forms owned
                    // by another thread.
                    if (f.IsDisposed || !f.IsHandleCreated || !f.Visible || seen.Contains(f) || f.InvokeRequired) continue;
                    seen.Add(f);
                    Action<Form> answer;
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        // The text is read from the box's private msgbox_text field, so tests
                        // compare the exact messages in the order shown.
                        Messages.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f));
                        answer = m => m.Close();
                    }
                    else if (!answers.TryGetValue(f.GetType(), out answer)) continue;
                    // BeginInvoke runs the answer after this tick has returned, on the form's own
                    // thread. The second check skips a form that closed in between.
                    f.BeginInvoke((Action)(() => { if (!f.IsDisposed && f.Visible) answer(f); }));
                }
            };
            timer.Start();
        }

        /// <summary>
        /// A second answer for the same form type replaces the first. Returning this lets several
        /// On calls be chained.
        /// </summary>
        public Dialogs On<T>(Action<T> answer) where T : Form
        {
            answers[typeof(T)] = f => answer((T)f);
            return this;
        }

        /// <summary>
        /// Only stops the timer; forms that are still open stay open.
        /// </summary>
        public void Dispose() { timer.Dispose(); }
    }

    // Bank00 configured as velbeRio's FrmSetup writes it: the SISS test module, 1 slip copy.
    static Bank00 SetUpBank00()
    {
        var bank = new Bank00();
        // BankSetup shows FrmSetup modally. The answer picks the Bank000 entry, fills the terminal
        // number, merchant number and a print count of 1, then accepts. Clean deletes the registry
        // key before the next test, so each test sets the bank up again.
        using (new Dialogs().On<velbeRio.FrmSetup>(f =>
        {
            var cbo = (ComboBox)f.Controls.Find("cboBank", true)[0];
            foreach (object item in cbo.Items) if (item is velbeRio.Bank000) cbo.SelectedItem = item;
            Set(f, "txtTerminalNo", "T0001");
            Set(f, "txtMerchantNo", "M0001");
            Set(f, "txtPrintNum", "1");
            ((Button)f.AcceptButton).PerformClick();
        }))
            bank.BankSetup();
        return bank;
    }

    /// <summary>
    /// With a total of 100 and 30 already paid, the amount dialog must offer 70 (100 − 30). The
    /// confirm text is typed over the offered amount before the dialog is accepted.
    /// </summary>
    static BankResult Bank00Sale(Bank00 bank, string confirm)
    {
        string offered = null;
        using (new Dialogs().On<velbeRio.FrmPayAmount>(f =>
        {
            offered = f.Controls.Find("txtAmount", true)[0].Text;
            Set(f, "txtAmount", confirm);
            ((Button)f.AcceptButton).PerformClick();
        }))
        {
            // The arguments are total, amount already paid, cash register "01", cashier "1001",
            // Flow, and sell way "A".
            BankResult paid = bank.SelectCardPay(100m, 30m, "01", "1001", Flow, "A");
            Assert.Equal("70", offered);
            return paid;
        }
    }

    [Fact]
    public void Bank00SaleChargesTheRemainingAmountThroughTheTestModule()
    {
        BankResult paid = Bank00Sale(SetUpBank00(), "70");
        Assert.Equal(70m, paid.Pay_amount);
        // The card number must be 8 fixed digits followed by 11 more, and the memo must hold five
        // '/'-separated parts.
        Assert.Matches("^45635100[0-9]{11}$", paid.Card_no);
        Assert.Equal(5, paid.Memo.Split('/').Length);
        Assert.Equal("A", paid.Sell_way);
        Assert.Equal("CRD", paid.Pay_way);
    }

    [Fact]
    public void Bank00SlipPrintsThroughPosPrintOnlyWhenTheSettingsAskForIt()
    {
        // With Card_inter "0" no slip file appears. After it is set to "1", the same sale must
        // print a slip with the sale type and an amount of 70 that ends in the cut codes.
        Bank00 bank = SetUpBank00();
        BankResult.Card_inter = "0";
        Bank00Sale(bank, "70");
        Assert.Equal("", Printed());

        BankResult.Card_inter = "1";
        Bank00Sale(bank, "70");
        string slip = Printed();
        Assert.Contains("交易类型:消费", slip);
        Assert.Contains("交易金额:70", slip);
        Assert.EndsWith("\x1bi", slip);
    }

    [Fact]
    public void Bank00RefundFindsTheSaleByItsReference()
    {
        Bank00 bank = SetUpBank00();
        // The refund below takes its reference from the first memo part of this sale.
        BankResult paid = Bank00Sale(bank, "70");
        // The receipt was paid cash 10, card 70, cash 20; only the card payment is refunded.
        Sql(false, "insert into t_rm_payflow(com_no, flow_id, flow_no, pay_way, sell_way, card_no, pay_amount, oper_date, memo) values (1, 1, @f, 'RMB', 'A', '', 10, @d, ''), (2, 2, @f, 'CRD', 'A', @c, 70, @d, @m), (3, 3, @f, 'RMB', 'A', '', 20, @d, 'x')",
            new SQLiteParameter("@f", Flow), new SQLiteParameter("@c", paid.Card_no), new SQLiteParameter("@d", DateTime.Now), new SQLiteParameter("@m", paid.Memo));
        File.Delete("LPT1"); // a refund cancelled at its reference prints no slip, not the sale's again
        // Cancelling the reference dialog must give a refund of 0.
        using (new Dialogs().On<velbeRio.FrmSysTranno>(f => f.CancelButton.PerformClick()))
            Assert.Equal(0m, bank.SelectCardRET(90m, 0m, "01", "1001", Flow, "B").Pay_amount);
        Assert.Equal("", Printed());

        BankResult refunded;
        string reference = paid.Memo.Split('/')[0];
        // With the reference typed in, the refund for a receipt total of 90 must come back as 70,
        // the card row alone.
        using (new Dialogs().On<velbeRio.FrmSysTranno>(f => { Set(f, "txtReferenceNo", reference); ((Button)f.AcceptButton).PerformClick(); }))
            refunded = bank.SelectCardRET(90m, 0m, "01", "1001", Flow, "B");
        Assert.Equal(70m, refunded.Pay_amount);
        Assert.Equal("B", refunded.Sell_way);
        Assert.Contains("交易类型:退货", Printed());
    }

    /// <summary>
    /// Cancelling the amount dialog must give exactly one failure message and a result whose amount
    /// is 0 and whose card number and memo are empty.
    /// </summary>
    [Fact]
    public void Bank00CancelledDialogReturnsAnEmptyBank()
    {
        Bank00 bank = SetUpBank00();
        Bank00Sale(bank, "70");
        File.Delete("LPT1"); // the paid sale's slip is not printed again
        BankResult paid;
        using (var d = new Dialogs().On<velbeRio.FrmPayAmount>(f => f.CancelButton.PerformClick()))
        {
            paid = bank.SelectCardPay(100m, 30m, "01", "1001", Flow, "A");
            Assert.Equal(new[] { "交易失败：原因：取消交易！" }, d.Messages);
        }
        Assert.Equal(0m, paid.Pay_amount);
        Assert.Equal("", paid.Card_no);
        Assert.Equal("", paid.Memo);
        Assert.Equal("", Printed());
    }

    [Fact]
    public void Bank00SignInReachesTheTestModule()
    {
        // The earlier sale leaves toprint.txt behind. The sign-in must then run without any dialog
        // or message box and remove that file.
        Bank00 bank = SetUpBank00();
        Bank00Sale(bank, "70");
        Assert.True(File.Exists("toprint.txt"));
        using (var d = new Dialogs())
        {
            bank.SelectBankFunc("01", "1001", Flow);
            Assert.Empty(d.Messages);
        }
        // The module's sign-in ("0") clears the previous slip before it answers.
        Assert.False(File.Exists("toprint.txt"));
    }

    [Fact]
    public void FrmPayWayListsWaysChecksAmountAndMemoAndAsksForGrant()
    {
        List<string> ways = null;
        // Amount due 50 for a CRD payment.
        var form = new FrmPayWay("CRD", 50m, true);
        // Messages are recorded in the order the answers below cause them. Amount 60 is above the
        // 50 due and brings the first message. Amount 40 with a 101-character remark brings the
        // second, since the limit is 100. A short remark with RMB and 40 is accepted, and the
        // grant dialog is answered as supervisor 9001.
        using (var d = new Dialogs()
            .On<FrmJudgeGrant>(g => { Set(g, "txtCashierId", "9001"); Set(g, "txtPassword", "9"); Click(g, "btnOk_Click"); })
            .On<FrmPayWay>(f =>
            {
                var cb = (ComboBox)f.Controls.Find("cbPayWay", true)[0];
                ways = cb.Items.Cast<object>().Select(i => cb.GetItemText(i)).ToList();
                Set(f, "txtAmount", "60");
                Click(f, "btnOk_Click");
                Set(f, "txtAmount", "40");
                Set(f, "txtRemark", new string('x', 101));
                Click(f, "btnOk_Click");
                Set(f, "txtRemark", "ok");
                cb.SelectedIndex = ways.IndexOf("[RMB]人民币");
                Set(f, "txtAmount", "40");
                Click(f, "btnOk_Click");
            }))
        {
            form.ShowDialog();
            Assert.Equal(new[] { "银联付款付款金额不能大于应付金额50！", "备注内容长度不能超过100个字符！" }, d.Messages);
        }
        Assert.Equal(new[] { "[CRD]银行卡", "[RMB]人民币", "[USD]美元" }, ways);
        Assert.False(form.IsCancel);
        Assert.Equal("RMB", form.ReturnPayWay);
        Assert.Equal(40m, form.ReturnMoney);
        Assert.Equal("ok", form.ReturnMemo);
        // The grant is logged in sale.db with the supervisor's id in other1.
        Assert.Equal("9001", Sql(false, "select other1 from t_rm_operator_log where oper_type = 'GRA'"));
    }

    // FrmPayWayNew is FrmPayWay with the payment-way group under the keypad: under Mono's font scaling the group, the
    // amount box and the keys stay inside their places, and a clicked key types into the box that has the focus.
    [Fact]
    public void FrmPayWayNewShowsItsWaysAndItsKeypadTypesIntoTheFocusedBox()
    {
        // Amount due 50 for a CRD payment.
        var form = new FrmPayWayNew("CRD", 50m, true);
        bool groupApart = false, amountInside = false, keysInside = false;
        using (new Dialogs().On<FrmPayWayNew>(f =>
        {
            Control pad = f.Controls.Find("keyBoardWithBg1", true)[0], group = f.Controls.Find("gbWay", true)[0];
            var amount = (TextBox)f.Controls.Find("txtAmount", true)[0];
            // Each flag is set inside the dialog, where the laid-out bounds exist, and asserted
            // after ShowDialog returns.
            groupApart = f.ClientRectangle.Contains(group.Bounds) && !group.Bounds.IntersectsWith(pad.Bounds);
            amountInside = f.ClientRectangle.Contains(amount.Parent.Bounds);
            keysInside = pad.Controls.Cast<Control>().All(k => pad.ClientRectangle.Contains(k.Bounds));
            ((RadioButton)f.Controls.Find("rbFenqi", true)[0]).PerformClick();
            amount.Select();
            amount.SelectAll();
            // With the box focused and its text selected, the expected 12.5 is what 1, 2, ., 5 and
            // 00 make once ← has emptied the box. Enter must then close the dialog as accepted.
            foreach (string key in new[] { "←", "1", "2", ".", "5", "00", "Enter" })
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pad.Controls.Cast<Control>().First(k => k.Text == key), new object[] { EventArgs.Empty });
            f.Close(); // (as cancelled, should Enter not have reached the form)
        }))
            form.ShowDialog();
        Assert.True(groupApart);
        Assert.True(amountInside);
        Assert.True(keysInside);
        Assert.False(form.IsCancel);
        Assert.Equal(12.5m, form.ReturnMoney);
        Assert.Equal(2m, form.ReturnWay);
    }

    [Theory]
    [InlineData(typeof(Bank34))]
    [InlineData(typeof(Bank37))]
    public void AllinpayBanksSignInAndSell(Type type)
    {
        var bank = (IUnionPay)Activator.CreateInstance(type);
        // Bank_no is the digits after "Bank" in the type name; for example, Bank34 gives "34".
        BankResult.Bank_no = type.Name.Substring(4);
        // Sign-in runs through FrmBank's first function button and must report exactly one success
        // message.
        using (var d = new Dialogs().On<FrmBank>(f => ((Button)f.Controls.Find("btnFunc1", true)[0]).PerformClick()))
        {
            bank.SelectBankFunc("01", "1001", Flow);
            Assert.Equal(new[] { "签到成功。" }, d.Messages);
        }

        BankResult paid;
        // FrmPayWay is accepted with its offered amount, so a total of 88.5 with nothing paid must
        // be charged in full. The slip must show the amount with two decimals.
        using (var d = new Dialogs().On<FrmPayWay>(f => Click(f, "btnOk_Click")))
            paid = bank.SelectCardPay(88.5m, 0m, "01", "1001", Flow, "A");
        Assert.Equal(88.5m, paid.Pay_amount);
        Assert.Equal("6222021001112223334", paid.Card_no);
        Assert.Matches("^[0-9]{6}/[0-9]{12}$", paid.Memo);
        Assert.Contains("金额:88.50", Printed());
    }

    [Fact]
    public void Bank34RefundFollowsTheSameDayRulesAndVoidsOnTheTerminal()
    {
        var bank = new Bank34();
        BankResult.Bank_no = "34";
        using (new Dialogs().On<FrmBank>(f => ((Button)f.Controls.Find("btnFunc1", true)[0]).PerformClick()))
            bank.SelectBankFunc("01", "1001", Flow);
        BankResult paid;
        using (new Dialogs().On<FrmPayWay>(f => Click(f, "btnOk_Click")))
            paid = bank.SelectCardPay(50m, 0m, "01", "1001", Flow, "A");
        // This row stands for the stored card payment that the refunds below look up by flow
        // number.
        Sql(false, "insert into t_rm_payflow(com_no, flow_id, flow_no, pay_way, sell_way, card_no, pay_amount, oper_date, memo) values (1, 1, @f, 'CRD', 'A', @c, 50, @d, @m)",
            new SQLiteParameter("@f", Flow), new SQLiteParameter("@c", paid.Card_no), new SQLiteParameter("@d", DateTime.Now), new SQLiteParameter("@m", paid.Memo));
        // The first memo part is typed into the reference dialog by each refund call.
        string trace = paid.Memo.Split('/')[0];

        // Each call gets its own Dialogs, so the messages it returns belong only to that refund.
        Func<decimal, Tuple<BankResult, List<string>>> refund = amount =>
        {
            using (var d = new Dialogs().On<FrmSysTranno>(f => { Set(f, "txtNo", trace); Click(f, "btnOk_Click"); }))
                return Tuple.Create(bank.SelectCardRET(amount, 0m, "01", "1001", Flow, "B"), d.Messages);
        };
        // The original sale was 50. A refund of 30 is refused because a same-day refund must be
        // for the full amount. A refund of 80 is refused because it is more than the 50 paid. A
        // refund of 50 passes. Refunding 50 again is refused by the terminal, which no longer
        // finds the original transaction.
        var part = refund(30m);
        Assert.Equal(new[] { "当天撤消银联卡付款，必须全退！" }, part.Item2);
        Assert.Equal(0m, part.Item1.Pay_amount);
        var over = refund(80m);
        Assert.Equal(new[] { "当前退货金额80.00大于原单号为" + Flow + "]的小票对应CRD的付款金额50.00，不能撤消银联卡付款！" }, over.Item2);
        var full = refund(50m);
        Assert.Empty(full.Item2);
        Assert.Equal(50m, full.Item1.Pay_amount);
        Assert.Equal(paid.Card_no, full.Item1.Card_no);
        Assert.Equal("B", full.Item1.Sell_way);
        var again = refund(50m);
        Assert.Equal(new[] { "交易失败 代码: 25 原因：找不到原始交易" }, again.Item2);
        Assert.Equal(0m, again.Item1.Pay_amount);

        // A return receipt's total is negative: the terminal gets its absolute value.
        using (new Dialogs().On<FrmPayWay>(f => Click(f, "btnOk_Click")))
            paid = bank.SelectCardPay(20m, 0m, "01", "1001", Flow, "A");
        // com_no 2 keeps this row apart from the first one, which uses com_no 1.
        Sql(false, "insert into t_rm_payflow(com_no, flow_id, flow_no, pay_way, sell_way, card_no, pay_amount, oper_date, memo) values (2, 1, @f, 'CRD', 'A', @c, 20, @d, @m)",
            new SQLiteParameter("@f", Flow), new SQLiteParameter("@c", paid.Card_no), new SQLiteParameter("@d", DateTime.Now), new SQLiteParameter("@m", paid.Memo));
        trace = paid.Memo.Split('/')[0];
        // A refund of −20 must be charged as 20.
        var negative = refund(-20m);
        Assert.Empty(negative.Item2);
        Assert.Equal(20m, negative.Item1.Pay_amount);
    }

    [Fact]
    public void Bank00WithoutSettingsAsksForSetupAndTruncatesToPosDctMax()
    {
        var bank = new Bank00();
        using (var d = new Dialogs())
        {
            // Clean has removed the settings, so the sale must stop with the set-up-first message
            // and an amount of 0.
            Assert.Equal(0m, bank.SelectCardPay(100m, 30m, "01", "1001", Flow, "A").Pay_amount);
            Assert.Equal(new[] { "交易失败：原因：请先设置银联接口！" }, d.Messages);
        }
        bank = SetUpBank00();
        // Both statics stay changed until Dispose restores them.
        RetailGlobal.IsPayAsSaleTotalAmt = false;
        // A PosDctMax of 0.1 cuts 12.37 down to 12.30 rather than rounding it to 12.40. A
        // PosDctMax of 0.01 keeps 12.37.
        RetailGlobal.PosDctMax = 0.1M;
        string offered = null;
        using (new Dialogs().On<velbeRio.FrmPayAmount>(f => { offered = f.Controls.Find("txtAmount", true)[0].Text; ((Button)f.AcceptButton).PerformClick(); }))
            Assert.Equal(12.3m, bank.SelectCardPay(12.37m, 0m, "01", "1001", Flow, "A").Pay_amount);
        Assert.Equal("12.30", offered);
        RetailGlobal.PosDctMax = 0.01M;
        using (new Dialogs().On<velbeRio.FrmPayAmount>(f => { offered = f.Controls.Find("txtAmount", true)[0].Text; ((Button)f.AcceptButton).PerformClick(); }))
            Assert.Equal(12.37m, bank.SelectCardPay(12.37m, 0m, "01", "1001", Flow, "A").Pay_amount);
        Assert.Equal("12.37", offered);
        // More already paid than the total leaves nothing to charge: no sale goes to the terminal.
        offered = null;
        using (new Dialogs().On<velbeRio.FrmPayAmount>(f => { offered = f.Controls.Find("txtAmount", true)[0].Text; f.Close(); }))
            Assert.Equal(0m, bank.SelectCardPay(12.37m, 12.40m, "01", "1001", Flow, "A").Pay_amount);
        Assert.Null(offered);
    }

    // A stored memo without the parts a refund needs is refused before the terminal is called.
    [Theory]
    [InlineData("15", "123456")]
    [InlineData("24", "123456")]
    [InlineData("25", "123456/000000000001")]
    public void RefundOfAMemoWithoutItsPartsIsRefused(string no, string memo)
    {
        // Bank_no is set before the bank is created, and the stored row has no card number.
        BankResult.Bank_no = no;
        Sql(false, "insert into t_rm_payflow(com_no, flow_id, flow_no, pay_way, sell_way, pay_amount, oper_date, memo) values (1, 1, @f, 'CRD', 'A', 20, @d, @m)",
            new SQLiteParameter("@f", Flow), new SQLiteParameter("@d", DateTime.Now), new SQLiteParameter("@m", memo));
        // The type name is "Bank" plus the number; for example, "15" gives Bank15.
        var bank = (IUnionPay)Activator.CreateInstance(typeof(IUnionPay).Assembly.GetType("dotNetPOS.Libraries.UnionPay.BankPay.Bank" + no));
        using (var d = new Dialogs().On<FrmSysTranno>(f => { Set(f, "txtNo", "123456"); Click(f, "btnOk_Click"); }))
        {
            Assert.Equal(0m, bank.SelectCardRET(20m, 0m, "01", "1001", Flow, "B").Pay_amount);
            Assert.Equal(new[] { "系统流水号123456有误！" }, d.Messages);
        }
    }

    // Every other bank reaches its terminal through software these machines lack: the sale runs up to
    // that call and stops there, with the exception or the message its own code gives.
    [Theory]
    [InlineData("01", "DllNotFoundException: LibSand.dll")]
    [InlineData("02", "DllNotFoundException: KeeperClient.dll")]
    [InlineData("03", "连接银联pos失败！")]
    [InlineData("04", "连接银联pos失败！")]
    [InlineData("05", "连接银联pos失败！")]
    [InlineData("06", "连接银联pos失败:c:\\gmc\\softpos.dll")]
    [InlineData("07", "DllNotFoundException: nlnxsw.dll")]
    [InlineData("08", "DllNotFoundException: C:\\ricom\\trans.dll")]
    [InlineData("09", "DllNotFoundException: sPosDll.dll")]
    [InlineData("10", "DllNotFoundException: sPosDll.dll")]
    [InlineData("11", "连接银联pos失败！")]
    [InlineData("12", "连接银联pos失败:KeeperClient.DLL")]
    [InlineData("13", "DllNotFoundException: posmis.DLL")]
    [InlineData("14", "lymis/request.txt")]
    [InlineData("15", "DllNotFoundException: c:\\gmc\\posinf.dll")]
    [InlineData("16", "连接银联pos失败:C:\\gmc\\card\\interface.dll")]
    [InlineData("17", "连接银联pos失败！")]
    [InlineData("18", "连接银联pos失败:umsDevTool_sp30.dll")]
    [InlineData("20", "连接银联pos失败:hzmispos.dll")]
    [InlineData("21", "DllNotFoundException: trans.dll")]
    [InlineData("22", "连接银联pos失败:sldll.dll")]
    [InlineData("23", "DllNotFoundException: posmis.DLL")]
    [InlineData("24", "连接银联pos失败:sPosDll.dll")]
    [InlineData("25", "连接银联pos失败:c:\\gmc\\KeeperClient.dll")]
    [InlineData("26", "连接银联pos失败！")]
    [InlineData("27", "DllNotFoundException: posinf.dll")]
    [InlineData("28", "InvalidActiveXStateException")]
    [InlineData("29", "DllNotFoundException: sldll.dll")]
    [InlineData("30", "连接银联pos失败！")]
    [InlineData("31", "DllNotFoundException: MisPos.dll")]
    [InlineData("32", "连接银联pos失败:KeeperClient.dll")]
    [InlineData("33", "连接银联pos失败！")]
    [InlineData("35", "连接银联pos失败:KeeperClient.DLL")]
    [InlineData("38", "银联pos交易失败！")]
    [InlineData("39", "连接银联pos失败:MisPosClient.dll")]
    [InlineData("40", "DllNotFoundException: XgdProxy.dll")]
    [InlineData("41", "连接银联pos失败:ICBCMIS.DLL")]
    [InlineData("43", "连接银联pos失败:c:\\gmc\\softpos.dll")]
    [InlineData("44", "DllNotFoundException: posmis.DLL")]
    public void OtherBanksStopAtTheirVendorCall(string no, string stop)
    {
        // The static bank number drops leading zeros ("01" becomes "1"), while the type name keeps
        // them ("Bank01").
        BankResult.Bank_no = no.TrimStart('0');
        var bank = (IUnionPay)Activator.CreateInstance(typeof(IUnionPay).Assembly.GetType("dotNetPOS.Libraries.UnionPay.BankPay.Bank" + no));
        BankResult paid = null;
        string seen;
        // Either payment-way dialog may appear first, so both are accepted as offered.
        using (var d = new Dialogs().On<FrmPayWay>(f => Click(f, "btnOk_Click")).On<FrmPayWayNew>(f => Click(f, "btnOk_Click")))
        {
            // The stop text may come from a thrown exception or from a message box. Both are
            // joined into one string, and the expected text only has to appear somewhere in it.
            Exception e = Record.Exception(() => paid = bank.SelectCardPay(20m, 0m, "01", "1001", Flow, "A"));
            seen = (e == null ? "" : e.GetType().Name + ": " + e.Message + " | ") + string.Join(" | ", d.Messages);
        }
        Assert.Contains(stop, seen);
        // paid stays null when SelectCardPay throws; otherwise it must charge nothing.
        Assert.True(paid == null || paid.Pay_amount == 0);
    }
}
