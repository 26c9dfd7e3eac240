/*
 * Resets a password in two steps: the code button asks the service for an SMS code for the typed
 * phone number and starts a 120-second countdown, then submit checks the fields locally and sends
 * the account, code and MD5 hash of the new password. Success closes the dialog with OK; any
 * failure shows a message and leaves the form open.
 */
using System;
using System.Windows.Forms;
using ZenroRen.Common;
using ZenroRen.Core;
using ZenroRen.Core.Encryption;
using ZenroRen.Core.Utils;
using ZenroRen.Model;
using ZenroRen.Model.Client;

namespace ZenroRen
{
    /// <summary>
    /// 重置密码：手机号码获取短信验证码，再提交新密码
    /// </summary>
    public partial class ResetPasswordForm : Form
    {
        private AssistantHelper serviceSetting;
        int WaitSecond = 0;

        public ResetPasswordForm(AssistantHelper _serviceSetting)
        {
            InitializeComponent();
            serviceSetting = _serviceSetting;
        }

        private void btnGetQRCode_Click(object sender, EventArgs e)
        {
            ResponseInfo rInfo = serviceSetting.GetResetPwdSMSCode(txtAccount.Text);
            if (rInfo.Success)
            {
                // The countdown starts only after the service reports success, so a failed request
                // lets the user retry at once.
                WaitSecond = 120;
                btnGetQRCode.Enabled = false;
                btnGetQRCode.Text = string.Format("获取验证码({0})", WaitSecond);
                timer1.Start();
            }
            else
            {
                UITools.Alert(rInfo.Message);
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Each one-second tick lowers the count; at zero the timer stops and the button gets
            // back its plain caption and is enabled again.
            WaitSecond -= 1;
            if (WaitSecond <= 0)
            {
                timer1.Stop();
                btnGetQRCode.Text = "获取验证码";
                btnGetQRCode.Enabled = true;
            }
            else
            {
                btnGetQRCode.Text = string.Format("获取验证码({0})", WaitSecond);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Checks run in field order and stop at the first failure, so each click shows at most
            // one message.
            if (!Utils.IsPhoneNumber(txtAccount.Text))
            {
                UITools.Alert("手机号码格式不正确。");
                return;
            }
            if (string.IsNullOrEmpty(txtQRCode.Text))
            {
                UITools.Alert("“短信验证码”不能为空。");
                return;
            }
            if (!Utils.CheckPassWord(txtPassWord.Text))
            {
                UITools.Alert("“密码”需大于8位字符，且由字母及数字组成。");
                return;
            }
            if (!txtPassWord.Text.Equals(txtRePassWord.Text))
            {
                UITools.Alert("“密码”与“确认密码”不一致。");
                return;
            }
            // Only the hash of the new password goes into the request; the confirm field serves
            // just the match check above.
            OperatorInfo item = new OperatorInfo()
            {
                Account = txtAccount.Text,
                QRCode = txtQRCode.Text,
                PassWord = EVMETORSecurity.Md5Encrypt(txtPassWord.Text)
            };
            ResponseInfo rInfo = serviceSetting.GetResetPwdSMSCode(item);
            if (!rInfo.Success)
            {
                UITools.Alert(rInfo.Message);
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
