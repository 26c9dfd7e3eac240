using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenroRen.Common;
using ZenroRen.Core;
using ZenroRen.Model;
using ZenroRen.Model.Client;

namespace ZenroRen
{
    /// <summary>
    /// 采购员设置：列出、新增、修改、删除、启用/停用采购员
    /// </summary>
    public partial class PurchaserSettingForm : Form
    {
        private AssistantHelper serviceSetting;
        private List<SupOperator> purchaserList = new List<SupOperator>();

        public PurchaserSettingForm(AssistantHelper _serviceSetting)
        {
            InitializeComponent();
            serviceSetting = _serviceSetting;
            // Only the designer's columns are shown, so bound properties with no column of their
            // own do not appear in the grid.
            dgvPurchaser.AutoGenerateColumns = false;
        }

        public void LoadList()
        {
            ResponseInfo rInfo = serviceSetting.GetPurchaserList();
            if (!rInfo.Success)
            {
                UITools.Error(rInfo.Message);
                return;
            }
            // A result whose Data is null or not a List<SupOperator> becomes an empty list, so the
            // grid is cleared rather than left stale.
            purchaserList = (rInfo.Data as List<SupOperator>) ?? new List<SupOperator>();
            // Clearing the source first forces the grid to rebuild its rows from the new list.
            dgvPurchaser.DataSource = null;
            dgvPurchaser.DataSource = purchaserList;
        }

        /// <summary>
        /// 勾选的采购员
        /// </summary>
        private List<SupOperator> GetCheckedList()
        {
            // Commits a checkbox still being edited, so the box the user clicked last is counted.
            dgvPurchaser.EndEdit();
            List<SupOperator> list = new List<SupOperator>();
            foreach (DataGridViewRow row in dgvPurchaser.Rows)
            {
                // An untouched checkbox cell holds null, which converts to false and so counts as
                // unchecked.
                if (Convert.ToBoolean(row.Cells[colSelect.Index].Value))
                {
                    list.Add((SupOperator)row.DataBoundItem);
                }
            }
            return list;
        }

        /// <summary>
        /// The list is reloaded only on success; on failure the grid keeps its current rows and
        /// checks.
        /// </summary>
        private void AfterChange(ResponseInfo rInfo)
        {
            if (!rInfo.Success)
            {
                UITools.Error(rInfo.Message);
                return;
            }
            LoadList();
        }

        private void dgvPurchaser_SelectionChanged(object sender, EventArgs e)
        {
            // CurrentRow is null while the grid is rebinding or empty, so the text boxes keep
            // their last values.
            SupOperator item = dgvPurchaser.CurrentRow == null ? null : dgvPurchaser.CurrentRow.DataBoundItem as SupOperator;
            if (item != null)
            {
                txtOperName.Text = item.Oper_name;
                txtPhone.Text = item.Phone;
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // A new purchaser always starts enabled.
            SupOperator item = new SupOperator() { Oper_name = txtOperName.Text, Phone = txtPhone.Text, IsEnable = true };
            AfterChange(serviceSetting.AddPurchaser(item, this));
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            SupOperator current = dgvPurchaser.CurrentRow == null ? null : dgvPurchaser.CurrentRow.DataBoundItem as SupOperator;
            if (current == null)
            {
                UITools.Alert("请选择要修改的采购员。");
                return;
            }
            // Editing changes only name and phone; the enabled state is carried over from the
            // selected row.
            SupOperator item = new SupOperator() { Oper_id = current.Oper_id, Oper_name = txtOperName.Text, Phone = txtPhone.Text, IsEnable = current.IsEnable };
            AfterChange(serviceSetting.UpdatePurchaser(item, this));
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            List<SupOperator> list = GetCheckedList();
            if (list.Count == 0)
            {
                UITools.Alert("请勾选要删除的采购员。");
                return;
            }
            // Any answer other than Yes cancels the delete.
            if (MessageBox.Show(string.Format("确定要删除勾选的{0}个采购员吗？", list.Count), "提示", MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }
            AfterChange(serviceSetting.DeletePurchasers(list, this));
        }

        private void btnEnable_Click(object sender, EventArgs e)
        {
            SetState(true);
        }

        private void btnDisable_Click(object sender, EventArgs e)
        {
            SetState(false);
        }

        private void SetState(bool isEnable)
        {
            List<SupOperator> list = GetCheckedList();
            if (list.Count == 0)
            {
                UITools.Alert("请勾选采购员。");
                return;
            }
            List<SupOperator> stateList = new List<SupOperator>();
            foreach (SupOperator item in list)
            {
                // Copies are sent so the bound rows keep their old state if the server call fails.
                stateList.Add(new SupOperator() { Oper_id = item.Oper_id, Oper_name = item.Oper_name, Phone = item.Phone, IsEnable = isEnable });
            }
            AfterChange(serviceSetting.UpdatePurchaserState(stateList, this));
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
