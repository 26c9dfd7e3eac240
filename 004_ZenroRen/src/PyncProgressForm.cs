/*
 * Shows a modal progress dialog: Clear resets it before a run, Change copies each reported state
 * onto the label and bar, and the cancel button only sets IsCancel and disables itself without
 * closing the dialog.
 */
using System;
using System.Windows.Forms;
using ZenroRen.Model;

namespace ZenroRen
{
    /// <summary>
    /// 进度窗口（上传供应商、下载更新包）
    /// </summary>
    public partial class PyncProgressForm : Form
    {
        /// <summary>
        /// 用户已点取消
        /// </summary>
        public bool IsCancel { get; set; }

        public PyncProgressForm()
        {
            InitializeComponent();
        }

        public void Clear()
        {
            IsCancel = false;
            btnCancel.Enabled = true;
            lbMessage.Text = string.Empty;
            progressBar1.Value = 0;
        }

        public void Change(SyncState state)
        {
            if (state == null)
            {
                return;
            }
            lbMessage.Text = state.ProgressBarMessage;
            // Clamps into the bar's range, so 130 shows as Maximum; a Value outside that range
            // would throw.
            progressBar1.Value = Math.Max(progressBar1.Minimum, Math.Min(progressBar1.Maximum, state.ProgressPercentage));
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            IsCancel = true;
            btnCancel.Enabled = false;
        }
    }
}
