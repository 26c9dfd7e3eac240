using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Devices;
using dotNetPOS.Libraries.Models;
using Xunit;

// 002 devices: scales, pole display, cash drawer, receipt printer and member card through the library's own
// classes, against the stand-ins of stubs/ (a serial device on a pty, linked as COMn in the working directory,
// and the card reader's library, which keeps its card in mwpd_32.card there).
public class DevicesTests : IDisposable
{
    readonly List<Process> _devices = new List<Process>();
    readonly List<string> _logs = new List<string>();
    readonly string _iniFile;
    readonly Dictionary<string, string> _sysParm;
    const string Card = "mwpd_32.card";
    readonly List<string> _messages = new List<string>();
    readonly System.Windows.Forms.Timer _answer = new System.Windows.Forms.Timer { Interval = 100 };

    // A message box the library shows is noted and closed, as an operator would.
    public DevicesTests()
    {
        LocalDb.Ensure();
        _iniFile = RetailGlobal.InitFile;
        _sysParm = RetailGlobal.SysParm;
        _answer.Tick += (s, e) =>
        {
            var forms = new List<System.Windows.Forms.Form>();
            foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms) forms.Add(f);
            foreach (var f in forms)
            {
                var text = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                // Other tests' windows (another thread's, a tray's balloon) are left alone.
                if (!f.Visible || text == null || f.InvokeRequired) continue;
                _messages.Add((string)text.GetValue(f));
                f.Close();
            }
        };
        _answer.Start();
    }

    public void Dispose()
    {
        _answer.Dispose();
        foreach (Process p in _devices)
        {
            p.StandardInput.Close();
            if (!p.WaitForExit(3000)) p.Kill();
        }
        foreach (string log in _logs) File.Delete(log);
        RetailGlobal.InitFile = _iniFile;
        RetailGlobal.SysParm = _sysParm;
        BalanceFatory.Isps1xdCom = BalanceFatory.Isps1xdTest = false;
        RetailGlobal.PosDisplay.Close();
        RetailGlobal.PosPrinter.OpenPrinter("NONE", "NONE");
        RetailGlobal.PosCashBox.Close();
        RetailGlobal.PosCashBox = new CashBox();
        File.Delete(Card);
        File.Delete("LPT1");
    }

    static string Stubs
    {
        get
        {
            string d = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(d, "stubs"))) d = Path.GetDirectoryName(d.TrimEnd('/'));
            return Path.Combine(d, "stubs");
        }
    }

    // Starts the serial stand-in linked as port (e.g. COM5) with the given mode; returns the file of what it receives.
    string Device(string port, string mode)
    {
        string log = Path.Combine(Path.GetTempPath(), "dev-" + Guid.NewGuid().ToString("N") + ".bin");
        _logs.Add(log);
        var psi = new ProcessStartInfo("python3", string.Format("\"{0}\" --link {1} --log \"{2}\" {3}",
            Path.Combine(Stubs, "SerialDevice", "serial_device.py"), port, log, mode))
        { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = Environment.CurrentDirectory };
        Process p = Process.Start(psi);
        _devices.Add(p);
        Assert.StartsWith("ready ", p.StandardOutput.ReadLine());
        return log;
    }

    // What the stand-in has received, once it has stopped growing.
    static byte[] Received(string log)
    {
        long last = -1;
        for (int i = 0; i < 50; i++)
        {
            Thread.Sleep(100);
            long now = File.Exists(log) ? new FileInfo(log).Length : 0;
            if (now > 0 && now == last) break;
            last = now;
        }
        return File.Exists(log) ? File.ReadAllBytes(log) : new byte[0];
    }

    static string Ascii(byte[] b) { return Encoding.ASCII.GetString(b); }

    // A fresh local ini file (RetailGlobal.InitFile) holding the given lines.
    static void Ini(params string[] lines)
    {
        RetailGlobal.InitFile = Path.Combine(Path.GetTempPath(), "pos-" + Guid.NewGuid().ToString("N") + ".ini");
        File.WriteAllLines(RetailGlobal.InitFile, lines);
    }

    static void ScalePort(string port)
    {
        BalanceFatory.PrinterPort = port;
        BalanceFatory.BaudRate = 9600;
        BalanceFatory.Cparity = 'N';
        BalanceFatory.ByteSize = 8;
        BalanceFatory.StopBits = 1;
    }

    [Theory]
    [InlineData("DS788DIGI", BalanceType.DS788DIGI)]
    [InlineData("ACSAa5a", BalanceType.ACSAa5a)]
    [InlineData("ACSSY", BalanceType.ACSSY)]
    [InlineData("OS2CX", BalanceType.OS2CX)]
    [InlineData("PS1XD", BalanceType.PS1XD)]
    [InlineData("CAS_PR_PLUS", BalanceType.CAS_PR_PLUS)]
    [InlineData("CAS_PR_PLUS_OLD", BalanceType.CAS_PR_PLUS)]
    [InlineData("JY_TCS_15", BalanceType.JY_TCS_15)]
    [InlineData("DIBALG310", BalanceType.DIBALG310)]
    public void ScaleReadsTheWeightOnIt(string protocol, BalanceType type)
    {
        // The PR_PLUS model's unit comes from the ini; PS1XD is read in its COM mode, waiting for a frame.
        Ini("[PricingScale]", "cas_unit_kg=" + (protocol == "CAS_PR_PLUS" ? "1" : "0"));
        BalanceFatory.Isps1xdCom = BalanceFatory.Isps1xdTest = true;
        Device("COM5", "scale " + protocol + " 2.345");
        ScalePort("COM5");
        decimal weight = 0;
        Assert.True(BalanceFatory.GetData(type, ref weight));
        Assert.Equal(2.345m, weight);
    }

    [Fact]
    public void ScaleWithAnotherFrameOrNoAnswerGivesNoWeight()
    {
        ScalePort("COM5");
        // A scale pushing DS-788 frames read as a G310: not a number, the caller's weight stays.
        Device("COM5", "scale DS788DIGI 1.25");
        decimal weight = 7;
        Assert.False(BalanceFatory.GetData(BalanceType.DIBALG310, ref weight));
        Assert.Equal(7m, weight);

        // A scale that answers nothing: reading the empty port (ReadExisting) waits out its 5 s read timeout under
        // Mono, and BalanceFatory hands that TimeoutException to its caller.
        string log = Device("COM5", "record");
        Assert.Throws<TimeoutException>(() => BalanceFatory.GetData(BalanceType.ACSAa5a, ref weight));
        Assert.Equal("P", Ascii(Received(log)));
        // Models without a class read nothing.
        Assert.False(BalanceFatory.GetData(BalanceType.HBFH, ref weight));
    }

    [Fact]
    public void OverloadedScaleGivesNoWeight()
    {
        Device("COM5", "scale OS2CX 150");
        ScalePort("COM5");
        decimal weight = 0;
        Assert.False(BalanceFatory.GetData(BalanceType.OS2CX, ref weight));
        Assert.Equal(0m, weight);
    }

    [Fact]
    public void TareSendsTheScalesTareCommand()
    {
        string log = Device("COM5", "scale OS2CX 1.25");
        ScalePort("COM5");
        Assert.True(BalanceFatory.SetWieght(BalanceType.OS2CX));
        decimal weight = 0;
        Assert.True(BalanceFatory.GetData(BalanceType.OS2CX, ref weight));
        Assert.Equal(0m, weight);
        Assert.Equal("<TK>\t\x11", Ascii(Received(log)));
    }

    // A row of item.db as the POS's settings screen stores it.
    static void Row(string table, params object[] columnValues)
    {
        var names = new List<string>();
        var ps = new List<SQLiteParameter>();
        for (int i = 0; i < columnValues.Length; i += 2)
        {
            names.Add((string)columnValues[i]);
            ps.Add(new SQLiteParameter("@" + columnValues[i], columnValues[i + 1]));
        }
        using (var db = LocalDb.Item)
            db.ExecuteSql("insert or replace into " + table + " (" + string.Join(", ", names) + ") values (@" + string.Join(", @", names) + ")", ps.ToArray());
    }

    [Fact]
    public void PoleDisplayShowsItemTotalAndChange()
    {
        // A two-line, 20-character VFD: ESC @ to start, FF to clear, ESC Q A/B <text> CR for line 1/2.
        Row("t_sys_pos_display", "dev_name", "VFD-220", "dev_std", 1, "port_type", "COM", "baudrate", 9600, "parity", "N",
            "databit", 8, "stopbit", 1, "disp_lines", 2, "disp_lang", "en", "disp_length", 20, "init_cmd", "27,64",
            "disp_cmd_10", "12", "disp_cmd_11", "27,81,65,d,13", "disp_cmd_21", "27,81,66,d,13", "disp_light", 0);
        string log = Device("COM4", "record");
        CustDisplay display = RetailGlobal.PosDisplay;
        Assert.True(display.Open("VFD-220", "COM4"));
        Assert.Empty(_messages);
        display.Display(PosOpState.PLU, "Milk", "1", "3.50", "12.00", "");
        display.Display(PosOpState.PAY, "", "", "", "12.00", "");
        display.Display(PosOpState.CHG, "", "", "", "8.00", "");
        Func<string, string, string> lines = (l1, l2) => "\f\x1bQA" + l1 + "\r\x1bQB" + l2 + "\r";
        Assert.Equal("\x1b@" + lines("SUB:".PadRight(16) + "3.50", "TOT:".PadRight(15) + "12.00")
            + lines("", "TOT:".PadRight(15) + "12.00") + lines("", "CHG:".PadRight(16) + "8.00"), Ascii(Received(log)));

        // Clearing (when a payment code is typed) shows a few random totals and leaves 0.1.
        int shown = Received(log).Length;
        display.SendClearCmd(PosOpState.PAY);
        string sent = Ascii(Received(log)).Substring(shown);
        Assert.EndsWith(lines("", "TOT:".PadRight(17) + "0.1"), sent);
        Assert.InRange(sent.Split('\f').Length - 1, 3, 5);

        // A display on an absent port is told once; the init command goes nowhere.
        display.Open("VFD-220", "COM8");
        Assert.Equal(new[] { string.Format(Language.GetString("#0244"), "COM8") }, _messages);
    }

    [Fact]
    public void CashDrawerOpensThroughItsPortLptOrThePrinter()
    {
        byte[] kick = { 27, 112, 0, 60, 255 };
        RetailGlobal.PosCashBox.DrawerCommand = "27,112,0,60,255";
        string drawer = Device("COM7", "record");
        Ini("[pos]", "drawer=COM7");
        RetailGlobal.PosCashBox.OpenCashBox();
        Assert.Equal(kick, Received(drawer));

        // LPT1: the file standing for the parallel port.
        Ini("[pos]", "drawer=LPT1");
        RetailGlobal.PosCashBox.OpenCashBox();
        Assert.Equal(kick, File.ReadAllBytes("LPT1"));

        // A drawer on an absent port is told, and the sale goes on.
        Ini("[pos]", "drawer=COM9");
        RetailGlobal.PosCashBox.OpenCashBox();
        Assert.Equal(new[] { string.Format(Language.GetString("#0225"), "COM9") }, _messages);

        // A drawer on the receipt printer's port gets its kick through the printer.
        string printer = Device("COM6", "record");
        RetailGlobal.PosPrinter.OpenPrinter("TM-58", "COM6");
        Ini("[pos]", "drawer=COM6");
        RetailGlobal.PosCashBox.OpenCashBox();
        Assert.Equal(kick, Received(printer));
    }

    [Fact]
    public void ReceiptPrinterPrintsLinesAndCuts()
    {
        Row("t_sys_pos_printer", "dev_name", "POS-58", "dev_std", 1, "port_type", "COM", "baudrate", 9600, "parity", "N",
            "databit", 8, "stopbit", 1, "printer_hz", "1", "printer_init", "27,64", "printer_big", "29,33,17", "printer_cut", "29,86,66,0");
        string log = Device("COM6", "record");
        PosPrint printer = RetailGlobal.PosPrinter;
        printer.OpenPrinter("POS-58", "COM6");
        printer.PrintOut(new List<t_pos_printer_out> {
            new t_pos_printer_out { Text = "合计: 12.00", BigFont = true }, new t_pos_printer_out { Text = "Milk 1 x 3.50" } });
        printer.PrintCut();
        // The big line is followed by the init command, which returns the printer to its normal size.
        var expected = new List<byte> { 27, 64, 29, 33, 17 };
        expected.AddRange(Encoding.GetEncoding(936).GetBytes("合计: 12.00\r\n\x1b@Milk 1 x 3.50\r\n"));
        expected.AddRange(new byte[] { 29, 86, 66, 0 });
        Assert.Equal(expected.ToArray(), Received(log));

        // A printer on an absent port is told.
        printer.OpenPrinter("POS-58", "COM9");
        Assert.Equal(new[] { string.Format(Language.GetString("#0223"), "COM9") }, _messages);
    }

    [Fact]
    public void GiftCertificateLineGetsItsBarcode()
    {
        using (var page = new Bitmap(260, 160))
        using (Graphics g = Graphics.FromImage(page))
        {
            g.Clear(Color.White);
            new WinPrinter().PrintOrShowContent(g, 10, 0, new List<t_pos_printer_out> { new t_pos_printer_out { Text = "券号: 202612140000017" } });
            var reader = new ZXing.BarcodeReader();
            reader.Options.PossibleFormats = new List<ZXing.BarcodeFormat> { ZXing.BarcodeFormat.CODE_93 };
            Assert.Equal("202612140000017", reader.Decode(page).Text);
        }
    }

    // OctCard picks its reader from the settings; its shared account database (SQL Server) isn't here.
    static IReadWriter MemberCardReader()
    {
        Ini("[vip]", "oct_vip_com=COM2");
        var closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        string port = ((IPEndPoint)closed.LocalEndpoint).Port.ToString();
        closed.Stop();
        RetailGlobal.SysParm = new Dictionary<string, string> { { "oct_enable", "1" }, { "oct_db_ip", "127.0.0.1" },
            { "oct_db_port", port }, { "oct_db_name", "oct" }, { "oct_vip_viptype", "明华澳汉X3-U110LM" }, { "oct_sav_ictype", "M1" } };
        var oct = new OctCard();
        Assert.True(oct.Init());
        Assert.False(oct.db_connect);
        return oct.octCardReadWirter;
    }

    [Fact]
    public void MemberCardNumberBalanceAndPasswordReadBack()
    {
        File.WriteAllBytes(Card, new byte[0]); // a blank card on the reader
        IReadWriter reader = MemberCardReader();
        Assert.IsType<X3_U110LM_M1>(reader);
        reader.MakCard("88000017");
        reader.SetCardId("88000017");
        Assert.Equal("88000017", reader.GetCardId());
        reader.SetCardAmt("88000017", 123.45m);
        Assert.Equal(123.45m, reader.GetCardAmt());
        reader.SetCardPass("88000017", "654321");
        Assert.Equal("654321", reader.GetCardPass());
        // The balance is kept enciphered on the card, and another card number is refused.
        Assert.DoesNotContain("1234500", Encoding.ASCII.GetString(File.ReadAllBytes(Card)));
        Assert.Equal(Language.GetString("#0460"), Assert.Throws<ApplicationException>(() => reader.SetCardAmt("88000018", 1m)).Message);
    }

    [Fact]
    public void MissingCardGivesTheReadersMessage()
    {
        File.Delete(Card);
        IReadWriter reader = MemberCardReader();
        Assert.Equal(string.Format(Language.GetString("#0454"), -1), Assert.Throws<ApplicationException>(() => reader.GetCardId()).Message);
    }

    [Fact]
    public void VendorDllDevicesStopAtTheirLibrary()
    {
        // Joined from the call a POS program makes down to the vendor library, which Windows alone has.
        Ini("[vip]", "vip_com=COM1");
        Device("COM3", "record"); // PS1XD probes its port before its DLL; the VC110 display opens its port
        ScalePort("COM3");
        Row("t_sys_pos_display", "dev_name", "海信HK_VC110acbd", "dev_std", 1, "port_type", "COM", "baudrate", 9600, "parity", "N",
            "databit", 8, "stopbit", 1, "disp_lines", 1, "disp_lang", "di", "disp_length", 10);
        decimal weight = 0;
        var calls = new (string, Action)[] {
            ("mwrf32.dll", () => { var r = new RW_X86_MW_RF35LT_M1(); r.Init("COM1", 9600, ""); r.GetCardId(); }),
            ("mwrf32_U.dll", () => new RW_X86_MW_RF35LT_M1_USB().Init("COM1", 9600, "")),
            ("mwrf32_U.dll", () => new RF_EYE_U010_WH().Init("COM1", 9600, "")),
            ("mwrf32_U010.dll", () => { var r = new RF_EYE_U010_WH_M1_Pass(); r.Init("COM1", 9600, ""); r.GetCardId(); }),
            ("mwhrf_bj.dll", () => new URF_35H_MEM_MT_M1().Init("USB", 9600, "")),
            ("MasterRDnew.dll", () => new KB63RFID_M1().Init("COM1", 19200, "")),
            ("dcrf32.dll", () => new D3_M1().Init("3", 115200, "")),
            ("mwic_32.dll", () => new RW_X86_MW_AOHAN_SLE4442().Init("COM1", 9600, "")),
            ("Mwic_32_new.dll", () => new RW_SRD_U100_SLE4442().Init("COM1", 9600, "")),
            ("sure32wc.dll", () => new RW_SURE_32WC().Init("COM1", 9600, "SLE4442")),
            ("gbbb.dll", () => { var r = new TBOX(); r.Init("COM1", 9600, ""); r.GetCardId(); }),
            ("KeyCard.dll", () => new SLECardReadWriter().ReaderCardNo()),
            ("wfOsd.dll", () => new OSDWriter_WF().Init()),
            ("PS1DLL.dll", () => BalanceFatory.GetData(BalanceType.PS1XD, ref weight)),
            ("HSDisplay.dll", () => RetailGlobal.PosDisplay.Open("海信HK_VC110acbd", "COM3")),
        };
        foreach (var call in calls)
        {
            Exception e = Record.Exception(call.Item2);
            Assert.True(e != null && (e is DllNotFoundException || e.Message.StartsWith(Language.GetString("#0450"))) && e.Message.Contains(call.Item1), call.Item1 + ": " + e);
        }
        Assert.Empty(_messages);
    }
}
