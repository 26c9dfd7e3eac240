/*
 * Fetches a supplier's QR code image into a local QRCodeImage folder, reusing a cached PNG when it
 * is still current. Otherwise it reports progress through the settings form's background worker,
 * resolves the final image address by issuing a GET, and downloads the image to disk. Outcomes are
 * written into the caller's ResponseInfo, never thrown: on success Data holds the file path, on
 * failure Message holds the reason.
 */
using System;
using ZenroRen.Model.Client;
using ZenroRen.Model;
using System.IO;
using System.Net;

namespace ZenroRen.Common
{
    /// <summary>
    /// 二维码图片操作工具类
    /// </summary>
    public class QRCodeTools
    {
        /// <summary>
        /// Mutates and returns the same response object it was given; stUrl is requested first, and
        /// the address it finally resolves to is the one downloaded.
        /// </summary>
        public static ResponseInfo CreateSupplierQRCode(Supplier item, ResponseInfo response, string stUrl, SyncSettingForm syncSettingForm)
        {
            // A relative path, so the folder lives under the process's current working directory.
            string path = "QRCodeImage";
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                // One file per supplier, named after Relation_no, so a second call for the same
                // supplier overwrites the same file.
                string filePath = Path.Combine("QRCodeImage", item.Relation_no + ".png");
                DateTime lastTime = DateTime.MinValue;
                // The cached file counts as current when it was written at or after
                // QRCodeBuildDate; for example, a build date of 10:00 and a file time of 10:05
                // returns the path without any network call.
                if (File.Exists(filePath))
                {
                    lastTime = File.GetLastWriteTime(filePath);
                    //判断文件更新时间是不是大于或等于二维码创建时间，即是否需要删除重建二维码
                    if (lastTime >= item.QRCodeBuildDate)
                    {
                        // Success is set here and also after a successful download below.
                        response.Success = true;
                        response.Data = filePath;
                        return response;
                    }
                }
                //获的图片地址
                ReportUploadProgress(syncSettingForm, string.Format("下载二维码图片..."), 5);
                // Progress is reported at 5% before this request goes out.
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(stUrl);
                request.Method = "GET";
                using (WebResponse wr = request.GetResponse())
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse();
                    // ResponseUri is the address after any redirects, which becomes the download
                    // source rather than stUrl itself.
                    string strImageUrl = httpResponse.ResponseUri.ToString();//二维码地址
                    //把二维码下载下来

                    WebClient wb = new WebClient();

                    try
                    {
                        // DownloadFile writes to filePath, replacing an older cached image whose
                        // time fell before QRCodeBuildDate.
                        wb.DownloadFile(strImageUrl, filePath);
                        response.Success = true;
                        response.Data = filePath;
                    }
                    catch (Exception e)
                    {
                        // Download failures are reported separately from the outer catch, so the
                        // message can point to the network.
                        response.Success = false;
                        response.Message = string.Format("从服务器获取二维码图片失败，请确认网络正常。详细信息：{0}", e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                // Covers directory creation, file access and the HTTP request; any exception ends
                // as Success false with its text.
                response.Success = false;
                response.Message = string.Format("未知异常，获取二维码图片失败，详细信息：{0}", e.Message);
            }

            return response;
        }

        /// <summary>
        ///更新进度条
        /// </summary>
        /// <param name="form"></param>
        /// <param name="message"></param>
        /// <param name="percent"></param>
        private static void ReportUploadProgress(SyncSettingForm form, string message, int percent)
        {
            //上传数据提示信息
            form.bgw_CreateQRCode.ReportProgress(0,
                new SyncState()
                {
                    ProgressBarMessage = message,
                    ProgressPercentage = percent
                });
        }
    }
}
