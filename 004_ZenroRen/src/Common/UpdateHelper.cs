/*
 * Drives the client's self-update. CheckVersion asks the service for the latest version and
 * compares it with the local file version through NeedUpgrade. If the user agrees, it stores the
 * package URL in the static UpdatePackageDownloadUrl and starts the form's
 * bgw_DownloadUpdatePackage. GetUpdatePackage reads that URL, clears the old package and streams
 * the new one to Update\AssistantUpdate.zip, reporting progress through the same worker and
 * keeping any failure text in form.updateErrorMsg. CopyUpdateFile extracts the package, refreshes
 * the external updater from it, launches that updater and ends this process; all paths derive from
 * the executable's folder.
 */
using System;
using System.IO;
using ZenroRen.Core;
using System.Windows.Forms;
using System.Net;
using System.Threading;
using System.Diagnostics;
using System.Runtime.InteropServices;
using EVMETOR.Middleware.Utils;
using ZenroRen.Model;
using ZenroRen.Core.Log;
using System.Data.SqlClient;

namespace ZenroRen.Common
{
    /// <summary>
    /// 自动更新帮助类
    /// </summary>
    public class UpdateHelper
    {
        /// <summary>
        /// 更新包下载地址
        /// </summary>
        public static string UpdatePackageDownloadUrl = string.Empty;
        /// <summary>
        ///执行操作
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="lpOperation"></param> 运行方式，有"open"、"print"、"explore"，需要文档支持
        /// <param name="lpFile"></param> 运行文件
        /// <param name="lpParameters"></param> 传入参数
        /// <param name="lpDirectory"></param> 指定cmd目录
        /// <param name="nShowCmd"></param> 隐藏运行选项
        /// <returns></returns>
        [DllImport("Shell32.dll")]
        extern static int ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);


        #region 功能

        /// <summary>
        /// 获取应用文件夹
        /// </summary>
        /// <returns></returns>
        public static string GetAppExecutablePath()
        {
            return Path.GetDirectoryName(Application.ExecutablePath);
        }

        /// <summary>
        /// 获取更新包本地完整路径
        /// </summary>
        /// <returns></returns>
        public static string GetUpdatePachageFileFullName()
        {
            // For an executable in C:\App this yields C:\App\Update\AssistantUpdate.zip, and
            // GetUpdatePachagePath gives C:\App\Update\ with a trailing separator.
            return string.Format("{0}\\Update\\AssistantUpdate.zip", GetAppExecutablePath());
        }

        /// <summary>
        /// 获取更新目录
        /// </summary>
        /// <returns></returns>
        public static string GetUpdatePachagePath()
        {
            return string.Format("{0}\\Update\\", GetAppExecutablePath());
        }


        /// <summary>
        /// 初始化并删除更新包文件
        /// </summary>
        public static void InitAndDelUpdateFile()
        {
            var updatePath = string.Format("{0}//Update", GetAppExecutablePath());
            if (!Directory.Exists(updatePath))
            {
                Directory.CreateDirectory(updatePath);
            }
            // Deleting the old package here lets GetUpdatePackage open the file with
            // FileMode.CreateNew, which throws when the file already exists.
            if (File.Exists(GetUpdatePachageFileFullName()))
            {
                File.Delete(GetUpdatePachageFileFullName());
            }
        }





        /// <summary>
        /// 检查版本
        /// </summary>
        public static void CheckVersion(AssistantHelper ServiceSetting, MainForm form)
        {
            ServiceResponse resStr = null;
            try
            {
                string securityCode = ZenroRen.Core.Utils.Utils.GetGUID();
                if (ServiceSetting != null && ServiceSetting.UserSettingInfo != null && !string.IsNullOrEmpty(ServiceSetting.UserSettingInfo.Security))
                {
                    securityCode = ServiceSetting.UserSettingInfo.Security;
                }
                // On success the response's Data carries the server version string and
                // AttachedData carries the package download URL.
                resStr = ServiceHelper.SendEVMETORRequest("10201", securityCode, "CheckVersion");
                if (resStr == null || !resStr.Success)
                {
                    UITools.Error("从服务器获取最新版本息信失败！");
                    return;
                }
                // NeedUpgrade returns true when the local version equals or is newer than the
                // server's, so true here means no upgrade.
                if (NeedUpgrade(UITools.GetAppVer(), resStr.Data.ToString()))
                {
                    UITools.Alert(string.Format("已是最新版本，无需升级！服务器版本：{0}", resStr.Data.ToString()));
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a null Data on a successful response, ends the check
                // here, so past this block resStr is always a successful, non-null response.
                UITools.Error("从服务器获取最新版本息信失败！原因：" + ex.Message);
                return;
            }
            if (System.Windows.Forms.MessageBox.Show("已检测到新版本" + resStr.Data.ToString() + "，是否升级？升级过程中，自动同步功能将不可用！", "提示", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                // GetUpdatePackage reads the URL from this static field, so it is set before the
                // worker is started.
                UpdatePackageDownloadUrl = resStr.AttachedData;
                form.txtSyncLog.Text += string.Format("{0}:{1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm"), "开始获取更新包...");
                form.bgw_DownloadUpdatePackage.RunWorkerAsync();
            }
        }


        private static void ReportProgress(MainForm mainForm, string message, long maxLength, long loadLength)
        {
            // Computed in decimal so small counts keep their fraction: 512 of 2048 bytes gives 25,
            // and 1 of 3 gives 33.3, rounded to 33. maxLength must not be zero, since decimal
            // division by zero throws.
            decimal percentage = (decimal)loadLength / maxLength * 100;
            mainForm.bgw_DownloadUpdatePackage.ReportProgress(0, new SyncState()
            {
                ProgressBarMessage = message,
                ProgressPercentage = (int)Math.Round(percentage)
            });
        }

        /// <summary>
        /// 是否需要升级
        /// </summary>
        public static bool NeedUpgrade(string appV, string serV)
        {

            string[] a = appV.Split('.');
            string[] s = serV.Split('.');

            if (appV == serV)
                return true;

            // Versions with different part counts, such as 1.0 against 1.0.0, return false, so
            // CheckVersion offers the upgrade.
            if (a.Length != s.Length)
                return false;
            bool isNotUpdate = true;
            for (int i = 0; i < a.Length; i++)
            {
                int localver = -1;
                int sver = -1;
                // A part that does not parse becomes 0, because TryParse overwrites the -1 on
                // failure.
                int.TryParse(a[i], out localver);
                int.TryParse(s[i], out sver);
                if (localver > sver)
                {
                    isNotUpdate = false;
                    break;
                }
                if (localver < sver)
                    break;
            }
            return !isNotUpdate;
        }

        /// <summary>
        /// 获取更新包
        /// </summary>
        /// <param name="form"></param>
        public static void GetUpdatePackage(MainForm form)
        {
            InitAndDelUpdateFile();
            ReportProgress(form, "开始下载助手更新包，请稍候...", 100, 2);
            Thread.Sleep(500);
            Stream st = null;
            Stream so = null;
            try
            {
                HttpWebRequest Myrq = (HttpWebRequest)HttpWebRequest.Create(UpdatePackageDownloadUrl);
                Myrq.Method = "GET";
                HttpWebResponse myrp = (HttpWebResponse)Myrq.GetResponse();
                long totalBytes = myrp.ContentLength;
                st = myrp.GetResponseStream();
                // CreateNew fails if the package already exists, which InitAndDelUpdateFile has
                // just ruled out.
                so = new FileStream(GetUpdatePachageFileFullName(), FileMode.CreateNew, FileAccess.Write);
                long totalDownloadedByte = 0;
                long currDownload = 0;
                byte[] by = new byte[1024];
                int osize = st.Read(by, 0, by.Length);
                //显示下载进度
                while (osize > 0)
                {
                    totalDownloadedByte = osize + totalDownloadedByte;
                    Application.DoEvents();
                    so.Write(by, 0, osize);
                    so.Flush();
                    currDownload += osize;
                    // Progress is reported after every 1 KB block, measured against the length
                    // declared by the server.
                    ReportProgress(form, "正在下载助手更新包，请稍候...", totalBytes, currDownload);
                    osize = st.Read(by, 0, by.Length);
                }
                ReportProgress(form, "助手更新包下载完成。", 100, 100);
                LogHelper.LogInfo("助手更新包下载完成。", "InfoAppender");
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo("助手更新包下载失败，原因：" + ex.Message, "InfoAppender");
                ReportProgress(form, "助手更新包下载失败，原因：" + ex.Message, 100, 100);
                // Failures are not rethrown; the message is kept in updateErrorMsg and also sent
                // as the progress text at 100 percent.
                form.updateErrorMsg = "助手更新包下载失败，原因：" + ex.Message;
            }
            finally
            {
                // Both streams are closed whether or not the download succeeded, which releases
                // the package file.
                if (so != null)
                    so.Close();
                if (st != null)
                    st.Close();
            }
            Thread.Sleep(1000);
        }


        public static void CopyUpdateFile(MainForm form)
        {
            string packageFullNameStr = GetUpdatePachageFileFullName();
            string ExecutablePathStr = Application.ExecutablePath;
            // Extracts into Update\AssistantUpdate, deleting any earlier copy of that folder
            // first.
            string updatePath = UITools.ZipFile(packageFullNameStr, GetUpdatePachagePath());
            string updaterFilePath = Path.Combine(GetAppExecutablePath(), "Updater", "EvmetorScmAssistant.Updater.exe");
            try
            {
                string searchPath = Path.Combine(updatePath, "Updater", Path.GetFileName(updaterFilePath));
                // Overwrites the installed updater with the copy from the package's Updater
                // folder. If this fails, the error is logged and the existing updater is still
                // launched below.
                File.Copy(searchPath, updaterFilePath, true);
            }
            catch (Exception ex)
            {
                form.txtSyncLog.AppendText(string.Format("获取最新更新程序失败，原因:{0}\r\n", ex.Message));
                LogHelper.LogInfo(string.Format("获取最新更新程序失败，原因:{0}\r\n", ex.Message), "InfoAppender");
            }
            try
            {
                // Spaces become &nbsp; because both paths are joined by a single space into one
                // argument string; the updater gets the extraction folder first and the executable
                // path second.
                ExecutablePathStr = ExecutablePathStr.Replace(" ", "&nbsp;");
                updatePath = updatePath.Replace(" ", "&nbsp;").Replace('\\', Path.DirectorySeparatorChar);
                LogHelper.LogInfo(string.Format("开始更新更新程序：{0}\r\n", updaterFilePath), "InfoAppender");
                ProcessStartInfo info = new ProcessStartInfo(updaterFilePath);
                info.Arguments = updatePath + " " + ExecutablePathStr;
                Process.Start(info);
                LogHelper.LogInfo(string.Format("结束更新更新程序：{0}\r\n", updaterFilePath), "InfoAppender");
                // Disposed here, on its own thread: Mono's tray icon is in no container, and its
                // finalizer, run by Exit, calls into this thread and hangs or crashes the exit.
                form.notifyIcon1.Dispose();
                // Exit ends this process right after the updater starts. If starting the updater
                // throws, the catch only logs and the application keeps running.
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(string.Format("调用更新程序失败，原因:{0}\r\n", ex.Message), "InfoAppender");
            }
        }


        #endregion
    }
}
