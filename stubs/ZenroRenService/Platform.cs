// Stand-in for the supplier platform behind ZenroRen's web service: the state the platform keeps
// (accounts, head offices and branches, SMS codes, suppliers with invite codes and QR images,
// operators and purchasers, uploaded orders, notifications, the newest assistant version) and the
// answer to each message number ZenroRen sends. Every answer is a ServiceResponse JSON
// {Success, ErrorMessage, Data, ItemInfo, Warning, AttachedData}.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZenroRenService
{
    public class Platform
    {
        private readonly object sync = new object();
        private readonly Random random = new Random();
        private readonly string baseUrl;
        private readonly UpdatePackage package;
        private readonly string programName;

        // phone → password hash the assistant sent
        private readonly Dictionary<string, string> accounts = new Dictionary<string, string>();
        // phone → last SMS code sent for registration (10003) / for a password reset (10004)
        private readonly Dictionary<string, string> registerCodes = new Dictionary<string, string>();
        private readonly Dictionary<string, string> resetCodes = new Dictionary<string, string>();
        // Security → head office (posted customer plus Cust_no, Cust_Number, Branches)
        private readonly Dictionary<string, JObject> customers = new Dictionary<string, JObject>();
        // Security → suppliers / operators and purchasers / orders by Flow_id / order lines by Flow_id
        private readonly Dictionary<string, List<JObject>> suppliers = new Dictionary<string, List<JObject>>();
        private readonly Dictionary<string, List<JObject>> people = new Dictionary<string, List<JObject>>();
        private readonly Dictionary<string, Dictionary<string, JObject>> orders = new Dictionary<string, Dictionary<string, JObject>>();
        private readonly Dictionary<string, Dictionary<string, JObject>> orderLines = new Dictionary<string, Dictionary<string, JObject>>();
        // Security → orders not yet notified by SMS / WeChat, and the notices counted so far
        private readonly Dictionary<string, int> unnotifiedSms = new Dictionary<string, int>();
        private readonly Dictionary<string, int> unnotifiedWeiXin = new Dictionary<string, int>();
        private int smsNotices, weiXinNotices;
        private int nextCustNumber = 1001;
        private int nextOperId = 1;
        // CustNo of a supplier → its invite code, for the QR images
        private readonly Dictionary<string, string> invites = new Dictionary<string, string>();

        public Platform(string baseUrl, UpdatePackage package, string programName)
        {
            this.baseUrl = baseUrl;
            this.package = package;
            this.programName = programName;
        }

        /// <summary>The invite code of the supplier with this CustNo, or null.</summary>
        public string GetInviteCode(string custNo)
        {
            lock (sync)
            {
                string code;
                return invites.TryGetValue(custNo ?? "", out code) ? code : null;
            }
        }

        public string Handle(string messageNo, string security, string body)
        {
            JObject reply;
            lock (sync)
            {
                try
                {
                    reply = Dispatch(messageNo ?? "", security ?? "", body ?? "");
                }
                catch (JsonException ex)
                {
                    reply = Fail("报文格式不正确：" + ex.Message);
                }
            }
            Console.WriteLine("{0:HH:mm:ss} {1} → {2}", DateTime.Now, messageNo, (bool)reply["Success"] ? "ok" : (string)reply["ErrorMessage"]);
            return reply.ToString(Formatting.None);
        }

        private JObject Dispatch(string messageNo, string security, string body)
        {
            switch (messageNo)
            {
                case "10001": return RegisterHeadOffice(security, body);
                case "10002": return RegisterBranch(security, body);
                case "10003": return SendCode(body, registerCodes, false, "注册");
                case "10004": return SendCode(body, resetCodes, true, "重置密码");
                case "10005": return ResetPassword(body);
                case "10201": return CheckVersion();
                case "10202": return Ok(programName);
            }
            string[] customerMessages = { "10103", "10104", "10105", "10106", "10107", "10150", "10151", "10152", "10153", "10154", "10155", "10156", "10157" };
            if (!customerMessages.Contains(messageNo))
            {
                return Fail(string.Format("未知的报文编号：{0}", messageNo));
            }
            if (!customers.ContainsKey(security))
            {
                return Fail("安全码无效，请重新初始化助手。");
            }
            switch (messageNo)
            {
                case "10103": return UploadSuppliers(security, body);
                case "10104": return UploadOrders(security, body, false);
                case "10105": return UploadOrders(security, body, true);
                case "10106": return Notify(security, unnotifiedSms, ref smsNotices, "短信");
                case "10107": return Notify(security, unnotifiedWeiXin, ref weiXinNotices, "微信");
                case "10150": return Ok(JsonConvert.SerializeObject(Suppliers(security)));
                case "10151": return Ok(JsonConvert.SerializeObject(People(security, "Operator").Select(Public)));
                case "10152": return UpdatePeople(security, body);
                case "10153": return Ok(JsonConvert.SerializeObject(People(security, "Purchaser").Select(Public)));
                case "10154": return AddPurchaser(security, body);
                case "10155": return UpdatePurchaser(security, body);
                case "10156": return DeletePurchasers(security, body);
                default: return UpdatePriceDisplay(security, body);
            }
        }

        #region 账号与总部/分店

        private JObject SendCode(string phone, Dictionary<string, string> codes, bool mustExist, string purpose)
        {
            phone = phone.Trim();
            if (!Regex.IsMatch(phone, @"^1[0-9]{10}$"))
            {
                return Fail("手机号码格式不正确。");
            }
            if (mustExist && !accounts.ContainsKey(phone))
            {
                return Fail("该手机号码尚未注册。");
            }
            if (!mustExist && accounts.ContainsKey(phone))
            {
                return Fail("该手机号码已注册，请直接登录。");
            }
            string code = random.Next(0, 1000000).ToString("D6");
            codes[phone] = code;
            Console.WriteLine("SMS to {0}: {1}验证码 {2}", phone, purpose, code);
            return Ok(null);
        }

        private JObject RegisterHeadOffice(string security, string body)
        {
            JObject customer = JObject.Parse(body);
            string account = Text(customer, "Account");
            string password = Text(customer, "PassWord");
            if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(password))
            {
                return Fail("缺少账号或密码。");
            }
            if (string.IsNullOrEmpty(security) || security != Text(customer, "Security"))
            {
                return Fail("安全码缺失或与报文不一致。");
            }
            if ((bool?)customer["IsRegister"] == true)
            {
                string code;
                if (!registerCodes.TryGetValue(account, out code) || code != Text(customer, "QRCode"))
                {
                    return Fail("验证码不正确。");
                }
                registerCodes.Remove(account);
                accounts[account] = password;
            }
            else
            {
                string stored;
                if (!accounts.TryGetValue(account, out stored) || stored != password)
                {
                    return Fail("账号或密码不正确。");
                }
            }
            // The program sends its head office's number (t_evmetor_customer) as CustomerGID.
            string custNo = Text(customer, "Cust_no");
            if (string.IsNullOrEmpty(custNo))
            {
                custNo = Text(customer, "CustomerGID");
            }
            if (string.IsNullOrEmpty(custNo))
            {
                custNo = Guid.NewGuid().ToString("N");
            }
            // A head office that initialises again with a new Security keeps its number and its data.
            string oldSecurity = customers.Where(c => (string)c.Value["Cust_no"] == custNo).Select(c => c.Key).FirstOrDefault();
            int custNumber = nextCustNumber;
            if (oldSecurity != null)
            {
                custNumber = (int)customers[oldSecurity]["Cust_Number"];
                customer["Branches"] = customers[oldSecurity]["Branches"];
                Move(oldSecurity, security);
            }
            else
            {
                nextCustNumber++;
                customer["Branches"] = new JArray();
            }
            customer["Cust_no"] = custNo;
            customer["Cust_Number"] = custNumber;
            customers[security] = customer;
            JObject reply = Ok(null);
            reply["ItemInfo"] = new JObject
            {
                ["Cust_no"] = custNo,
                ["Cust_Number"] = custNumber,
                ["Account"] = account,
                ["Security"] = security
            };
            return reply;
        }

        private void Move(string from, string to)
        {
            customers.Remove(from);
            foreach (var table in new System.Collections.IDictionary[] { suppliers, people, orders, orderLines, unnotifiedSms, unnotifiedWeiXin })
            {
                if (table.Contains(from))
                {
                    table[to] = table[from];
                    table.Remove(from);
                }
            }
        }

        private JObject RegisterBranch(string security, string body)
        {
            JObject head;
            if (!customers.TryGetValue(security, out head))
            {
                return Fail("安全码无效，总部尚未初始化。");
            }
            JObject branch = JObject.Parse(body);
            if (Text(branch, "Cust_no") != (string)head["Cust_no"] || Text(branch, "Account") != (string)head["Account"])
            {
                return Fail("分店的总部编号或账号与总部不符。");
            }
            ((JArray)head["Branches"]).Add(new JObject { ["RegisterTime"] = DateTime.Now });
            return Ok(null);
        }

        private JObject ResetPassword(string body)
        {
            JObject info = JObject.Parse(body);
            string account = Text(info, "Account");
            string password = Text(info, "PassWord");
            if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(password) || string.IsNullOrEmpty(Text(info, "QRCode")))
            {
                return Fail("缺少手机号码、验证码或新密码。");
            }
            string code;
            if (!resetCodes.TryGetValue(account, out code) || code != Text(info, "QRCode"))
            {
                return Fail("验证码不正确。");
            }
            resetCodes.Remove(account);
            accounts[account] = password;
            return Ok(null);
        }

        #endregion

        #region 供应商

        private List<JObject> Suppliers(string security)
        {
            List<JObject> list;
            if (!suppliers.TryGetValue(security, out list))
            {
                suppliers[security] = list = new List<JObject>();
            }
            return list;
        }

        private JObject UploadSuppliers(string security, string body)
        {
            JArray batch = JArray.Parse(body);
            List<JObject> stored = Suppliers(security);
            JArray answer = new JArray();
            List<string> warnings = new List<string>();
            foreach (JObject item in batch.OfType<JObject>())
            {
                string relationNo = Text(item, "Relation_no").Trim();
                if (relationNo == "")
                {
                    warnings.Add("一条供应商记录缺少编号，未上传");
                    continue;
                }
                JObject supplier = stored.FirstOrDefault(s => (string)s["Relation_no"] == relationNo);
                if (supplier == null)
                {
                    supplier = new JObject
                    {
                        ["CustNo"] = Guid.NewGuid().ToString("N"),
                        ["IsShowPrice"] = true
                    };
                    stored.Add(supplier);
                }
                foreach (string field in new[] { "Cust_name", "Contacts", "Address", "Tel", "Phone", "Fax", "Email", "SaleWay" })
                {
                    supplier[field] = Text(item, field);
                }
                supplier["Relation_no"] = relationNo;
                if (Text(item, "Cust_name") == "")
                {
                    warnings.Add(string.Format("供应商{0}缺少名称，未生成二维码", relationNo));
                    supplier["InviteCode"] = null;
                    supplier["AttentionQRCode"] = "";
                }
                else
                {
                    string custNo = (string)supplier["CustNo"];
                    string invite;
                    if (!invites.TryGetValue(custNo, out invite))
                    {
                        do { invite = random.Next(0, 100000000).ToString("D8"); } while (invites.ContainsValue(invite));
                        invites[custNo] = invite;
                        DateTime now = DateTime.Now;
                        supplier["QRCodeBuildDate"] = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
                    }
                    supplier["InviteCode"] = invite;
                    supplier["AttentionQRCode"] = string.Format("{0}/qrcode/{1}", baseUrl, custNo);
                }
                AddContactAsOperator(security, supplier);
                answer.Add(supplier);
            }
            JObject reply = Ok(answer.ToString(Formatting.None));
            if (warnings.Count > 0)
            {
                reply["Warning"] = true;
                reply["ErrorMessage"] = string.Join("；", warnings);
            }
            return reply;
        }

        // A supplier's contact is its salesperson (业务员) on the platform.
        private void AddContactAsOperator(string security, JObject supplier)
        {
            string phone = Text(supplier, "Phone") != "" ? Text(supplier, "Phone") : Text(supplier, "Tel");
            string name = Text(supplier, "Contacts") != "" ? Text(supplier, "Contacts") : Text(supplier, "Cust_name");
            if (phone == "" || People(security, null).Any(p => (string)p["Phone"] == phone))
            {
                return;
            }
            People(security, null).Add(new JObject
            {
                ["Oper_id"] = (nextOperId++).ToString(),
                ["Oper_name"] = name,
                ["Phone"] = phone,
                ["IsEnable"] = true,
                ["Kind"] = "Operator"
            });
        }

        private JObject UpdatePriceDisplay(string security, string body)
        {
            JArray list = JArray.Parse(body);
            List<JObject> stored = Suppliers(security);
            foreach (JObject item in list.OfType<JObject>())
            {
                if (!stored.Any(s => (string)s["CustNo"] == Text(item, "CustNo")) || item["IsShowPrice"] == null)
                {
                    return Fail(string.Format("供应商{0}不存在或缺少进价显示状态。", Text(item, "CustNo")));
                }
            }
            foreach (JObject item in list.OfType<JObject>())
            {
                stored.First(s => (string)s["CustNo"] == Text(item, "CustNo"))["IsShowPrice"] = (bool)item["IsShowPrice"];
            }
            return Ok(null);
        }

        #endregion

        #region 业务员与采购员

        private List<JObject> People(string security, string kind)
        {
            List<JObject> list;
            if (!people.TryGetValue(security, out list))
            {
                people[security] = list = new List<JObject>();
            }
            return kind == null ? list : list.Where(p => (string)p["Kind"] == kind).ToList();
        }

        private static JObject Public(JObject person)
        {
            JObject copy = (JObject)person.DeepClone();
            copy.Remove("Kind");
            return copy;
        }

        private JObject UpdatePeople(string security, string body)
        {
            JArray list = JArray.Parse(body);
            List<JObject> stored = People(security, null);
            foreach (JObject item in list.OfType<JObject>())
            {
                if (!stored.Any(p => (string)p["Oper_id"] == Text(item, "Oper_id")))
                {
                    return Fail(string.Format("人员{0}不存在。", Text(item, "Oper_id")));
                }
            }
            foreach (JObject item in list.OfType<JObject>())
            {
                Copy(item, stored.First(p => (string)p["Oper_id"] == Text(item, "Oper_id")));
            }
            return Ok(null);
        }

        private JObject AddPurchaser(string security, string body)
        {
            JObject item = JObject.Parse(body);
            if (Text(item, "Oper_name") == "" || Text(item, "Phone") == "")
            {
                return Fail("缺少采购员姓名或手机号码。");
            }
            if (People(security, "Purchaser").Any(p => (string)p["Phone"] == Text(item, "Phone")))
            {
                return Fail("该手机号码的采购员已存在。");
            }
            JObject purchaser = new JObject { ["Oper_id"] = (nextOperId++).ToString(), ["Kind"] = "Purchaser", ["IsEnable"] = true };
            Copy(item, purchaser);
            People(security, null).Add(purchaser);
            return Ok(null);
        }

        private JObject UpdatePurchaser(string security, string body)
        {
            JObject item = JObject.Parse(body);
            JObject purchaser = People(security, "Purchaser").FirstOrDefault(p => (string)p["Oper_id"] == Text(item, "Oper_id"));
            if (purchaser == null)
            {
                return Fail(string.Format("采购员{0}不存在。", Text(item, "Oper_id")));
            }
            Copy(item, purchaser);
            return Ok(null);
        }

        private JObject DeletePurchasers(string security, string body)
        {
            JArray list = JArray.Parse(body);
            List<JObject> stored = People(security, null);
            List<JObject> found = new List<JObject>();
            foreach (JObject item in list.OfType<JObject>())
            {
                JObject purchaser = stored.FirstOrDefault(p => (string)p["Kind"] == "Purchaser" && (string)p["Oper_id"] == Text(item, "Oper_id"));
                if (purchaser == null)
                {
                    return Fail(string.Format("采购员{0}不存在。", Text(item, "Oper_id")));
                }
                found.Add(purchaser);
            }
            found.ForEach(p => stored.Remove(p));
            return Ok(null);
        }

        // Takes the posted name, phone and state; the id and kind stay the platform's.
        private static void Copy(JObject from, JObject to)
        {
            foreach (string field in new[] { "Oper_name", "Phone" })
            {
                if (from[field] != null && from[field].Type != JTokenType.Null)
                {
                    to[field] = Text(from, field);
                }
            }
            if (from["IsEnable"] != null && from["IsEnable"].Type == JTokenType.Boolean)
            {
                to["IsEnable"] = (bool)from["IsEnable"];
            }
        }

        #endregion

        #region 订单

        private JObject UploadOrders(string security, string body, bool branch)
        {
            JObject request = JObject.Parse(body);
            if (branch && (Text(request, "Account") == "" || Text(request, "Relation_no") == ""))
            {
                return Fail("分店上传订单缺少账号或门店编号。");
            }
            JArray heads = request["OrderList"] as JArray;
            JArray lines = request["OrderDetailList"] as JArray;
            if (heads == null || lines == null)
            {
                return Fail("缺少订单或订单明细。");
            }
            int newOrders;
            JObject accepted = new JObject { ["OrderList"] = Store(security, orders, heads, out newOrders), ["OrderDetailList"] = Store(security, orderLines, lines, out _) };
            int count;
            unnotifiedSms[security] = (unnotifiedSms.TryGetValue(security, out count) ? count : 0) + newOrders;
            unnotifiedWeiXin[security] = (unnotifiedWeiXin.TryGetValue(security, out count) ? count : 0) + newOrders;
            return Ok(accepted.ToString(Formatting.None));
        }

        // Stores the rows that carry a Flow_id and answers their FlowIDs; added: how many were new.
        private static JArray Store(string security, Dictionary<string, Dictionary<string, JObject>> table, JArray rows, out int added)
        {
            added = 0;
            Dictionary<string, JObject> stored;
            if (!table.TryGetValue(security, out stored))
            {
                table[security] = stored = new Dictionary<string, JObject>();
            }
            JArray ids = new JArray();
            foreach (JObject row in rows.OfType<JObject>())
            {
                JToken id = row["Flow_id"];
                if (id == null || id.Type == JTokenType.Null)
                {
                    continue;
                }
                if (!stored.ContainsKey(id.ToString()))
                {
                    added++;
                }
                stored[id.ToString()] = row;
                ids.Add(new JObject { ["FlowID"] = id });
            }
            return ids;
        }

        private JObject Notify(string security, Dictionary<string, int> pending, ref int total, string channel)
        {
            int count;
            pending.TryGetValue(security, out count);
            pending[security] = 0;
            total += count;
            Console.WriteLine("{0}通知：{1}张新订单（累计{2}）", channel, count, total);
            return Ok(count.ToString());
        }

        #endregion

        private JObject CheckVersion()
        {
            if (package == null)
            {
                return Fail("服务器上没有助手更新包。");
            }
            JObject reply = Ok(package.Version);
            reply["AttachedData"] = baseUrl + "/update/AssistantUpdate.zip";
            return reply;
        }

        private static string Text(JObject o, string name)
        {
            JToken token = o[name];
            return token == null || token.Type == JTokenType.Null ? "" : token.ToString();
        }

        private static JObject Ok(string data)
        {
            return new JObject { ["Success"] = true, ["ErrorMessage"] = "", ["Data"] = data, ["Warning"] = false };
        }

        private static JObject Fail(string message)
        {
            return new JObject { ["Success"] = false, ["ErrorMessage"] = message, ["Warning"] = false };
        }
    }
}
