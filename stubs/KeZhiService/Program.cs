// Stand-in for the KeZhi member points service that Models/KeZhiMemberSevice posts to. It reads from the
// zm9.ini it is given the same [kezhi] settings the POS reads: the three service URLs (it answers on their
// paths), the Basic-auth account and the DES key. A request without that account gets 401; every answer,
// also the one to a body it can't decrypt with the key, is JSON, DES-encrypted with the key and base64-encoded.
// It keeps its members and their points and the settlements made: a query finds a member by card number, a
// settlement adds one point per whole yuan paid to the member, a sale return takes back the points of the
// settlement it names.
// Usage: mono KeZhiService.exe <port> <zm9.ini> <vipno>:<name>:<points> [...]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Stubs.KeZhiService
{
    public static class Program
    {
        private static readonly byte[] IV = { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };
        private static byte[] key;
        private static string authorization;
        private static readonly Dictionary<string, JObject> members = new Dictionary<string, JObject>();
        private static readonly Dictionary<string, JObject> settlements = new Dictionary<string, JObject>();

        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            Dictionary<string, string> ini = ReadSection(args[1], "kezhi");
            key = Encoding.UTF8.GetBytes(ini["crypt_kezhi_key"].Substring(0, 8));
            authorization = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(
                Get(ini, "authorization_kezhi_name") + ":" + Get(ini, "authorization_kezhi_pwd")));
            var operations = new Dictionary<string, Func<JObject, JObject>>
            {
                { new Uri(ini["query_kezhi_member_url"]).AbsolutePath, Query },
                { new Uri(ini["settlement_kezhi_url"]).AbsolutePath, Settle },
                { new Uri(ini["sale_return_kezhi_url"]).AbsolutePath, SaleReturn },
            };
            for (int i = 2; i < args.Length; i++)
            {
                string[] m = args[i].Split(':');
                members[m[0]] = new JObject { ["vipno"] = m[0], ["name"] = m[1], ["points"] = decimal.Parse(m[2]) };
            }

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("KeZhiService listening on http://127.0.0.1:" + port + "/");
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                Func<JObject, JObject> op;
                string body;
                using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                JObject request = null;
                if (!operations.TryGetValue(ctx.Request.Url.AbsolutePath, out op))
                    ctx.Response.StatusCode = 404;
                else if (ctx.Request.Headers["Authorization"] != authorization)
                    ctx.Response.StatusCode = 401;
                else
                {
                    JObject answer = (request = Decrypt(body)) == null ? Result("9", "报文解密失败") : op(request);
                    Console.WriteLine("{0} {1} -> {2}", ctx.Request.Url.AbsolutePath, request == null ? body : request.ToString(Newtonsoft.Json.Formatting.None),
                        answer.ToString(Newtonsoft.Json.Formatting.None));
                    byte[] reply = Encoding.UTF8.GetBytes(Encrypt(answer.ToString()));
                    ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                }
                if (ctx.Response.StatusCode != 200) Console.WriteLine("{0} -> {1}", ctx.Request.Url.AbsolutePath, ctx.Response.StatusCode);
                ctx.Response.Close();
            }
        }

        private static JObject Query(JObject req)
        {
            JObject member;
            if (!members.TryGetValue((string)req["vipno"] ?? "", out member)) return Result("1", "会员不存在");
            JObject ret = Result("0", "");
            ret.Merge(member);
            return ret;
        }

        private static JObject Settle(JObject req)
        {
            JObject member;
            string flowNo = (string)req["flowno"] ?? "";
            if (!members.TryGetValue((string)req["vipno"] ?? "", out member)) return Result("1", "会员不存在");
            if (flowNo.Length == 0 || settlements.ContainsKey(flowNo)) return Result("2", "小票" + flowNo + "已结算");
            decimal points = Math.Floor((decimal)req["payamount"]);
            member["points"] = (decimal)member["points"] + points;
            settlements[flowNo] = new JObject { ["vipno"] = member["vipno"], ["points"] = points, ["returned"] = false };
            JObject ret = Result("0", "");
            ret["points"] = member["points"];
            return ret;
        }

        private static JObject SaleReturn(JObject req)
        {
            JObject settlement;
            string flowNo = (string)req["flowno"] ?? "";
            if (!settlements.TryGetValue(flowNo, out settlement)) return Result("3", "小票" + flowNo + "不存在");
            if ((bool)settlement["returned"]) return Result("4", "小票" + flowNo + "已退货");
            JObject member = members[(string)settlement["vipno"]];
            member["points"] = (decimal)member["points"] - (decimal)settlement["points"];
            settlement["returned"] = true;
            JObject ret = Result("0", "");
            ret["points"] = member["points"];
            return ret;
        }

        private static JObject Result(string code, string msg)
        {
            return new JObject { ["code"] = code, ["msg"] = msg };
        }

        private static string Encrypt(string text)
        {
            using (DES des = DES.Create())
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] data = des.CreateEncryptor(key, IV).TransformFinalBlock(plain, 0, plain.Length);
                return Convert.ToBase64String(data);
            }
        }

        private static JObject Decrypt(string text)
        {
            try
            {
                using (DES des = DES.Create())
                {
                    byte[] data = Convert.FromBase64String(text);
                    return JObject.Parse(Encoding.UTF8.GetString(des.CreateDecryptor(key, IV).TransformFinalBlock(data, 0, data.Length)));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string Get(Dictionary<string, string> d, string k)
        {
            string v;
            return d.TryGetValue(k, out v) ? v : "";
        }

        private static Dictionary<string, string> ReadSection(string iniFile, string section)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            bool inSection = false;
            foreach (string raw in File.ReadAllLines(iniFile))
            {
                string line = raw.Trim();
                if (line.StartsWith("[")) inSection = line.Trim('[', ']').Trim().Equals(section, StringComparison.OrdinalIgnoreCase);
                else if (inSection && line.Contains("=")) values[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
            }
            return values;
        }
    }
}
