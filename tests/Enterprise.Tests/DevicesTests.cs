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
    readonly string _iniFile = RetailGlobal.InitFile;
    readonly Dictionary<string, string> _sysParm = RetailGlobal.SysParm;
    const string Card = "mwpd_32.card";

    public void Dispose()
    {
        foreach (Process p in _devices)
        {
            p.StandardInput.Close();
            if (!p.WaitForExit(3000)) p.Kill();
        }
        RetailGlobal.InitFile = _iniFile;
        RetailGlobal.SysParm = _sysParm;
        BalanceFatory.Isps1xdCom = BalanceFatory.Isps1xdTest = false;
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

        // A scale that answers nothing: no weight; the G310 reads its zero waiting bytes with Read, which under
        // Mono waits out the port's 5 s read timeout, and BalanceFatory hands that on.
        string log = Device("COM5", "record");
        Assert.False(BalanceFatory.GetData(BalanceType.ACSAa5a, ref weight));
        Assert.Throws<TimeoutException>(() => BalanceFatory.GetData(BalanceType.DIBALG310, ref weight));
        Assert.Equal("P$", Ascii(Received(log)));
        // Models without a class read nothing.
        Assert.False(BalanceFatory.GetData(BalanceType.HBFH, ref weight));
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
}
