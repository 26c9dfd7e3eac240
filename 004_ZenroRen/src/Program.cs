using System;
using System.Windows.Forms;

namespace ZenroRen
{
    static class Program
    {
        /// <summary>
        /// 运行参数（可选）：产品名"数据库连接串，如 POS95"Data Source=127.0.0.1;Initial Catalog=db;User id=sa;password=pw
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(args.Length > 0 ? new MainForm(args[0]) : new MainForm());
        }
    }
}
