using Microsoft.Win32;

namespace ZenroRen.Core.Utils
{
    /// <summary>
    /// 注册表操作
    /// </summary>
    public class RegeditUtil
    {
        /// <summary>
        /// 读取的注册表项（HKEY_LOCAL_MACHINE\SOFTWARE 下）
        /// </summary>
        public static string ItemName { get; set; }

        /// <summary>
        /// 读取 ItemName 项下的值；项或值不存在时抛出异常
        /// </summary>
        public static string GetValeByName(string valueName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\" + ItemName))
            {
                if (key == null)
                {
                    throw new System.ArgumentException(string.Format("注册表项不存在：{0}", ItemName));
                }
                object value = key.GetValue(valueName);
                if (value == null)
                {
                    throw new System.ArgumentException(string.Format("注册表值不存在：{0}", valueName));
                }
                return value.ToString();
            }
        }

        /// <summary>
        /// 开机自动运行
        /// </summary>
        public static void SetAutoStart(string exePath)
        {
            using (RegistryKey run = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
            {
                run.SetValue(System.IO.Path.GetFileNameWithoutExtension(exePath), "\"" + exePath + "\"");
            }
        }
    }
}
