using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ZenroRen.Common;
using ZenroRen.Core;
using ZenroRen.Model;
using ZenroRen.Model.Client;

namespace ZenroRen
{
    /// <summary>
    /// 业务员设置：列出平台上的业务员，修改启用状态后保存
    /// </summary>
    public partial class OperatorSettingForm : Form
    {
        private AssistantHelper serviceSetting;
        private BindingList<SupOperator> operatorList = new BindingList<SupOperator>();

        public OperatorSettingForm(AssistantHelper _serviceSetting)
        {
            InitializeComponent();
            serviceSetting = _serviceSetting;
            dgvOperator.AutoGenerateColumns = false;
        }

        public void LoadList()
        {
            ResponseInfo rInfo = serviceSetting.GetOperatorList();
            if (!rInfo.Success)
            {
                UITools.Error(rInfo.Message);
                return;
            }
            operatorList = new BindingList<SupOperator>((rInfo.Data as List<SupOperator>) ?? new List<SupOperator>());
            dgvOperator.DataSource = operatorList;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            dgvOperator.EndEdit();
            ResponseInfo rInfo = serviceSetting.UpdateOperators(new List<SupOperator>(operatorList), this);
            if (!rInfo.Success)
            {
                UITools.Error(rInfo.Message);
                return;
            }
            UITools.Alert("保存成功。");
            LoadList();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
