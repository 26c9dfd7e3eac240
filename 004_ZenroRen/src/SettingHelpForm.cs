/*
 * Shows a fixed, read-only help text that walks through the setup steps, with a button that closes
 * the dialog.
 */
using System.Windows.Forms;

namespace ZenroRen
{
    /// <summary>
    /// 助手设置说明
    /// </summary>
    public partial class SettingHelpForm : Form
    {
        public SettingHelpForm()
        {
            InitializeComponent();
            // Lines are joined with CRLF, the break a multiline TextBox needs; the empty strings
            // become blank lines between sections.
            txtHelp.Text = string.Join("\r\n", new string[]
            {
                "助手设置分以下几步：",
                "",
                "1. 选择产品类型和版本（总部版或分店版）。只有总部版的产品不能选择分店版。",
                "2. 设置帐号信息（仅总部）：填写手机号码和密码。新注册帐号时勾选“注册帐号”，密码需大于8位字符，且由字母及数字组成，再点“获取验证码”，填写收到的短信验证码。忘记密码时点“重置密码”。",
                "3. 设置数据库参数：填写本店数据库的IP、端口（1~65535，可不填）、帐号、密码和数据库名，可点“测试连接”检查。",
                "4. 设置总部数据库参数（仅分店）：可点“获取总部库IP”从本店数据库读取总部IP，再填写总部数据库的端口、用户名、密码和库名，可点“测试连接”检查。",
                "",
                "最后点“提交”保存设置并初始化助手。初始化成功后，助手按设置的同步间隔自动上传订单。"
            });
        }

        private void btnClose_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
    }
}
