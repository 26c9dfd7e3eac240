using System;
using System.Text;

namespace EVMETOR.Middleware.Utils
{
    public class ZipHelper
    {
        #region 压缩文件夹
        public bool ZipFile(string strFile, string zipFile, string pwd)
        {
            using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipOutputStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(System.IO.File.Create(zipFile)))
            {
                zipOutputStream.Password = pwd;
                zipOutputStream.SetLevel(6);//压缩质量和压缩速度的平衡点
                ICSharpCode.SharpZipLib.Checksum.Crc32 _Crc32 = new ICSharpCode.SharpZipLib.Checksum.Crc32();
                using (System.IO.FileStream _FileStream = new System.IO.FileStream(strFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                {
                    System.IO.StreamReader _StreamReader = new System.IO.StreamReader(_FileStream, System.Text.Encoding.Default);
                    byte[] _ByteArray = new byte[_FileStream.Length];
                    _StreamReader.BaseStream.Read(_ByteArray, 0, Convert.ToInt32(_FileStream.Length));
                    string _FileNameStr = strFile.Substring(strFile.LastIndexOf("\\") + 1);
                    // 压缩文件
                    ICSharpCode.SharpZipLib.Zip.ZipEntry _ZipEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(_FileNameStr);
                    _ZipEntry.DateTime = DateTime.Now;
                    _ZipEntry.Size = _FileStream.Length;
                    _FileStream.Close();
                    _Crc32.Reset();
                    _Crc32.Update(_ByteArray);
                    _ZipEntry.Crc = _Crc32.Value;
                    zipOutputStream.PutNextEntry(_ZipEntry);
                    zipOutputStream.Write(_ByteArray, 0, _ByteArray.Length);
                }
                //完成文件的压缩
                zipOutputStream.Finish();
                zipOutputStream.Close();
            }
            return true;
        }

        /// <summary>
        /// 压缩文件夹
        /// </summary>
        /// <param name="sourceDir"></param>
        /// <param name="zipFile"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public bool ZipDirectory(string sourceDir, string zipFile, string pwd)
        {
            if (sourceDir[sourceDir.Length - 1] != System.IO.Path.DirectorySeparatorChar)
            {
                sourceDir += System.IO.Path.DirectorySeparatorChar;
            }
            using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(System.IO.File.Create(zipFile)))
            {
                zipStream.Password = pwd;
                zipStream.SetLevel(6);
                Zip(sourceDir, zipStream, sourceDir);
                zipStream.Finish();
                zipStream.Close();
            }
            return true;
        }


        private void Zip(string strFile, ICSharpCode.SharpZipLib.Zip.ZipOutputStream s, string staticFile)
        {
            if (strFile[strFile.Length - 1] != System.IO.Path.DirectorySeparatorChar)
                strFile += System.IO.Path.DirectorySeparatorChar;
            ICSharpCode.SharpZipLib.Checksum.Crc32 _Crc32 = new ICSharpCode.SharpZipLib.Checksum.Crc32();

            string[] filenames = System.IO.Directory.GetFileSystemEntries(strFile);
            foreach (string file in filenames)// 打包结构
            {
                if (System.IO.Directory.Exists(file))
                {
                    Zip(file, s, staticFile);
                }
                else // 打包单个文件
                {
                    using (System.IO.FileStream _FileStream = new System.IO.FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                    {
                        System.IO.StreamReader _StreamReader = new System.IO.StreamReader(_FileStream, System.Text.Encoding.Default);
                        byte[] _ByteArray = new byte[_FileStream.Length];
                        _StreamReader.BaseStream.Read(_ByteArray, 0, Convert.ToInt32(_FileStream.Length));
                        string _FileNameStr = file.Substring(staticFile.LastIndexOf("\\") + 1);
                        // 压缩文件
                        ICSharpCode.SharpZipLib.Zip.ZipEntry _ZipEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(_FileNameStr);
                        _ZipEntry.DateTime = DateTime.Now;
                        _ZipEntry.Size = _FileStream.Length;
                        _FileStream.Close();
                        _Crc32.Reset();
                        _Crc32.Update(_ByteArray);
                        _ZipEntry.Crc = _Crc32.Value;
                        s.PutNextEntry(_ZipEntry);
                        s.Write(_ByteArray, 0, _ByteArray.Length);
                    }
                }
            }
        }
        #endregion


        #region 解压文件
        public bool UnZipFile(string targetFile, string fileDir, string pwd = "")
        {
            // 解压文件
            ICSharpCode.SharpZipLib.Zip.ZipInputStream zis = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(System.IO.File.OpenRead(targetFile.Trim()));
            if (!string.IsNullOrEmpty(pwd))
            {
                zis.Password = pwd;
            }
            ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
            string path = fileDir;
            //创建文件目录
            string rootDir = " ";
            while ((theEntry = zis.GetNextEntry()) != null)
            {
                if (!IsInsideDirectory(fileDir, fileDir + "\\" + theEntry.Name))
                {
                    continue;
                }
                rootDir = System.IO.Path.GetDirectoryName(theEntry.Name);
                if (rootDir.IndexOf("\\") >= 0)
                {
                    rootDir = rootDir.Substring(0, rootDir.IndexOf("\\") + 1);
                }
                string dir = System.IO.Path.GetDirectoryName(theEntry.Name); //文件夹
                string fileName = System.IO.Path.GetFileName(theEntry.Name); //文件名
                if (dir != " ")  //创建文件夹
                {
                    if (!System.IO.Directory.Exists(fileDir + "\\" + dir))
                    {
                        path = fileDir + "\\" + dir;
                        System.IO.Directory.CreateDirectory(path);
                    }
                }
                else if (dir == " " && fileName != "")//根目录下的文件
                {
                    path = fileDir;
                }
                else if (dir != " " && fileName != "")//根目录下的第一级子文件夹下的文件
                {
                    if (dir.IndexOf("\\") > 0)
                    {
                        path = fileDir + "\\" + dir;
                    }
                }
                if (dir == rootDir)  //判断是不是需要创建文件夹
                {
                    path = fileDir + "\\" + rootDir;
                }
                //以下为解压缩zip文件的基本步骤
                //基本思路就是遍历压缩包里面的所有文件，创建一个相同的文件。
                if (fileName != String.Empty)
                {
                    System.IO.FileStream streamWriter = System.IO.File.Create(path + "\\" + fileName);
                    int size = 2048;
                    byte[] data = new byte[2048];
                    while (true)
                    {
                        size = zis.Read(data, 0, data.Length);
                        if (size > 0)
                        {
                            streamWriter.Write(data, 0, size);
                        }
                        else
                        {
                            break;
                        }
                    }
                    streamWriter.Close();
                }
            }
            zis.Close(); //关闭压缩文件
            return true;
        }

        private static bool IsInsideDirectory(string baseDir, string target)
        {
            string basePath = System.IO.Path.GetFullPath(baseDir).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
            string fullTarget = System.IO.Path.GetFullPath(target);
            return fullTarget.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }
}
