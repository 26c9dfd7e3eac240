/*
 * Connects a local database, two settings files in a ServiceSetting folder and a remote service
 * reached through ServiceHelper.SendEVMETORRequest, which takes a request code, the user's
 * Security value and a payload. Init loads the saved sync and user settings, attaches a
 * LocalDBOperater built from the user setting's connection string and rechecks the database.
 * SetUserSetting saves new settings and then runs either the headquarters or the branch
 * initialization path. The other methods read or push suppliers, operators, purchasers and orders,
 * returning ResponseInfo or reporting progress through a form's BackgroundWorker. UserSettingInfo
 * and the local operator are shared state that most methods dereference, so they must be set up
 * before those calls.
 */
using ZenroRen.Model;
using ZenroRen.Common;
using ZenroRen.Core.Utils;
using ZenroRen.Model.Client;
using ZenroRen.SoftDog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace ZenroRen.Core
{
    /// <summary>
    /// Holds the loaded settings and the database operator for the assistant and routes each
    /// operation through them; one instance is passed around, for example to IssO2OHelper.GetDogNO,
    /// so the shared state stays in one place.
    /// </summary>
    public class AssistantHelper
    {
        /// <summary>
        /// Loaded from UserSetting.bat by LoadUserSetting or replaced by SetUserSetting; it
        /// supplies the Security value sent with service requests and the flags (DBInitSuccess,
        /// InitSuccess, IsHeadquarters) that steer initialization.
        /// </summary>
        public UserSetting UserSettingInfo { get; set; }
        /// <summary>
        /// Created from UserSettingInfo.GetDBConnectString(); the initialization methods create it
        /// lazily when null, while the sync and query methods assume it already exists.
        /// </summary>
        private LocalDBOperater _localDBOperater;
        public SyncSetting SyncSettingInfo { get; set; }
        /// <summary>
        /// Wraps the same field that the methods use directly, so assigning through this property
        /// or through _localDBOperater changes the same operator.
        /// </summary>
        public LocalDBOperater localDBOperater { get { return _localDBOperater; } set { _localDBOperater = value; } }

        #region 助手服务通用方法

        /// <summary>
        /// 获取助手名称
        /// </summary>
        /// <returns></returns>
        public string GetAssistantProgrameName()
        {
            // Starts with a fixed default name that is returned unchanged unless request 10202
            // succeeds, in which case the response's Data string replaces it.
            string name = "云采订单助手";
            try
            {
                // Any failure is swallowed so a name is always returned.
                ServiceResponse response = ServiceHelper.SendEVMETORRequest("10202", UserSettingInfo.Security, "GetAssistantPogramName");
                if (response.Success)
                {
                    name = response.Data.ToString();
                }
            }
            catch (Exception)
            {
            }
            return name;
        }
        /// <summary>
        /// 总部扫码注册获取二维码
        /// </summary>
        /// <param name="PhoneNumber"></param>
        /// <returns></returns>
        public ResponseInfo GetRegisterQRCode(string PhoneNumber)
        {
            // The phone number is validated before any network call, so a malformed number returns
            // a failure with the format message and sends nothing.
            ResponseInfo responseInfo = new ResponseInfo();
            if(!Utils.Utils.IsPhoneNumber(PhoneNumber))
            {
                responseInfo.Success = false;
                responseInfo.Message = "手机号码格式不正确。";
                return responseInfo;
            }
            //请求登陆时 返回该注册二维码的注册SessionID

            string Security = "";
            // Security stays empty when no settings are loaded yet, so the request can be sent
            // before the assistant is set up.
            if (UserSettingInfo != null && !string.IsNullOrEmpty(UserSettingInfo.Security))
            {
                Security = UserSettingInfo.Security;
            }
            // Only Success and ErrorMessage are copied back; any Data or ItemInfo in the service
            // response is not passed to the caller.
            ServiceResponse response = ZenroRen.Common.ServiceHelper.SendEVMETORRequest("10003", Security, PhoneNumber);
            responseInfo.Success = response.Success;
            responseInfo.Message = response.ErrorMessage;
            return responseInfo;
        }

        /// <summary>
        /// Same flow as GetRegisterQRCode, with the same phone check and optional Security, but
        /// sent under request code 10004.
        /// </summary>
        public ResponseInfo GetResetPwdSMSCode(string PhoneNumber)
        {
            ResponseInfo responseInfo = new ResponseInfo();
            if (!Utils.Utils.IsPhoneNumber(PhoneNumber))
            {
                responseInfo.Success = false;
                responseInfo.Message = "手机号码格式不正确。";
                return responseInfo;
            }

            string Security = "";
            if (UserSettingInfo != null && !string.IsNullOrEmpty(UserSettingInfo.Security))
            {
                Security = UserSettingInfo.Security;
            }
            ServiceResponse response = ZenroRen.Common.ServiceHelper.SendEVMETORRequest("10004", Security, PhoneNumber);
            responseInfo.Success = response.Success;
            responseInfo.Message = response.ErrorMessage;
            return responseInfo;
        }

        /// <summary>
        /// Unlike the string overload, there is no phone validation and no Security value: the
        /// whole OperatorInfo is serialized to JSON and sent under code 10005, and only success and
        /// message come back.
        /// </summary>
        public ResponseInfo GetResetPwdSMSCode(OperatorInfo item)
        {
            ResponseInfo responseInfo = new ResponseInfo();
            string jsonSt = JsonHelper.SerializeObject(item);
            ServiceResponse response = ZenroRen.Common.ServiceHelper.SendEVMETORRequest("10005", "", jsonSt);
            responseInfo.Success = response.Success;
            responseInfo.Message = response.ErrorMessage;
            return responseInfo;
        }

        #endregion
        #region 助手服务检验网点设置

        /// <summary>
        /// 加载基本设置
        /// </summary>
        /// <returns></returns>
        public bool LoadUserSetting()
        {
            // Returns true only when UserSetting.bat deserializes to a UserSetting; a missing
            // folder or file, a rejected type or any other exception yields false and leaves
            // UserSettingInfo as it was.
            try
            {
                string path = "ServiceSetting";
                string fullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
                // Fails only if the folder exists neither relative to the current directory nor
                // under the application base directory, so a program started from another working
                // folder still finds its settings.
                if (!Directory.Exists(path) && !Directory.Exists(fullPath))
                {
                    return false;
                }
                // The relative path is tried first and the base-directory path only as a fallback,
                // matching the folder check above.
                string filename = Path.Combine("ServiceSetting", "UserSetting.bat");
                if (!File.Exists(filename))
                {
                    filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServiceSetting", "UserSetting.bat");
                    if (!File.Exists(filename))
                    {
                        return false;
                    }
                }
                FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
                try
                {
                    BinaryFormatter bFormat = new BinaryFormatter();
                    // The binder restricts which types the stream may name; an unlisted type makes
                    // Deserialize throw, which the outer catch turns into false.
                    bFormat.Binder = new SettingSerializationBinder();
                    object obj = bFormat.Deserialize(fs);
                    // A file that holds some other object type is treated the same as a missing
                    // file.
                    if (obj != null && obj is UserSetting)
                    {
                        UserSettingInfo = obj as UserSetting;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                finally
                {
                    // Disposing in finally closes the file even when deserialization throws, so a
                    // later SaveUserSetting can delete or replace it.
                    if (fs != null)
                        fs.Dispose();
                }

            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// 设置本地助手数据库
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public ResponseInfo SetUserSetting(UserSetting item)
        {
            // Persists first, so if saving fails the in-memory settings and database operator are
            // left untouched and the save error is returned.
            ResponseInfo responseInfo = new ResponseInfo();

            //保存设置
            responseInfo = SaveUserSetting(item);
            if (!responseInfo.Success){
                return responseInfo;
            }
            UserSettingInfo = item;
            //detach
            localDBOperater = new LocalDBOperater(UserSettingInfo.GetDBConnectString());
            // Dispatches to the headquarters or branch path according to item.IsHeadquarters.
            responseInfo = InitUserSeeting();
            return responseInfo;
        }

        /// <summary>
        /// 加载同步设置
        /// </summary>
        /// <returns></returns>
        public bool LoadSyncSetting()
        {
            // Same load pattern as LoadUserSetting for SyncSetting.bat, except that it only looks
            // under the current-directory path and has no base-directory fallback.
            try
            {
                string path = "ServiceSetting";
                if (!Directory.Exists(path))
                {
                    return false;
                }
                string filename = Path.Combine("ServiceSetting", "SyncSetting.bat");
                if (!File.Exists(filename))
                {
                    return false;
                }
                FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
                try
                {
                    BinaryFormatter bFormat = new BinaryFormatter();
                    bFormat.Binder = new SettingSerializationBinder();
                    object obj = bFormat.Deserialize(fs);
                    if (obj != null && obj is SyncSetting)
                    {
                        SyncSettingInfo = obj as SyncSetting;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                finally
                {
                    if (fs != null)
                        fs.Dispose();
                }

            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// 保存基本设置
        /// </summary>
        /// <param name="item"></param>
        public ResponseInfo SaveUserSetting(UserSetting item)
        {
            // Serializes to UserSetting_Temp.bat first and only then replaces UserSetting.bat, so
            // an exception during serialization leaves the previous settings file in place; any
            // failure is reported in the returned message rather than thrown.
            ResponseInfo responseInfo = new ResponseInfo() { Success = true, Message = string.Empty };
            string path, tempFileName, fileName;
            try
            {
                path = "ServiceSetting";

                // Paths here are relative to the current directory; LoadUserSetting also checks
                // the base directory, so both resolve to the same file when the working directory
                // is the application folder.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                tempFileName = Path.Combine("ServiceSetting", "UserSetting" + "_Temp.bat");
                // A leftover temp file from an interrupted save is removed so the FileMode.Create
                // stream starts empty.
                if (File.Exists(tempFileName))
                {
                    File.Delete(tempFileName);
                }
                FileStream fs = new FileStream(tempFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                try
                {
                    BinaryFormatter bFormat = new BinaryFormatter();
                    bFormat.Serialize(fs, item);
                }
                finally
                {
                    if (fs != null)
                        fs.Dispose();
                }

                fileName = Path.Combine("ServiceSetting", "UserSetting" + ".bat");
                // File.Move throws if the target exists, so the old settings file is deleted
                // first; between the delete and the move only the temp file holds the settings.
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                File.Move(tempFileName, fileName);
            }
            catch (Exception e)
            {
                responseInfo.Success = false;
                responseInfo.Message = e.Message;
            }
            return responseInfo;
        }

        /// <summary>
        /// SISS助手初始化
        /// </summary>
        public ResponseInfo Init()
        {
            // Returns Success = false with an empty message when no user settings file can be
            // loaded, so callers can tell the settings have not been configured yet.
            ResponseInfo responseInfo = new ResponseInfo() { Success = true };
            // The sync settings are loaded for SyncSettingInfo only; whether that load worked does
            // not affect the result.
            LoadSyncSetting();//load syncSetting

            //检查助手设置文件save路径配置文件是否存在，不存在则需要配置路径
            if (!LoadUserSetting())//load userSetting
            {
                responseInfo.Success = false;
                return responseInfo;
            }
            //attach
            if (UserSettingInfo.DBInitSuccess)
            {
                // The operator is attached only when a previous initialization has already set up
                // the database; otherwise the field keeps whatever value it already held.
                localDBOperater = new LocalDBOperater(UserSettingInfo.GetDBConnectString());
            }
            //检查是否已经验证过网点信息
            try
            {
                // Readiness comes from the customer record stored in the local database, not from
                // the settings file; only a recorded InitSuccess leads on to the database recheck.
                responseInfo.Success = localDBOperater.GetEVMETORCustomerSetting(UserSettingInfo).InitSuccess;
                if (responseInfo.Success)
                {
                    responseInfo = InitDB(UserSettingInfo);
                    if (!responseInfo.Success)
                    {
                        // A failed recheck clears InitSuccess in memory only; the settings file is
                        // not rewritten here.
                        UserSettingInfo.InitSuccess = false;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception in the check, including one from the database operator, becomes a
                // failure whose message asks the user to initialize the assistant settings again.
                responseInfo.Success = false;
                responseInfo.Message = string.Format("验证助手数据库失败，请重新初始化助手设置。详细信息：{0}", e.Message);
            }
            return responseInfo;
        }

        /// <summary>
        /// 同步设置到用户数据库
        /// </summary>
        public ResponseInfo InitUserSeeting()
        {
            // The branch is chosen by the IsHeadquarters flag of the current settings, which
            // SetUserSetting assigns just before calling this.
            if (UserSettingInfo.IsHeadquarters)
            {
                return InitHeadUserSeeting();
            }
            else
            {
                return InitBranchUserSeeting();
            }
        }
        /// <summary>
        /// 初始化总本部类型客户端
        /// </summary>
        public ResponseInfo InitHeadUserSeeting()
        {
            //条件验证
            ResponseInfo responseInfo = new ResponseInfo() { Success = false, Message = string.Empty };
            // The first block runs only while DBInitSuccess is false: it creates the database
            // schema, writes a placeholder customer (number 0, empty Security and Account),
            // generates a new Security value and saves the settings, stopping at the first
            // failure. Later calls skip straight to the registration steps below.
            try
            {
                if (!UserSettingInfo.DBInitSuccess)
                {
                    if (_localDBOperater == null)
                    {
                        _localDBOperater = new LocalDBOperater(UserSettingInfo.GetDBConnectString());
                    }
                    responseInfo = InitDB(UserSettingInfo);
                    if (!responseInfo.Success)
                    {
                        return responseInfo;
                    }
                    UserSettingInfo.DBInitSuccess = true;
                    responseInfo = _localDBOperater.SetEVMETORCustomerSetting(new Customer(){ Cust_Number = 0, Security = "", Account = "" }, responseInfo, false);
                    if (!responseInfo.Success)
                    {
                        return responseInfo;
                    }
                    // The new Security must be saved before SendCustomerInitRequest below, because
                    // that request sends UserSettingInfo.Security along with it.
                    UserSettingInfo.Security = Utils.Utils.GetSecurity();
                    responseInfo = SaveUserSetting(UserSettingInfo);
                    if (!responseInfo.Success)
                    {
                        return responseInfo;
                    }
                }
                // The dog number lookup never blocks initialization: success stores DogNo, a
                // failed result stores its message in DogNoErrorMsg, and an exception is ignored.
                try{
                    ResponseInfo dogNoRi = IssO2OHelper.GetDogNO(this);
                    if (dogNoRi.Success)
                    {
                        UserSettingInfo.DogNo = dogNoRi.Data.ToString();
                    }
                    else
                    {
                        UserSettingInfo.DogNoErrorMsg = dogNoRi.Message;
                    }
                }catch(Exception){

                }
                responseInfo = SendCustomerInitRequest();
                if (!responseInfo.Success)
                {
                    return responseInfo;
                }
                // The server's ItemInfo is read as the customer JSON, and its Cust_Number and
                // Cust_no are copied into the settings below.
                Customer customer = JsonHelper.DeserializeJsonToObject<Customer>(responseInfo.ItemInfo.ToString());
                // The returned ResponseInfo is this local write's result; the flags and customer
                // numbers below are assigned and saved after it, and SaveUserSetting's own result
                // is not checked.
                responseInfo = _localDBOperater.SetEVMETORCustomerSetting(customer, responseInfo, true);
                UserSettingInfo.InitSuccess = true;
                UserSettingInfo.Cust_Number = customer.Cust_Number;
                UserSettingInfo.CustNo = customer.Cust_no;
                SaveUserSetting(UserSettingInfo);
            }
            catch (Exception e)
            {
                responseInfo.Success = false;
                responseInfo.Message = "服务器设置失败，原因：" + e.Message;
            }
            return responseInfo;
        }

        /// <summary>
        /// 初始化非总部类型客户端
        /// </summary>
        public ResponseInfo InitBranchUserSeeting()
        {
            // Unlike the headquarters path, this runs database initialization on every call, then
            // prepares the branch settings locally, asks the server to verify the branch, and
            // records the server's answer locally before marking InitSuccess and saving.
            ResponseInfo responseInfo = new ResponseInfo() { Success = false, Message = string.Empty };
            try
            {
                //检验数据库连接
                if (_localDBOperater == null)
                {
                    _localDBOperater = new LocalDBOperater(UserSettingInfo.GetDBConnectString());
                }
                // Stops before touching branch settings if the connection check or schema setup
                // fails, leaving DBInitSuccess unchanged.
                responseInfo = InitDB(UserSettingInfo);
                if (!responseInfo.Success)
                {
                    return responseInfo;
                }
                //初始化本机数据库
                UserSettingInfo.DBInitSuccess = true;
                responseInfo = _localDBOperater.InitBranchEVMETORSetting(UserSettingInfo);
                if (!responseInfo.Success)
                {
                    return responseInfo;
                }
                //验证网点信息
                responseInfo = SendBranchInitRequest();
                if (!responseInfo.Success)
                {
                    return responseInfo;
                }

                // The server's verification response is passed in so the local branch settings can
                // be stored from it.
                responseInfo = _localDBOperater.SetBranchEVMETORSetting(UserSettingInfo, responseInfo);
                UserSettingInfo.InitSuccess = true;
                SaveUserSetting(UserSettingInfo);
            }
            catch (Exception e)
            {
                responseInfo.Success = false;
                responseInfo.Message = "服务器设置失败，原因：" + e.Message;
            }
            return responseInfo;
        }

        /// <summary>
        /// 初始化数据库
        /// </summary>
        /// <param name="item"></param>
        public ResponseInfo InitDB(UserSetting item)
        {
            // The connection is checked with UserSettingInfo while the setup uses the item
            // argument; every caller here passes UserSettingInfo, so both refer to the same
            // settings.
            ResponseInfo responseInfo = _localDBOperater.CheckDBConnect(UserSettingInfo);
            if (!responseInfo.Success)
            {
                return responseInfo;
            }
            responseInfo = _localDBOperater.InitDB(item);
            return responseInfo;
        }

        /// <summary>
        /// 总部类型客户端请求服务器验证网点信息
        /// </summary>
        /// <returns>responseInfo.ItemInfo = customer</returns>
        public ResponseInfo SendCustomerInitRequest()
        {
            // Gets the local customer data first; its Data string is the payload for request
            // 10001, and the same ResponseInfo is then overwritten with the server's success,
            // message and ItemInfo.
            ResponseInfo responseInfo = _localDBOperater.GetCustomerInfo(UserSettingInfo);
            if (!responseInfo.Success)
            {
                return responseInfo;
            }
            ServiceResponse serviceResponse = ServiceHelper.SendEVMETORRequest("10001", UserSettingInfo.Security, responseInfo.Data.ToString());
            responseInfo.Success = serviceResponse.Success;
            responseInfo.Message = serviceResponse.ErrorMessage;
            responseInfo.ItemInfo = serviceResponse.ItemInfo;
            return responseInfo;
        }

        /// <summary>
        /// 非总部类型客户端请求服务器验证网点信息
        /// </summary>
        public ResponseInfo SendBranchInitRequest()
        {
            ResponseInfo responseInfo = new ResponseInfo();
            // The request body is built from the saved settings alone (CustNo, Account, Security),
            // so this works without reading the local database.
            Customer customer = new Customer(){Cust_no = UserSettingInfo.CustNo, Account = UserSettingInfo.Account, Security = UserSettingInfo.Security};
            ServiceResponse serviceResponse = ServiceHelper.SendEVMETORRequest("10002", UserSettingInfo.Security, JsonHelper.SerializeObject(customer));
            responseInfo.Success = serviceResponse.Success;
            responseInfo.Message = serviceResponse.ErrorMessage;
            // Only success and message are returned; InitBranchUserSeeting passes this
            // ResponseInfo on to SetBranchEVMETORSetting.
            return responseInfo;
        }
        #endregion

        #region 供应商同步

        /// <summary>
        /// 获取供应商信息
        /// </summary>
        /// <returns></returns>
        public ResponseInfo GetSupplierListWithSyncFlag()
        {
            // Merges local suppliers with the server's sync data by trimmed Relation_no. When the
            // same key appears twice locally, only the first supplier is merged. Because the
            // dictionary holds the same objects as lstResult, updating entries updates the
            // returned list.
            ResponseInfo responseInfo = new ResponseInfo() { Success = true, Message = string.Empty };
            responseInfo = _localDBOperater.CheckDBConnect(UserSettingInfo);
            if (!responseInfo.Success)
            {
                return responseInfo;
            }
            try
            {
                List<Supplier> lstResult = _localDBOperater.GetSupplier(UserSettingInfo, false);
                Dictionary<string, Supplier> dictSupplier = new Dictionary<string, Supplier>();
                foreach(var item in lstResult)
                {
                    if (!dictSupplier.ContainsKey(item.Relation_no.Trim()))
                    {
                        // The QR code is cleared so that a supplier the server does not return
                        // shows none instead of a stale stored value.
                        item.AttentionQRCode = "";
                        dictSupplier.Add(item.Relation_no.Trim(), item);
                    }
                }
                ServiceResponse serviceResponse = ServiceHelper.SendEVMETORRequest("10150", UserSettingInfo.Security, "GetSyncSupplieroList");
                if (!serviceResponse.Success)
                {
                    // A server failure still returns the local list in Data (with QR codes
                    // cleared), but with Success false and the reason in Message.
                    responseInfo.Success = false;
                    responseInfo.Message = "加载服务器供应商信息失败，原因：" + serviceResponse.ErrorMessage;

                }
                else {
                    List<Supplier> lstResultTmp = JsonHelper.DeserializeJsonToObject<List<Supplier>>(serviceResponse.Data);
                    foreach (var item in lstResultTmp) {
                        // Server rows with no matching local supplier are ignored, and local
                        // suppliers the server did not return keep their local values.
                        if (dictSupplier.ContainsKey(item.Relation_no.Trim()))
                        {
                            dictSupplier[item.Relation_no.Trim()].InviteCode = item.InviteCode;
                            dictSupplier[item.Relation_no.Trim()].AttentionQRCode = item.AttentionQRCode;
                            dictSupplier[item.Relation_no.Trim()].QRCodeBuildDate = item.QRCodeBuildDate;
                            dictSupplier[item.Relation_no.Trim()].IsShowPrice = item.IsShowPrice;
                            dictSupplier[item.Relation_no.Trim()].CustNo = item.CustNo;
                        }
                    }
                }
                responseInfo.Data = lstResult;
            }
            catch (Exception e)
            {
                responseInfo.Success = false;
                responseInfo.Message = "加载供应商同步设置失败，原因：" + e.Message;
            }
            return responseInfo;
        }

        /// <summary>
        /// 获取同步供应商列表
        /// </summary>
        /// <returns></returns>
        public ResponseInfo GetSyncSupplierList()
        {
            // Reads only from the local database; the true flag passed to GetSupplier differs from
            // the false used by GetSupplierListWithSyncFlag.
            ResponseInfo responseInfo = new ResponseInfo() { Success = true, Message = string.Empty };
            responseInfo = _localDBOperater.CheckDBConnect(UserSettingInfo);
            if (!responseInfo.Success)
            {
                return responseInfo;
            }
            try
            {
                List<Supplier> lstResult = _localDBOperater.GetSupplier(UserSettingInfo, true);
                responseInfo.Data = lstResult;
            }
            catch (Exception e)
            {
                responseInfo.Success = false;
                responseInfo.Message = "加载供应商列表失败，原因：" + e.Message;
            }
            return responseInfo;
        }

        /// <summary>
        /// Uploads suppliers in batches of perGetSize, checking for cancellation before each batch.
        /// A failed batch is reported and the loop goes on to the next one, so one failure does not
        /// stop the rest. An empty list only reports the start message.
        /// </summary>
        public void UploadSupplier(List<Supplier> list, SyncSettingForm syncSettingForm)
        {
            int perGetSize = 5;
            List<List<Supplier>> lstOuter = new List<List<Supplier>>();
            try
            {
                ReportUploadProgress(syncSettingForm, string.Format("开始上传供应商信息..."), 1);

                // Every index divisible by 5 opens a new batch; with 12 suppliers, indexes 0, 5
                // and 10 start batches, giving sizes 5, 5 and 2.
                for (int i = 0; i < list.Count; i++)
                {
                    if (i % perGetSize == 0)
                    {
                        lstOuter.Add(new List<Supplier>() { list[i] });
                    }
                    else
                    {
                        lstOuter[lstOuter.Count - 1].Add(list[i]);
                    }
                }
                int iPerc = 0;
                int outInt = 0;
                foreach (List<Supplier> lstItem in lstOuter)
                {
                    // Cancellation is checked only between batches, so a request already sent is
                    // allowed to finish.
                    if (syncSettingForm.pyncProgressForm != null && syncSettingForm.pyncProgressForm.IsCancel)
                    {
                        return;
                    }
                    outInt++;
                    string jsonSt = JsonHelper.SerializeObject(lstItem);
                    ServiceResponse serviceResponse = ServiceHelper.SendEVMETORRequest("10103", UserSettingInfo.Security, jsonSt);
                    if (serviceResponse.Success)
                    {
                        // Percent counts finished batches, and the record count is capped at the
                        // list size: after batch 2 of 3 for 12 suppliers this gives 2*100/3 = 66%
                        // and min(10, 12) = 10 records; after batch 3 it gives 100% and 12.
                        iPerc = outInt * 100 / lstOuter.Count;
                        ReportUploadProgress(syncSettingForm, string.Format("正在同步供应商信息，已同步{0}%，同步{1}条记录，共{2}条记录。", iPerc.ToString(), Math.Min(outInt*perGetSize, list.Count).ToString(), list.Count.ToString()), iPerc);
                        List<Supplier> lstTemp = JsonHelper.DeserializeJsonToList<Supplier>(serviceResponse.Data);
                        // The server returns the uploaded suppliers with their service-side data,
                        // which is saved locally; a save failure is reported but the upload goes
                        // on.
                        ResponseInfo rs = _localDBOperater.SaveSuppliyerEvmetorInfo(lstTemp);
                        if(!rs.Success)
                        {
                            syncSettingForm.ErrorMessage = string.Format("更新本地供应商信息失败，原因：{0}", rs.Message);
                            ReportUploadProgress(syncSettingForm, syncSettingForm.ErrorMessage, 100);
                        }
                        // A Warning on a successful response is reported separately, so a batch
                        // can count as uploaded and still show a QR code message.
                        if (serviceResponse.Warning)
                        {
                            syncSettingForm.ErrorMessage = string.Format("上传生成二维码异常，详细：{0}", serviceResponse.ErrorMessage);
                            ReportUploadProgress(syncSettingForm, syncSettingForm.ErrorMessage, 100);
                        }
                    }
                    else
                    {
                        syncSettingForm.ErrorMessage = string.Format("上传供应商信息失败，原因：{0}", serviceResponse.ErrorMessage);
                        // A timeout is detected only by the "channel timed out" text in the error
                        // message, and then replaced with a friendlier network message.
                        if (serviceResponse.ErrorMessage.Contains("channel timed out"))
                        {
                            syncSettingForm.ErrorMessage = string.Format("网络连接异常，服务器响应超时，上传供应商信息失败。");
                        }
                        ReportUploadProgress(syncSettingForm, syncSettingForm.ErrorMessage, 100);
                    }
                }
            }
            catch (Exception ex)
            {   
                // An exception ends the whole upload, unlike a failed service response, which only
                // skips to the next batch.
                if (ex.Message.Contains("channel timed out"))
                {
                    syncSettingForm.ErrorMessage = string.Format("网络连接异常，服务器响应超时，上传供应商信息失败。");
                }
                else
                {
                    syncSettingForm.ErrorMessage = string.Format("上传供应商信息失败，原因：{0}", ex.Message);
                }
                ReportUploadProgress(syncSettingForm, syncSettingForm.ErrorMessage, 100);
                return;
            }
        }

        /// <summary>
        /// The percentage travels inside SyncState, and ReportProgress always gets 0 as its own
        /// percentage; the form's BackgroundWorker must have progress reporting enabled or
        /// ReportProgress throws.
        /// </summary>
        private void ReportUploadProgress(SyncSettingForm form, string message, int percent)
        {
            form.bgw_BaseSync.ReportProgress(0, new SyncState() { ProgressBarMessage = message, ProgressPercentage = percent  });
        }

        /// <summary>
        /// Sends one request for the whole selection, each entry carrying only CustNo and the new
        /// IsShowPrice flag; an empty selection sends an empty JSON list.
        /// </summary>
        public ResponseInfo UpdateSupplierPriceState(List<Supplier> selectItem, bool isShow)
        {
            ResponseInfo responseInfo = new ResponseInfo() { Success = true, Message = string.Empty };
            try
            {
                List<Supplier> supplierStateList = new List<Supplier>();
                foreach(var item in selectItem){
                    supplierStateList.Add(new Supplier() { CustNo = item.CustNo, IsShowPrice = isShow });
                }
                string jsonSt = JsonHelper.SerializeObject(supplierStateList);
                ServiceResponse serviceResponse = ServiceHelper.SendEVMETORRequest("10157", UserSettingInfo.Security, jsonSt);
                if (!serviceResponse.Success)
                {
                    responseInfo.Success = false;
                    responseInfo.Message = "更新供应商商品进价显示状态，原因：" + serviceResponse.ErrorMessage;
                }
            }
            catch (Exception e)
            {
                responseInfo.Success = false;
                responseInfo.Message = "更新供应商商品进价显示状态，原因：" + e.Message;
            }
            return responseInfo;
        }

        #endregion

        #region 业务人员设置

        /// <summary>
        /// 获取业务员数据
        /// </summary>
        /// <returns></returns>
        public ResponseInfo GetOperatorList()
        {
            // The local database connection is checked first even though the list itself comes
            // from request 10151, so an unreachable database fails before any network call.
            ResponseInfo responseInfo = new ResponseInfo() { Success = true, Message = string.Empty };
            responseInfo = _localDBOperater.CheckDBConnect(UserSettingInfo);
            if (!responseInfo.Success)
            {
                return responseInfo;
            }
            try
            {
                ServiceResponse serviceResponse = ServiceHelper.SendEVMETORRequest("10151", UserSettingInfo.Security, "GetOperatorList");
                if (!serviceResponse.Success)
                {
                    responseInfo.Success = false;
                    responseInfo.Message = "加载业务员信息失败，原因：" + serviceResponse.ErrorMessage;
                }
                else
                {
                    // On success Data holds a List<SupOperator> deserialized from the server's
                    // JSON.
                    List<SupOperator> supOperatorList = JsonHelper.DeserializeJsonToObject<List<SupOperator>>(serviceResponse.Data);
                    responseInfo.Data = supOperatorList;
                }
            }
            catch (Exception e)
            {
                responseInfo.Success = false;
                // Timeouts are recognized by the "channel timed out" text and get a fixed network
                // message instead of the raw exception text.
                if (e.Message.Contains("channel timed out"))
                {
                    responseInfo.Message = string.Format("网络连接异常，服务器响应超时，加载业务员信息失败。");
                }
                else
                {
                    responseInfo.Message = "加载业务员信息失败，原因：" + e.Message;
                }
            }
            return responseInfo;
        }

        /// <summary>
        /// 上传业务员数据
        /// </summary>
        /// <param name="list"></param>
        /// <param name="form"></param>
        public ResponseInfo UpdateOperators(List<SupOperator> list, OperatorSettingForm form)
        {
            // Sends the whole list as one JSON array under code 10152; no database check is made,
            // and the form argument is not read.
            ResponseInfo responseInfo = new ResponseInfo() { Success = true, Message = string.Empty };
            try
            {
                string jsonSt = JsonHelper.SerializeObject(list);
                ServiceResponse serviceResponse = ServiceHelper.SendEVMETORRequest("10152", UserSettingInfo.Security, jsonSt);
                if (!serviceResponse.Success)
                {
                    responseInfo.Success = false;
                    responseInfo.Message = serviceResponse.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                responseInfo.Success = false;
                if (ex.Message.Contains("channel timed out"))
                {
                    responseInfo.Message = string.Format("网络连接异常，服务器响应超时，更新业务员信息失败。");
                }
                else
                {
                    responseInfo.Message = string.Format("更新业务员信息失败，原因：{0}", ex.Message);
                }
            }
            return responseInfo;
        }

        #endregion

        #region 采购人员设置

        /// <summary>
        /// 获取采购员数据
        /// </summary>
        /// <returns></returns>
        public ResponseInfo GetPurchaserList()
        {
            // Same flow as GetOperatorList, including the database check and timeout text, but
            // using request 10153 and purchaser messages.
            ResponseInfo responseInfo = new ResponseInfo() { Success = true, Message = string.Empty };
            responseInfo = _localDBOperater.CheckDBConnect(UserSettingInfo);
            if (!responseInfo.Success)
            {
                return responseInfo;
            }
            try
            {
                ServiceResponse serviceResponse = ServiceHelper.SendEVMETORRequest("10153", UserSettingInfo.Security, "GetPurchaserList");
                if (!serviceResponse.Success)
                {
                    responseInfo.Success = false;
                    responseInfo.Message = "加载采购员信息失败，原因：" + serviceResponse.ErrorMessage;
                }
                else
                {
                    List<SupOperator> supOperatorList = JsonHelper.DeserializeJsonToObject<List<SupOperator>>(serviceResponse.Data);
                    responseInfo.Data = supOperatorList;
                }
            }
            catch (Exception e)
            {
                responseInfo.Success = false;
                if (e.Message.Contains("channel timed out"))
                {
                    responseInfo.Message = string.Format("网络连接异常，服务器响应超时，加载采购员信息失败。");
                }
                else
                {
                    responseInfo.Message = "加载采购员信息失败，原因：" + e.Message;
                }
            }
            return responseInfo;
        }

        /// <summary>
        /// 更新采购员状态
        /// </summary>
        /// <param name="list"></param>
        /// <param name="form"></param>
        public ResponseInfo UpdatePurchaserState(List<SupOperator> list, PurchaserSettingForm form)
        {
            // Serializes the list and sends it under code 10152, the same code UpdateOperators
            // uses; only the failure messages differ.
            ResponseInfo responseInfo = new ResponseInfo() { Success = true, Message = string.Empty };
            try
            {
                string jsonSt = JsonHelper.SerializeObject(list);
                ServiceResponse serviceResponse = ServiceHelper.SendEVMETORRequest("10152", UserSettingInfo.Security, jsonSt);
                if (!serviceResponse.Success)
                {
                    responseInfo.Success = false;
                    responseInfo.Message = serviceResponse.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                responseInfo.Success = false;
                if (ex.Message.Contains("channel timed out"))
                {
                    responseInfo.Message = string.Format("网络连接异常，服务器响应超时，更新采购员信息失败。");
                }
                else
                {
                    responseInfo.Message = string.Format("更新采购员信息失败，原因：{0}", ex.Message);
                }
            }
            return responseInfo;
        }

        /// <summary>
        /// 新增采购员
        /// </summary>
        /// <param name="item"></param>
        public ResponseInfo AddPurchaser(SupOperator item, PurchaserSettingForm form)
        {
            // Sends a single purchaser as a JSON object under code 10154; a non-success response
            // passes the server's message through unchanged.
            ResponseInfo responseInfo = new ResponseInfo() { Success = true, Message = string.Empty };
            try
            {
                string jsonSt = JsonHelper.SerializeObject(item);
                ServiceResponse serviceResponse = ServiceHelper.SendEVMETORRequest("10154", UserSettingInfo.Security, jsonSt);
                if (!serviceResponse.Success)
                {
                    responseInfo.Success = false;
                    responseInfo.Message = serviceResponse.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                responseInfo.Success = false;
                if (ex.Message.Contains("channel timed out"))
                {
                    responseInfo.Message = string.Format("网络连接异常，服务器响应超时，新增采购员信息失败。");
                }
                else
                {
                    responseInfo.Message = string.Format("新增采购员信息失败，原因：{0}", ex.Message);
                }
            }
            return responseInfo;
        }
        /// <summary>
        /// 更新采购员
        /// </summary>
        /// <param name="item"></param>
        public ResponseInfo UpdatePurchaser(SupOperator item, PurchaserSettingForm form)
        {
            // Same pattern as AddPurchaser for code 10155.
            ResponseInfo responseInfo = new ResponseInfo() { Success = true, Message = string.Empty };
            try
            {
                string jsonSt = JsonHelper.SerializeObject(item);
                ServiceResponse serviceResponse = ServiceHelper.SendEVMETORRequest("10155", UserSettingInfo.Security, jsonSt);
                if (!serviceResponse.Success)
                {
                    responseInfo.Success = false;
                    responseInfo.Message = serviceResponse.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                responseInfo.Success = false;
                if (ex.Message.Contains("channel timed out"))
                {
                    responseInfo.Message = string.Format("网络连接异常，服务器响应超时，更新采购员信息失败。");
                }
                else
                {
                    responseInfo.Message = string.Format("更新采购员信息失败，原因：{0}", ex.Message);
                }
            }
            return responseInfo;
        }

        /// <summary>
        /// 删除采购员
        /// </summary>
        /// <param name="list"></param>
        public ResponseInfo DeletePurchasers(List<SupOperator> list, PurchaserSettingForm form)
        {
            // Deletes in one request: the full list is serialized and sent under code 10156, so
            // the server answers for all entries together.
            ResponseInfo responseInfo = new ResponseInfo() { Success = true, Message = string.Empty };
            try
            {
                string jsonSt = JsonHelper.SerializeObject(list);
                ServiceResponse serviceResponse = ServiceHelper.SendEVMETORRequest("10156", UserSettingInfo.Security, jsonSt);
                if (!serviceResponse.Success)
                {
                    responseInfo.Success = false;
                    responseInfo.Message = serviceResponse.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                responseInfo.Success = false;
                if (ex.Message.Contains("channel timed out"))
                {
                    responseInfo.Message = string.Format("网络连接异常，服务器响应超时，删除采购员信息失败。");
                }
                else
                {
                    responseInfo.Message = string.Format("删除采购员信息失败，原因：{0}", ex.Message);
                }
            }
            return responseInfo;
        }
        #endregion



        #region 业务数据

        /// <summary>
        /// Each message gets a trailing CRLF so the receiving log shows one entry per line; the
        /// percentage passed is always 0 and the text goes as user state.
        /// </summary>
        private void LogBusinessSyncMsg(MainForm mainForm, string message)
        {
            mainForm.bgw_RegularSync.ReportProgress(0, string.Format("{0}\r\n", message));
        }

        /// <summary>
        /// 同步订单
        /// </summary>
        /// <param name="mainForm"></param>
        public void SyncOrderInfo(MainForm mainForm)
        {
            // isSuccess turns false only when the order upload itself fails; errors from marking
            // orders as sent or from the SMS and WeChat notices are logged without changing it.
            bool isSuccess = true;
            OrderRequest orderRequest = new OrderRequest();
            ResponseInfo responseInfo = _localDBOperater.CheckDBConnect(UserSettingInfo);
            if (!responseInfo.Success)
            {
                LogBusinessSyncMsg(mainForm, responseInfo.Message);
                return;
            }
            try
            {
                orderRequest.OrderList = _localDBOperater.GetOrder();
                orderRequest.OrderDetailList = _localDBOperater.GetOrderDetail();
                // With no order rows the method returns without logging, so an idle sync cycle
                // leaves nothing in the log; only the order table is checked, not the detail
                // table.
                if (orderRequest.OrderList.Rows.Count == 0)
                {
                    return;
                }
            }
            catch (Exception e)
            {
                LogBusinessSyncMsg(mainForm, string.Format("获取本地订单信息失败，原因：{0}", e.Message));
                return;
            }
            try
            {
                LogBusinessSyncMsg(mainForm, string.Format("开始上传本地订单信息..."));
                string jsonString = string.Empty;
                string requestCode = "10104";
                // The role is read from the main form's settings, while Account, CustNo and
                // Security come from this instance's settings.
                if (!mainForm.serviceSetting.UserSettingInfo.IsHeadquarters)
                {//请求代码有区别，判断身份
                    // Branch clients use code 10105 and add their Account and CustNo (sent as
                    // Relation_no) so the server can tell whose orders these are; headquarters
                    // sends only the order tables under 10104.
                    requestCode = "10105";
                    orderRequest.Account = UserSettingInfo.Account;
                    orderRequest.Relation_no = UserSettingInfo.CustNo;//供应商代码
                }
                jsonString = JsonHelper.SerializeObject(orderRequest);

                ServiceResponse serviceResponse = ServiceHelper.SendEVMETORRequest(requestCode, UserSettingInfo.Security, jsonString);
                if (!serviceResponse.Success)
                {
                    LogBusinessSyncMsg(mainForm, string.Format("上传本地订单信息失败，原因：{0}", serviceResponse.ErrorMessage));
                    isSuccess = false;
                }
                else
                {
                    // The server's response Data is handed to UpdateOrderComFlag to mark the
                    // uploaded orders locally; a failure here is logged and the notices are still
                    // sent.
                    ResponseInfo UpdateSISOrderComFlagInfo = _localDBOperater.UpdateOrderComFlag(serviceResponse.Data);
                    if (!UpdateSISOrderComFlagInfo.Success)
                    {
                        LogBusinessSyncMsg(mainForm, string.Format("订单同步成功后更新同步标记失败，原因：{0}", UpdateSISOrderComFlagInfo.Message));
                    }
                    //发送短信通知
                    ServiceResponse sendSMSResponse = ServiceHelper.SendEVMETORRequest("10106", UserSettingInfo.Security, "SendCustomerOrderSMS");
                    if (!sendSMSResponse.Success)
                    {
                        LogBusinessSyncMsg(mainForm, string.Format("发送订单通知短信失败，原因：{0}", sendSMSResponse.ErrorMessage));
                    }
                    //发送微信通知
                    ServiceResponse sendWeiXinResponse = ServiceHelper.SendEVMETORRequest("10107", UserSettingInfo.Security, "SendCustomerOrderWeiXin");
                    if (!sendWeiXinResponse.Success)
                    {
                        LogBusinessSyncMsg(mainForm, string.Format("发送订单通知微信失败，原因：{0}", sendWeiXinResponse.ErrorMessage));
                    }
                }
                if (isSuccess)
                {
                    LogBusinessSyncMsg(mainForm, string.Format("同步订单信息成功。\r\n"));
                }
                else
                {
                    LogBusinessSyncMsg(mainForm, string.Format("同步订单信息失败。\r\n"));
                }
            }
            catch (Exception ex)
            {
                LogBusinessSyncMsg(mainForm, string.Format("上传本地订单信息失败，原因：{0}", ex.Message));
            }
        }

        #endregion

        /// <summary>
        /// 限制设置文件反序列化时允许的类型
        /// </summary>
        private sealed class SettingSerializationBinder : SerializationBinder
        {
            /// <summary>
            /// Rebuilds an assembly-qualified name from the stream and resolves it; a name that
            /// does not resolve or a type that IsAllowed rejects throws SerializationException,
            /// which stops Deserialize and makes the Load methods return false.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException(string.Format("不允许反序列化类型：{0}", typeName));
                }
                return type;
            }

            /// <summary>
            /// Arrays are judged by element type and generics by every type argument plus the
            /// generic definition. Delegates are rejected first, and then a type passes only if it
            /// comes from the assembly of UserSetting or SyncSetting, or from the core library in
            /// System, System.Collections or System.Collections.Generic. For example,
            /// List&lt;string&gt; passes because both string and List&lt;&gt; qualify, while
            /// Dictionary&lt;string, Action&gt; fails because Action is a delegate.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                // Recursion handles nested arrays too: int[][] checks int[] and then int.
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                // Checked before the namespace rule, because delegate types such as Action live in
                // the System namespace and would otherwise pass.
                if (typeof(Delegate).IsAssignableFrom(type))
                {
                    return false;
                }
                if (type.IsGenericType)
                {
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!IsAllowed(argument))
                        {
                            return false;
                        }
                    }
                    // The open definition is what gets checked against the assembly rules below,
                    // since its type arguments have already been checked.
                    type = type.GetGenericTypeDefinition();
                }
                Assembly assembly = type.Assembly;
                if (assembly == typeof(UserSetting).Assembly || assembly == typeof(SyncSetting).Assembly)
                {
                    return true;
                }
                if (assembly == typeof(object).Assembly)
                {
                    // Core-library types in any other namespace, for example System.IO or
                    // System.Reflection, fall through to false.
                    return type.Namespace == "System"
                        || type.Namespace == "System.Collections"
                        || type.Namespace == "System.Collections.Generic";
                }
                return false;
            }
        }
    }
}
