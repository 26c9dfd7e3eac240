/*
 * xUnit tests that drive the order assistant's main form, settings wizard, sync-interval form and
 * help form by setting their controls and calling their private event handlers through reflection.
 * Each test runs inside Ui.Run, which moves to a fresh temporary working directory and starts a
 * WinForms timer on the test thread. On each tick the timer records and answers any visible
 * message box, and runs the handler registered with When once for each matching form. Tests
 * register their handlers before creating MainForm, then call Pump to run the message loop until a
 * flag set by a handler turns true. ClosedPort provides a local port with no listener, so every
 * database step ends in its failure path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZenroRen;
using ZenroRen.Core;
using ZenroRen.Model;

namespace Enterprise.Tests
{
    /// <summary>
    /// Part 004: the order assistant's start, settings wizard, sync interval and tray, driven
    /// through the forms' own handlers under Xvfb. No SQL Server runs here: its jobs end in the
    /// error paths the code has (a connection attempt lasts the client's 15 s timeout).
    /// </summary>
    public class ZenroRenTests
    {
        /// <summary>
        /// Relative path, so it resolves against the working directory that Run sets. Each test
        /// therefore starts with no settings file unless it writes one itself.
        /// </summary>
        static readonly string SettingFile = Path.Combine("ServiceSetting", "UserSetting.bat");

        [Fact]
        public void Start_ShowsTitleAndTray_OpensWizardPrefilledFromStartArgument()
        {
            // The wizard handler runs later, inside a timer tick while Pump spins. Its results go
            // into these locals, which stay null until it runs.
            Ui.Run(ui =>
            {
                // dbIp doubles as the pump's exit signal, because it is the last value the handler
                // reads before cancelling.
                string step = null, product = null, dbIp = null, dbName = null, dbAccount = null, dbPassWord = null;
                bool accountReadOnly = false;
                ui.When<ServiceSettingForm>(f =>
                {
                    product = Ui.Get<ComboBox>(f, "cbProjectType").Text;
                    step = Ui.Get<int>(f, "CurrentStep").ToString();
                    // The read-only state of the database account box is read on the first page,
                    // before the wizard leaves it.
                    accountReadOnly = Ui.Get<TextBox>(f, "txtDBAccount").ReadOnly;
                    // Valid phone, matching passwords of ten letters and digits, and an SMS code
                    // let btnNext_Click pass the account step. The database page prefilled from
                    // the start argument then becomes readable.
                    FillAccount(f, "13800138000", "abc123456x", "abc123456x", "1234");
                    Ui.Call(f, "btnNext_Click");
                    dbIp = Ui.Get<TextBox>(f, "txtDBIP").Text;
                    dbName = Ui.Get<TextBox>(f, "txtDBName").Text;
                    dbAccount = Ui.Get<TextBox>(f, "txtDBAccount").Text;
                    dbPassWord = Ui.Get<TextBox>(f, "txtDBPassWord").Text;
                    Ui.Call(f, "btnCencel_Click");
                });
                // The product name is matched case-insensitively against the product code.
                using (MainForm form = new MainForm("pos9\"Data Source=127.0.0.1,1433;Initial Catalog=shopdb;User id=sa;password=pw1"))
                {
                    // Show is needed for the Visible and tray checks below.
                    form.Show();
                    Assert.True(form.Visible);
                    // The title is expected to be the product name followed by whatever
                    // UITools.GetAppVer returns.
                    Assert.Equal("云采订单助手" + ZenroRen.Common.UITools.GetAppVer(), form.Text);
                    NotifyIcon tray = Ui.Get<NotifyIcon>(form, "notifyIcon1");
                    Assert.True(tray.Visible);
                    Assert.NotNull(tray.Icon);
                    Assert.Equal("云采订单助手", tray.Text);
                    // Waits up to 10 s for the wizard handler. The assertions below run after the
                    // form is disposed.
                    ui.Pump(() => dbIp != null, 10000);
                }
                // 专卖9 has only the headquarters edition, so a start argument opens the account step.
                Assert.Equal("专卖9", product);
                // CurrentStep is read as an int and compared as text, so the account step is
                // expected to be number 2.
                Assert.Equal("2", step);
                Assert.True(accountReadOnly);
                Assert.Equal(new[] { "127.0.0.1,1433", "shopdb", "sa", "pw1" }, new[] { dbIp, dbName, dbAccount, dbPassWord });
            });
        }

        [Fact]
        public void Start_WithASettingsFileHoldingNoUserSetting_CountsAsNoSettingsAndOpensTheWizard()
        {
            Ui.Run(ui =>
            {
                // A settings file that holds something else (here a type the reader refuses) counts
                // as no settings.
                Directory.CreateDirectory("ServiceSetting");
                // The file holds a serialized Uri rather than a user setting, so the program's
                // reader must reject its contents.
                using (FileStream fs = File.Create(SettingFile))
                {
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(fs, new Uri("http://127.0.0.1/"));
                }
                // Only cancels. The test checks that the wizard opened, not what it shows.
                ui.When<ServiceSettingForm>(f => Ui.Call(f, "btnCencel_Click"));
                using (MainForm form = new MainForm())
                {
                    // The settings were already read and rejected inside the constructor, before
                    // any message pumping.
                    Assert.Null(form.serviceSetting.UserSettingInfo);
                    Assert.Equal("未设置", Ui.Get<Label>(form, "lbUserAccount").Text);
                    // ui.Handled turns true once the cancel handler has run, so this waits for the
                    // wizard's automatic opening.
                    ui.Pump(() => ui.Handled, 10000);
                }
                Assert.True(ui.Handled);
            });
        }

        [Fact]
        public void Wizard_ProductEditionAndAccountSteps_CheckWhatANewUserTypes()
        {
            Ui.Run(ui =>
            {
                // Observations are gathered as strings and compared in one assertion after the
                // form is gone.
                var seen = new List<string>();
                bool done = false;
                ui.When<ServiceSettingForm>(f =>
                {
                    var product = Ui.Get<ComboBox>(f, "cbProjectType");
                    var edition = Ui.Get<ComboBox>(f, "cbProgrameType");
                    var dbName = Ui.Get<TextBox>(f, "txtDBName");
                    // 商锐9.5 offers both editions; a branch skips the account step and its
                    // database name takes the "_branch" suffix.
                    product.SelectedItem = "商锐9.5";
                    seen.Add("edition enabled " + edition.Enabled);
                    // Index 1 is the branch edition, as the "_branch" database name recorded next
                    // shows.
                    edition.SelectedIndex = 1;
                    Ui.Call(f, "btnNext_Click");
                    // Each step's page shows its fields.
                    seen.Add("branch step " + Ui.Get<int>(f, "CurrentStep") + " " + dbName.Text + " " + dbName.Visible);
                    // Goes back and resets to index 0, the headquarters edition, so the later
                    // btnNext_Click reaches the account step.
                    Ui.Call(f, "btnLast_Click");
                    edition.SelectedIndex = 0;
                    // A headquarters-only product locks the edition.
                    product.SelectedItem = "eshop5";
                    seen.Add("eshop5 edition enabled " + edition.Enabled);
                    product.SelectedItem = "商锐9.5";
                    Ui.Call(f, "btnNext_Click");
                    // Expected "hq step 2 True": the headquarters edition stops on the account
                    // page.
                    seen.Add("hq step " + Ui.Get<int>(f, "CurrentStep") + " " + Ui.Get<TextBox>(f, "txtAccount").Visible);

                    // "123" fails the phone check when a code is requested. The next click then
                    // fails on the empty password.
                    FillAccount(f, "123", "", "", "");
                    Ui.Call(f, "btnGetQRCode_Click");          // phone number checked before any request
                    Ui.Call(f, "btnNext_Click");               // empty password
                    FillAccount(f, "13800138000", "abcdefghij", "abcdefghij", "");
                    Ui.Call(f, "btnNext_Click");               // letters only
                    FillAccount(f, "13800138000", "abc12", "abc12", "");
                    Ui.Call(f, "btnNext_Click");               // too short
                    FillAccount(f, "13800138000", "abc123456x", "abc123456y", "");
                    Ui.Call(f, "btnNext_Click");               // confirmation differs
                    FillAccount(f, "13800138000", "abc123456x", "abc123456x", "");
                    Ui.Call(f, "btnNext_Click");               // no SMS code
                    // None of the six rejected attempts above moves the wizard, so the step is
                    // still 2. Each one adds exactly one message, in the order asserted at the
                    // end.
                    seen.Add("still step " + Ui.Get<int>(f, "CurrentStep"));
                    FillAccount(f, "13800138000", "abc123456x", "abc123456x", "1234");
                    // Only now, with every account field valid, does the wizard advance to the
                    // database step.
                    Ui.Call(f, "btnNext_Click");
                    seen.Add("db step " + Ui.Get<int>(f, "CurrentStep") + " " + dbName.Visible);

                    // Port 1-65535, checked before any connection is tried.
                    foreach (string port in new[] { "0", "65536", "x" })
                    {
                        // 0 is below the range, 65536 above it, and "x" is not a number. The
                        // assertion expects the same range message for all three.
                        Ui.Get<TextBox>(f, "txtDBPort").Text = port;
                        Ui.Call(f, "btnCheckDBConnect_Click");
                    }
                    // Opens the help form from inside this handler. The inner timer started in
                    // Tick reaches it and runs the SettingHelpForm handler.
                    Ui.Call(f, "btnHelp_Click");
                    Ui.Call(f, "btnCencel_Click");
                    done = true;
                });
                string help = null;
                // Captures the help text and closes the help form, so btnHelp_Click returns and
                // this handler can continue.
                ui.When<SettingHelpForm>(f =>
                {
                    help = Ui.Get<TextBox>(f, "txtHelp").Text;
                    Ui.Call(f, "btnClose_Click");
                });
                using (MainForm form = new MainForm())
                {
                    // done is set as the last step of the wizard handler, after its cancel.
                    ui.Pump(() => done, 10000);
                }
                Assert.Contains("测试连接", help);
                // Order matters: each entry was appended in the sequence the handler ran.
                Assert.Equal(new[] { "edition enabled True", "branch step 3 pos95_branch True", "eshop5 edition enabled False", "hq step 2 True", "still step 2", "db step 3 True" }, seen);
                string port65535 = "“数据库端口”需在1~65535之间。";
                Assert.Equal(new[] {
                    "手机号码格式不正确。", "“密码”不能为空。",
                    "“密码”需大于8位字符，且由字母及数字组成。", "“密码”需大于8位字符，且由字母及数字组成。",
                    "“密码”与“确认密码”不一致。", "“短信验证码”不能为空。",
                    port65535, port65535, port65535 }, ui.Messages);
            });
        }

        [Fact]
        public void Wizard_TestConnection_WhereNoServerAnswers_ShowsTheWizardsFailureMessage()
        {
            Ui.Run(ui =>
            {
                // Nothing listens on this port, so the connection test fails instead of reaching a
                // server.
                int port = ClosedPort();
                bool done = false;
                ui.When<ServiceSettingForm>(f =>
                {
                    FillDB(f, port);
                    // The connection test reports its failure in a message box, which the inner
                    // timer records and answers.
                    Ui.Call(f, "btnCheckDBConnect_Click");
                    Ui.Call(f, "btnCencel_Click");
                    done = true;
                });
                using (MainForm form = new MainForm())
                {
                    // Opens the wizard through the main form's settings button rather than waiting
                    // for an automatic opening.
                    Ui.Call(form, "btnServiceSetting_Click");
                    // Pump ends as soon as done is true, or after 1 s at the latest.
                    ui.Pump(() => done, 1000);
                }
                // The expected text embeds the IP, the chosen port and the database name exactly
                // as FillDB set them.
                Assert.Equal(new[] { string.Format("连接失败，无法打开数据库IP为“127.0.0.1”端口为“{0}”所请求的数据库“shopdb”，登陆失败，请确认网络连接是否畅通，数据库设置是否正确。", port) }, ui.Messages);
            });
        }

        [Fact]
        public void Wizard_Save_WritesUserSetting_WhichTheNextStartReadsBack()
        {
            Ui.Run(ui =>
            {
                int port = ClosedPort();
                bool saved = false;
                ui.When<ServiceSettingForm>(f =>
                {
                    // With 商锐9.5 and index 0 (headquarters), the wizard passes through the account
                    // step before reaching the database step.
                    Ui.Get<ComboBox>(f, "cbProjectType").SelectedItem = "商锐9.5";
                    Ui.Get<ComboBox>(f, "cbProgrameType").SelectedIndex = 0;
                    Ui.Call(f, "btnNext_Click");
                    FillAccount(f, "13800138000", "abc123456x", "abc123456x", "1234");
                    Ui.Call(f, "btnNext_Click");
                    FillDB(f, port);
                    // The settings are saved first; setting up the database then fails (no server),
                    // the wizard says so and stays open.
                    Ui.Call(f, "btnSave_Click");
                    // Checked inside the handler, after the save click returns and before
                    // cancelling, so the file exists even though the database setup failed.
                    saved = File.Exists(SettingFile);
                    Ui.Call(f, "btnCencel_Click");
                });
                using (MainForm form = new MainForm())
                {
                    ui.Pump(() => ui.Handled, 10000);
                }
                Assert.True(saved);
                // Single requires exactly one message box during the whole wizard run: the
                // connection failure.
                Assert.StartsWith("连接失败，无法打开数据库IP为“127.0.0.1”", ui.Messages.Single());

                // The next start reads the file back (its database check fails again, so the start
                // waits 20 s and retries before it shows them).
                using (MainForm next = new MainForm())
                {
                    // These labels are filled in from the file the wizard wrote, which shows the
                    // save round-trips.
                    Assert.Equal("13800138000", Ui.Get<Label>(next, "lbUserAccount").Text);
                    Assert.Equal("127.0.0.1", Ui.Get<Label>(next, "lbDBIP").Text);
                    Assert.Equal("shopdb", Ui.Get<Label>(next, "lbDBName").Text);
                    // The failed database check leaves the state label showing the not-initialized
                    // text and keeps the auto-sync button disabled.
                    Assert.Equal("助手未初始化成功。", Ui.Get<Label>(next, "lbUserSettingState").Text);
                    Assert.False(Ui.Get<Button>(next, "BtnAutoSyncSetting").Enabled);
                    Assert.True(next.serviceSetting.UserSettingInfo.IsHeadquarters);
                    // The port is stored as a string, so it is compared with port.ToString().
                    Assert.Equal(port.ToString(), next.serviceSetting.UserSettingInfo.DBPort);
                }
            });
        }

        [Fact]
        public void AutoSyncInterval_SavedByItsForm_IsSetOnTheSyncTimerAtTheNextStart()
        {
            Ui.Run(ui =>
            {
                // Writes the settings directly through the helper, with no wizard and no database
                // step.
                AssistantHelper helper = new AssistantHelper();
                Assert.True(helper.SaveUserSetting(new UserSetting() { Account = "13800138000", DBIP = "127.0.0.1", DBName = "shopdb", IsHeadquarters = true }).Success);
                // Loads the file back into this helper, so Init sees a current setting.
                Assert.True(helper.LoadUserSetting());
                using (AutoSyncSettingForm form = new AutoSyncSettingForm())
                {
                    form.Init(helper);
                    // A new setting starts at 5 minutes.
                    Assert.Equal(5m, Ui.Get<NumericUpDown>(form, "nudInterval").Value);
                    // 2 minutes. The main form should then convert this to 2 × 60 × 1000 = 120000
                    // ms.
                    Ui.Get<NumericUpDown>(form, "nudInterval").Value = 2;
                    Ui.Call(form, "btnSave_Click");
                    // A successful save closes the form with OK.
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }
                using (MainForm next = new MainForm())
                {
                    Assert.Equal(2 * 60 * 1000, next.serviceSetting.UserSettingInfo.SyncInterval);
                    // The same 120000 ms is expected on the form's sync timer, not only in the
                    // loaded setting.
                    Assert.Equal(2 * 60 * 1000, Ui.Get<System.Windows.Forms.Timer>(next, "timer_RegularSync").Interval);
                }
            });
        }

        [Fact]
        public void Tray_LeftClickRestores_CloseHides_ClearLog_ExitAsksThenExits()
        {
            Ui.Run(ui =>
            {
                ui.When<ServiceSettingForm>(f => Ui.Call(f, "btnCencel_Click"));
                // Not wrapped in using: the exit path at the end of the test is expected to
                // dispose it.
                MainForm form = new MainForm();
                form.Show();
                // Lets the wizard that opens automatically be cancelled before the tray checks
                // begin.
                ui.Pump(() => ui.Handled, 10000);

                // Closing is expected to hide the form and remove it from the taskbar, not dispose
                // it.
                form.Close();
                Assert.False(form.IsDisposed);
                Assert.False(form.Visible);
                Assert.False(form.ShowInTaskbar);

                // The handler receives a left-button click with one click count at position (0,0).
                Ui.Call(form, "notifyIcon1_MouseClick_1", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                Assert.True(form.Visible);
                Assert.True(form.ShowInTaskbar);
                Assert.Equal(FormWindowState.Normal, form.WindowState);

                form.txtSyncLog.Text = "2026-01-01 10:00:同步订单信息成功。\r\n";
                // Clearing the log should empty the text box entirely.
                Ui.Call(form, "btnClearLog_Click");
                Assert.Equal("", form.txtSyncLog.Text);

                // Application.Exit asks every open form to close and then posts a quit message to
                // the thread that opened the process's first window (maybe another test's). A form
                // of this test refuses that close, which ends Exit before the quit message and
                // shows that the exit was asked for.
                bool exitAsked = false;
                // The guard stays open for the whole exit check and is disposed when the block
                // ends.
                using (Form guard = new Form() { ShowInTaskbar = false })
                {
                    guard.FormClosing += (s, e) =>
                    {
                        // Only the close requested by Application.Exit is cancelled. Other closes,
                        // such as disposal, pass through.
                        if (e.CloseReason == CloseReason.ApplicationExitCall)
                        {
                            exitAsked = true;
                            e.Cancel = true;
                        }
                    };
                    guard.Show();
                    NotifyIcon tray = Ui.Get<NotifyIcon>(form, "notifyIcon1");
                    var exit = new ToolStripItemClickedEventArgs(Ui.Get<ToolStripMenuItem>(form, "closePrograme"));
                    // The first exit confirmation is declined, so the form must survive and Exit
                    // must not be called.
                    ui.Answer = DialogResult.No;
                    Ui.Call(form, "MinMenu_ItemClicked", null, exit);
                    Assert.False(form.IsDisposed);
                    Assert.False(exitAsked);
                    // The second confirmation is accepted. The form is disposed, the tray icon is
                    // hidden and Exit is reached.
                    ui.Answer = DialogResult.Yes;
                    Ui.Call(form, "MinMenu_ItemClicked", null, exit);
                    Assert.True(form.IsDisposed);
                    Assert.False(tray.Visible);
                    Assert.True(exitAsked);
                }
                // One prompt per menu click, with the same text both times.
                Assert.Equal(new[] { "确定要退出程序吗？自动同步功能将不可用！", "确定要退出程序吗？自动同步功能将不可用！" }, ui.Messages);
            });
        }

        /// <summary>
        /// The SMS code goes into the box named txtQRCode.
        /// </summary>
        static void FillAccount(Form f, string account, string passWord, string rePassWord, string smsCode)
        {
            Ui.Get<TextBox>(f, "txtAccount").Text = account;
            Ui.Get<TextBox>(f, "txtPassWord").Text = passWord;
            Ui.Get<TextBox>(f, "txtRePassWord").Text = rePassWord;
            Ui.Get<TextBox>(f, "txtQRCode").Text = smsCode;
        }

        /// <summary>
        /// Fixed values everywhere except the port, which the caller passes as a closed port.
        /// </summary>
        static void FillDB(Form f, int port)
        {
            Ui.Get<TextBox>(f, "txtDBIP").Text = "127.0.0.1";
            Ui.Get<TextBox>(f, "txtDBPort").Text = port.ToString();
            Ui.Get<TextBox>(f, "txtDBAccount").Text = "sa";
            Ui.Get<TextBox>(f, "txtDBPassWord").Text = "pw";
            Ui.Get<TextBox>(f, "txtDBName").Text = "shopdb";
        }

        /// <summary>A port on 127.0.0.1 where nothing listens.</summary>
        static int ClosedPort()
        {
            // Port 0 lets the system pick a free port. After Stop nothing listens on it, though
            // nothing reserves it either.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Runs a test in a fresh working directory (where the program keeps ServiceSetting\), and
        /// answers the dialogs the code opens: a timer on the test's thread sees each message box
        /// (records its text and answers it) and each form given to When.
        /// </summary>
        sealed class Ui
        {
            /// <summary>
            /// The framework's internal message box type, looked up by name. If it is not found the
            /// result is null, and no form's type matches it in Tick.
            /// </summary>
            static readonly Type MessageBoxForm = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic);
            /// <summary>
            /// Message box texts, in the order the boxes were seen.
            /// </summary>
            public readonly List<string> Messages = new List<string>();
            /// <summary>
            /// The answer for boxes whose buttons are not OK-only. Tests change it between clicks.
            /// </summary>
            public DialogResult Answer = DialogResult.Yes;
            /// <summary>
            /// Set after any When handler finishes, including one that threw.
            /// </summary>
            public bool Handled;
            /// <summary>
            /// Keyed by exact form type. A second When for the same type replaces the first
            /// handler.
            /// </summary>
            readonly Dictionary<Type, Action<Form>> handlers = new Dictionary<Type, Action<Form>>();
            /// <summary>
            /// Ensures each form instance is recorded or handled only once, even though it stays
            /// open across several ticks.
            /// </summary>
            readonly HashSet<Form> seen = new HashSet<Form>();
            /// <summary>
            /// Holds only the first exception from a handler. Run rethrows it after cleanup.
            /// </summary>
            Exception error;

            public static void Run(Action<Ui> body)
            {
                // A unique directory per call, so tests running in parallel each start without a
                // settings file.
                string dir = Path.Combine(Path.GetTempPath(), "zenroren-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                string oldDir = Environment.CurrentDirectory;
                Ui ui = new Ui();
                try
                {
                    Environment.CurrentDirectory = dir;
                    // The timer belongs to the test thread and ticks only while that thread pumps
                    // messages. It is disposed when the body ends.
                    using (System.Windows.Forms.Timer timer = ui.NewTimer())
                    {
                        body(ui);
                    }
                }
                finally
                {
                    // Restored before deletion, because the directory cannot be removed while it
                    // is the current directory.
                    Environment.CurrentDirectory = oldDir;
                    // An IOException during deletion is swallowed, so leftover files do not fail
                    // the test.
                    try { Directory.Delete(dir, true); } catch (IOException) { }
                }
                if (ui.error != null)
                {
                    // Wraps the handler's exception and keeps the original as the inner exception.
                    throw new Exception(ui.error.Message, ui.error);
                }
            }

            System.Windows.Forms.Timer NewTimer()
            {
                // Ticks every 50 ms, but only while the thread pumps messages: in Pump, DoEvents
                // or a modal dialog's loop.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 50 };
                timer.Tick += (s, e) => Tick();
                timer.Start();
                return timer;
            }

            public void When<T>(Action<T> act) where T : Form
            {
                // Wraps the typed action so the dictionary can store one delegate type for every
                // form type.
                handlers[typeof(T)] = f => act((T)f);
            }

            /// <summary>Runs the message loop until done() or the time is up.</summary>
            public void Pump(Func<bool> done, int timeoutMs)
            {
                DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
                // Also stops as soon as a handler has failed, so an error is not hidden behind a
                // timeout.
                while (!done() && error == null && DateTime.Now < end)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                // One last pass to process messages queued just before the loop ended.
                Application.DoEvents();
            }

            void Tick()
            {
                // A snapshot, because handlers open and close forms and would otherwise change
                // OpenForms during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    // Forms of other threads are other tests' (they run in parallel).
                    if (!f.Visible || seen.Contains(f) || f.InvokeRequired)
                    {
                        continue;
                    }
                    Action<Form> handler;
                    if (f.GetType() == MessageBoxForm)
                    {
                        seen.Add(f);
                        // The box's text and buttons are read from non-public fields of the
                        // internal type by name.
                        Messages.Add((string)MessageBoxForm.GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                        var buttons = (MessageBoxButtons)MessageBoxForm.GetField("msgbox_buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                        // Setting DialogResult ends the box's modal loop. OK-only boxes always get
                        // OK, any other box gets Answer.
                        f.DialogResult = buttons == MessageBoxButtons.OK ? DialogResult.OK : Answer;
                    }
                    else if (handlers.TryGetValue(f.GetType(), out handler))
                    {
                        // Marked before the handler runs, so ticks of the inner timer do not start
                        // this handler again.
                        seen.Add(f);
                        // A timer does not tick again while its Tick runs, so the dialogs the
                        // handler opens are answered by another one.
                        using (System.Windows.Forms.Timer inner = NewTimer())
                        {
                            try
                            {
                                handler(f);
                            }
                            catch (Exception e)
                            {
                                // Closing the failed form ends its modal loop, so the code that
                                // opened it returns instead of hanging the test.
                                error = error ?? e;
                                f.Close();
                            }
                        }
                        Handled = true;
                    }
                }
            }

            public static T Get<T>(object o, string name)
            {
                // Reads a field, public or not, by name. An int field is unboxed by the cast.
                return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
            }

            /// <summary>Calls a form's own handler; handlers of two arguments get (null, EventArgs.Empty) unless given.</summary>
            public static void Call(object o, string method, params object[] args)
            {
                MethodInfo m = o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                // A two-parameter handler called without arguments gets (null, EventArgs.Empty).
                // Explicit arguments pass through unchanged.
                if (args.Length == 0 && m.GetParameters().Length == 2)
                {
                    args = new object[] { null, EventArgs.Empty };
                }
                try
                {
                    m.Invoke(o, args);
                }
                catch (TargetInvocationException e)
                {
                    // Rethrows the handler's own exception, so assertion failures inside forms
                    // surface as themselves rather than as a reflection wrapper.
                    throw e.InnerException;
                }
            }
        }
    }
}
