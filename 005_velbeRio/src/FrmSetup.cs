/*
 * Settings dialog for the card-payment module. The constructor fills the module list and, if the
 * registry key exists, selects the module whose full type name was saved and loads the terminal
 * number, merchant number and print count. OK writes all four values back under the same key.
 * Modules are matched by type FullName, so renaming or moving a module class leaves the saved
 * choice unmatched and keeps the first item selected.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace velbeRio
{
    /// <summary>
    /// 银联接口设置: 接口模块、终端号、商户号、打印份数, 写入 UnionPayBank.Init 读取的注册表项
    /// </summary>
    public class FrmSetup : Form
    {
        private ComboBox cboBank;
        private TextBox txtTerminalNo;
        private TextBox txtMerchantNo;
        private TextBox txtPrintNum;
        private Button btnOK;
        private Button btnCancel;

        /// <param name="sitest">为 true 时可选 SISS 银联测试接口(Bank000)</param>
        public FrmSetup(bool sitest)
        {
            InitializeComponent();
            // Bank000 is added first when present, so with sitest it becomes the default at index
            // 0.
            if (sitest) cboBank.Items.Add(new Bank000());
            cboBank.Items.Add(new Bank001());
            cboBank.SelectedIndex = 0;
            RegistryKey key = Registry.LocalMachine.OpenSubKey(Config.RegKeyPath);
            // A missing key means nothing was saved yet: the first module, an empty terminal and
            // merchant number, and print count "1" stay.
            if (key == null) return;
            using (key)
            {
                // Convert.ToString turns a missing value into "", which matches no module.
                string bankType = Convert.ToString(key.GetValue(Config.RegKeyBankType));
                foreach (BankBase bank in cboBank.Items)
                    if (bank.GetType().FullName == bankType) cboBank.SelectedItem = bank;
                txtTerminalNo.Text = Convert.ToString(key.GetValue(Config.RegKeyTerminalNo));
                txtMerchantNo.Text = Convert.ToString(key.GetValue(Config.RegKeyMerchantNo));
                // "1" is used only when the value is absent; an empty stored string stays empty.
                txtPrintNum.Text = Convert.ToString(key.GetValue(Config.RegKeyPrintNum, "1"));
            }
        }

        private void InitializeComponent()
        {
            cboBank = new ComboBox { Name = "cboBank", DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "BankName", Left = 100, Top = 12, Width = 220 };
            txtTerminalNo = new TextBox { Name = "txtTerminalNo", Left = 100, Top = 42, Width = 220 };
            txtMerchantNo = new TextBox { Name = "txtMerchantNo", Left = 100, Top = 72, Width = 220 };
            txtPrintNum = new TextBox { Name = "txtPrintNum", Text = "1", Left = 100, Top = 102, Width = 60 };
            btnOK = new Button { Name = "btnOK", Text = "确定", Left = 160, Top = 140 };
            btnCancel = new Button { Name = "btnCancel", Text = "取消", DialogResult = DialogResult.Cancel, Left = 245, Top = 140 };
            btnOK.Click += new EventHandler(btnOK_Click);
            Controls.Add(new Label { Text = "接口:", Left = 12, Top = 15, Width = 85 });
            Controls.Add(new Label { Text = "终端号:", Left = 12, Top = 45, Width = 85 });
            Controls.Add(new Label { Text = "商户号:", Left = 12, Top = 75, Width = 85 });
            Controls.Add(new Label { Text = "打印份数:", Left = 12, Top = 105, Width = 85 });
            Controls.AddRange(new Control[] { cboBank, txtTerminalNo, txtMerchantNo, txtPrintNum, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(340, 180);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            Text = "银联接口设置";
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // CreateSubKey opens the key or creates it; writing under HKEY_LOCAL_MACHINE throws
            // without sufficient rights, and the dialog then stays open.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Config.RegKeyPath))
            {
                key.SetValue(Config.RegKeyBankType, cboBank.SelectedItem.GetType().FullName);
                key.SetValue(Config.RegKeyTerminalNo, txtTerminalNo.Text.Trim());
                key.SetValue(Config.RegKeyMerchantNo, txtMerchantNo.Text.Trim());
                key.SetValue(Config.RegKeyPrintNum, txtPrintNum.Text.Trim());
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
