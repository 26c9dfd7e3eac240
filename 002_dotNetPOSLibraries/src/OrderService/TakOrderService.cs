/*
 * Sends takeout order commands to an HTTP middleware service and returns its reply as a
 * TakOrdResponse. ReceiveOrder and CancelOrder build a request from the order. InovkeService picks
 * the test or live URL, calls Invoke and fills in the result. Invoke performs the raw POST and
 * unwraps the reply text.
 */
using System;
using dotNetPOS.Libraries.Models;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.OrderService
{
    /// <summary>
    /// 外卖订单接口
    /// </summary>
    public class TakOrderService
    {
        /// <summary>
        /// The live endpoint. It is used unless RetailGlobal.EnableTakOrderTestUrl is true, in
        /// which case _TESTURL is used.
        /// </summary>
        private const string _SERVICEURL = "http://order-service.example:8080/MiddleWareService/OrderOper";
        private const string _TESTURL = "http://203.0.113.20:8080/MiddleWareService/OrderOper";

        /// <summary>
        /// 接单
        /// </summary>
        /// <param name="order">外卖订单实体类</param>
        /// <returns></returns>
        public TakOrdResponse ReceiveOrder(TakeOutOrder order)
        {
            TakOrdRequest req = new TakOrdRequest();
            req.OrderId = order.order_no;
            req.ShopId = order.shop_id;
            req.BusinessType = order.business_type;
            // Cmd tells the service which operation to run. The two public methods differ only in
            // this string.
            req.Cmd = "ReceiveOrder";
            return this.InovkeService(req);
        }

        /// <summary>
        /// 取消订单
        /// </summary>
        /// <param name="order">外卖订单实体类</param>
        /// <returns></returns>
        public TakOrdResponse CancelOrder(TakeOutOrder order)
        {
            TakOrdRequest req = new TakOrdRequest();
            req.OrderId = order.order_no;
            req.ShopId = order.shop_id;
            req.BusinessType = order.business_type;
            req.Cmd = "CancelOrder";
            return this.InovkeService(req);
        }

        /// <summary>
        /// Exceptions are caught and turned into ErrorMessage text, so callers get a response
        /// object instead of an exception. IsSuccesss is set only when ErrorCode equals Sucess,
        /// ignoring case and spelled exactly as in the code.
        /// </summary>
        private TakOrdResponse InovkeService(TakOrdRequest req)
        {
            TakOrdResponse takOrdResponse = new TakOrdResponse();
            string url = RetailGlobal.EnableTakOrderTestUrl ? _TESTURL : _SERVICEURL;

            try
            {
                string jsonRetAll = this.Invoke(req, url);
                takOrdResponse = JsonConvert.DeserializeObject<TakOrdResponse>(jsonRetAll);
                // A null result is replaced by an empty response so the fields below can be
                // filled.
                if (takOrdResponse == null) takOrdResponse = new TakOrdResponse();

                // After a reply is parsed, a null ErrorCode, ErrorMessage or Result becomes an
                // empty string. Later string calls then do not meet null.
                if (takOrdResponse.ErrorCode == null) takOrdResponse.ErrorCode = String.Empty;
                if (takOrdResponse.ErrorMessage == null) takOrdResponse.ErrorMessage = String.Empty;
                if (takOrdResponse.Result == null) takOrdResponse.Result = String.Empty;
            }
            catch (UriFormatException ex)
            {
                // WebRequest.Create throws UriFormatException for a malformed address. The message
                // reports that the service address is unusable.
                takOrdResponse.ErrorMessage = String.Format("服务地址不可用:{0}", ex.Message);
            }
            catch (Exception ex)
            {
                takOrdResponse.ErrorMessage = String.Format("{0}", ex.Message);
            }

            if (takOrdResponse.ErrorCode.Equals("Sucess", StringComparison.CurrentCultureIgnoreCase))
            {
                takOrdResponse.IsSuccesss = true;
            }
            return takOrdResponse;
        }

        /// <summary>
        /// 外卖订单服务调用，用户提交订单
        /// </summary>
        /// <returns></returns>
        private string Invoke(TakOrdRequest req, string serviceUrl)
        {
            //转换为json格式
            string jsonStr = JsonConvert.SerializeObject(req);
            // jsonBuf is used only for the length sent in a header named ContentLength, and it
            // encodes with Encoding.Default. The body itself is written by a StreamWriter, which
            // uses UTF-8.
            byte[] jsonBuf = System.Text.Encoding.Default.GetBytes(jsonStr);

            HttpWebRequest webReq = WebRequest.Create(serviceUrl) as HttpWebRequest;
            webReq.Method = "POST";
            webReq.KeepAlive = true;
            webReq.Headers.Add("ContentLength", jsonBuf.Length.ToString());
            webReq.ContentType = "application/text";
            // A null Proxy sends the request directly, bypassing any system proxy.
            webReq.Proxy = null;

            Stream sm = webReq.GetRequestStream();
            // Disposing the StreamWriter flushes and closes the request stream, which has to
            // happen before GetResponse.
            using (StreamWriter streamWriter = new StreamWriter(sm))
            {
                streamWriter.Write(jsonStr);
            }

            HttpWebResponse webResp = webReq.GetResponse() as HttpWebResponse;
            Stream sr = webResp.GetResponseStream();
            string retString = "";

            using (StreamReader streamReader = new StreamReader(sr))
            {
                retString = streamReader.ReadToEnd();
            }

            //去除转义字符
            retString = retString.Replace("\\", "");

            //去除前后双引号
            if (retString.StartsWith("\""))
            {
                // Example: the reply "{\"Result\":\"ok\"}" becomes {"Result":"ok"} after backslash
                // removal and quote trimming. Every backslash is removed, including any inside
                // values.
                retString = retString.Substring(1);
            }

            if (retString.EndsWith("\""))
            {
                retString = retString.Substring(0, retString.Length - 1);
            }

            return retString;
        }
    }
}
