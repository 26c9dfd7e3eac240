/*
 * Drives the velbeRio bank module the way a till does: the settings are entered in FrmSetup and
 * kept in the registry under Config.RegKeyPath, then XML requests go through UnionPayBank.Request
 * and come back as XML replies. Dialogs shown during a request are answered by WhenShown, whose
 * WinForms timer ticks inside the modal loop of that dialog on the test thread. Clean runs before
 * and after each test, so every test starts with no settings and no toprint.txt. Xml builds a
 * request, and V reads one element of a reply.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using velbeRio;
using Xunit;

// velbeRio bank requests as a POS program makes them: settings through FrmSetup, then UnionPayBank.Request(xml)
// with the cashier's dialogs answered by a WinForms timer inside their modal loops.
public class VelbeRioTests : IDisposable
{
    public VelbeRioTests() { Clean(); }
    public void Dispose() { Clean(); }

    static void Clean()
    {
        // Passing false means a missing key is not an error.
        Registry.LocalMachine.DeleteSubKeyTree(Config.RegKeyPath, false);
        // Deleting a file that does not exist does not throw.
        File.Delete("toprint.txt");
    }

    // Once a T is shown (modally), hands it to answer; forms that were open before are not its.
    static void WhenShown<T>(Action<T> answer) where T : Form
    {
        // Forms already open are listed first, so only a form that opens later gets the answer.
        var before = Application.OpenForms.Cast<Form>().ToList();
        // A WinForms timer ticks on the thread's message loop, so it keeps running while that same
        // thread is blocked in a modal dialog.
        var timer = new Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms)
                if (f is T && f.Visible && !before.Contains(f)) { timer.Dispose(); answer((T)f); return; }
        };
        timer.Start();
    }

    static void Type(Form f, string control, string text)
    {
        // The control is searched for in all nested containers, and the first match is taken.
        // Clicking AcceptButton submits the dialog the way Enter does.
        f.Controls.Find(control, true)[0].Text = text;
        ((Button)f.AcceptButton).PerformClick();
    }

    static UnionPayBank SetUpBank000()
    {
        var upbank = new UnionPayBank { sitest = true };
        WhenShown<FrmSetup>(f =>
        {
            var cbo = (ComboBox)f.Controls.Find("cboBank", true)[0];
            // The bank is chosen by the type of the list entry, not by its text.
            foreach (object item in cbo.Items) if (item is Bank000) cbo.SelectedItem = item;
            f.Controls.Find("txtTerminalNo", true)[0].Text = "T0001";
            f.Controls.Find("txtMerchantNo", true)[0].Text = "M0001";
            // The print count goes last, because Type clicks the accept button, which closes the
            // dialog.
            Type(f, "txtPrintNum", "2");
        });
        // Setup shows FrmSetup modally, and the timer set up above fills it in and accepts it.
        upbank.Setup();
        return upbank;
    }

    static string Xml(string type, decimal amount, string memo = "")
    {
        return "<xml><TransType>" + type + "</TransType><Amount>" + amount + "</Amount><OperID>1001</OperID><PosID>01</PosID>"
            + "<OperDate>" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "</OperDate><Memo>" + memo + "</Memo></xml>";
    }

    static string V(string xml, string name)
    {
        var d = new XmlDocument();
        d.LoadXml(xml);
        // A missing element makes SelectSingleNode return null, and InnerText then throws.
        return d.SelectSingleNode("xml/" + name).InnerText;
    }

    [Fact]
    public void SaleRefundAndSignInThroughTheTestModule()
    {
        UnionPayBank upbank = SetUpBank000();

        WhenShown<FrmPayAmount>(f => Type(f, "txtAmount", "12.34"));
        string sale = upbank.Request(Xml("11", 99m));
        Assert.Equal("1", V(sale, "Response"));
        Assert.Equal("11", V(sale, "TransType"));
        Assert.Equal("12.34", V(sale, "Amount"));
        // Eight fixed digits followed by 11 more make a 19-digit card number.
        Assert.Matches("^45635100[0-9]{11}$", V(sale, "CardNo"));
        // The first request of this UnionPayBank (made before FrmSetup wrote the settings) has the configured numbers.
        Assert.Equal("T0001", V(sale, "TerminalNo"));
        Assert.Equal("M0001", V(sale, "MerchantNo"));
        // printNum holds the 2 entered in FrmSetup.
        Assert.Equal(2, upbank.printNum);
        string reference = V(sale, "ReferenceNO"), memo = V(sale, "Memo");
        // The memo has five fields separated by '/'. The first is the reference, and the fourth
        // begins with today's date as yyyyMMdd.
        string[] parts = memo.Split('/');
        Assert.Equal(5, parts.Length);
        Assert.Equal(reference, parts[0]);
        Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), parts[3].Substring(0, 8));
        // The slip is read with Encoding.Default, the system's ANSI code page.
        string slip = File.ReadAllText(V(sale, "PrintFile"), Encoding.Default);
        Assert.Contains("交易类型:消费", slip);
        Assert.Contains("交易金额:12.34", slip);
        Assert.Contains("系统流水号:" + reference, slip);

        // A refund asks for the reference number in FrmSysTranno, and the sale's reference is
        // typed there.
        WhenShown<FrmSysTranno>(f => Type(f, "txtReferenceNo", reference));
        string refund = upbank.Request(Xml("12", 12.34m, memo));
        Assert.Equal("1", V(refund, "Response"));
        Assert.Equal("12", V(refund, "TransType"));
        Assert.Equal("12.34", V(refund, "Amount"));
        // The refund's memo keeps the sale's date field, taken from the memo that was sent in.
        Assert.Equal(parts[3], V(refund, "Memo").Split('/')[3]);
        Assert.Contains("交易类型:退货", File.ReadAllText(V(refund, "PrintFile"), Encoding.Default));

        // Type 21 carries no amount, so no dialog is answered and the card number comes back
        // empty.
        string signIn = upbank.Request("<xml><TransType>21</TransType><OperID>1001</OperID><PosID>01</PosID></xml>");
        Assert.Equal("1", V(signIn, "Response"));
        Assert.Equal("", V(signIn, "CardNo"));
        // Sign-in leaves no print file behind.
        Assert.False(File.Exists("toprint.txt"));
    }

    [Fact]
    public void WithoutSettingsEveryRequestAsksForSetup()
    {
        // Clean removed the registry key, so the module has no settings.
        string reply = new UnionPayBank().Request(Xml("11", 5m));
        Assert.Equal("0", V(reply, "Response"));
        Assert.Equal("请先设置银联接口！", V(reply, "MessageText"));
    }

    [Fact]
    public void MalformedXmlOrTypeIsRefused()
    {
        var upbank = new UnionPayBank();
        // The unclosed element makes the XML fail to parse, and only the prefix of the message is
        // fixed.
        Assert.StartsWith("传入参数不正确:", V(upbank.Request("<xml><TransType>11</xml>"), "MessageText"));
        // A type that is not a number is refused with its own message.
        Assert.Equal("传入参数不正确:交易类型不正确！", V(upbank.Request("<xml><TransType>sale</TransType></xml>"), "MessageText"));
    }

    [Fact]
    public void CashierCancelsAmountOrReference()
    {
        UnionPayBank upbank = SetUpBank000();
        // Cancelling the amount dialog gives Response 0 and no slip file.
        WhenShown<FrmPayAmount>(f => f.CancelButton.PerformClick());
        string sale = upbank.Request(Xml("11", 8m));
        Assert.Equal("0", V(sale, "Response"));
        Assert.Equal("取消交易！", V(sale, "MessageText"));
        Assert.False(File.Exists("toprint.txt"));

        // A blank reference counts as a cancel for type 13 as well.
        WhenShown<FrmSysTranno>(f => Type(f, "txtReferenceNo", " "));
        Assert.Equal("取消交易！", V(upbank.Request(Xml("13", 8m, "1/2/3/20200101000000/5")), "MessageText"));
    }

    [Fact]
    public void Bank001TellsVoidFromRefundByTheSaleDate()
    {
        var bank = new Bank001();
        var input = new BankParm { PosID = "01", OperID = "1001", Amount = 3m, Memo = "1/2/3/20200101120000/5" };
        // Each call reuses the same input, setting only the type and the sale time.
        BankParm Refund(DateTime saleTime)
        {
            input.TransType = TransType.Return;
            input.OperDate = saleTime;
            // No terminal library here: the module reports the failed call in a message box.
            WhenShown<Form>(f => f.Close());
            return bank.Request(input);
        }
        // A sale made earlier today turns the return into a Cancel.
        Assert.Equal(TransType.Cancel, Refund(DateTime.Today.AddHours(1)).TransType);
        // A sale from yesterday stays a Return and goes on to the terminal call, which fails here.
        BankParm yesterday = Refund(DateTime.Today.AddDays(-1).AddHours(15));
        Assert.Equal(TransType.Return, yesterday.TransType);
        Assert.StartsWith("连接银联pos失败:", yesterday.MessageText);
    }
}
