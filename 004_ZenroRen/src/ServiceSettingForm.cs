/*
 * A four-step settings wizard that collects the product type, an online account, the local
 * database and, for branch mode, the head-office database. The result is saved through
 * AssistantHelper.SetUserSetting. CurrentStep (1 to 4) is the shared state: btnNext_Click and
 * btnLast_Click move it, and SetCtrlState attaches only the matching tab page. When cbProgrameType
 * is not at index 0, the account step is skipped in both directions. Init must be called after
 * construction and before the form is shown, because the product combo handlers read
 * serviceSetting and startParam.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZenroRen.Common;
using ZenroRen.Core;
using ZenroRen.Core.Utils;
using ZenroRen.Model;
using ZenroRen.Tools;
namespace ZenroRen
{
    public partial class ServiceSettingForm : Form
    {
        /// <summary>
        /// Keyed by the product display text shown in cbProjectType, so every lookup uses
        /// cbProjectType.Text as the key. A text that is not a key makes the indexer throw.
        /// </summary>
        private Dictionary<string, ProjectType> ProjectTypeList;

        /// <summary>
        /// Set only by Init, and only when it carries a ProductName. While set, choosing a
        /// single-mode product jumps straight to step 2, and step 3 prefills the local database
        /// fields from it.
        /// </summary>
        private StartParam startParam;
        /// <summary>
        /// Supplies the saved UserSettingInfo and the service calls for the verification code and
        /// saving. btnSave_Click creates one if it is still null.
        /// </summary>
        public AssistantHelper serviceSetting;
        /// <summary>
        /// 当前步骤
        /// </summary>
        private int CurrentStep = 1;
        /// <summary>
        /// 等待秒数
        /// </summary>
        int WaitSecond = 0;
        /// <summary>
        /// InitializeComponent only fills the combo item lists and selects nothing, so the handlers
        /// that read ProjectTypeList do not run before it is loaded here.
        /// </summary>
        public ServiceSettingForm()
        {
            InitializeComponent();
            ProjectTypeList = ProjectType.GetProjectList();
            // Starts on step 1, which detaches the other three tab pages.
            SetCtrlState();
        }
        public void Init(AssistantHelper _serviceSetting, StartParam _startParam)
        {
            // Assigned before the combo selection below, because that selection fires
            // cbProjectType_SelectedIndexChanged, which reads serviceSetting.UserSettingInfo.
            serviceSetting = _serviceSetting;

            // Fires the product handler once, so the default database names and product mode are
            // filled before any saved values are applied.
            cbProjectType.SelectedIndex = 0;
            if (serviceSetting.UserSettingInfo != null)
            {
                //已经初始化成功了，就不能再修改总部店铺类型了
                if (serviceSetting.UserSettingInfo.InitSuccess)
                {
                    cbProgrameType.Enabled = false;
                }
                foreach (ProjectType serverType in ProjectTypeList.Values)
                {
                    // Saved settings store the product code, so the code is mapped back to its
                    // display name before selecting it. The selection fires the handler again and
                    // resets the database names.
                    if (serverType.ProjectCode == serviceSetting.UserSettingInfo.ProdectType)
                    {
                        cbProjectType.SelectedItem = serverType.ProjectName;
                        break;
                    }
                }
                // These assignments come after the product selection so that the saved values
                // overwrite the defaults the handler has just written.
                txtAccount.Text = serviceSetting.UserSettingInfo.Account;
                txtDBIP.Text = serviceSetting.UserSettingInfo.DBIP;
                txtHeadDBIP.Text = serviceSetting.UserSettingInfo.HeadDBIP;
                txtDBName.Text = serviceSetting.UserSettingInfo.DBName;
                txtHeadDBName.Text = serviceSetting.UserSettingInfo.HeadDBName;
                txtDBPort.Text = serviceSetting.UserSettingInfo.DBPort;
                txtHeadDBPort.Text = serviceSetting.UserSettingInfo.HeadDBPort;
                txtDBAccount.Text = serviceSetting.UserSettingInfo.DBAccount;
                txtHeadDBAccount.Text = serviceSetting.UserSettingInfo.HeadDBAccount;
                txtDBPassWord.Text = serviceSetting.UserSettingInfo.DBPassWord;
                txtHeadDBPassWord.Text = serviceSetting.UserSettingInfo.HeadDBPassWord;
               
                // After a successful initialisation the registration fields are switched off. The
                // explicit call at the end of Init applies the enabled state even when Checked
                // does not change.
                if (serviceSetting.UserSettingInfo.InitSuccess)
                {
                    chIsRegister.Checked = false;
                    cbProgrameType.Enabled = false;
                }
            }
            if (_startParam != null && !string.IsNullOrEmpty(_startParam.ProductName))
            {
                // Stored before the product is selected so that the handler can see it and move to
                // step 2 for single-mode products.
                startParam = _startParam;
                // Compares the trimmed, upper-cased ProjectCode with the upper-cased ProductName,
                // so case differences are ignored. When nothing matches, the earlier selection is
                // kept.
                ProjectType sProject = ProjectTypeList.Values.FirstOrDefault(p => p.ProjectCode.Trim().ToUpper().Equals(_startParam.ProductName.ToUpper()));
                if (sProject != null)
                {
                    cbProjectType.SelectedItem = sProject.ProjectName;
                }
                //禁止修改数据库帐号密码
                txtDBAccount.UseSystemPasswordChar = true;
                // Step 3 later writes the account and password from startParam into these boxes,
                // so locking them keeps those values as given.
                txtDBAccount.ReadOnly = true;
                txtDBPassWord.ReadOnly = true;

            }
            // Called directly with null arguments because the handler reads only the check box,
            // and setting Checked fires CheckedChanged only when the value actually changes.
            chIsRegister_CheckedChanged(null, null);
        }
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Runs the database checks first and then the account checks, so only the first
            // failing rule is shown.
            if (!CheckUserSetting())
            {
                return;
            }
            UserSetting userSetting = GetUserSettingFromPage();
            if (serviceSetting == null)
            {
                serviceSetting = new AssistantHelper();
            }
            // On failure the form stays open with the user's input intact. On success the new
            // setting is stored on serviceSetting so the caller can read it after OK.
            ResponseInfo rInfo = serviceSetting.SetUserSetting(userSetting);
            if (rInfo.Success)
            {
                serviceSetting.UserSettingInfo = userSetting;
                // Setting DialogResult before Close makes ShowDialog return OK to the caller.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
            else
            {
                UITools.Alert(rInfo.Message);
            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCencel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }
        /// <summary>
        /// 测试数据库连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCheckDBConnect_Click(object sender, EventArgs e)
        {
            // Only the local fields are checked here, so the connection can be tested before any
            // head-office data is entered.
            if (!CheckLocalDBSetting1())
            {
                return;
            }
            UserSetting userSetting = GetUserSettingFromPage();
            // The connection string is built from a snapshot of every field, not only the ones
            // just checked.
            LocalDBOperater localDB = new LocalDBOperater(userSetting.GetDBConnectString());
            ResponseInfo rInfo = localDB.CheckLocalDBConnect(userSetting);
            if (!rInfo.Success)
            {
                UITools.Error(rInfo.Message);
                return;
            }
            UITools.Alert("连接成功。");
        }
        /// <summary>
        /// 测试总部数据库连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCheckHeadDBConnect_Click(object sender, EventArgs e)
        {
            // Uses the full check, which also requires the head-office fields when cbProgrameType
            // is at index 1.
            if (!CheckDBSetting())
            {
                return;
            }
            UserSetting userSetting = GetUserSettingFromPage();
            // The operator is opened on the local connection string. The head-office parameters
            // reach CheckHeadDBConnect through userSetting.
            LocalDBOperater localDB = new LocalDBOperater(userSetting.GetDBConnectString());
            ResponseInfo rInfo = localDB.CheckHeadDBConnect(userSetting);
            if (!rInfo.Success)
            {
                UITools.Error(rInfo.Message);
                return;
            }
            UITools.Alert("连接成功。");
        }
        /// <summary>
        /// 获取分店的总部IP
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGetHeadDBIP_Click(object sender, EventArgs e)
        {
            // The head-office IP is read through the local database, so only the local fields need
            // to be valid first.
            if (!CheckLocalDBSetting1())
            {
                return;
            }
            UserSetting userSetting = GetUserSettingFromPage();
            LocalDBOperater localDB = new LocalDBOperater(userSetting.GetDBConnectString());
            ResponseInfo rInfo = localDB.GetHeadDBIP(userSetting);
            if (!rInfo.Success)
            {
                // Removes the generic connection-failure wording from the service message before
                // adding this prefix.
                UITools.Error(string.Format("获取总部IP失败{0}",rInfo.Message.Replace("连接失败","")));
                return;
            }
            // On success the address comes back in Data and replaces whatever is in the head IP
            // box.
            txtHeadDBIP.Text = rInfo.Data.ToString();
            UITools.Alert("获取总部库IP成功。");
        }
        /// <summary>
        /// 是否需要自动注册
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chIsRegister_CheckedChanged(object sender, EventArgs e)
        {
            // The confirm-password box, the code box and the code button are used only when
            // registering, so all three follow the check box.
            txtRePassWord.Enabled = chIsRegister.Checked;
            txtQRCode.Enabled = chIsRegister.Checked;
            btnGetQRCode.Enabled = chIsRegister.Checked;
        }
        /// <summary>
        /// 检查用户设置信息
        /// </summary>
        /// <returns></returns>
        private bool CheckUserSetting()
        {
            // Database rules come first, so an incomplete database page is reported before any
            // account problem.
            bool result = true;
            if (!CheckDBSetting())
            {
                return false;
            }
            if (!this.CheckAccountSetting())
            {
                return false;
            }
            return result;
        }
        /// <summary>
        /// 检查帐号设置
        /// </summary>
        /// <returns></returns>
        private bool CheckAccountSetting()
        {
            bool result = true;
            // Every rule in this method applies only at cbProgrameType index 0. In branch mode the
            // account step is skipped and this method returns true even when every field is empty.
            if (cbProgrameType.SelectedIndex == 0 && string.IsNullOrEmpty(txtAccount.Text))
            {
                UITools.Alert("“用户帐号”不能为空。");
                return false;
            }
            if (cbProgrameType.SelectedIndex == 0 && string.IsNullOrEmpty(txtPassWord.Text))
            {
                UITools.Alert("“密码”不能为空。");
                return false;
            }
            // The password strength, confirmation and SMS code rules apply only when a new account
            // is being registered. An existing account needs only a non-empty phone number and
            // password.
            if (chIsRegister.Checked)
            {
                if (cbProgrameType.SelectedIndex == 0 && !Utils.CheckPassWord(txtPassWord.Text))
                {
                    UITools.Alert("“密码”需大于8位字符，且由字母及数字组成。");
                    return false;
                }
                if (cbProgrameType.SelectedIndex == 0 && !txtPassWord.Text.Equals(txtRePassWord.Text))
                {
                    UITools.Alert("“密码”与“确认密码”不一致。");
                    return false;
                }
                if (cbProgrameType.SelectedIndex == 0 && string.IsNullOrEmpty(txtQRCode.Text))
                {
                    UITools.Alert("“短信验证码”不能为空。");
                    return false;
                }
            }
            return result;
        }
        /// <summary>
        /// Checks only the local database fields, in screen order, and stops at the first failure.
        /// Step 3, the local connection test and the head-IP lookup use it.
        /// </summary>
        private bool CheckLocalDBSetting1()
        {
            if (string.IsNullOrEmpty(txtDBIP.Text))
            {
                UITools.Alert("“数据库IP”不能为空。");
                return false;
            }
            // An empty port is accepted. Only a non-empty value must pass Utils.CheckPort, for
            // example "1433" passes and "70000" is rejected.
            if (!string.IsNullOrEmpty(txtDBPort.Text) && !Utils.CheckPort(txtDBPort.Text))
            {
                UITools.Alert("“数据库端口”需在1~65535之间。");
                return false;
            }
            if (string.IsNullOrEmpty(txtDBAccount.Text))
            {
                UITools.Alert("“数据库帐号”不能为空。");
                return false;
            }
            if (string.IsNullOrEmpty(txtDBPassWord.Text))
            {
                UITools.Alert("“数据库密码”不能为空。");
                return false;
            }
            if (string.IsNullOrEmpty(txtDBName.Text))
            {
                UITools.Alert("“数据库名”不能为空。");
                return false;
            }
            return true;
        }
        /// <summary>
        /// 检查本地数据库设置是否完成
        /// </summary>
        /// <returns></returns>
        private bool CheckLocalDBSetting()
        {
            // Same local rules as CheckLocalDBSetting1, followed by the head-office rules.
            if (string.IsNullOrEmpty(txtDBIP.Text))
            {
                UITools.Alert("“数据库IP”不能为空。");
                return false;
            }
            if (!string.IsNullOrEmpty(txtDBPort.Text) && !Utils.CheckPort(txtDBPort.Text))
            {
                UITools.Alert("“数据库端口”需在1~65535之间。");
                return false;
            }
            if (string.IsNullOrEmpty(txtDBAccount.Text))
            {
                UITools.Alert("“数据库帐号”不能为空。");
                return false;
            }
            if (string.IsNullOrEmpty(txtDBPassWord.Text))
            {
                UITools.Alert("“数据库密码”不能为空。");
                return false;
            }
            if (string.IsNullOrEmpty(txtDBName.Text))
            {
                UITools.Alert("“数据库名”不能为空。");
                return false;
            }
            // Index 1 is branch mode, and only then are the head-office fields required. At index
            // 0 they may stay empty.
            if (cbProgrameType.SelectedIndex == 1)
            {
                if (string.IsNullOrEmpty(txtHeadDBIP.Text))
                {
                    UITools.Alert("“总部数据库IP”不能为空。");
                    return false;
                }
                if (!string.IsNullOrEmpty(txtHeadDBPort.Text) && !Utils.CheckPort(txtHeadDBPort.Text))
                {
                    UITools.Alert("“总部数据库端口”需在1~65535之间。");
                    return false;
                }
                if (string.IsNullOrEmpty(txtHeadDBAccount.Text))
                {
                    UITools.Alert("“总部数据库用户名”不能为空。");
                    return false;
                }
                if (string.IsNullOrEmpty(txtHeadDBPassWord.Text))
                {
                    UITools.Alert("“总部数据库密码”不能为空。");
                    return false;
                }
                if (string.IsNullOrEmpty(txtHeadDBName.Text))
                {
                    UITools.Alert("“总部数据库名”不能为空。");
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 检查数据库信息设置
        /// </summary>
        /// <returns></returns>
        private bool CheckDBSetting()
        {
            // Used before saving and before the head-office connection test, after the full local
            // and head-office field checks.
            bool result = true;
            if (!this.CheckLocalDBSetting())
            {
                return false;
            }
            if (string.IsNullOrEmpty(txtHeadDBIP.Text) && cbProgrameType.SelectedIndex == 1)
            {
                UITools.Alert("“总部库IP”不能为空。");
                return false;
            }
            return result;
        }
        /// <summary>
        /// 从页面中获取设置信息
        /// </summary>
        /// <returns></returns>
        private UserSetting GetUserSettingFromPage()
        {
            // A fresh snapshot of every field is taken on each call, so validation runs on the
            // screen values and never on a cached copy.
            UserSetting userSetting = new UserSetting()
            {
                Account = txtAccount.Text,
                ProdectType = ProjectTypeList[cbProjectType.Text].ProjectCode,
                DBIP = txtDBIP.Text,
                HeadDBIP = txtHeadDBIP.Text,
                DBName = txtDBName.Text,
                HeadDBName = txtHeadDBName.Text,
                DBPort = txtDBPort.Text,
                HeadDBPort = txtHeadDBPort.Text,
                DBAccount = txtDBAccount.Text,
                HeadDBAccount = txtHeadDBAccount.Text,
                DBPassWord = txtDBPassWord.Text,
                HeadDBPassWord = txtHeadDBPassWord.Text,
                PassWord = txtPassWord.Text,
                IsRegister = chIsRegister.Checked,
                QRCode = txtQRCode.Text,
                IsHeadquarters=(cbProgrameType.SelectedIndex==0)
            };
            return userSetting;
        }
        /// <summary>
        /// 产品选择时，数据库自动显示缺省值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbProjectType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The guard skips the update when the combo text is not a product name.
            if (ProjectTypeList.ContainsKey(cbProjectType.Text))
            {
                // The default database name follows the current mode. For example, a default of
                // "abc" becomes "abc_branch" when the mode is not index 0. The mode is decided
                // further down, and its own handler then adds or removes the suffix.
                txtDBName.Text = ProjectTypeList[cbProjectType.Text].ProjectDB;
                if (cbProgrameType.SelectedIndex != 0)
                {
                    txtDBName.Text += "_branch";
                }
                txtHeadDBName.Text = ProjectTypeList[cbProjectType.Text].ProjectDB;

                // Assigned before the GetValeByName calls that follow in this handler.
                RegeditUtil.ItemName = ProjectTypeList[cbProjectType.Text].RegeditItem;
                try
                {
                    string dbIP = RegeditUtil.GetValeByName(ProjectTypeList[cbProjectType.Text].RegeditDBIPKey);
                    // The IP box starts with a default address, so the registry value fills it
                    // only after the user has cleared it. A failed read leaves the box unchanged.
                    if (string.IsNullOrEmpty(txtDBIP.Text))
                    {
                        txtDBIP.Text = dbIP;
                    }
                }
                catch (Exception)
                {
                }
                // Only the wording of the first mode entry changes. The indexes keep their meaning
                // elsewhere in the form.
                if (cbProjectType.Text.Contains("食通天"))
                {
                    cbProgrameType.Items[0] = "配送中心/单店";
                }
                else
                {
                    cbProgrameType.Items[0] = "总部";
                }
                // Products matched by these names have only the index 0 mode, so the mode is fixed
                // and locked and the branch detection below is skipped.
                if (cbProjectType.Text == "专卖9" || cbProjectType.Text.Contains("eshop") ||
                    cbProjectType.Text.Contains("孕婴童") || cbProjectType.Text.Contains("星食客") ||
                    cbProjectType.Text.Contains("食通天") || cbProjectType.Text.Contains("快饮") ||
                    cbProjectType.Text.Contains("快餐王") || cbProjectType.Text.Contains("美丽管家") ||
                    cbProjectType.Text.Contains("小象称重")||cbProjectType.Text.Contains("称心")||
                    cbProjectType.Text.Contains("便利店"))
                {
                    // Changing the index fires cbProgrameType_SelectedIndexChanged, which drops a
                    // "_branch" suffix from a default database name.
                    cbProgrameType.SelectedIndex = 0;
                    cbProgrameType.Enabled = false;
                    if (startParam != null && !string.IsNullOrEmpty(startParam.ProductName))
                    {
                        // When Init received a matching product, the product step needs no input
                        // and the wizard moves on to the account step.
                        CurrentStep = 2;
                        SetCtrlState();
                    }
                    return;
                }
                else
                {
                    cbProgrameType.Enabled = true;
                }
                // Starts at "0" (index 0). A saved setting decides the mode first. Only without
                // one is the registry read, and a failed read keeps "0".
                string branchType = "0";
                if (serviceSetting.UserSettingInfo != null)
                {
                    if (!serviceSetting.UserSettingInfo.IsHeadquarters)
                    {
                        branchType = "1";
                    }
                }
                else
                {
                    try
                    {
                        branchType = RegeditUtil.GetValeByName(ProjectTypeList[cbProjectType.Text].RegeditBranchKey);
                    }
                    catch (Exception)
                    {
                    }
                }
                // Only the exact value "0" selects index 0. Any other value, such as "1" or an
                // empty string, selects branch mode.
                if (branchType == "0")
                {
                    cbProgrameType.SelectedIndex = 0;
                }
                else
                {
                    cbProgrameType.SelectedIndex = 1;
                }
            }
        }
        /// <summary>
        /// 发送验证码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGetQRCode_Click(object sender, EventArgs e)
        {
            // The code is requested for whatever is in the account box. A 120-second countdown
            // starts only when the request succeeds.
            ResponseInfo rInfo = serviceSetting.GetRegisterQRCode(txtAccount.Text);
            if (rInfo.Success)
            {
                WaitSecond = 120;
                this.btnGetQRCode.Enabled = false;
                this.btnGetQRCode.Text = string.Format("获取验证码({0})", WaitSecond.ToString());
                // The timer interval is 1000 ms, so each tick takes one second off the count shown
                // on the button.
                timer1.Start();
            }
            else
            {
                UITools.Alert(rInfo.Message);
            }
        }
        /// <summary>
        /// 获取验证码定时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Counts down from 120. At zero the timer stops and the button gets its plain caption
            // back and becomes usable again.
            WaitSecond -= 1;
            if (WaitSecond <= 0)
            {
                timer1.Stop();
                this.btnGetQRCode.Text = "获取验证码";
                this.btnGetQRCode.Enabled = true;
            }
            else
            {
                this.btnGetQRCode.Text = string.Format("获取验证码({0})", WaitSecond.ToString());
            }
        }
        private void btnResetPwd_Click(object sender, EventArgs e)
        {
            // The reset dialog is modal and is disposed after it closes, whatever result it
            // returns.
            ResetPasswordForm resetPassword = new ResetPasswordForm(serviceSetting);
            if (resetPassword.ShowDialog() == DialogResult.OK)
            {
                UITools.Alert("密码重置成功。");
            }
            resetPassword.Dispose();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            // Shown modally, then disposed because ShowDialog does not dispose the form.
            SettingHelpForm helpForm = new SettingHelpForm();
            helpForm.ShowDialog();
            helpForm.Dispose();
        }
        /// <summary>
        /// 设置控件状态
        /// </summary>
        private void SetCtrlState()
        {
            // Detaching a page by setting Parent to null removes it from tabControl2, so exactly
            // one page is attached at a time. A page is re-attached only when it is detached.
            if (CurrentStep == 1)
            {
                if (tabPageProType.Parent == null)
                {
                    tabPageProType.Parent = tabControl2;
                }
                tabPageAccount.Parent = null;
                tabPageDBInfo.Parent = null;
                tabPageHeadDBInfo.Parent = null;
                btnLast.Visible = false;
                btnNext.Visible = true;
            }
            else if (CurrentStep == 2)
            {
                if (tabPageAccount.Parent == null)
                {
                    tabPageAccount.Parent = tabControl2;
                }
                tabPageProType.Parent = null;
                tabPageDBInfo.Parent = null;
                tabPageHeadDBInfo.Parent = null;
                btnLast.Visible = true;
                btnNext.Visible = true;
            }
            else if (CurrentStep == 3)
            {
                if (tabPageDBInfo.Parent == null)
                {
                    tabPageDBInfo.Parent = tabControl2;
                }
                tabPageProType.Parent = null;
                tabPageAccount.Parent = null;
                tabPageHeadDBInfo.Parent = null;
                // At index 0 the local database page is the last step. btnNext is hidden here, and
                // it sits at the same spot as btnSave and earlier in the form's control order, so
                // the Save button becomes the visible one.
                if (cbProgrameType.SelectedIndex == 0)
                {
                    btnLast.Visible = true;
                    btnNext.Visible = false;
                }
                else
                {
                    btnLast.Visible = true;
                    btnNext.Visible = true;
                }
                // Every time step 3 is shown, the local database fields are overwritten from
                // startParam, so edits made there do not survive leaving and returning to step 3.
                if (startParam != null && !string.IsNullOrEmpty(startParam.ProductName))
                {
                    txtDBIP.Text = startParam.Ip;
                    txtDBName.Text = startParam.DataBaseName;
                    txtDBAccount.Text = startParam.UserName;
                    txtDBPassWord.Text = startParam.UserPwd;
                }
            }
            else if (CurrentStep == 4)
            {
                if (tabPageHeadDBInfo.Parent == null)
                {
                    tabPageHeadDBInfo.Parent = tabControl2;
                }
                tabPageProType.Parent = null;
                tabPageAccount.Parent = null;
                tabPageDBInfo.Parent = null;
                btnLast.Visible = true;
                // Step 4 is always last, so only the back button and Save remain.
                btnNext.Visible = false;
            }
            // Mono's TabControl shows the controls of a page attached while the form is shown only
            // when the page is selected anew.
            tabControl2.SelectedIndex = -1;
            tabControl2.SelectedIndex = 0;
        }
        /// <summary>
        /// 步骤检查
        /// </summary>
        /// <returns></returns>
        private bool StepCheck()
        {
            bool result = true;
            // Every path through step 1 returns true. Step 4 needs no check here because Next is
            // hidden there.
            if (CurrentStep == 1)
            {
                try
                {
                    if (ProjectTypeList[cbProjectType.Text].ProjectCode == ProjectType.POS9ProgrameCode ||
                        ProjectTypeList[cbProjectType.Text].ProjectCode == ProjectType.ESHOP4ProgrameCode ||
                        ProjectTypeList[cbProjectType.Text].ProjectCode == ProjectType.ESHOP5ProgrameCode ||
                       ProjectTypeList[cbProjectType.Text].ProjectCode == ProjectType.EBEAUTY5ProgrameCode ||
                        ProjectTypeList[cbProjectType.Text].ProjectCode == ProjectType.EWEIGHT5ProgrameCode ||
                        ProjectTypeList[cbProjectType.Text].ProjectCode == ProjectType.ISSCYMS3ProgrameCode ||
                        ProjectTypeList[cbProjectType.Text].ProjectCode == ProjectType.YYTV3ProgrameCode ||
                        ProjectTypeList[cbProjectType.Text].ProjectCode == ProjectType.YYTV2017ProgrameCode ||
                        ProjectTypeList[cbProjectType.Text].ProjectCode == ProjectType.ISSRESTV6ProgrameCode ||
                        ProjectTypeList[cbProjectType.Text].ProjectCode == ProjectType.ISSKYV6ProgrameCode ||
                        ProjectTypeList[cbProjectType.Text].ProjectCode == ProjectType.ISSFOODV6ProgrameCode ||
                        ProjectTypeList[cbProjectType.Text].ProjectCode == ProjectType.ISSZMBALV3ProgrameCode ||
                       ProjectTypeList[cbProjectType.Text].ProjectCode == ProjectType.STOREV8ProgrameCode)
                    {
                        return true;
                    }
                    RegeditUtil.GetValeByName(ProjectTypeList[cbProjectType.Text].RegeditBranchKey);
                }
                catch (Exception)
                {
                    return true;
                }
            }
            else if (CurrentStep == 2)
            {
                // In branch mode step 2 is never shown, and this method also returns true then.
                return CheckAccountSetting();
            }
            else if (CurrentStep == 3)
            {
                return CheckLocalDBSetting1();
            }
            return result;
        }
        /// <summary>
        /// 上一步
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLast_Click(object sender, EventArgs e)
        {
            // On step 1 the step stays the same, and the page is only refreshed.
            if (CurrentStep > 1)
            {
                // Branch mode never shows the account step. Going back from step 3 therefore lands
                // on step 1: 3 - 2 = 1.
                if (CurrentStep == 3 && cbProgrameType.SelectedIndex != 0)
                {
                    CurrentStep -= 2;
                }
                else
                {
                    CurrentStep -= 1;
                }
            }
            SetCtrlState();
        }
        /// <summary>
        /// 下一步
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNext_Click(object sender, EventArgs e)
        {
            // The current page is validated first, and a failure keeps the wizard on that page.
            if (!StepCheck())
            {
                return;
            }
            if (CurrentStep < 4)
            {
                // In branch mode the account step is skipped: 1 + 2 = 3, then 3 + 1 = 4.
                if (CurrentStep == 1 && cbProgrameType.SelectedIndex != 0)
                {
                    CurrentStep += 2;
                }
                else
                {
                    CurrentStep += 1;
                }
            }
            SetCtrlState();
        }
        /// <summary>
        /// 分店选择时，数据库名称改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbProgrameType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only a name equal to the default, with or without "_branch", is changed, so a name
            // the user typed is kept. For example, with a default of "abc", "abc" becomes
            // "abc_branch" in branch mode, and "abc_branch" becomes "abc" again at index 0.
            if (txtDBName.Text == ProjectTypeList[cbProjectType.Text].ProjectDB)
            {
                if (cbProgrameType.SelectedIndex != 0)
                {
                    txtDBName.Text += "_branch";
                }
            }
            else if (txtDBName.Text == ProjectTypeList[cbProjectType.Text].ProjectDB + "_branch")
            {
                if (cbProgrameType.SelectedIndex == 0)
                {
                    txtDBName.Text = ProjectTypeList[cbProjectType.Text].ProjectDB;
                }
            }
        }
    }
}
