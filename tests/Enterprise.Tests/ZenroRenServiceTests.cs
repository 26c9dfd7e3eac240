/*
 * Tests ZenroRen's calls to the supplier platform against a separate ZenroRenService process that
 * each test starts under mono on a free port. The test host's own config file gets the program's
 * system.serviceModel section, pointed at that port. Forms are driven by invoking their handlers
 * through reflection, and message boxes are read and closed by timers. The update tests compile a
 * small driver executable into a private copy of the program and run it as a child process. Each
 * test works in its own temporary directory, and Dispose restores the working directory and the
 * synchronization context.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using EVMETOR.Middleware.Utils;
using Newtonsoft.Json.Linq;
using Xunit;
using ZenroRen;
using ZenroRen.Common;
using ZenroRen.Core;
using ZenroRen.Core.Encryption;
using ZenroRen.Core.Utils;
using ZenroRen.Model;
using ZenroRen.Model.Client;

// ZenroRen's jobs that talk to the supplier platform, against the stand-in stubs/ZenroRenService started
// on a free port for each test; the client's endpoint is the one in ZenroRen.exe.config, pointed at it.
public class ZenroRenServiceTests : IDisposable
{
    static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own work folder.
    /// </summary>
    readonly string work = Path.Combine(Path.GetTempPath(), "zenroren-" + Guid.NewGuid().ToString("N"));
    readonly string oldDirectory = Environment.CurrentDirectory;
    /// <summary>
    /// Saved because one test installs a WindowsFormsSynchronizationContext on this thread.
    /// </summary>
    readonly SynchronizationContext oldContext = SynchronizationContext.Current;

    public ZenroRenServiceTests()
    {
        Directory.CreateDirectory(work);
        Environment.CurrentDirectory = work;
    }

    public void Dispose()
    {
        SynchronizationContext.SetSynchronizationContext(oldContext);
        Environment.CurrentDirectory = oldDirectory;
        // Files still held open, for example by the updater process, can block the delete, which
        // is then skipped.
        try { Directory.Delete(work, true); } catch (IOException) { }
    }

    // The stand-in as a process of its own; its console lines are kept.
    sealed class Service : IDisposable
    {
        public readonly int Port;
        readonly Process process;
        readonly List<string> lines = new List<string>();
        bool stopped;

        public Service(params string[] args)
        {
            // Binds port 0 to get a free port number, then releases it for the service to use.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Each extra argument is quoted, so folders with spaces arrive as one argument.
            var info = new ProcessStartInfo("mono", "ZenroRenService.exe " + Port + " " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                WorkingDirectory = Bin, UseShellExecute = false, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8
            };
            process = Process.Start(info);
            // Output lines arrive on another thread, so the list is only touched under the lock.
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            process.BeginOutputReadLine();
            // Blocks until the service prints its listening line, for up to 10 s.
            WaitFor("listening on (.*)");
            UseEndpoint(ZenroRenConfig(Port), AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
        }

        public string Output { get { lock (lines) return string.Join("\n", lines); } }

        // The first group of the last console line that matches, waiting for it up to 10 s.
        public string WaitFor(string pattern)
        {
            // 200 rounds of 50 ms make the 10 s limit.
            for (int i = 0; i < 200; i++)
            {
                // The last match is taken, so if a code is sent more than once, the newest one is
                // returned. Patterns put the wanted part in their first parentheses.
                Match m = Regex.Matches(Output, pattern).Cast<Match>().LastOrDefault();
                if (m != null) return m.Groups[1].Value;
                Thread.Sleep(50);
            }
            throw new TimeoutException("stand-in never printed " + pattern + ":\n" + Output);
        }

        public void Dispose()
        {
            // The flag makes a second Dispose do nothing, because one test disposes the service
            // early and using disposes it again.
            if (stopped) return;
            stopped = true;
            if (!process.HasExited) process.Kill();
            process.WaitForExit();
            process.Dispose();
        }
    }

    // ZenroRen.exe.config with the endpoint address on the stand-in's port.
    static XmlDocument ZenroRenConfig(int port)
    {
        var config = new XmlDocument();
        config.Load(Path.Combine(Bin, "ZenroRen.exe.config"));
        var endpoint = (XmlElement)config.SelectSingleNode("/configuration/system.serviceModel/client/endpoint");
        endpoint.SetAttribute("address", endpoint.GetAttribute("address").Replace("127.0.0.1:8731", "127.0.0.1:" + port));
        return config;
    }

    // Puts the program's system.serviceModel section into the config file a process reads.
    static void UseEndpoint(XmlDocument zenroRen, string configFile)
    {
        var own = new XmlDocument();
        // If the host has no config file, a bare configuration element is used instead.
        if (File.Exists(configFile)) own.Load(configFile); else own.LoadXml("<configuration/>");
        // Any existing section is removed first, so the file ends up with exactly one.
        foreach (XmlNode old in own.DocumentElement.SelectNodes("system.serviceModel")) own.DocumentElement.RemoveChild(old);
        own.DocumentElement.AppendChild(own.ImportNode(zenroRen.SelectSingleNode("/configuration/system.serviceModel"), true));
        own.Save(configFile);
        ConfigurationManager.RefreshSection("system.serviceModel/client");
        ConfigurationManager.RefreshSection("system.serviceModel/bindings");
        // Mono's RefreshSection keeps the file it parsed first: drop that copy.
        object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        FieldInfo parsed = system.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance);
        if (parsed != null) parsed.SetValue(system, null);
    }

    static object Field(object o, string name)
    {
        // Finds public and non-public instance fields alike. A wrong name makes GetValue throw on
        // null.
        return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    }

    static void Click(Form form, string handler)
    {
        // Calls the named event handler directly, with a null sender and empty EventArgs.
        form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
    }

    // Clicks, answers the message box the click shows and returns its text (null: none shown).
    static string ClickForMessage(Form form, string handler)
    {
        string text = null;
        // Read as soon as the box's loop is idle, in case another timer closes it first.
        EventHandler read = (s, e) =>
        {
            // MessageBoxForm is the runtime's own message box type, found by name. InvokeRequired
            // being false means it belongs to this thread.
            foreach (Form f in Application.OpenForms)
                if (f.GetType().Name == "MessageBoxForm" && !f.InvokeRequired && text == null) text = (string)Field(f, "msgbox_text");
        };
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms)
                if (f.GetType().Name == "MessageBoxForm" && !f.InvokeRequired) { timer.Stop(); read(s, e); f.DialogResult = DialogResult.OK; return; }
        };
        // Idle and the timer both fire inside the box's modal loop while Click is still running.
        // After Click returns, both are removed.
        Application.Idle += read;
        timer.Start();
        Click(form, handler);
        timer.Dispose();
        Application.Idle -= read;
        return text;
    }

    static ServiceSettingForm Wizard()
    {
        var form = new ServiceSettingForm();
        // The wizard is started with a fresh helper and null as the second argument.
        form.Init(new AssistantHelper(), null);
        return form;
    }

    // A head office registered on the platform with the SMS code, as the wizard's save sends it (10003, 10001);
    // CustNo is the number its database holds (t_evmetor_customer), sent as CustomerGID.
    static AssistantHelper Register(Service service, string phone)
    {
        // A new security code and a new customer GUID are made for each registration, so phone
        // numbers and customers never clash between tests.
        var helper = new AssistantHelper { UserSettingInfo = new UserSetting { Account = phone, IsHeadquarters = true, Security = Utils.GetSecurity(), CustNo = Utils.GetGUID() } };
        // Asks the platform to send the registration code, which the service prints to its
        // console.
        Assert.True(helper.GetRegisterQRCode(phone).Success);
        var customer = new Customer
        {
            CustomerGID = helper.UserSettingInfo.CustNo, Account = phone, PassWord = EVMETORSecurity.Md5Encrypt("abc123456"), IsRegister = true,
            Security = helper.UserSettingInfo.Security, QRCode = service.WaitFor("SMS to " + phone + ": 注册验证码 ([0-9]{6})")
        };
        ServiceResponse reply = ServiceHelper.SendEVMETORRequest("10001", helper.UserSettingInfo.Security, JsonHelper.SerializeObject(customer));
        Assert.True(reply.Success, reply.ErrorMessage);
        return helper;
    }

    static JArray List(AssistantHelper helper, string messageNo)
    {
        // The service answers the literal body "list" with the stored records as a JSON array in
        // Data.
        ServiceResponse reply = ServiceHelper.SendEVMETORRequest(messageNo, helper.UserSettingInfo.Security, "list");
        Assert.True(reply.Success, reply.ErrorMessage);
        return JArray.Parse(reply.Data);
    }

    // Mono's WCF client, called with WinForms' synchronization context, now and then (here about one
    // call in 60) waits out its 1-minute timeout for a reply it had.
    [Fact]
    public void PlatformCallsFromAWinFormsThreadAnswerAtOnce()
    {
        using (var service = new Service())
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // 100 calls, each expected to finish within 10 s, far under the one-minute timeout.
            for (int i = 0; i < 100; i++)
            {
                Stopwatch watch = Stopwatch.StartNew();
                Assert.True(ServiceHelper.SendEVMETORRequest("10202", "", "GetAssistantPogramName").Success);
                // A call that takes the full timeout would fail here.
                Assert.InRange(watch.ElapsedMilliseconds, 0, 10000);
            }
        }
    }

    // Without SQL Server the start's database check fails, and the start waits 20 s and tries again.
    [Fact]
    public void StartWithSavedSettingsShowsThePlatformsProgramName()
    {
        using (var service = new Service())
        {
            AssistantHelper helper = Register(service, "13800138004");
            // Saved settings let MainForm start as already registered.
            Assert.True(helper.SaveUserSetting(helper.UserSettingInfo).Success);
            using (var form = new MainForm())
            {
                // The title is the program name returned by the platform followed by the version.
                Assert.Equal("云采供应链订单助手" + UITools.GetAppVer(), form.Text);
                Assert.Equal("云采供应链订单助手", ((NotifyIcon)Field(form, "notifyIcon1")).Text);
            }
        }
    }

    // The branch sends the number it reads from its head office's database.
    [Fact]
    public void BranchRegistersUnderItsHeadOffice()
    {
        using (var service = new Service())
        {
            AssistantHelper head = Register(service, "13800138005");
            // The branch carries its head office's customer number, account and security code.
            var branch = new AssistantHelper { UserSettingInfo = new UserSetting { CustNo = head.UserSettingInfo.CustNo, Account = "13800138005", Security = head.UserSettingInfo.Security } };
            ResponseInfo reply = branch.SendBranchInitRequest();
            Assert.True(reply.Success, reply.Message);
        }
    }

    [Fact]
    public void WizardSendsTheSmsCodeAndCountsDown()
    {
        using (var service = new Service())
        {
            ServiceSettingForm form = Wizard();
            ((Control)Field(form, "txtAccount")).Text = "13800138000";
            // A good number shows no message box and sends the code.
            Assert.Null(ClickForMessage(form, "btnGetQRCode_Click"));
            service.WaitFor("(SMS to 13800138000: 注册验证码 [0-9]{6})");
            var button = (Button)((Control)Field(form, "btnGetQRCode"));
            Assert.False(button.Enabled);
            // Sending the code disables the button, which starts counting down from 120 and is
            // driven by timer1.
            Assert.Equal("获取验证码(120)", button.Text);
            Assert.True(((System.Windows.Forms.Timer)Field(form, "timer1")).Enabled);
            form.Dispose();
        }
    }

    [Fact]
    public void WizardRefusesABadPhoneWithoutARequestAndReportsAStoppedService()
    {
        // The form is created before the service starts, so it works both while the service runs
        // and after it stops.
        ServiceSettingForm form = Wizard();
        var account = ((Control)Field(form, "txtAccount"));
        using (var service = new Service())
        {
            account.Text = "1380013800";
            // Ten digits are refused in the form itself. The service output shows no 10003 request
            // was made.
            Assert.Equal("手机号码格式不正确。", ClickForMessage(form, "btnGetQRCode_Click"));
            Assert.DoesNotContain("10003", service.Output);
        }
        account.Text = "13800138000";
        // After the using block ends, the service process is gone. The failure is reported and the
        // button is enabled again.
        Assert.StartsWith("发送SISS服务失败", ClickForMessage(form, "btnGetQRCode_Click"));
        Assert.True(((Control)Field(form, "btnGetQRCode")).Enabled);
        form.Dispose();
    }

    [Fact]
    public void ResetPasswordTakesOnlyTheSmsCode()
    {
        using (var service = new Service())
        {
            Register(service, "13800138001");
            var form = new ResetPasswordForm(new AssistantHelper());
            ((Control)Field(form, "txtAccount")).Text = "13800138001";
            Assert.Null(ClickForMessage(form, "btnGetQRCode_Click"));
            string code = service.WaitFor("SMS to 13800138001: 重置密码验证码 ([0-9]{6})");
            ((Control)Field(form, "txtPassWord")).Text = "newpass123";
            ((Control)Field(form, "txtRePassWord")).Text = "newpass123";
            ((Control)Field(form, "txtQRCode")).Text = ((int.Parse(code) + 1) % 1000000).ToString("D6");
            Assert.Equal("验证码不正确。", ClickForMessage(form, "btnSave_Click"));
            // A wrong code keeps the form open.
            Assert.NotEqual(DialogResult.OK, form.DialogResult);
            ((Control)Field(form, "txtQRCode")).Text = code;
            Assert.Null(ClickForMessage(form, "btnSave_Click"));
            Assert.Equal(DialogResult.OK, form.DialogResult);
        }
    }

    // The program in a folder of its own, driven from a child process (the update ends it with
    // Environment.Exit): MainForm is run, "检查新版本" clicked, each message box answered "Yes"; the
    // working directory is another folder than the program's.
    const string DriverSource = @"
using System; using System.Reflection; using System.Windows.Forms;
static class Driver {
    [STAThread] static void Main() {
        var form = new ZenroRen.MainForm();
        form.notifyIcon1.Disposed += (s, e) => Console.WriteLine(""TRAY DISPOSED"");
        var answer = new Timer { Interval = 50 };
        answer.Tick += (s, e) => {
            foreach (Form f in Application.OpenForms) {
                if (f is ZenroRen.ServiceSettingForm) { f.DialogResult = DialogResult.Cancel; return; }
                if (f.GetType().Name == ""MessageBoxForm"") {
                    Console.WriteLine(""MESSAGE "" + f.GetType().GetField(""msgbox_text"", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f));
                    f.DialogResult = DialogResult.Yes; return;
                }
                if (f is ZenroRen.PyncProgressForm) Console.WriteLine(""PROGRESS "" + ((Control)f.GetType().GetField(""lbMessage"", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f)).Text);
            }
        };
        var click = new Timer { Interval = 500 };
        click.Tick += (s, e) => {
            click.Stop();
            typeof(ZenroRen.MainForm).GetMethod(""btnCheckNewVersion_Click"", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
            if (!form.bgw_DownloadUpdatePackage.IsBusy) { Console.WriteLine(""NOTHING STARTED""); Environment.Exit(3); }
        };
        answer.Start();
        click.Start();
        Application.Run(form);
    }
}";

    string InstallProgram(int port)
    {
        string program = Path.Combine(work, "program");
        Directory.CreateDirectory(Path.Combine(program, "Updater"));
        // Each pattern's folder part names where it is copied from and to. "ZenroRen.exe" has an
        // empty folder part, so Path.Combine leaves Bin.
        foreach (string pattern in new[] { "ZenroRen.exe", "log4net.*", "Newtonsoft.Json.dll", "ICSharpCode.SharpZipLib.dll", "System.*.dll", "Updater/*" })
            foreach (string file in Directory.GetFiles(Path.Combine(Bin, Path.GetDirectoryName(pattern)), Path.GetFileName(pattern)))
                File.Copy(file, Path.Combine(program, Path.GetDirectoryName(pattern), Path.GetFileName(file)));
        // The driver references the copied ZenroRen.exe, so it loads the program from the private
        // folder.
        var parameters = new CompilerParameters(new[] { "System.dll", "System.Windows.Forms.dll", Path.Combine(program, "ZenroRen.exe") }, Path.Combine(program, "Driver.exe"))
        {
            GenerateExecutable = true
        };
        CompilerResults compiled = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(parameters, DriverSource);
        // The compiler errors become the failure message.
        Assert.False(compiled.Errors.HasErrors, string.Join("\n", compiled.Errors.Cast<CompilerError>()));
        // The driver reads Driver.exe.config, which is written here with the endpoint on the
        // service's port.
        ZenroRenConfig(port).Save(Path.Combine(program, "Driver.exe.config"));
        return program;
    }

    // The driver's output; it must end by itself (Mono may crash on the way out, so its exit code isn't read).
    string RunProgram(string program)
    {
        // Running from another folder checks that the update finds its files by the program's
        // location, not the working directory.
        string elsewhere = Path.Combine(work, "elsewhere");
        Directory.CreateDirectory(elsewhere);
        var info = new ProcessStartInfo("mono", "\"" + Path.Combine(program, "Driver.exe") + "\"")
        {
            WorkingDirectory = elsewhere, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, StandardOutputEncoding = Encoding.UTF8
        };
        var output = new StringBuilder();
        using (Process driver = Process.Start(info))
        {
            driver.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
            driver.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
            driver.BeginOutputReadLine();
            driver.BeginErrorReadLine();
            // Waits up to 90 s. If the driver is still running, it is killed and then waited on
            // again before the assertion.
            bool ended = driver.WaitForExit(90000);
            if (!ended) driver.Kill();
            driver.WaitForExit();
            // The collected output becomes the failure message.
            lock (output) Assert.True(ended, output.ToString());
        }
        lock (output) return output.ToString();
    }

    string NewVersionFolder()
    {
        // The folder the service offers as the new version: a text file at the top and one in a
        // nested folder.
        string folder = Path.Combine(work, "new");
        Directory.CreateDirectory(Path.Combine(folder, "lang", "zh"));
        File.WriteAllText(Path.Combine(folder, "whatsnew.txt"), "new version");
        File.WriteAllText(Path.Combine(folder, "lang", "zh", "strings.txt"), "新版本");
        return folder;
    }

    [Fact]
    public void CheckForANewVersionDownloadsUnpacksAndStartsTheUpdater()
    {
        string[] current = UITools.GetAppVer().Split('.');
        current[current.Length - 1] = (int.Parse(current[current.Length - 1]) + 1).ToString();
        // The service is given the folder to pack and the version to report.
        using (var service = new Service(NewVersionFolder(), string.Join(".", current)))
        {
            string program = InstallProgram(service.Port);
            string output = RunProgram(program);
            Assert.Contains("MESSAGE 已检测到新版本" + string.Join(".", current), output);
            Assert.Contains("PROGRESS 助手更新包下载完成。", output);
            Assert.DoesNotContain("NOTHING STARTED", output);
            // Left to its finalizer, Mono's tray icon hangs or crashes the exit.
            Assert.Contains("TRAY DISPOSED", output);
            // The package is downloaded to Update and unpacked next to it.
            Assert.True(File.Exists(Path.Combine(program, "Update", "AssistantUpdate.zip")));
            Assert.True(File.Exists(Path.Combine(program, "Update", "AssistantUpdate", "lang", "zh", "strings.txt")));
            // The updater runs on after the program has exited.
            string copied = Path.Combine(program, "lang", "zh", "strings.txt");
            // Polls every 100 ms, for up to 20 s, for the updater to copy the files.
            for (int i = 0; i < 200 && !File.Exists(copied); i++) Thread.Sleep(100);
            Assert.True(File.Exists(copied), output);
            Assert.Equal("新版本", File.ReadAllText(copied));
            Assert.True(File.Exists(Path.Combine(program, "whatsnew.txt")));
        }
    }

    [Fact]
    public void CheckForANewVersionWithTheSameVersionHasNothingToUpdate()
    {
        // The service reports the program's own version, so there is nothing newer to get.
        using (var service = new Service(NewVersionFolder(), UITools.GetAppVer()))
        {
            string program = InstallProgram(service.Port);
            string output = RunProgram(program);
            Assert.Contains("MESSAGE 已是最新版本，无需升级！服务器版本：" + UITools.GetAppVer(), output);
            Assert.Contains("NOTHING STARTED", output);
            // No Update folder means nothing was downloaded.
            Assert.False(Directory.Exists(Path.Combine(program, "Update")));
        }
    }

    [Fact]
    public void SupplierUploadPriceDisplayAndQRCodeImage()
    {
        using (var service = new Service())
        {
            AssistantHelper helper = Register(service, "13800138002");
            // No SQL Server here: each batch's local save takes its database error path.
            helper.localDBOperater = new ZenroRen.Common.LocalDBOperater("Data Source=127.0.0.1,1;Connect Timeout=2;User ID=sa;Password=x");
            var form = new SyncSettingForm(helper);
            var progress = new List<string>();
            // Each progress message of the upload is recorded.
            form.bgw_BaseSync.ProgressChanged += (s, e) => progress.Add(((SyncState)e.UserState).ProgressBarMessage);
            // Twelve suppliers S1 to S12; the last digit of each phone number is i % 10.
            var suppliers = Enumerable.Range(1, 12).Select(i => new Supplier { Relation_no = "S" + i, Cust_name = "供应商" + i, Contacts = "联系人" + i, Phone = "1390000000" + (i % 10) }).ToList();
            helper.UploadSupplier(suppliers, form);
            // Every record reaches the platform even though each local save fails.
            Assert.Contains("正在同步供应商信息，已同步100%，同步12条记录，共12条记录。", progress);
            Assert.StartsWith("更新本地供应商信息失败", form.ErrorMessage);

            List<Supplier> onPlatform = List(helper, "10150").ToObject<List<Supplier>>();
            Assert.Equal(12, onPlatform.Count);
            // Hiding the price on two suppliers leaves exactly two with IsShowPrice false on the
            // platform.
            ResponseInfo hidden = helper.UpdateSupplierPriceState(onPlatform.Take(2).ToList(), false);
            Assert.True(hidden.Success, hidden.Message);
            Assert.Equal(2, List(helper, "10150").Count(s => !(bool)s["IsShowPrice"]));

            Supplier first = onPlatform.Single(s => s.Relation_no == "S1");
            ResponseInfo image = QRCodeTools.CreateSupplierQRCode(first, new ResponseInfo { Success = true }, first.AttentionQRCode, form);
            Assert.True(image.Success, image.Message);
            // The saved file starts with the PNG signature bytes.
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, File.ReadAllBytes((string)image.Data).Take(4).ToArray());
            // Stops the service early; its Dispose at the end of the using block then does
            // nothing.
            service.Dispose();
            // Stand-in gone: the cached file is used while it is newer than the build date, else it is fetched again.
            ResponseInfo cached = QRCodeTools.CreateSupplierQRCode(first, new ResponseInfo { Success = true }, first.AttentionQRCode, form);
            Assert.True(cached.Success, cached.Message);
            Assert.Equal(image.Data, cached.Data);
            // A build date a minute ahead makes the cached file count as old, so the image is
            // fetched again, and that fails with the service gone.
            first.QRCodeBuildDate = DateTime.Now.AddMinutes(1);
            Assert.False(QRCodeTools.CreateSupplierQRCode(first, new ResponseInfo { Success = true }, first.AttentionQRCode, form).Success);
        }
    }

    [Fact]
    public void PurchasersAndOperators()
    {
        using (var service = new Service())
        {
            AssistantHelper helper = Register(service, "13800138003");
            Assert.True(helper.AddPurchaser(new SupOperator { Oper_name = "采购甲", Phone = "13700000001", IsEnable = true }, null).Success);
            // A second purchaser with the same phone number is refused.
            Assert.False(helper.AddPurchaser(new SupOperator { Oper_name = "采购乙", Phone = "13700000001" }, null).Success);
            SupOperator purchaser = List(helper, "10153").ToObject<List<SupOperator>>().Single();
            purchaser.Oper_name = "采购丙";
            Assert.True(helper.UpdatePurchaser(purchaser, null).Success);
            purchaser.IsEnable = false;
            Assert.True(helper.UpdatePurchaserState(new List<SupOperator> { purchaser }, null).Success);
            Assert.Equal("采购丙", (string)List(helper, "10153")[0]["Oper_name"]);
            Assert.False((bool)List(helper, "10153")[0]["IsEnable"]);
            Assert.True(helper.DeletePurchasers(new List<SupOperator> { purchaser }, null).Success);
            Assert.Empty(List(helper, "10153"));
            // Deleting a purchaser that is already gone fails.
            Assert.False(helper.DeletePurchasers(new List<SupOperator> { purchaser }, null).Success);

            // A supplier's contact is its salesperson on the platform.
            helper.localDBOperater = new ZenroRen.Common.LocalDBOperater("Data Source=127.0.0.1,1;Connect Timeout=2;User ID=sa;Password=x");
            // Uploading a supplier creates its contact as a salesperson on the platform.
            helper.UploadSupplier(new List<Supplier> { new Supplier { Relation_no = "S1", Cust_name = "供应商", Contacts = "业务甲", Phone = "13600000001" } }, new SyncSettingForm(helper));
            SupOperator salesperson = List(helper, "10151").ToObject<List<SupOperator>>().Single();
            salesperson.IsEnable = false;
            Assert.True(helper.UpdateOperators(new List<SupOperator> { salesperson }, null).Success);
            Assert.False((bool)List(helper, "10151")[0]["IsEnable"]);

            // A new security code that the platform has never seen makes the next call fail as an
            // invalid code. The service output becomes the failure message.
            helper.UserSettingInfo.Security = Utils.GetSecurity();
            ResponseInfo refused = helper.UpdateOperators(new List<SupOperator> { salesperson }, null);
            Assert.False(refused.Success);
            Assert.True(refused.Message.Contains("安全码无效"), service.Output);
        }
    }

    [Fact]
    public void HeadOfficeLoginFailureNamesTheHeadOfficeAccount()
    {
        // A port that takes the connection and closes it: no SQL Server answers there.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // Accepts one connection and closes it at once, so the SQL client's login to the head
        // office fails.
        listener.BeginAcceptTcpClient(r => listener.EndAcceptTcpClient(r).Close(), null);
        string port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
        // The head office and shop accounts differ, so the message shows which one was used.
        var setting = new UserSetting { HeadDBIP = "127.0.0.1", HeadDBPort = port, HeadDBName = "hq", HeadDBAccount = "hq_user", DBAccount = "shop_user" };
        ResponseInfo result = new ZenroRen.Common.LocalDBOperater(setting.GetDBConnectString()).CheckHeadDBConnect(setting);
        listener.Stop();
        Assert.False(result.Success);
        // The failure names the head office account, not the shop's.
        Assert.Contains("用户“hq_user”登陆失败", result.Message);
    }
}
