/*
 * Talks to a member-points service over HTTP. Each public call serializes its parameter object to
 * indented JSON, DES-encrypts it, posts it with a Basic Authorization header, then decrypts the
 * reply and deserializes it into the result type. The service URLs, the credentials and the cipher
 * key come from the kezhi section of zm9.ini, which is read once by the static constructors of
 * KeZhiMemberSevice and CryptTools before either class is first used. Built-in URLs apply when the
 * ini gives none. All three calls go through RequestKeZhiService, and the service must use the
 * same key so that replies can be decrypted.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Net;
using System.Windows.Forms;
using dotNetPOS.Libraries.Utils;

namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// 科智会员积分业务类
    /// </summary>
    public class KeZhiMemberSevice : IKeZhiMemberSevice
    {
        /// <summary>
        /// 查询会员
        /// </summary>
        public static readonly string _queryKeZhiMemberUrl = "http://203.0.113.10/kz/pay/queryMemberInfo.khtml";

        /// <summary>
        /// 消费积分
        /// </summary>
        public static readonly string _payKeZhiUrl = "http://203.0.113.10/kz/pay/payment.jsp";

        /// <summary>
        /// 消费积分结算
        /// </summary>
        public static readonly string _settlementKeZhiUrl = "http://203.0.113.10/kz/pay/payComplete.khtml";

        /// <summary>
        /// 消费退货
        /// </summary>
        public static readonly string _keZhiSaleReturnUrl = "http://203.0.113.10/kz/pay/salesReturn";

        /// <summary>
        /// Basic-auth user name. The static constructor replaces it with authorization_kezhi_name
        /// from zm9.ini, and RequestKeZhiService joins it with the password as user:password.
        /// </summary>
        private static readonly string _authorizationUserName = "";

        /// <summary>
        /// Basic-auth password. It is read from authorization_kezhi_pwd in zm9.ini and used with
        /// the user name when building the Authorization header.
        /// </summary>
        private static readonly string _authorizationPassword = "";

        /// <summary>
        /// Runs once, before the first use of the class. Each URL keeps its built-in value unless
        /// its ini key is non-empty, so a blank key never clears a URL. The two credentials, by
        /// contrast, are taken from the ini exactly as read.
        /// </summary>
        static KeZhiMemberSevice()
        {
            // Application.StartupPath is the folder of the running executable, so the ini is
            // looked up next to the program rather than in the working directory.
            string iniFile = System.IO.Path.Combine(Application.StartupPath, "zm9.ini");
            string url = IniFileHelper.GetLocalSysParam("kezhi", "query_kezhi_member_url", "", iniFile);
            if (!String.IsNullOrEmpty(url))
            {
                _queryKeZhiMemberUrl = url;
            }

            url = IniFileHelper.GetLocalSysParam("kezhi", "pay_kezhi_url", "", iniFile);
            if (!String.IsNullOrEmpty(url))
            {
                _payKeZhiUrl = url;
            }

            url = IniFileHelper.GetLocalSysParam("kezhi", "settlement_kezhi_url", "", iniFile);
            if (!String.IsNullOrEmpty(url))
            {
                _settlementKeZhiUrl = url;
            }

            url = IniFileHelper.GetLocalSysParam("kezhi", "sale_return_kezhi_url", "", iniFile);
            if (!String.IsNullOrEmpty(url))
            {
                _keZhiSaleReturnUrl = url;
            }

            _authorizationUserName = IniFileHelper.GetLocalSysParam("kezhi", "authorization_kezhi_name", "", iniFile);

            _authorizationPassword = IniFileHelper.GetLocalSysParam("kezhi", "authorization_kezhi_pwd", "", iniFile);

            // At this point url still holds the value read for sale_return_kezhi_url. The six
            // settings are therefore written back only when that key was missing or empty; the
            // four URL checks pass whenever defaults or ini values are present. For example, an
            // ini with no kezhi section gets every key created from the values now in memory.
            if (String.IsNullOrEmpty(url) && !String.IsNullOrEmpty(_queryKeZhiMemberUrl)
                && !String.IsNullOrEmpty(_payKeZhiUrl)
                && !String.IsNullOrEmpty(_settlementKeZhiUrl)
                && !String.IsNullOrEmpty(_keZhiSaleReturnUrl))
            {
                IniFileHelper.SetLocalSysParam("kezhi", "query_kezhi_member_url", _queryKeZhiMemberUrl, iniFile);
                IniFileHelper.SetLocalSysParam("kezhi", "pay_kezhi_url", _payKeZhiUrl, iniFile);
                IniFileHelper.SetLocalSysParam("kezhi", "settlement_kezhi_url", _settlementKeZhiUrl, iniFile);
                IniFileHelper.SetLocalSysParam("kezhi", "sale_return_kezhi_url", _keZhiSaleReturnUrl, iniFile);
                IniFileHelper.SetLocalSysParam("kezhi", "authorization_kezhi_name", _authorizationUserName, iniFile);
                IniFileHelper.SetLocalSysParam("kezhi", "authorization_kezhi_pwd", _authorizationPassword, iniFile);
            }
        }

        /// <summary>
        /// 查询会员信息
        /// </summary>
        /// <returns></returns>
        public LoginResult GetKeZhiMember(LoginParam param)
        {
            // Indented formatting only adds whitespace. The text is encrypted before it is sent,
            // so the server receives Base64 ciphertext, not readable JSON.
            string postData = Newtonsoft.Json.JsonConvert.SerializeObject(param, Newtonsoft.Json.Formatting.Indented);
            LoginResult ret = this.RequestKeZhiService<LoginResult>(_queryKeZhiMemberUrl, "post", postData);
            // RequestKeZhiService returns null when the reply body is empty. Network and HTTP
            // errors are not caught on this path and reach the caller as exceptions.
            if (ret != null)
            {
                return ret;
            }
            return null;
        }

        /// <summary>
        /// 科智会员积分使用结算
        /// </summary>
        /// <returns></returns>
        public SettlementResult ConfirmKeZhiSettlement(SettlementKeZhiParam param)
        {
            // Posts to the settlement URL. As with the other calls, an empty reply gives null and
            // failed requests throw.
            string postData = Newtonsoft.Json.JsonConvert.SerializeObject(param, Newtonsoft.Json.Formatting.Indented);
            SettlementResult ret = this.RequestKeZhiService<SettlementResult>(_settlementKeZhiUrl, "post", postData);
            return ret;
        }

        /// <summary>
        /// 科智会员销售退货
        /// </summary>
        /// <returns></returns>
        public SaleReturnKeZhiResult KeZhiSaleReturn(SaleReturnKeZhiParam param)
        {
            string postData = Newtonsoft.Json.JsonConvert.SerializeObject(param, Newtonsoft.Json.Formatting.Indented);
            SaleReturnKeZhiResult ret = this.RequestKeZhiService<SaleReturnKeZhiResult>(_keZhiSaleReturnUrl, "post", postData);
            return ret;
        }

        /// <summary>
        /// Sends one encrypted POST and decodes the reply. Order matters: the headers and
        /// ContentLength must be set before GetRequestStream is called. The body length is taken
        /// from the encrypted Base64 text, not from the original JSON. Because of the class
        /// constraint, default(T) is null, and that is what comes back when the reply body is
        /// empty.
        /// </summary>
        private T RequestKeZhiService<T>(string serviceUrl, string requestMethod, string postData) where T : class
        {
            T obj = default(T);

            WebRequest http = WebRequest.Create(serviceUrl);

            // 设置请求方法
            http.Method = requestMethod;
            //添加验证
            CredentialCache cc = new CredentialCache();
            cc.Add(new Uri(serviceUrl), "Basic", new NetworkCredential("", ""));
            http.Credentials = cc;

            //编码
            string authCoding = string.Format("Basic {0}", Convert.ToBase64String(new System.Text.ASCIIEncoding().GetBytes(_authorizationUserName + ":" + _authorizationPassword)));
            // Setting the header by hand sends the Basic credentials on the request itself.
            // Example: user a with password b gives the header value Basic YTpi.
            http.Headers.Add("Authorization", authCoding);

            // 加密
            postData = CryptTools.DesEncryptFixKey(postData);

            // Base64 output is ASCII, so UTF-8 gives one byte per character and ContentLength
            // matches what is written. If encryption failed, postData is empty and a zero-length
            // body is posted.
            byte[] data = System.Text.Encoding.UTF8.GetBytes(postData);
            http.ContentLength = data.LongLength;

            string ret = "";
            using (Stream stream = http.GetRequestStream())
            {
                //把数据写入流。
                stream.Write(data, 0, data.Length);
                stream.Close();
            }

            // GetResponse throws WebException for HTTP error statuses, so only successful replies
            // reach the reader.
            using (WebResponse webResponse = http.GetResponse())
            {
                using (Stream responseStream = webResponse.GetResponseStream())
                {
                    using (StreamReader streamReader = new StreamReader(responseStream, Encoding.UTF8))
                    {
                        ret = streamReader.ReadToEnd();
                    }
                }
            }

            // The reply is expected to be Base64 DES ciphertext under the same key.
            // DesDecryptFixKey returns an empty string when it cannot decrypt, and that text is
            // what gets deserialized.
            if (!String.IsNullOrEmpty(ret))
            {
                ret = CryptTools.DesDecryptFixKey(ret);
                obj = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(ret);
            }
            return obj;
        }
    }

    /// <summary>
    /// 统一加密解密
    /// </summary>
    public static class CryptTools
    {
        /// <summary>
        /// Key text for both DES methods; only its first eight characters are used. The static
        /// constructor replaces it with crypt_kezhi_key from zm9.ini.
        /// </summary>
        private static readonly string _encryptKey = "CHANGEME";

        /// <summary>
        /// Runs once per process. When the ini has no crypt_kezhi_key, the built-in key is kept and
        /// also written to the ini, so later runs read it from there.
        /// </summary>
        static CryptTools()
        {
            string iniFile = System.IO.Path.Combine(Application.StartupPath, "zm9.ini");
            _encryptKey = IniFileHelper.GetLocalSysParam("kezhi", "crypt_kezhi_key", "", iniFile);
            if (String.IsNullOrEmpty(_encryptKey))
            {
                _encryptKey = "CHANGEME";
                IniFileHelper.SetLocalSysParam("kezhi", "crypt_kezhi_key", "CHANGEME", iniFile);
            }
        }

        #region DES加密

        /// <summary>
        /// DES加密字符串
        /// 固定键值
        /// </summary>
        /// <param name="p_strInput"></param>
        /// <returns></returns>
        public static string DesEncryptFixKey(string p_strInput)
        {
            // The key bytes come from the first eight characters. A key shorter than eight
            // characters makes Substring throw. Multi-byte UTF-8 characters give more than the
            // eight bytes DES requires, which also throws. Either way the catch returns an empty
            // string.
            byte[] key = null;
            // The same IV appears in DesDecryptFixKey. The provider's default mode is CBC with
            // PKCS7 padding, so both sides need the same key and IV.
            byte[] IV = new byte[] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };
            try
            {
                key = Encoding.UTF8.GetBytes(_encryptKey.Substring(0, 8));

                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                byte[] Bytes = Encoding.UTF8.GetBytes(p_strInput);
                MemoryStream stream = new MemoryStream();
                CryptoStream stream2 = new CryptoStream(stream, provider.CreateEncryptor(key, IV), CryptoStreamMode.Write);
                stream2.Write(Bytes, 0, Bytes.Length);
                // FlushFinalBlock pads the last block, so the output grows to the next multiple of
                // eight bytes. For example, 10 input bytes become 16, shown as 24 Base64
                // characters; exactly 8 input bytes become 16.
                stream2.FlushFinalBlock();
                return Convert.ToBase64String(stream.ToArray());
            }
            catch (Exception ex)
            {
                // Any failure, including a null input, gives an empty string instead of an
                // exception. An empty result therefore means no ciphertext was produced.
                return "";
            }
        }

        /// <summary>
        /// DES解密字符串
        /// 固定键值
        /// </summary>
        /// <param name="p_strInput"></param>
        /// <returns></returns>
        public static string DesDecryptFixKey(string p_strInput)
        {
            byte[] key = null;
            byte[] IV = new byte[] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };
            // This line runs outside the try block, so a null input throws here rather than
            // returning an empty string.
            byte[] indata = new byte[p_strInput.Length];
            try
            {
                key = Encoding.UTF8.GetBytes(_encryptKey.Substring(0, 8));

                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                // The input must be valid Base64; otherwise FromBase64String throws and the method
                // returns an empty string.
                indata = Convert.FromBase64String(p_strInput);
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, provider.CreateDecryptor(key, IV), CryptoStreamMode.Write);
                cs.Write(indata, 0, indata.Length);
                // FlushFinalBlock checks and strips the padding. Data encrypted under another key
                // or IV normally fails here and ends in the catch.
                cs.FlushFinalBlock();
                System.Text.Encoding encoding = new UTF8Encoding();
                return encoding.GetString(ms.ToArray());
            }
            catch (Exception ex)
            {
                return "";
            }
        }
        #endregion
    }
}
