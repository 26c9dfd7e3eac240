/*
 * Static helpers for the WinForms client: the working directory, message boxes titled 提示 or 错误,
 * the file version of the assembly that holds this class, reading and writing appSettings entries
 * in the running executable's .config file, and extracting a zip into a fresh folder. DownLoadFile
 * is the only instance method; it copies an HTTP response body to a local file in 1 KB blocks. The
 * config helpers reload the whole file on every call, and the setter saves it back, so no state is
 * kept between calls.
 */
using System;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Reflection;
using System.Xml;

namespace ZenroRen.Common
{
    /// <summary>
    /// 常用操作类库
    /// </summary>
    public class UITools
    {
        #region 路径操作

        public static string GetAppicaltinPath()
        {

            // Environment.CurrentDirectory is the process working directory, which can differ from
            // the executable's folder when the program is started from elsewhere.
            return System.Environment.CurrentDirectory;

        }

        #endregion

        #region 对话框

        public static void Alert(string message)
        {
            MessageBox.Show(message, "提示", MessageBoxButtons.OK);
        }

        public static void Error(string message)
        {
            MessageBox.Show(message, "错误", MessageBoxButtons.OK);
        }
        #endregion

        #region 下载文件

        /// <summary>
        /// 以HttpWebRequest方式下载网络文件
        /// </summary>
        /// <param name="URL"></param>
        /// <param name="FileFullName">文件本地完整路径</param>
        public void DownLoadFile(string URL, string FileFullName)
        {
            HttpWebRequest Myrq = (HttpWebRequest)HttpWebRequest.Create(URL);
            Myrq.Method = "GET";
            HttpWebResponse myrp = (HttpWebResponse)Myrq.GetResponse();
            long totalBytes = myrp.ContentLength;
            Stream st = myrp.GetResponseStream();
            Stream so = new FileStream(FileFullName, FileMode.OpenOrCreate, FileAccess.Write);
            long totalDownloadedByte = 0;
            byte[] by = new byte[1024];
            // Each Read returns up to 1024 bytes and 0 at end of stream, which ends the loop; only
            // the osize bytes actually read are written.
            int osize = st.Read(by, 0, by.Length);
            while (osize > 0)
            {
                totalDownloadedByte = osize + totalDownloadedByte;
                // DoEvents pumps pending window messages between blocks, so a call made on the UI
                // thread keeps the window responsive during the download.
                Application.DoEvents();
                so.Write(by, 0, osize);
                so.Flush();
                osize = st.Read(by, 0, by.Length);
            }
            so.Close();
            st.Close();
            System.Threading.Thread.Sleep(500);
        }
        #endregion

        #region 获取应用程序版本
        /// <summary>
        /// 获取应用程序版本
        /// </summary>
        /// <returns></returns>
        public static string GetAppVer()
        {
            string assemblyVer = "1.0.0.0";
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
            if (attributes.Length > 0)
            {
                AssemblyFileVersionAttribute fileVersionAttribute = (AssemblyFileVersionAttribute)attributes[0];
                assemblyVer = fileVersionAttribute.Version;
            }
            return assemblyVer;
        }
        #endregion

        #region AppConfig配置文件


        /// <summary>
        /// 修改配置文件
        /// </summary>
        /// <param name="appKey"></param>
        /// <param name="appValue"></param>
        public static void SetAppSetting(string appKey, string appValue)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities that the file
            // refers to.
            doc.XmlResolver = null;
            doc.Load(Application.ExecutablePath + ".config");
            XmlNode xNode;
            XmlElement xElem1;
            XmlElement xElem2;
            // The config must contain an appSettings element; otherwise xNode is null and the next
            // line throws.
            xNode = doc.SelectSingleNode("//appSettings");

            // The leading // makes the XPath search the whole document even though it is called on
            // xNode, so the first add element with that key anywhere in the file matches.
            xElem1 = (XmlElement)xNode.SelectSingleNode("//add[@key='" + appKey + "']");
            if (xElem1 != null)
            {
                xElem1.SetAttribute("value", appValue);
            }
            else
            {
                xElem2 = doc.CreateElement("add");
                xElem2.SetAttribute("key", appKey);
                xElem2.SetAttribute("value", appValue);
                xNode.AppendChild(xElem2);
            }
            doc.Save(Application.ExecutablePath + ".config");
        }

        /// <summary>
        /// 查询配置文件
        /// </summary>
        /// <param name="appKey"></param>
        /// <returns></returns>
        public static string GetAppSettings(string appKey, string defaultvalue = "")
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(Application.ExecutablePath + ".config");
            XmlNode xNode;
            XmlElement xElem1;
            xNode = doc.SelectSingleNode("//appSettings");

            xElem1 = (XmlElement)xNode.SelectSingleNode("//add[@key='" + appKey + "']");
            if (xElem1 != null)
            {
                return xElem1.Attributes["value"].Value;
            }
            // Only a missing add element yields defaultvalue; an existing entry returns its stored
            // value, even when that value is empty.
            return defaultvalue;
        }
        #endregion

        #region 文件夹压缩 文件解压操作
        /// <summary>
        /// 文件解压
        /// </summary>
        /// <param name="zipFile"></param>
        /// <param name="_tempPath"></param>
        /// <returns>解压后文件目录</returns>
        public static string ZipFile(string zipFile, string _tempPath)
        {
            EVMETOR.Middleware.Utils.ZipHelper zipHelper = new EVMETOR.Middleware.Utils.ZipHelper();
            string nameNoSuffix = Path.GetFileNameWithoutExtension(zipFile);

            // For zipFile C:\App\Update\AssistantUpdate.zip and _tempPath C:\App\Update\ the
            // result is C:\App\Update\AssistantUpdate.
            string path = Path.Combine(_tempPath, nameNoSuffix);
            if (Directory.Exists(path))
            {
                // Any earlier extraction is removed recursively first, so files from a previous
                // run do not remain in the returned folder.
                Directory.Delete(path, true);
            }
            zipHelper.UnZipFile(zipFile, path);
            return path;
        }
        #endregion
    }
}
