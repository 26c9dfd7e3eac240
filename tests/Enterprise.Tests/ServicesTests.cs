/*
 * Tests the member-points service, the take-out order service and the extended card payment
 * against small services, each run under mono as a child process on a loopback port picked at run
 * time, and also FrmPayWay's card-number check. The static constructor writes zm9.ini with the
 * member service's port before any test runs, because that service reads its settings once per
 * process. A test that needs other settings writes a second ini elsewhere and starts the child on
 * the same port. Each child is killed when its using block ends, so assertions placed after that
 * block run with the service down.
 */
using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using dotNetPOS.Libraries.BLL;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.DAL;
using dotNetPOS.Libraries.ExtendedPay.CardPay;
using dotNetPOS.Libraries.Models;
using dotNetPOS.Libraries.OrderService;
using dotNetPOS.Libraries.Utils;
using Xunit;

// Part 002's services against the stand-ins in stubs/ (KeZhi member points, take-out orders, extended card payment)
// and FrmPayWay's card-number check.
public class ServicesTests
{
    /// <summary>A stand-in from stubs/ (built beside the tests), run under mono on a free 127.0.0.1 port.</summary>
    private sealed class StandIn : IDisposable
    {
        /// <summary>
        /// Owned by this wrapper; Dispose kills it, and nothing else stops it.
        /// </summary>
        private readonly Process process;

        /// <summary>
        /// Starts name.exe from the test output directory, passing the port first and then args. It
        /// blocks until the child's first stdout line, which must contain "listening", so calls
        /// made after construction find the port open. If the child exits without writing, ReadLine
        /// gives null and the assertion fails.
        /// </summary>
        public StandIn(string name, int port, params string[] args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".exe");
            // The exe path is quoted so that a base directory containing spaces stays one
            // argument; the other arguments are joined with single spaces.
            process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port + " " + string.Join(" ", args))
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true });
            string line = process.StandardOutput.ReadLine();
            Assert.Contains("listening", line);
        }

        /// <summary>
        /// WaitForExit after Kill makes sure the child is gone before the test goes on, so a later
        /// child can bind the same port.
        /// </summary>
        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }

        /// <summary>
        /// Binding port 0 lets the OS choose an unused loopback port. The listener is stopped at
        /// once so the child process can bind that port.
        /// </summary>
        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }

    // KeZhiMemberSevice and CryptTools read zm9.ini once per process, so its port and key are fixed before any test.
    private static readonly int keZhiPort;
    /// <summary>
    /// Path of the ini beside the program. Tests that rewrite it restore it afterwards, because the
    /// other tests and their child processes read the same file.
    /// </summary>
    private static readonly string keZhiIni;

    /// <summary>
    /// Runs before the first test of this class touches either field, so keZhiPort is fixed before
    /// any KeZhiMemberSevice reads the ini.
    /// </summary>
    static ServicesTests()
    {
        keZhiPort = StandIn.FreePort();
        keZhiIni = WriteKeZhiIni(Path.Combine(Application.StartupPath, "zm9.ini"), "K7d2Qx9w");
    }

    /// <summary>
    /// Overwrites the file with one [kezhi] section. The query, pay, settlement and sale-return
    /// URLs share one base path on keZhiPort, followed by the account name, the password and the
    /// crypt key. Returns the path so it can be handed to a child process.
    /// </summary>
    private static string WriteKeZhiIni(string file, string key)
    {
        string url = "http://127.0.0.1:" + keZhiPort + "/kz/pay/";
        File.WriteAllText(file, "[kezhi]\nquery_kezhi_member_url=" + url + "queryMemberInfo.khtml\npay_kezhi_url=" + url
            + "payment.jsp\nsettlement_kezhi_url=" + url + "payComplete.khtml\nsale_return_kezhi_url=" + url
            + "salesReturn\nauthorization_kezhi_name=pos01\nauthorization_kezhi_pwd=s3cret\ncrypt_kezhi_key=" + key + "\n");
        return file;
    }

    /// <summary>
    /// The child is seeded with one member holding 100 points. A settlement of 58.6 must bring the
    /// points to 158, so the assertion expects 58 points for that payment. A sale return of the
    /// same flow number must bring them back to 100. A second return of that flow number must fail
    /// with a code other than "0".
    /// </summary>
    [Fact]
    public void KeZhi_member_is_found_by_card_and_a_settlement_adds_points_that_a_sale_return_takes_back()
    {
        // The last argument is one member record in card:name:points form.
        using (new StandIn("KeZhiService", keZhiPort, keZhiIni, "8800001:Zhang:100"))
        {
            IKeZhiMemberSevice service = new KeZhiMemberSevice();
            LoginResult member = service.GetKeZhiMember(new LoginParam { vipno = "8800001" });
            Assert.Equal("0", member.code);
            Assert.Equal(100m, member.points);

            SettlementResult settled = service.ConfirmKeZhiSettlement(new SettlementKeZhiParam { flowno = "0001990001", vipno = "8800001", payamount = 58.6 });
            Assert.Equal("0", settled.code);
            Assert.Equal(158m, settled.points);

            SaleReturnKeZhiResult returned = service.KeZhiSaleReturn(new SaleReturnKeZhiParam { flowno = "0001990001" });
            Assert.Equal("0", returned.code);
            Assert.Equal(100m, returned.points);
            Assert.NotEqual("0", service.KeZhiSaleReturn(new SaleReturnKeZhiParam { flowno = "0001990001" }).code);
        }
    }

    /// <summary>
    /// One client object talks to two child processes in turn. The second child gets an ini written
    /// to the temp directory with another crypt key, while the client keeps the key it read from
    /// keZhiIni. The test expects null from the client in that case, not an exception.
    /// </summary>
    [Fact]
    public void KeZhi_unknown_member_is_refused_and_a_service_with_another_key_gives_no_answer()
    {
        IKeZhiMemberSevice service = new KeZhiMemberSevice();
        using (new StandIn("KeZhiService", keZhiPort, keZhiIni, "8800001:Zhang:100"))
            Assert.Equal("1", service.GetKeZhiMember(new LoginParam { vipno = "8800009" }).code);

        // Written outside StartupPath so keZhiIni, which the client reads, is left unchanged.
        string otherIni = WriteKeZhiIni(Path.Combine(Path.GetTempPath(), "zm9-otherkey.ini"), "Q1w2E3r4");
        using (new StandIn("KeZhiService", keZhiPort, otherIni, "8800001:Zhang:100"))
            Assert.Null(service.GetKeZhiMember(new LoginParam { vipno = "8800001" }));
    }

    [Fact]
    public void KeZhi_start_that_adds_the_missing_sale_return_url_keeps_the_account_in_zm9_ini()
    {
        string saved = File.ReadAllText(keZhiIni);
        // Keeps every line except the sale-return URL, so the constructor below has that key to
        // add.
        File.WriteAllLines(keZhiIni, File.ReadAllLines(keZhiIni).Where(l => !l.StartsWith("sale_return_kezhi_url")));
        try
        {
            // A POS start of its own (the settings are read once per process, here once per domain).
            AppDomain pos = AppDomain.CreateDomain("pos", null, AppDomain.CurrentDomain.SetupInformation);
            // The constructor alone is the start under test. Doing it in a new AppDomain makes the
            // once-per-process settings read happen again, and unloading the domain drops those
            // cached settings.
            pos.DoCallBack(() => new KeZhiMemberSevice());
            AppDomain.Unload(pos);
            // Reads the file directly with an empty default, so an account line lost while the URL
            // was added would read as "" and fail.
            Assert.Equal("pos01", IniFileHelper.GetLocalSysParam("kezhi", "authorization_kezhi_name", "", keZhiIni));
            Assert.Equal("s3cret", IniFileHelper.GetLocalSysParam("kezhi", "authorization_kezhi_pwd", "", keZhiIni));
        }
        finally
        {
            // Restores the file even when an assertion fails, so later tests and child processes
            // see all the URLs.
            File.WriteAllText(keZhiIni, saved);
        }
    }

    /// <summary>
    /// TakOrderService posts to its service host with Proxy = null, so http_proxy can't reach it; the host
    /// name is routed to the stand-in by registering a request creator for it, as the system.net
    /// webRequestModules setting does.
    /// </summary>
    private sealed class ToStandIn : IWebRequestCreate
    {
        /// <summary>
        /// Must be set before the service's first request. Setting it, at the start of the take-out
        /// test, also runs the static constructor that registers the prefix.
        /// </summary>
        public static int Port;
        /// <summary>
        /// Registration happens once per process, on first use of the type; later requests to that
        /// host prefix go through Create.
        /// </summary>
        static ToStandIn() => WebRequest.RegisterPrefix("http://order-service.example:8080/", new ToStandIn());
        /// <summary>
        /// Keeps the scheme, path and query and swaps only the host and port. CreateDefault chooses
        /// the creator by scheme alone, so this creator is not called again for the rewritten URI.
        /// </summary>
        public WebRequest Create(Uri uri) => WebRequest.CreateDefault(new UriBuilder(uri) { Host = "127.0.0.1", Port = Port }.Uri);
    }

    [Fact]
    public void TakeOut_order_is_received_then_cancelled_and_a_second_cancel_is_refused()
    {
        ToStandIn.Port = StandIn.FreePort();
        // RetailGlobal is static, so this value stays for the tests that run after this one.
        RetailGlobal.EnableTakOrderTestUrl = false;
        TakOrderService service = new TakOrderService();
        TakeOutOrder order = new TakeOutOrder { order_no = "MT20261214001", shop_id = "S01", business_type = "1" };
        using (new StandIn("TakOrderService", ToStandIn.Port))
        {
            Assert.True(service.ReceiveOrder(order).IsSuccesss);
            Assert.True(service.CancelOrder(order).IsSuccesss);
            // The child keeps the cancelled state between calls, so the same order cancelled twice
            // must come back with ErrorCode "OrderCancelled".
            TakOrdResponse again = service.CancelOrder(order);
            Assert.False(again.IsSuccesss);
            Assert.Equal("OrderCancelled", again.ErrorCode);
        }
        // With the service gone the error is handed back, not thrown.
        TakOrdResponse down = service.ReceiveOrder(order);
        Assert.False(down.IsSuccesss);
        Assert.NotEqual("", down.ErrorMessage);
    }

    /// <summary>
    /// With empty IP and port settings, Check must fail with the missing-settings message. With the
    /// child holding a balance of 100.00, paying 60.50 must succeed and return the card number. The
    /// balance left is then 39.50, so paying 40 must fail with the transaction-failed message and
    /// leave cardNo empty.
    /// </summary>
    [Fact]
    public void ExtendedPay_checks_its_settings_pays_within_the_balance_and_returns_the_card_number()
    {
        int port = StandIn.FreePort();
        CardPay01 pay = new CardPay01();
        string err = "", cardNo = "";
        RetailGlobal.PosExpIP = "";
        RetailGlobal.PosExpComNo = "";
        Assert.False(pay.Check(ref err));
        Assert.Equal("缺少扩展扣款接口设置!", err);

        RetailGlobal.PosExpIP = "127.0.0.1";
        // The port number is carried as text in PosExpComNo.
        RetailGlobal.PosExpComNo = port.ToString();
        using (new StandIn("CardPayService", port, "6200123456789012=100.00"))
        {
            Assert.True(pay.Check(ref err));
            Assert.True(pay.Pay(60.50m, ref err, ref cardNo));
            Assert.Equal("6200123456789012", cardNo);
            // The ref outputs are cleared so that the failing Pay is judged only on the values it
            // sets itself.
            err = ""; cardNo = "";
            Assert.False(pay.Pay(40m, ref err, ref cardNo));
            Assert.Equal("交易失败", err);
            Assert.Equal("", cardNo);
        }
    }

    /// <summary>
    /// "COM3" does not parse as a port number, so Pay must refuse with the port-format message. A
    /// freshly freed port has nothing listening on it, so the next Pay must give the
    /// connection-failure message. err is not reset in between, so the second check relies on Pay
    /// overwriting it.
    /// </summary>
    [Fact]
    public void ExtendedPay_reports_a_bad_port_setting_and_an_unreachable_server()
    {
        CardPay01 pay = new CardPay01();
        string err = "", cardNo = "";
        RetailGlobal.PosExpIP = "127.0.0.1";
        RetailGlobal.PosExpComNo = "COM3";
        Assert.False(pay.Pay(1m, ref err, ref cardNo));
        Assert.Equal("扩展扣款接口设置中端口格式设置不正确！", err);
        RetailGlobal.PosExpComNo = StandIn.FreePort().ToString();
        Assert.False(pay.Pay(1m, ref err, ref cardNo));
        Assert.Equal("连接端口失败，请检查扩展扣款接口设置中IP和端口是否设置正确！", err);
    }

    [Fact]
    public void FrmPayWay_tells_a_card_number_typed_into_the_dialog_from_an_amount()
    {
        LocalDb.Ensure();
        using (SqlLiteHelper item = LocalDb.Item)
        {
            // Deleting the row first keeps a rerun from adding a second CRD row. The insert gives
            // the dialog a CRD payment way to open with.
            item.ExecuteSql("delete from t_bd_payment_info where pay_way = @w", new[] { new SQLiteParameter("@w", "CRD") });
            item.ExecuteSql("insert into t_bd_payment_info(pay_way, pay_flag, pay_name, rate, other_flag) values (@w, '0', @n, 1, '000')",
                new[] { new SQLiteParameter("@w", "CRD"), new SQLiteParameter("@n", "银行卡") });
        }
        // The amounts below are over the amount due, so OK refuses them with a message box (closed here) and the
        // dialog stays open with what its card-number check decided.
        Timer closer = new Timer { Interval = 50 };
        // The WinForms timer ticks on the UI thread, inside the message box's own modal loop, so
        // it can close the box from there. Forms that report InvokeRequired belong to another
        // thread and are left alone.
        closer.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && !f.InvokeRequired).ToArray()) f.Close(); };
        closer.Start();
        // The amount due is 12.50.
        FrmPayWay form = new FrmPayWay("CRD", 12.50m, false);
        form.Show();
        // Fills both boxes, runs the private OK handler through reflection with a null sender, and
        // returns the private isNotPrivate flag as the handler left it.
        Func<string, string, bool> ok = (amount, memo) =>
        {
            form.Controls.Find("txtAmount", true)[0].Text = amount;
            form.Controls.Find("txtRemark", true)[0].Text = memo;
            typeof(FrmPayWay).GetMethod("btnOk_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
            return (bool)typeof(FrmPayWay).GetField("isNotPrivate", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        };
        try
        {
            // An amount of 120 with a memo that holds only short numbers must leave the flag
            // false. The amount box then gets 12.50 with nineteen digits run on after it, and that
            // must set the flag.
            Assert.False(ok("120", "table 11, 12 and 13 paid 1500"));
            Assert.True(ok("12.50" + "1012345678901234567", ""));
            // A key typed after a space leaves the remark as typed.
            TextBox remark = (TextBox)form.Controls.Find("txtRemark", true)[0];
            remark.Text = "table 11 ";
            // The private key handler is called directly with the remark box as sender and key 2.
            typeof(FrmPayWay).GetMethod("FrmPayWay_KeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { remark, new KeyEventArgs(Keys.D2) });
            Assert.Equal("table 11 ", remark.Text);
        }
        finally
        {
            // The timer is disposed first so it stops closing forms, and then the dialog is
            // closed.
            closer.Dispose();
            form.Close();
        }
    }
}
