/*
 * Shows the sync interval in minutes and saves it back in milliseconds; Init must run before the
 * form is shown, because Save reads the helper that Init stores.
 */
using System;
using System.Windows.Forms;
using ZenroRen.Common;
using ZenroRen.Core;
using ZenroRen.Model;

namespace ZenroRen
{
    /// <summary>
    /// 自动同步间隔设置（分钟），保存到助手设置
    /// </summary>
    public partial class AutoSyncSettingForm : Form
    {
        private AssistantHelper serviceSetting;

        public AutoSyncSettingForm()
        {
            InitializeComponent();
        }

        public void Init(AssistantHelper _serviceSetting)
        {
            serviceSetting = _serviceSetting;
            // SyncInterval is held in milliseconds; integer division truncates, so 90000 gives 1
            // minute.
            int minutes = serviceSetting.UserSettingInfo.SyncInterval / 60000;
            // Clamped to 1..1440 because assigning a value outside Minimum..Maximum throws.
            nudInterval.Value = Math.Max(nudInterval.Minimum, Math.Min(nudInterval.Maximum, minutes));
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            int oldInterval = serviceSetting.UserSettingInfo.SyncInterval;
            serviceSetting.UserSettingInfo.SyncInterval = (int)nudInterval.Value * 60000;
            ResponseInfo rInfo = serviceSetting.SaveUserSetting(serviceSetting.UserSettingInfo);
            if (!rInfo.Success)
            {
                // Restores the in-memory value so it matches what was last saved, and leaves the
                // dialog open.
                serviceSetting.UserSettingInfo.SyncInterval = oldInterval;
                UITools.Error(rInfo.Message);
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
