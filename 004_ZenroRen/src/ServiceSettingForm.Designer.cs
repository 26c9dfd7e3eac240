namespace ZenroRen
{
    partial class ServiceSettingForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.txtAccount = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtPassWord = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtDBIP = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtDBPort = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtDBAccount = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtDBPassWord = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.txtDBName = new System.Windows.Forms.TextBox();
            this.btnCencel = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.label13 = new System.Windows.Forms.Label();
            this.cbProjectType = new System.Windows.Forms.ComboBox();
            this.btnCheckDBConnect = new System.Windows.Forms.Button();
            this.txtRePassWord = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.chIsRegister = new System.Windows.Forms.CheckBox();
            this.txtQRCode = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.btnGetQRCode = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.btnResetPwd = new System.Windows.Forms.Button();
            this.cbProgrameType = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.txtHeadDBIP = new System.Windows.Forms.TextBox();
            this.btnGetHeadDBIP = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Label();
            this.txtHeadDBPort = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.txtHeadDBAccount = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.txtHeadDBPassWord = new System.Windows.Forms.TextBox();
            this.txtHeadDBName = new System.Windows.Forms.TextBox();
            this.btnCheckHeadDBConnect = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.label10 = new System.Windows.Forms.Label();
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.tabPageProType = new System.Windows.Forms.TabPage();
            this.tabPageAccount = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tabPageDBInfo = new System.Windows.Forms.TabPage();
            this.panel3 = new System.Windows.Forms.Panel();
            this.tabPageHeadDBInfo = new System.Windows.Forms.TabPage();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnLast = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.tabControl2.SuspendLayout();
            this.tabPageProType.SuspendLayout();
            this.tabPageAccount.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabPageDBInfo.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tabPageHeadDBInfo.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 155);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "数据库名称：";
            // 
            // txtAccount
            // 
            this.txtAccount.Location = new System.Drawing.Point(90, 3);
            this.txtAccount.Name = "txtAccount";
            this.txtAccount.Size = new System.Drawing.Size(214, 21);
            this.txtAccount.TabIndex = 20;
            this.txtAccount.Tag = "";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(15, 8);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "手机号码：";
            // 
            // txtPassWord
            // 
            this.txtPassWord.Location = new System.Drawing.Point(90, 40);
            this.txtPassWord.Name = "txtPassWord";
            this.txtPassWord.Size = new System.Drawing.Size(214, 21);
            this.txtPassWord.TabIndex = 21;
            this.txtPassWord.Tag = "";
            this.txtPassWord.UseSystemPasswordChar = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(39, 45);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(41, 12);
            this.label4.TabIndex = 0;
            this.label4.Text = "密码：";
            // 
            // txtDBIP
            // 
            this.txtDBIP.Location = new System.Drawing.Point(90, 3);
            this.txtDBIP.Name = "txtDBIP";
            this.txtDBIP.Size = new System.Drawing.Size(214, 21);
            this.txtDBIP.TabIndex = 3;
            this.txtDBIP.Tag = "";
            this.txtDBIP.Text = "127.0.0.1";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(15, 8);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 12);
            this.label5.TabIndex = 0;
            this.label5.Text = "数据库IP：";
            // 
            // txtDBPort
            // 
            this.txtDBPort.Location = new System.Drawing.Point(90, 40);
            this.txtDBPort.Name = "txtDBPort";
            this.txtDBPort.Size = new System.Drawing.Size(214, 21);
            this.txtDBPort.TabIndex = 5;
            this.txtDBPort.Tag = "";
            this.txtDBPort.Text = "1433";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(3, 45);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(77, 12);
            this.label6.TabIndex = 0;
            this.label6.Text = "数据库端口：";
            // 
            // txtDBAccount
            // 
            this.txtDBAccount.Location = new System.Drawing.Point(90, 77);
            this.txtDBAccount.Name = "txtDBAccount";
            this.txtDBAccount.Size = new System.Drawing.Size(214, 21);
            this.txtDBAccount.TabIndex = 8;
            this.txtDBAccount.Tag = "";
            this.txtDBAccount.Text = "sa";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(3, 82);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(77, 12);
            this.label8.TabIndex = 0;
            this.label8.Text = "数据库帐号：";
            // 
            // txtDBPassWord
            // 
            this.txtDBPassWord.Location = new System.Drawing.Point(90, 114);
            this.txtDBPassWord.Name = "txtDBPassWord";
            this.txtDBPassWord.Size = new System.Drawing.Size(214, 21);
            this.txtDBPassWord.TabIndex = 11;
            this.txtDBPassWord.Tag = "";
            this.txtDBPassWord.UseSystemPasswordChar = true;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(3, 119);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(77, 12);
            this.label9.TabIndex = 0;
            this.label9.Text = "数据库密码：";
            // 
            // txtDBName
            // 
            this.txtDBName.Location = new System.Drawing.Point(90, 151);
            this.txtDBName.Name = "txtDBName";
            this.txtDBName.Size = new System.Drawing.Size(214, 21);
            this.txtDBName.TabIndex = 13;
            this.txtDBName.Tag = "";
            // 
            // btnCencel
            // 
            this.btnCencel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCencel.Location = new System.Drawing.Point(366, 256);
            this.btnCencel.Name = "btnCencel";
            this.btnCencel.Size = new System.Drawing.Size(89, 26);
            this.btnCencel.TabIndex = 28;
            this.btnCencel.Tag = "";
            this.btnCencel.Text = "取消";
            this.btnCencel.UseVisualStyleBackColor = true;
            this.btnCencel.Click += new System.EventHandler(this.btnCencel_Click);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnSave.Location = new System.Drawing.Point(261, 256);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(89, 26);
            this.btnSave.TabIndex = 27;
            this.btnSave.Tag = "";
            this.btnSave.Text = "提交";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(13, 21);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(89, 12);
            this.label13.TabIndex = 0;
            this.label13.Text = "思迅产品类型：";
            // 
            // cbProjectType
            // 
            this.cbProjectType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbProjectType.FormattingEnabled = true;
            this.cbProjectType.Items.AddRange(new object[] {
            "商锐9.5",
            "商云8",
            "称心3",
            "便利店8",
            "专卖9",
            "孕婴童3",
            "孕婴童专业版2017",
            "星食客3",
            "食通天6.5",
            "快餐王6",
            "快饮6.5",
            "eshop4",
            "eshop5",
            "美丽管家",
            "小象称重"});
            this.cbProjectType.Location = new System.Drawing.Point(112, 17);
            this.cbProjectType.Name = "cbProjectType";
            this.cbProjectType.Size = new System.Drawing.Size(186, 20);
            this.cbProjectType.TabIndex = 1;
            this.cbProjectType.Tag = "";
            this.cbProjectType.SelectedIndexChanged += new System.EventHandler(this.cbProjectType_SelectedIndexChanged);
            // 
            // btnCheckDBConnect
            // 
            this.btnCheckDBConnect.Location = new System.Drawing.Point(316, 147);
            this.btnCheckDBConnect.Name = "btnCheckDBConnect";
            this.btnCheckDBConnect.Size = new System.Drawing.Size(107, 26);
            this.btnCheckDBConnect.TabIndex = 10;
            this.btnCheckDBConnect.Tag = "";
            this.btnCheckDBConnect.Text = "测试连接";
            this.btnCheckDBConnect.UseVisualStyleBackColor = true;
            this.btnCheckDBConnect.Click += new System.EventHandler(this.btnCheckDBConnect_Click);
            // 
            // txtRePassWord
            // 
            this.txtRePassWord.Location = new System.Drawing.Point(90, 77);
            this.txtRePassWord.Name = "txtRePassWord";
            this.txtRePassWord.Size = new System.Drawing.Size(214, 21);
            this.txtRePassWord.TabIndex = 22;
            this.txtRePassWord.Tag = "";
            this.txtRePassWord.UseSystemPasswordChar = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 82);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 0;
            this.label2.Text = "确认密码：";
            // 
            // chIsRegister
            // 
            this.chIsRegister.AutoSize = true;
            this.chIsRegister.Checked = true;
            this.chIsRegister.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chIsRegister.Location = new System.Drawing.Point(344, 8);
            this.chIsRegister.Name = "chIsRegister";
            this.chIsRegister.Size = new System.Drawing.Size(72, 16);
            this.chIsRegister.TabIndex = 24;
            this.chIsRegister.Tag = "";
            this.chIsRegister.Text = "注册帐号";
            this.chIsRegister.UseVisualStyleBackColor = true;
            this.chIsRegister.CheckedChanged += new System.EventHandler(this.chIsRegister_CheckedChanged);
            // 
            // txtQRCode
            // 
            this.txtQRCode.Location = new System.Drawing.Point(90, 114);
            this.txtQRCode.MaxLength = 6;
            this.txtQRCode.Name = "txtQRCode";
            this.txtQRCode.Size = new System.Drawing.Size(214, 21);
            this.txtQRCode.TabIndex = 23;
            this.txtQRCode.Tag = "";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 119);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(77, 12);
            this.label7.TabIndex = 0;
            this.label7.Text = "短信验证码：";
            // 
            // btnGetQRCode
            // 
            this.btnGetQRCode.Location = new System.Drawing.Point(316, 110);
            this.btnGetQRCode.Name = "btnGetQRCode";
            this.btnGetQRCode.Size = new System.Drawing.Size(107, 26);
            this.btnGetQRCode.TabIndex = 26;
            this.btnGetQRCode.Tag = "";
            this.btnGetQRCode.Text = "获取验证码";
            this.btnGetQRCode.UseVisualStyleBackColor = true;
            this.btnGetQRCode.Click += new System.EventHandler(this.btnGetQRCode_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // btnResetPwd
            // 
            this.btnResetPwd.Location = new System.Drawing.Point(316, 40);
            this.btnResetPwd.Name = "btnResetPwd";
            this.btnResetPwd.Size = new System.Drawing.Size(107, 26);
            this.btnResetPwd.TabIndex = 25;
            this.btnResetPwd.Tag = "";
            this.btnResetPwd.Text = "重置密码";
            this.btnResetPwd.UseVisualStyleBackColor = true;
            this.btnResetPwd.Click += new System.EventHandler(this.btnResetPwd_Click);
            // 
            // cbProgrameType
            // 
            this.cbProgrameType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbProgrameType.FormattingEnabled = true;
            this.cbProgrameType.Items.AddRange(new object[] {
            "总部版",
            "分店版"});
            this.cbProgrameType.Location = new System.Drawing.Point(312, 17);
            this.cbProgrameType.Name = "cbProgrameType";
            this.cbProgrameType.Size = new System.Drawing.Size(106, 20);
            this.cbProgrameType.TabIndex = 2;
            this.cbProgrameType.Tag = "";
            this.cbProgrameType.SelectedIndexChanged += new System.EventHandler(this.cbProgrameType_SelectedIndexChanged);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(27, 11);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(53, 12);
            this.label11.TabIndex = 9;
            this.label11.Text = "总部IP：";
            // 
            // txtHeadDBIP
            // 
            this.txtHeadDBIP.Location = new System.Drawing.Point(90, 6);
            this.txtHeadDBIP.Name = "txtHeadDBIP";
            this.txtHeadDBIP.Size = new System.Drawing.Size(214, 21);
            this.txtHeadDBIP.TabIndex = 4;
            this.txtHeadDBIP.Tag = "";
            // 
            // btnGetHeadDBIP
            // 
            this.btnGetHeadDBIP.Location = new System.Drawing.Point(316, 3);
            this.btnGetHeadDBIP.Name = "btnGetHeadDBIP";
            this.btnGetHeadDBIP.Size = new System.Drawing.Size(107, 26);
            this.btnGetHeadDBIP.TabIndex = 7;
            this.btnGetHeadDBIP.Tag = "";
            this.btnGetHeadDBIP.Text = "获取总部库IP";
            this.btnGetHeadDBIP.UseVisualStyleBackColor = true;
            this.btnGetHeadDBIP.Click += new System.EventHandler(this.btnGetHeadDBIP_Click);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(15, 48);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(65, 12);
            this.label12.TabIndex = 0;
            this.label12.Text = "总部端口：";
            // 
            // txtHeadDBPort
            // 
            this.txtHeadDBPort.Location = new System.Drawing.Point(90, 45);
            this.txtHeadDBPort.Name = "txtHeadDBPort";
            this.txtHeadDBPort.Size = new System.Drawing.Size(214, 21);
            this.txtHeadDBPort.TabIndex = 6;
            this.txtHeadDBPort.Tag = "";
            this.txtHeadDBPort.Text = "1433";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(3, 83);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(77, 12);
            this.label14.TabIndex = 0;
            this.label14.Text = "总部用户名：";
            // 
            // txtHeadDBAccount
            // 
            this.txtHeadDBAccount.Location = new System.Drawing.Point(90, 78);
            this.txtHeadDBAccount.Name = "txtHeadDBAccount";
            this.txtHeadDBAccount.Size = new System.Drawing.Size(214, 21);
            this.txtHeadDBAccount.TabIndex = 9;
            this.txtHeadDBAccount.Tag = "";
            this.txtHeadDBAccount.Text = "sa";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(15, 122);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(65, 12);
            this.label15.TabIndex = 0;
            this.label15.Text = "总部密码：";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(15, 158);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(65, 12);
            this.label16.TabIndex = 0;
            this.label16.Text = "总部库名：";
            // 
            // txtHeadDBPassWord
            // 
            this.txtHeadDBPassWord.Location = new System.Drawing.Point(90, 117);
            this.txtHeadDBPassWord.Name = "txtHeadDBPassWord";
            this.txtHeadDBPassWord.Size = new System.Drawing.Size(214, 21);
            this.txtHeadDBPassWord.TabIndex = 12;
            this.txtHeadDBPassWord.Tag = "";
            this.txtHeadDBPassWord.UseSystemPasswordChar = true;
            // 
            // txtHeadDBName
            // 
            this.txtHeadDBName.Location = new System.Drawing.Point(90, 153);
            this.txtHeadDBName.Name = "txtHeadDBName";
            this.txtHeadDBName.Size = new System.Drawing.Size(214, 21);
            this.txtHeadDBName.TabIndex = 14;
            this.txtHeadDBName.Tag = "";
            // 
            // btnCheckHeadDBConnect
            // 
            this.btnCheckHeadDBConnect.Location = new System.Drawing.Point(316, 149);
            this.btnCheckHeadDBConnect.Name = "btnCheckHeadDBConnect";
            this.btnCheckHeadDBConnect.Size = new System.Drawing.Size(107, 26);
            this.btnCheckHeadDBConnect.TabIndex = 10;
            this.btnCheckHeadDBConnect.Tag = "";
            this.btnCheckHeadDBConnect.Text = "测试连接";
            this.btnCheckHeadDBConnect.UseVisualStyleBackColor = true;
            this.btnCheckHeadDBConnect.Click += new System.EventHandler(this.btnCheckHeadDBConnect_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnHelp.Location = new System.Drawing.Point(7, 256);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(76, 26);
            this.btnHelp.TabIndex = 27;
            this.btnHelp.Tag = "";
            this.btnHelp.Text = "帮助";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(13, 21);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(89, 12);
            this.label10.TabIndex = 0;
            this.label10.Text = "思迅产品类型：";
            // 
            // tabControl2
            // 
            this.tabControl2.Controls.Add(this.tabPageProType);
            this.tabControl2.Controls.Add(this.tabPageAccount);
            this.tabControl2.Controls.Add(this.tabPageDBInfo);
            this.tabControl2.Controls.Add(this.tabPageHeadDBInfo);
            this.tabControl2.Location = new System.Drawing.Point(3, 5);
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.Size = new System.Drawing.Size(457, 247);
            this.tabControl2.TabIndex = 32;
            // 
            // tabPageProType
            // 
            this.tabPageProType.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.tabPageProType.Controls.Add(this.cbProgrameType);
            this.tabPageProType.Controls.Add(this.label13);
            this.tabPageProType.Controls.Add(this.label10);
            this.tabPageProType.Controls.Add(this.cbProjectType);
            this.tabPageProType.Location = new System.Drawing.Point(4, 22);
            this.tabPageProType.Name = "tabPageProType";
            this.tabPageProType.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageProType.Size = new System.Drawing.Size(449, 221);
            this.tabPageProType.TabIndex = 0;
            this.tabPageProType.Text = "设置思迅产品类型";
            // 
            // tabPageAccount
            // 
            this.tabPageAccount.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.tabPageAccount.Controls.Add(this.panel1);
            this.tabPageAccount.Location = new System.Drawing.Point(4, 22);
            this.tabPageAccount.Name = "tabPageAccount";
            this.tabPageAccount.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageAccount.Size = new System.Drawing.Size(449, 221);
            this.tabPageAccount.TabIndex = 1;
            this.tabPageAccount.Text = "设置帐号信息";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.txtAccount);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.txtPassWord);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.txtRePassWord);
            this.panel1.Controls.Add(this.btnResetPwd);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.btnGetQRCode);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.chIsRegister);
            this.panel1.Controls.Add(this.txtQRCode);
            this.panel1.Location = new System.Drawing.Point(5, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(433, 142);
            this.panel1.TabIndex = 0;
            // 
            // tabPageDBInfo
            // 
            this.tabPageDBInfo.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.tabPageDBInfo.Controls.Add(this.panel3);
            this.tabPageDBInfo.Location = new System.Drawing.Point(4, 22);
            this.tabPageDBInfo.Name = "tabPageDBInfo";
            this.tabPageDBInfo.Size = new System.Drawing.Size(449, 221);
            this.tabPageDBInfo.TabIndex = 2;
            this.tabPageDBInfo.Text = "设置数据库参数";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.label5);
            this.panel3.Controls.Add(this.txtDBIP);
            this.panel3.Controls.Add(this.txtDBName);
            this.panel3.Controls.Add(this.label9);
            this.panel3.Controls.Add(this.label8);
            this.panel3.Controls.Add(this.btnCheckDBConnect);
            this.panel3.Controls.Add(this.txtDBPort);
            this.panel3.Controls.Add(this.txtDBAccount);
            this.panel3.Controls.Add(this.txtDBPassWord);
            this.panel3.Controls.Add(this.label1);
            this.panel3.Controls.Add(this.label6);
            this.panel3.Location = new System.Drawing.Point(5, 5);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(431, 196);
            this.panel3.TabIndex = 33;
            // 
            // tabPageHeadDBInfo
            // 
            this.tabPageHeadDBInfo.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.tabPageHeadDBInfo.Controls.Add(this.panel2);
            this.tabPageHeadDBInfo.Location = new System.Drawing.Point(4, 22);
            this.tabPageHeadDBInfo.Name = "tabPageHeadDBInfo";
            this.tabPageHeadDBInfo.Size = new System.Drawing.Size(449, 221);
            this.tabPageHeadDBInfo.TabIndex = 3;
            this.tabPageHeadDBInfo.Text = "设置总部数据库参数";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.txtHeadDBAccount);
            this.panel2.Controls.Add(this.label11);
            this.panel2.Controls.Add(this.txtHeadDBPort);
            this.panel2.Controls.Add(this.btnCheckHeadDBConnect);
            this.panel2.Controls.Add(this.btnGetHeadDBIP);
            this.panel2.Controls.Add(this.label14);
            this.panel2.Controls.Add(this.txtHeadDBIP);
            this.panel2.Controls.Add(this.txtHeadDBName);
            this.panel2.Controls.Add(this.label16);
            this.panel2.Controls.Add(this.label12);
            this.panel2.Controls.Add(this.label15);
            this.panel2.Controls.Add(this.txtHeadDBPassWord);
            this.panel2.Location = new System.Drawing.Point(5, 5);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(441, 216);
            this.panel2.TabIndex = 33;
            // 
            // btnLast
            // 
            this.btnLast.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnLast.Location = new System.Drawing.Point(156, 256);
            this.btnLast.Name = "btnLast";
            this.btnLast.Size = new System.Drawing.Size(89, 26);
            this.btnLast.TabIndex = 27;
            this.btnLast.Tag = "";
            this.btnLast.Text = "上一步";
            this.btnLast.UseVisualStyleBackColor = true;
            this.btnLast.Click += new System.EventHandler(this.btnLast_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnNext.Location = new System.Drawing.Point(261, 256);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(89, 26);
            this.btnNext.TabIndex = 27;
            this.btnNext.Tag = "";
            this.btnNext.Text = "下一步";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // ServiceSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(464, 288);
            this.Controls.Add(this.tabControl2);
            this.Controls.Add(this.btnCencel);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnLast);
            this.Controls.Add(this.btnSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ServiceSettingForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SISS助手设置";
            this.tabControl2.ResumeLayout(false);
            this.tabPageProType.ResumeLayout(false);
            this.tabPageProType.PerformLayout();
            this.tabPageAccount.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabPageDBInfo.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.tabPageHeadDBInfo.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtAccount;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtPassWord;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtDBIP;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtDBPort;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtDBAccount;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtDBPassWord;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtDBName;
        private System.Windows.Forms.Button btnCencel;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Button btnCheckDBConnect;
        private ZenroRen.Core.Utils.RegeditUtil regeditUtil = new ZenroRen.Core.Utils.RegeditUtil();
        private System.Windows.Forms.CheckBox chIsRegister;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtQRCode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtRePassWord;
        private System.Windows.Forms.Button btnGetQRCode;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Button btnResetPwd;
        private System.Windows.Forms.ComboBox cbProgrameType;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox txtHeadDBIP;
        private System.Windows.Forms.Button btnGetHeadDBIP;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox txtHeadDBPort;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox txtHeadDBAccount;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TextBox txtHeadDBPassWord;
        private System.Windows.Forms.TextBox txtHeadDBName;
        private System.Windows.Forms.Button btnCheckHeadDBConnect;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox cbProjectType;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage tabPageProType;
        private System.Windows.Forms.TabPage tabPageAccount;
        private System.Windows.Forms.TabPage tabPageDBInfo;
        private System.Windows.Forms.TabPage tabPageHeadDBInfo;
        private System.Windows.Forms.Button btnLast;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel2;
    }
}
