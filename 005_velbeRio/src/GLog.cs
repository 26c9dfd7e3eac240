/*
 * Appends timestamped lines to a per-day log file in a "log" folder beside the executing assembly,
 * creating the folder when needed. Every exception inside WriteLog is caught and discarded, so
 * logging never fails a caller.
 */
namespace velbeRio
{
    using System;
    using System.IO;
    using System.Reflection;
    /// <summary>
    /// 记录日志文件类
    /// </summary>
    public class GLog
    {
        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="strLog">日志的内容字符串</param>
        public static void WriteLog(string strLog)
        {
             
            try
            {

                string exeDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName);
                // Each day gets its own file, named UnionPay followed by the yyyyMMdd date and
                // .txt.
                string fileP = exeDir + @"\log\UnionPay" + DateTime.Today.ToString("yyyyMMdd") + ".txt";
                // This cuts off the file name to get the log folder path.
                string filePath = fileP.Substring(0, fileP.LastIndexOf(@"\"));
                //先判断路径下有无同名的文件夹, 没有则新建
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }
                //先判断在改文件夹下有无同名文件，没有则新建
                FileStream fs = new FileStream(fileP, FileMode.Append, FileAccess.Write);
                StreamWriter sw = new StreamWriter(fs);
                sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + strLog);
                sw.Close();
                fs.Close();
            }
            catch
            { }

           
        }

    }
}
