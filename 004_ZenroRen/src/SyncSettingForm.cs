/*
 * Lists suppliers from the service with their upload state, price visibility and a QR-code button,
 * and acts on the checked rows. Upload runs UploadSupplier on bgw_BaseSync while a modal
 * PyncProgressForm is shown, and UploadSupplier receives this form along with the list. Viewing a
 * QR code runs on bgw_CreateQRCode and loads the resulting file into the picture box. A finished
 * upload and a successful price change both reload the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZenroRen.Common;
using ZenroRen.Core;
using ZenroRen.Model;
using ZenroRen.Model.Client;

namespace ZenroRen
{
    /// <summary>
    /// 供应商设置：上传供应商生成注册二维码、查看二维码、设置是否显示进价
    /// </summary>
    public partial class SyncSettingForm : Form
    {
        private AssistantHelper serviceSetting;
        /// <summary>
        /// Filled by LoadList; each grid row also carries its Supplier in Tag, which GetCheckedList
        /// reads back.
        /// </summary>
        private List<Supplier> supplierList = new List<Supplier>();

        /// <summary>
        /// 上传进度窗口，用户可在其中取消
        /// </summary>
        public PyncProgressForm pyncProgressForm;

        /// <summary>
        /// 上传中最近的错误
        /// </summary>
        public string ErrorMessage { get; set; }

        public SyncSettingForm(AssistantHelper _serviceSetting)
        {
            InitializeComponent();
            serviceSetting = _serviceSetting;
        }

        public void LoadList()
        {
            ResponseInfo rInfo = serviceSetting.GetSupplierListWithSyncFlag();
            // A null or wrongly typed Data becomes an empty list, so the grid is still refilled
            // when the call fails, and the error is shown afterwards.
            supplierList = (rInfo.Data as List<Supplier>) ?? new List<Supplier>();
            dgvSupplier.Rows.Clear();
            foreach (Supplier item in supplierList)
            {
                // Values follow column order; a supplier counts as uploaded once CustNo is set,
                // and the QR button is enabled only when AttentionQRCode has a value.
                int index = dgvSupplier.Rows.Add(false, item.Relation_no, item.Cust_name, item.Phone,
                    string.IsNullOrEmpty(item.CustNo) ? "未上传" : "已上传",
                    item.IsShowPrice ? "显示" : "不显示", "查看二维码");
                dgvSupplier.Rows[index].Tag = item;
                ((DataGridViewDisableButtonCell)dgvSupplier.Rows[index].Cells[colQRCode.Index]).Enabled = !string.IsNullOrEmpty(item.AttentionQRCode);
            }
            if (!rInfo.Success)
            {
                UITools.Error(rInfo.Message);
            }
        }

        /// <summary>
        /// 勾选的供应商
        /// </summary>
        private List<Supplier> GetCheckedList()
        {
            // EndEdit commits a checkbox still in edit mode; without it the last click would not
            // yet be in the cell value.
            dgvSupplier.EndEdit();
            List<Supplier> list = new List<Supplier>();
            foreach (DataGridViewRow row in dgvSupplier.Rows)
            {
                if (Convert.ToBoolean(row.Cells[colSelect.Index].Value))
                {
                    list.Add((Supplier)row.Tag);
                }
            }
            return list;
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            // Checks every row unless all are already checked, in which case it unchecks them all;
            // with zero rows the loop does nothing.
            bool check = GetCheckedList().Count < dgvSupplier.Rows.Count;
            foreach (DataGridViewRow row in dgvSupplier.Rows)
            {
                row.Cells[colSelect.Index].Value = check;
            }
        }

        private void btnUpload_Click(object sender, EventArgs e)
        {
            List<Supplier> list = GetCheckedList();
            if (list.Count == 0)
            {
                UITools.Alert("请勾选要上传的供应商。");
                return;
            }
            // Cleared before the run so a message from an earlier upload is not reported again.
            ErrorMessage = string.Empty;
            pyncProgressForm = new PyncProgressForm();
            pyncProgressForm.Clear();
            // The worker starts before ShowDialog, which blocks here until the dialog closes, so
            // the code below runs after the upload ends.
            bgw_BaseSync.RunWorkerAsync(list);
            pyncProgressForm.ShowDialog(this);
            pyncProgressForm.Dispose();
            pyncProgressForm = null;
            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                UITools.Error(ErrorMessage);
            }
            else
            {
                UITools.Alert("上传供应商信息完成。");
            }
            LoadList();
        }

        private void bgw_BaseSync_DoWork(object sender, DoWorkEventArgs e)
        {
            // Any exception thrown here reaches the completed handler as e.Error.
            serviceSetting.UploadSupplier((List<Supplier>)e.Argument, this);
        }

        private void bgw_BaseSync_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress events that arrive after the dialog was closed find it null or disposed and
            // are dropped.
            if (pyncProgressForm != null && !pyncProgressForm.IsDisposed)
            {
                pyncProgressForm.Change(e.UserState as SyncState);
            }
        }

        private void bgw_BaseSync_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                // Only an unhandled exception is recorded here; btnUpload_Click reads ErrorMessage
                // once the dialog has closed.
                ErrorMessage = e.Error.Message;
            }
            if (pyncProgressForm != null && !pyncProgressForm.IsDisposed)
            {
                pyncProgressForm.Close();
            }
        }

        private void dgvSupplier_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != colQRCode.Index)
            {
                return;
            }
            DataGridViewDisableButtonCell cell = (DataGridViewDisableButtonCell)dgvSupplier.Rows[e.RowIndex].Cells[e.ColumnIndex];
            // A disabled button cell still raises the click, so Enabled is checked; IsBusy
            // prevents a second start, which RunWorkerAsync would reject.
            if (!cell.Enabled || bgw_CreateQRCode.IsBusy)
            {
                return;
            }
            bgw_CreateQRCode.RunWorkerAsync(dgvSupplier.Rows[e.RowIndex].Tag);
        }

        private void bgw_CreateQRCode_DoWork(object sender, DoWorkEventArgs e)
        {
            Supplier item = (Supplier)e.Argument;
            // Starts from a successful ResponseInfo; the completed handler expects the result's
            // Data to hold the image file path.
            e.Result = QRCodeTools.CreateSupplierQRCode(item, new ResponseInfo() { Success = true }, item.AttentionQRCode, this);
        }

        private void bgw_CreateQRCode_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SyncState state = e.UserState as SyncState;
            if (state != null)
            {
                lbStatus.Text = state.ProgressBarMessage;
            }
        }

        private void bgw_CreateQRCode_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception becomes a failed response, so a single branch reports both kinds of
            // failure.
            ResponseInfo rInfo = e.Error == null ? e.Result as ResponseInfo : new ResponseInfo() { Success = false, Message = e.Error.Message };
            if (rInfo == null || !rInfo.Success)
            {
                lbStatus.Text = string.Empty;
                UITools.Error(rInfo == null ? "获取二维码图片失败。" : rInfo.Message);
                return;
            }
            if (pictureQRCode.Image != null)
            {
                pictureQRCode.Image.Dispose();
                pictureQRCode.Image = null;
            }
            // The image is copied so the file stays free for the next download.
            using (FileStream fs = new FileStream(rInfo.Data.ToString(), FileMode.Open, FileAccess.Read))
            using (Image image = Image.FromStream(fs))
            {
                // Image.FromStream needs its stream to stay open for the image's lifetime, so a
                // Bitmap copy is made before both are disposed.
                pictureQRCode.Image = new Bitmap(image);
            }
            lbStatus.Text = "扫描二维码注册供应商。";
        }

        private void btnShowPrice_Click(object sender, EventArgs e)
        {
            SetPriceState(true);
        }

        private void btnHidePrice_Click(object sender, EventArgs e)
        {
            SetPriceState(false);
        }

        private void SetPriceState(bool isShow)
        {
            // Only checked rows already uploaded (CustNo set) are sent; any other checked rows are
            // left out without notice.
            List<Supplier> list = GetCheckedList().FindAll(s => !string.IsNullOrEmpty(s.CustNo));
            if (list.Count == 0)
            {
                UITools.Alert("请勾选已上传的供应商。");
                return;
            }
            ResponseInfo rInfo = serviceSetting.UpdateSupplierPriceState(list, isShow);
            if (!rInfo.Success)
            {
                UITools.Error(rInfo.Message);
                return;
            }
            LoadList();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
