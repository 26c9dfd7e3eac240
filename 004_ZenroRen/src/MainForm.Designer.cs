namespace ZenroRen
{
	/// <summary>
	/// Description of MainForm.
	/// </summary>
	partial class MainForm
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.groupBox_ClientService = new System.Windows.Forms.GroupBox();
            this.lbDBName = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.lbDBIP = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.lbUserSettingState = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lbCustNumber = new System.Windows.Forms.Label();
            this.lbUserAccount = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnCheckNewVersion = new System.Windows.Forms.Button();
            this.btnServiceSetting = new System.Windows.Forms.Button();
            this.BtnSyncSetting = new System.Windows.Forms.Button();
            this.BtnAutoSyncSetting = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtSyncLog = new System.Windows.Forms.TextBox();
            this.btnClearLog = new System.Windows.Forms.Button();
            this.BtnPurchaserSetting = new System.Windows.Forms.Button();
            this.BtnOperatorSetting = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.MinMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.closePrograme = new System.Windows.Forms.ToolStripMenuItem();
            this.timer_RegularSync = new System.Windows.Forms.Timer(this.components);
            this.bgw_RegularSync = new System.ComponentModel.BackgroundWorker();
            this.bgw_DownloadUpdatePackage = new System.ComponentModel.BackgroundWorker();
            this.groupBox_ClientService.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.MinMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_ClientService
            // 
            this.groupBox_ClientService.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.groupBox_ClientService.Controls.Add(this.lbDBName);
            this.groupBox_ClientService.Controls.Add(this.label14);
            this.groupBox_ClientService.Controls.Add(this.lbDBIP);
            this.groupBox_ClientService.Controls.Add(this.label12);
            this.groupBox_ClientService.Controls.Add(this.lbUserSettingState);
            this.groupBox_ClientService.Controls.Add(this.label6);
            this.groupBox_ClientService.Controls.Add(this.lbCustNumber);
            this.groupBox_ClientService.Controls.Add(this.lbUserAccount);
            this.groupBox_ClientService.Controls.Add(this.label1);
            this.groupBox_ClientService.Controls.Add(this.label9);
            this.groupBox_ClientService.Controls.Add(this.btnHelp);
            this.groupBox_ClientService.Controls.Add(this.btnCheckNewVersion);
            this.groupBox_ClientService.Controls.Add(this.btnServiceSetting);
            this.groupBox_ClientService.Location = new System.Drawing.Point(6, 12);
            this.groupBox_ClientService.Name = "groupBox_ClientService";
            this.groupBox_ClientService.Size = new System.Drawing.Size(715, 101);
            this.groupBox_ClientService.TabIndex = 0;
            this.groupBox_ClientService.TabStop = false;
            this.groupBox_ClientService.Text = "本地助手设置";
            // 
            // lbDBName
            // 
            this.lbDBName.AutoSize = true;
            this.lbDBName.Location = new System.Drawing.Point(256, 25);
            this.lbDBName.Name = "lbDBName";
            this.lbDBName.Size = new System.Drawing.Size(41, 12);
            this.lbDBName.TabIndex = 18;
            this.lbDBName.Text = "未设置";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(195, 25);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(65, 12);
            this.label14.TabIndex = 17;
            this.label14.Text = "数据库名：";
            // 
            // lbDBIP
            // 
            this.lbDBIP.AutoSize = true;
            this.lbDBIP.Location = new System.Drawing.Point(87, 25);
            this.lbDBIP.Name = "lbDBIP";
            this.lbDBIP.Size = new System.Drawing.Size(41, 12);
            this.lbDBIP.TabIndex = 16;
            this.lbDBIP.Text = "未设置";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(26, 25);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(65, 12);
            this.label12.TabIndex = 15;
            this.label12.Text = "数据库IP：";
            // 
            // lbUserSettingState
            // 
            this.lbUserSettingState.AutoSize = true;
            this.lbUserSettingState.ForeColor = System.Drawing.SystemColors.Highlight;
            this.lbUserSettingState.Location = new System.Drawing.Point(88, 69);
            this.lbUserSettingState.Name = "lbUserSettingState";
            this.lbUserSettingState.Size = new System.Drawing.Size(125, 12);
            this.lbUserSettingState.TabIndex = 14;
            this.lbUserSettingState.Text = "助手设置未初始化成功";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(26, 69);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 12);
            this.label6.TabIndex = 13;
            this.label6.Text = "设置状态：";
            // 
            // lbCustNumber
            // 
            this.lbCustNumber.AutoSize = true;
            this.lbCustNumber.Location = new System.Drawing.Point(425, 25);
            this.lbCustNumber.Name = "lbCustNumber";
            this.lbCustNumber.Size = new System.Drawing.Size(41, 12);
            this.lbCustNumber.TabIndex = 14;
            this.lbCustNumber.Text = "未设置";
            // 
            // lbUserAccount
            // 
            this.lbUserAccount.AutoSize = true;
            this.lbUserAccount.Location = new System.Drawing.Point(594, 25);
            this.lbUserAccount.Name = "lbUserAccount";
            this.lbUserAccount.Size = new System.Drawing.Size(41, 12);
            this.lbUserAccount.TabIndex = 14;
            this.lbUserAccount.Text = "未设置";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(364, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 13;
            this.label1.Text = "客户编号：";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(533, 25);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(65, 12);
            this.label9.TabIndex = 13;
            this.label9.Text = "用户帐号：";
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(402, 63);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(88, 26);
            this.btnHelp.TabIndex = 1;
            this.btnHelp.Tag = "";
            this.btnHelp.Text = "帮助";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Visible = false;
            this.btnCheckNewVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCheckNewVersion.Location = new System.Drawing.Point(615, 63);
            this.btnCheckNewVersion.Name = "btnCheckNewVersion";
            this.btnCheckNewVersion.Size = new System.Drawing.Size(88, 26);
            this.btnCheckNewVersion.TabIndex = 3;
            this.btnCheckNewVersion.Tag = "";
            this.btnCheckNewVersion.Text = "检查新版本";
            this.btnCheckNewVersion.UseVisualStyleBackColor = true;
            this.btnCheckNewVersion.Click += new System.EventHandler(this.btnCheckNewVersion_Click);
            // 
            // btnServiceSetting
            // 
            this.btnServiceSetting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnServiceSetting.Location = new System.Drawing.Point(508, 63);
            this.btnServiceSetting.Name = "btnServiceSetting";
            this.btnServiceSetting.Size = new System.Drawing.Size(88, 26);
            this.btnServiceSetting.TabIndex = 2;
            this.btnServiceSetting.Tag = "";
            this.btnServiceSetting.Text = "助手设置";
            this.btnServiceSetting.UseVisualStyleBackColor = true;
            this.btnServiceSetting.Click += new System.EventHandler(this.btnServiceSetting_Click);
            // 
            // BtnSyncSetting
            // 
            this.BtnSyncSetting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnSyncSetting.Enabled = false;
            this.BtnSyncSetting.Location = new System.Drawing.Point(402, 16);
            this.BtnSyncSetting.Name = "BtnSyncSetting";
            this.BtnSyncSetting.Size = new System.Drawing.Size(88, 26);
            this.BtnSyncSetting.TabIndex = 4;
            this.BtnSyncSetting.Tag = "";
            this.BtnSyncSetting.Text = "供应商设置";
            this.BtnSyncSetting.UseVisualStyleBackColor = true;
            this.BtnSyncSetting.Click += new System.EventHandler(this.BtnSyncSetting_Click);
            // 
            // BtnAutoSyncSetting
            // 
            this.BtnAutoSyncSetting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnAutoSyncSetting.Enabled = false;
            this.BtnAutoSyncSetting.Location = new System.Drawing.Point(508, 16);
            this.BtnAutoSyncSetting.Name = "BtnAutoSyncSetting";
            this.BtnAutoSyncSetting.Size = new System.Drawing.Size(88, 26);
            this.BtnAutoSyncSetting.TabIndex = 5;
            this.BtnAutoSyncSetting.Tag = "";
            this.BtnAutoSyncSetting.Text = "同步间隔设置";
            this.BtnAutoSyncSetting.UseVisualStyleBackColor = true;
            this.BtnAutoSyncSetting.Click += new System.EventHandler(this.BtnAutoSyncSetting_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.txtSyncLog);
            this.groupBox1.Controls.Add(this.btnClearLog);
            this.groupBox1.Controls.Add(this.BtnAutoSyncSetting);
            this.groupBox1.Controls.Add(this.BtnPurchaserSetting);
            this.groupBox1.Controls.Add(this.BtnOperatorSetting);
            this.groupBox1.Controls.Add(this.BtnSyncSetting);
            this.groupBox1.Location = new System.Drawing.Point(6, 119);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(715, 349);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "订单同步日志";
            // 
            // txtSyncLog
            // 
            this.txtSyncLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSyncLog.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.txtSyncLog.Location = new System.Drawing.Point(10, 49);
            this.txtSyncLog.Multiline = true;
            this.txtSyncLog.Name = "txtSyncLog";
            this.txtSyncLog.ReadOnly = true;
            this.txtSyncLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtSyncLog.Size = new System.Drawing.Size(695, 292);
            this.txtSyncLog.TabIndex = 10;
            // 
            // btnClearLog
            // 
            this.btnClearLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearLog.Location = new System.Drawing.Point(615, 16);
            this.btnClearLog.Name = "btnClearLog";
            this.btnClearLog.Size = new System.Drawing.Size(88, 26);
            this.btnClearLog.TabIndex = 6;
            this.btnClearLog.Tag = "";
            this.btnClearLog.Text = "清空日志";
            this.btnClearLog.UseVisualStyleBackColor = true;
            this.btnClearLog.Click += new System.EventHandler(this.btnClearLog_Click);
            // 
            // BtnPurchaserSetting
            // 
            this.BtnPurchaserSetting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnPurchaserSetting.Enabled = false;
            this.BtnPurchaserSetting.Location = new System.Drawing.Point(193, 16);
            this.BtnPurchaserSetting.Name = "BtnPurchaserSetting";
            this.BtnPurchaserSetting.Size = new System.Drawing.Size(88, 26);
            this.BtnPurchaserSetting.TabIndex = 4;
            this.BtnPurchaserSetting.Tag = "";
            this.BtnPurchaserSetting.Text = "采购员设置";
            this.BtnPurchaserSetting.UseVisualStyleBackColor = true;
            this.BtnPurchaserSetting.Visible = false;
            this.BtnPurchaserSetting.Click += new System.EventHandler(this.BtnPurchaserSetting_Click);
            // 
            // BtnOperatorSetting
            // 
            this.BtnOperatorSetting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnOperatorSetting.Enabled = false;
            this.BtnOperatorSetting.Location = new System.Drawing.Point(297, 16);
            this.BtnOperatorSetting.Name = "BtnOperatorSetting";
            this.BtnOperatorSetting.Size = new System.Drawing.Size(88, 26);
            this.BtnOperatorSetting.TabIndex = 4;
            this.BtnOperatorSetting.Tag = "";
            this.BtnOperatorSetting.Text = "业务员设置";
            this.BtnOperatorSetting.UseVisualStyleBackColor = true;
            this.BtnOperatorSetting.Click += new System.EventHandler(this.BtnOperatorSetting_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 200;
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.BalloonTipText = "远航SCM客户端助手运行中.....";
            this.notifyIcon1.BalloonTipTitle = "提示";
            this.notifyIcon1.ContextMenuStrip = this.MinMenu;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "远航SCM客户端助手";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseClick_1);
            // 
            // MinMenu
            // 
            this.MinMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.closePrograme});
            this.MinMenu.Name = "MinMenu";
            this.MinMenu.Size = new System.Drawing.Size(101, 26);
            this.MinMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.MinMenu_ItemClicked);
            // 
            // closePrograme
            // 
            this.closePrograme.Name = "closePrograme";
            this.closePrograme.Size = new System.Drawing.Size(100, 22);
            this.closePrograme.Text = "退出";
            // 
            // timer_RegularSync
            // 
            this.timer_RegularSync.Tick += new System.EventHandler(this.timer_RegularSync_Tick);
            // 
            // bgw_RegularSync
            // 
            this.bgw_RegularSync.WorkerReportsProgress = true;
            this.bgw_RegularSync.WorkerSupportsCancellation = true;
            this.bgw_RegularSync.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgw_RegularSync_DoWork);
            this.bgw_RegularSync.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgw_RegularSync_ProgressChanged);
            this.bgw_RegularSync.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgw_RegularSync_RunWorkerCompleted);
            // 
            // bgw_DownloadUpdatePackage
            // 
            this.bgw_DownloadUpdatePackage.WorkerReportsProgress = true;
            this.bgw_DownloadUpdatePackage.WorkerSupportsCancellation = true;
            this.bgw_DownloadUpdatePackage.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgw_DownloadUpdatePackage_DoWork);
            this.bgw_DownloadUpdatePackage.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgw_DownloadUpdatePackage_ProgressChanged);
            this.bgw_DownloadUpdatePackage.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgw_DownloadUpdatePackage_RunWorkerCompleted);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(728, 471);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox_ClientService);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(744, 509);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "远航SCM客户端助手";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.groupBox_ClientService.ResumeLayout(false);
            this.groupBox_ClientService.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.MinMenu.ResumeLayout(false);
            this.ResumeLayout(false);
		}
		private System.Windows.Forms.GroupBox groupBox_ClientService;
		private System.Windows.Forms.Button btnCheckNewVersion;
		private System.Windows.Forms.Button BtnSyncSetting;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label lbUserAccount;
		private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label lbDBName;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label lbDBIP;
        private System.Windows.Forms.Label label12;
        public System.Windows.Forms.TextBox txtSyncLog;
		private System.Windows.Forms.Button btnServiceSetting;
		private System.Windows.Forms.Button btnClearLog;
		private System.Windows.Forms.Timer timer1;
		public System.Windows.Forms.NotifyIcon notifyIcon1;
		private System.Windows.Forms.ContextMenuStrip MinMenu;
		private System.Windows.Forms.ToolStripMenuItem closePrograme;
		private System.Windows.Forms.Label lbUserSettingState;
		private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Timer timer_RegularSync;
        public System.ComponentModel.BackgroundWorker bgw_RegularSync;
        private System.Windows.Forms.Button BtnAutoSyncSetting;
        public System.ComponentModel.BackgroundWorker bgw_DownloadUpdatePackage;
        private System.Windows.Forms.Label lbCustNumber;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button BtnOperatorSetting;
        private System.Windows.Forms.Button BtnPurchaserSetting;
	}
}
