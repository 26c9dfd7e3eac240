/*
 * Main tray-resident window of the assistant: construction runs Init, which loads settings through
 * AssistantHelper, reads an optional start argument into startParam and opens the service-setting
 * dialog if loading fails. SetCtrlState turns the loaded UserSettingInfo into button states and
 * labels, and it starts timer_RegularSync only when initialisation succeeded. Each tick runs
 * bgw_RegularSync, whose progress reports are appended to txtSyncLog and logged, and whose
 * completion restarts the timer. The update download runs in bgw_DownloadUpdatePackage: a progress
 * window follows its reports, and CopyUpdateFile runs only when updateErrorMsg stays empty.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using ZenroRen.Common;
using ZenroRen.Core;
using ZenroRen.Core.Log;
using ZenroRen.Core.Utils;
using ZenroRen.Model;
namespace ZenroRen
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Shared by every settings dialog and by the sync worker; it is public so helpers
		/// receiving this form can reach it.
		/// </summary>
		public AssistantHelper serviceSetting;

		/// <summary>
		/// Filled by Init only when the start argument parses, then handed to ServiceSettingForm on
		/// every opening.
		/// </summary>
		StartParam startParam = new StartParam();

		/// <summary>
		/// Non-null while an update download is in progress; the download worker refuses to start
		/// again until completion resets it to null.
		/// </summary>
		PyncProgressForm updateProgressForm;
		/// <summary>
		/// Cleared before each download; a non-empty value at completion is shown and blocks
		/// CopyUpdateFile.
		/// </summary>
		public string updateErrorMsg = string.Empty;

        public string startArg = string.Empty;
		public MainForm()
		{
			InitializeComponent();
            RegeditUtil.SetAutoStart(Application.ExecutablePath);
            Init();
		}
        /// <summary>
        /// startArg is stored before Init because Init splits it into startParam.
        /// </summary>
        public MainForm(string arg)
        {
            startArg = arg;
            InitializeComponent();
            RegeditUtil.SetAutoStart(Application.ExecutablePath);
            Init();
        }
		private void btnServiceSetting_Click(object sender, EventArgs e)
		{
			ShowServiceSettingForm();
		}
		private void btnCheckNewVersion_Click(object sender, EventArgs e)
		{
			UpdateHelper.CheckVersion(serviceSetting, this);
		}

        private void BtnPurchaserSetting_Click(object sender, EventArgs e)
        {
            ShowPurchaserSettingForm();
        }

        private void BtnOperatorSetting_Click(object sender, EventArgs e)
        {
            ShowOperatorSettingForm();
        }

        private void BtnSyncSetting_Click(object sender, EventArgs e)
        {
            ShowSyncSettingForm();
        }
        private void BtnAutoSyncSetting_Click(object sender, EventArgs e)
        {
            ShowAutoSyncSettingForm();
        }
        private void btnClearLog_Click(object sender, EventArgs e)
        {
            txtSyncLog.Text = "";
        }
        
        /// <summary>
        /// 检查同步日志超过500行，清空
        /// </summary>
        void CheckAndClearLogTxt()
        {
            // Runs before each new log entry is appended, so an overflowing log is emptied first
            // and the new entry starts the fresh text.
            if (txtSyncLog.Lines.Count() > 500)
            {
                txtSyncLog.Text = "";
            }
        }
		private void Init()
		{
			this.serviceSetting = new AssistantHelper();
            // The result decides the later steps: retry, error message, or the delayed settings
            // dialog.
            ResponseInfo response = this.serviceSetting.Init();
            string assitantProgrameName = this.serviceSetting.GetAssistantProgrameName();
            Text = string.Format("{0}{1}", assitantProgrameName, UITools.GetAppVer());
            notifyIcon1.BalloonTipText = string.Format("{0}运行中.....", assitantProgrameName);
            notifyIcon1.Text = assitantProgrameName;
            notifyIcon1.ShowBalloonTip(2000,"提示", notifyIcon1.BalloonTipText, ToolTipIcon.Info);
			//如果运行参数不为空，则自动配置助手参数，参数中用双引号分开，前面是产品名，后面是数据库连接串
            // Exactly one double quote must split the argument, e.g. 产品名"Data Source=host;User
            // id=sa;password=x gives two parts; an empty argument or extra quotes leave startParam
            // unfilled.
            string[] runParams = startArg.Split('"');//参数形式如：产品名"Data Source=数据库地址;User id=账号;password=密码
            if (runParams.Length == 2)
            {
                startParam.ProductName = runParams[0];
                SqlConnectionStringBuilder sqlConnectionStringBuilder = new SqlConnectionStringBuilder(runParams[1]);
                startParam.Ip = sqlConnectionStringBuilder.DataSource;
                startParam.DataBaseName = sqlConnectionStringBuilder.InitialCatalog;
                startParam.UserName = sqlConnectionStringBuilder.UserID;
                startParam.UserPwd = sqlConnectionStringBuilder.Password;
            }
            // A failure that carries a message blocks the UI thread for 20 000 ms (20 s) and then
            // retries Init once; a silent failure goes straight on.
            if (!response.Success && !string.IsNullOrEmpty(response.Message))
            {//初始化不成功，而且有消息如需要重启数据库服务
                System.Threading.Thread.Sleep(20000);
                response = this.serviceSetting.Init();
            }
            if (!response.Success)
            {
                // timer1 ticks every 200 ms, so the settings dialog opens just after the form is
                // up rather than inside the constructor.
                timer1.Tick += new EventHandler(this.timer1_Tick);
                timer1.Start();
            }
            else if (!string.IsNullOrEmpty(response.Message))
            {
                // Success with a message is reported but does not stop start-up.
                UITools.Error(response.Message);
            }
            SetCtrlState();
		}
		private void timer1_Tick(object sender, EventArgs e)
		{
			ShowServiceSettingForm();
		}
		private void ShowServiceSettingForm()
		{
			// Stopping timer1 first makes the timer-driven call open the dialog only once.
			timer1.Stop();
			ServiceSettingForm serviceSettingForm = new ServiceSettingForm();
			serviceSettingForm.Init(this.serviceSetting,this.startParam);
			if (serviceSettingForm.ShowDialog() == DialogResult.OK)
			{
				this.SetCtrlState();
                // Only a headquarters user is offered the supplier QR-code dialog right after a
                // successful setup.
                if (serviceSetting.UserSettingInfo.IsHeadquarters)
                {
                    if (MessageBox.Show("助手设置成功，是否开始生成供应商注册二维码？", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        this.ShowSyncSettingForm();
                    }
                }
			}
			serviceSettingForm.Dispose();
		}
		private void MainForm_Load(object sender, EventArgs e)
		{
			this.SizeChanged += new EventHandler(FrmMain_SizeChanged);
			this.FormClosing += new FormClosingEventHandler(MainForm_FormClosing);
		}
		private void FrmMain_SizeChanged(object sender, EventArgs e)
		{
			// A minimised window drops its taskbar button, leaving only the tray icon.
			if (this.WindowState == FormWindowState.Minimized)
			{
				this.ShowInTaskbar = false;
			}
		}
		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Every close request is cancelled and the form is hidden instead, so the program
			// keeps syncing from the tray.
			e.Cancel = true;
			this.Hide();
			this.ShowInTaskbar = false;
		}
		private void notifyIcon1_MouseClick_1(object sender, MouseEventArgs e)
		{
			switch (e.Button)
			{
			// A left click on the tray icon restores the hidden or minimised window and its
			// taskbar button.
			case MouseButtons.Left:
				this.WindowState = FormWindowState.Normal;
				this.Visible = true;
				this.Show();
				this.ShowInTaskbar = true;
				break;
			}
		}
		private void notifyIcon1_MouseClick(object sender, MouseEventArgs e)
		{
			switch (e.Button)
			{
			case MouseButtons.Right:
				MinMenu.Show();
				break;
			}
		}
		private void MinMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if (e.ClickedItem.Name == "closePrograme")
			{
				if (MessageBox.Show("确定要退出程序吗？自动同步功能将不可用！", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					notifyIcon1.Visible = false;
					// Close is cancelled by MainForm_FormClosing, so the program actually ends
					// through Dispose and Application.Exit.
					this.Close();
					this.Dispose(true);
					Application.Exit();
				}
			}
		}

        private void ShowPurchaserSettingForm()
        {
            PurchaserSettingForm productSyncForm = new PurchaserSettingForm(serviceSetting);
            productSyncForm.LoadList();
            productSyncForm.ShowDialog();
            productSyncForm.Dispose();
        }

        private void ShowOperatorSettingForm()
        {
            OperatorSettingForm operatorSettingForm = new OperatorSettingForm(serviceSetting);
            operatorSettingForm.LoadList();
            operatorSettingForm.ShowDialog();
            operatorSettingForm.Dispose();
        }
		//扫码注册供应商
		private void ShowSyncSettingForm()
		{
			SyncSettingForm productSyncForm = new SyncSettingForm(serviceSetting);
            productSyncForm.LoadList();
			if (productSyncForm.ShowDialog() == DialogResult.OK)
            {
                UITools.Alert("同步设置成功。");
            }
			// The QR image is disposed explicitly because disposing the form does not dispose a
			// PictureBox image.
			if (productSyncForm.pictureQRCode.Image != null)
			{
				productSyncForm.pictureQRCode.Image.Dispose();
			}
			productSyncForm.Dispose();
			// Settings may have changed in the dialog, so buttons, labels and the sync timer are
			// rebuilt.
			this.SetCtrlState();
        }
        /// <summary>
        /// 自动同步参数设置，只在助手初始化成功时该按钮可用
        /// </summary>
        private void ShowAutoSyncSettingForm()
        {
            AutoSyncSettingForm autoSyncSettingForm = new AutoSyncSettingForm();
            autoSyncSettingForm.Init(this.serviceSetting);
            if (autoSyncSettingForm.ShowDialog() == DialogResult.OK)
            {
                UITools.Alert("自动同步设置成功。");
            }
            autoSyncSettingForm.Dispose();
            this.SetCtrlState();
        }

		private void SetCtrlState()
		{
			// Everything is disabled and the sync timer stopped first, so a missing helper or
			// UserSettingInfo leaves the form locked.
			this.BtnSyncSetting.Enabled = false;
            this.BtnPurchaserSetting.Enabled = false;
            this.BtnOperatorSetting.Enabled = false;
            this.BtnAutoSyncSetting.Enabled = false;
            this.timer_RegularSync.Stop();
            if (this.serviceSetting != null && this.serviceSetting.UserSettingInfo != null)
            {
                this.BtnSyncSetting.Visible = this.serviceSetting.UserSettingInfo.IsHeadquarters;
                this.BtnPurchaserSetting.Visible = this.serviceSetting.UserSettingInfo.IsHeadquarters;
                this.BtnOperatorSetting.Visible = this.serviceSetting.UserSettingInfo.IsHeadquarters;
                this.BtnSyncSetting.Enabled = this.serviceSetting.UserSettingInfo.InitSuccess;
                this.BtnPurchaserSetting.Enabled = this.serviceSetting.UserSettingInfo.InitSuccess;
                this.BtnOperatorSetting.Enabled = this.serviceSetting.UserSettingInfo.InitSuccess;
                this.BtnAutoSyncSetting.Enabled = this.serviceSetting.UserSettingInfo.InitSuccess;
                this.lbCustNumber.Text = this.serviceSetting.UserSettingInfo.Cust_Number.ToString();
                this.lbDBIP.Text = this.serviceSetting.UserSettingInfo.DBIP;
                this.lbDBName.Text = this.serviceSetting.UserSettingInfo.DBName;
                this.lbUserAccount.Text = this.serviceSetting.UserSettingInfo.Account;
                this.lbUserSettingState.Text = this.serviceSetting.UserSettingInfo.InitSuccess ? "助手已初始化成功。" : "助手未初始化成功。";
                //助手初始化成功才启动自动同步计时器
                if (this.serviceSetting.UserSettingInfo.InitSuccess)
                {
                    this.timer_RegularSync.Start();
                }
                // SyncInterval is in milliseconds as Timer.Interval expects, e.g. 60000 gives one
                // sync run per minute.
                this.timer_RegularSync.Interval = this.serviceSetting.UserSettingInfo.SyncInterval;
            }
        }
        private void timer_RegularSync_Tick(object sender, EventArgs e)
        {
            try
            {
                // RunWorkerAsync throws if the previous run is still busy; the empty catch lets
                // that tick pass.
                this.bgw_RegularSync.RunWorkerAsync();
            }
            catch (Exception)
            {

            }
        }
        private void bgw_RegularSync_DoWork(object sender, DoWorkEventArgs e)
        {
            // The timer stays stopped for the whole sync run; RunWorkerCompleted restarts it, so
            // runs never overlap and the interval counts from the end of a run.
            this.timer_RegularSync.Stop();
            this.serviceSetting.SyncOrderInfo(this);
        }
        private void bgw_RegularSync_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.CheckAndClearLogTxt();
            // Each report's UserState is stamped to the minute, e.g. 2024-01-02 08:30:message,
            // scrolled into view and also written to InfoAppender.
            this.txtSyncLog.Text += string.Format("{0}:{1}",DateTime.Now.ToString("yyyy-MM-dd HH:mm"),e.UserState.ToString());
            txtSyncLog.Select(txtSyncLog.Text.Length, 0);
            txtSyncLog.ScrollToCaret();
            LogHelper.LogInfo(e.UserState.ToString(),"InfoAppender");
        }
        private void bgw_RegularSync_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The timer restarts only if settings are still initialised, so a failed setup made
            // during a run keeps syncing off.
            if (this.serviceSetting != null && this.serviceSetting.UserSettingInfo != null && this.serviceSetting.UserSettingInfo.InitSuccess)
            {
                this.timer_RegularSync.Start();
            }
        }
        //更新并下载更新包
        private void bgw_DownloadUpdatePackage_DoWork(object sender, DoWorkEventArgs e)
        {
            if (updateProgressForm != null)
            {
                // An existing progress window means a download is already running, so a second
                // start does nothing.
                return;
            }
            this.updateErrorMsg = string.Empty;
            UpdateHelper.GetUpdatePackage(this);
        }

        private void bgw_DownloadUpdatePackage_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

            SyncState state = e.UserState as SyncState;
            // If no progress window exists, one is created, cleared and shown modally, and each
            // report then passes its SyncState to it.
            if (updateProgressForm == null || updateProgressForm.IsDisposed)
            {
                if (updateProgressForm == null)
                {
                    updateProgressForm = new PyncProgressForm();
                }
                updateProgressForm.Clear();
                updateProgressForm.ShowDialog();
            }
            if (updateProgressForm != null && !updateProgressForm.IsDisposed)
            {
                updateProgressForm.Change(state);
            }
        }

        private void bgw_DownloadUpdatePackage_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!string.IsNullOrEmpty(updateErrorMsg))
                UITools.Error( updateErrorMsg);
            updateProgressForm.Close();
            updateProgressForm.Dispose();
            updateProgressForm = null;
            // The downloaded files are copied only when no error message was recorded during the
            // download.
            if (string.IsNullOrEmpty(updateErrorMsg))
            {
                UpdateHelper.CopyUpdateFile(this);
            }          
        }
    }
}
