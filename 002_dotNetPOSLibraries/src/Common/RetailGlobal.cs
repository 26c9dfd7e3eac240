/*
 * Holds a point-of-sale program's process-wide settings and session state as static fields, each
 * behind a plain get/set property with no validation, so every form and thread reads and writes
 * the same values. A setting with no initializer reads as null, false, zero or DateTime.MinValue
 * until a loader assigns it. A few fields hold device and business-logic objects built when the
 * type first initializes. StartCheckThread, called after KeyID and KeySerial are set, runs
 * CheckRun on a background thread. That thread repeatedly hashes a component beside the
 * executable, ends the process after repeated failures, and latches HaveWG, the one lock-guarded
 * value.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using EVMETOR.Balance;
using System.Security.Cryptography;
using System.Management;
using System.Diagnostics;
using System.Collections.Generic;
using dotNetPOS.Libraries.Models;
using dotNetPOS.Libraries.BLL;
using dotNetPOS.Libraries.Devices;
using dotNetPOS.Libraries.ExtendedPay;

namespace dotNetPOS.Libraries.Common
{
    /// <summary>
    /// Being static, the class has no instance to create or dispose, and every value below lives
    /// for the whole process. A value set during one sale, such as PayAmt or CustInfo, stays until
    /// some code overwrites it, because nothing here resets state between transactions.
    /// </summary>
    public static class RetailGlobal
    {
        //20120328下载时消费者信息丢失问题处理
        private static string _consumerAgeLeve = "";

        public static string ConsumerAgeLeve
        {
            get { return RetailGlobal._consumerAgeLeve; }
            set { RetailGlobal._consumerAgeLeve = value; }
        }
        /// <summary>
        /// Same empty-string start as the age field, and the two are stored apart: setting one
        /// never clears or changes the other, so code that refreshes consumer data must assign
        /// both.
        /// </summary>
        private static string _consumerSex = "";

        public static string ConsumerSex
        {
            get { return RetailGlobal._consumerSex; }
            set { RetailGlobal._consumerSex = value; }
        }
        /// <summary>
        /// Kept as text starting at "0" rather than as a bool. The setter stores any string
        /// unchanged, so a test against one exact string sees every other value, including null or
        /// "", as not matching.
        /// </summary>
        private static string _isZeroForStore = "0";

        public static string IsZeroForStore
        {
            get { return RetailGlobal._isZeroForStore; }
            set { RetailGlobal._isZeroForStore = value; }
        }
        
        /// <summary>
        /// Same text-flag shape as IsZeroForStore and independent of it; the starting "0" is what
        /// readers see until configuration replaces it.
        /// </summary>
        private static string _isElectronicCash = "0";

        public static string IsElectronicCash
        {
            get { return RetailGlobal._isElectronicCash; }
            set { RetailGlobal._isElectronicCash = value; }
        }

        // get Payway by itemclass
        private static string _payWayForYLK;

        public static string PayWayForYLK
        {
            get { return RetailGlobal._payWayForYLK; }
            set { RetailGlobal._payWayForYLK = value; }
        }

        //退货查询标记

        private static string selectRet;
        public static string SelectRet
        {
            get { return RetailGlobal.selectRet; }
            set { RetailGlobal.selectRet = value; }
        }

        //生鲜码标记

        private static string _productCode;
        public static string ProductCode
        {
            get { return _productCode ; }
            set { _productCode = value ; }
        }

        /// <summary>
        /// Stores whatever string startup code assigns and does nothing else with it; InitFile
        /// reads null before that assignment.
        /// </summary>
        private static string _initFile;
        /// <summary>
        /// 环境参数
        /// </summary>
        public static string InitFile
        {
            get { return _initFile; }
            set { _initFile = value; }
        }
        /// <summary>
        /// IsSysInit starts false and is a different flag from the isInitSystem auto-property just
        /// below; writing one never changes the other.
        /// </summary>
        private static bool _isSysInit = false;
        /// <summary>
        /// 环境参数
        /// </summary>
        public static bool IsSysInit
        {
            get { return _isSysInit; }
            set { _isSysInit = value; }
        }

        /// <summary>
        /// An auto-property with its own hidden backing field, also false at start. Code must read
        /// back whichever of IsSysInit and isInitSystem it set, since the two are never
        /// synchronized.
        /// </summary>
        public static bool isInitSystem { get; set; }
        /// <summary>
        /// AppID and the database login and database-name fields that follow all start null. C#
        /// string concatenation treats null as empty, so text built from them before configuration
        /// silently gets blank parts instead of failing.
        /// </summary>
        private static string _appID;

        public static string AppID
        {
            get { return _appID; }
            set { _appID = value; }
        }
        private static string _dbLoginID;

        public static string DbLoginID
        {
            get { return _dbLoginID; }
            set { _dbLoginID = value; }
        }
        private static string _dbLoginPWD;

        public static string DbLoginPWD
        {
            get { return _dbLoginPWD; }
            set { _dbLoginPWD = value; }
        }
        /// <summary>
        /// DefaultDataBase and DataBase are separate fields with no link between them: assigning
        /// DataBase leaves DefaultDataBase holding its earlier value, and the reverse.
        /// </summary>
        private static string _defaultDataBase;

        public static string DefaultDataBase
        {
            get { return _defaultDataBase; }
            set { _defaultDataBase = value; }
        }
        private static string _DataBase;

        public static string DataBase
        {
            get { return _DataBase; }
            set { _DataBase = value; }
        }
        /// <summary>
        /// ShowCheckCwgMsg passes AppTitle as the second argument of MsgBox.Show, so while AppTitle
        /// is still null that call receives null there.
        /// </summary>
        private static string _appTitle;

        public static string AppTitle
        {
            get { return _appTitle; }
            set { _appTitle = value; }
        }
        private static string _appName;

        public static string AppName
        {
            get { return _appName; }
            set { _appName = value; }
        }
        /// <summary>
        /// Starts as a fixed label but has a setter, so any assignment replaces it for every
        /// reader. InternalVersion below starts null and is not derived from it.
        /// </summary>
        private static string _version = "版本ID:20180502";

        public static string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        private static string _internalVersion;

        public static string InternalVersion
        {
            get { return RetailGlobal._internalVersion; }
            set { RetailGlobal._internalVersion = value; }
        }
        
        /// <summary>
        /// VersionV7 and VersionV9 are fixed label strings held apart from Version. Each has a
        /// setter, so they keep the text written here only while nothing assigns them.
        /// </summary>
        private static string _versionV7 = "V7 20110721";

        public static string VersionV7
        {
            get { return RetailGlobal._versionV7; }
            set { RetailGlobal._versionV7 = value; }
        }
        
        private static string _versionV9 = "V9 20110815";

        public static string VersionV9
        {
            get { return RetailGlobal._versionV9; }
            set { RetailGlobal._versionV9 = value; }
        } 

        /// <summary>
        /// Boolean switches in this class start false unless their declaration says otherwise. The
        /// ones that start true are IsPosKeyInputGwq, IsPrtItemAmt, IsPrtItemPrice, IsPrtItemNum
        /// and HasItemDb, which a loader must clear explicitly.
        /// </summary>
        private static bool _isDemo = false;

        public static bool IsDemo
        {
            get { return _isDemo; }
            set { _isDemo = value; }
        }
        private static bool _isNetWork = false;

        public static bool IsNetWork
        {
            get { return _isNetWork; }
            set { _isNetWork = value; }
        }
        private static bool _isSockServer = false;

        public static bool IsSockServer
        {
            get { return _isSockServer; }
            set { _isSockServer = value; }
        }
        /// <summary>
        /// IpAddress and IpAddressLocal start null and are separate values. Nothing here derives
        /// one from the other or checks that either is a well-formed address.
        /// </summary>
        private static string _ipAddress;

        public static string IpAddress
        {
            get { return _ipAddress; }
            set { _ipAddress = value; }
        }
        private static string _ipAddressLocal;

        public static string IpAddressLocal
        {
            get { return _ipAddressLocal; }
            set { _ipAddressLocal = value; }
        }
        /// <summary>
        /// ServerPort and RemotePort are strings, both starting "1433", and independent: changing
        /// ServerPort leaves RemotePort at its own value. As text they are not range-checked, so a
        /// reader that needs a number must parse them and handle failure.
        /// </summary>
        private static string _serverPort = "1433";

        public static string ServerPort
        {
            get { return _serverPort; }
            set { _serverPort = value; }
        }
        private static string _RemotePort = "1433";

        public static string RemotePort
        {
            get { return _RemotePort; }
            set { _RemotePort = value; }
        }
        /// <summary>
        /// IsDistributed, IsBranch, IsSetBranchStore and IsRemoteAccess are unrelated flags, each
        /// false until set. No property here sets or clears another when it changes.
        /// </summary>
        private static bool _isDistributed = false;

        public static bool IsDistributed
        {
            get { return _isDistributed; }
            set { _isDistributed = value; }
        }
        private static bool _isBranch = false;

        public static bool IsBranch
        {
            get { return _isBranch; }
            set { _isBranch = value; }
        }
        private static bool _isSetBranchStore = false;

        public static bool IsSetBranchStore
        {
            get { return _isSetBranchStore; }
            set { _isSetBranchStore = value; }

        }
        private static bool _isRemoteAccess = false;

        public static bool IsRemoteAccess
        {
            get { return _isRemoteAccess; }
            set { _isRemoteAccess = value; }
        }
        /// <summary>
        /// RegisterNo starts null, like KeyID and KeySerial below, and is stored as given.
        /// </summary>
        private static string _registerNo;

        public static string RegisterNo
        {
            get { return _registerNo; }
            set { _registerNo = value; }
        }
        /// <summary>
        /// Has no initializer, so SetupDate reads DateTime.MinValue, the default value of DateTime,
        /// until assigned. Comparing against DateTime.MinValue is how a reader can tell it was
        /// never set.
        /// </summary>
        private static DateTime _setupDate;

        public static DateTime SetupDate
        {
            get { return RetailGlobal._setupDate; }
            set { RetailGlobal._setupDate = value; }
        }
        /// <summary>
        /// StartCheckThread copies KeyID and then KeySerial into the argument array when it starts
        /// the check thread, and CheckRun keeps those copies. Both must therefore be assigned
        /// before that call, because later assignments here never reach the running check. A null
        /// value becomes an empty string inside CheckRun.
        /// </summary>
        private static String _keyID;

        public static string KeyID
        {
            get { return RetailGlobal._keyID; }
            set { RetailGlobal._keyID =value; }
        }
        private static String _keySerial;

        public static string KeySerial
        {
            get { return RetailGlobal._keySerial; }
            set { RetailGlobal._keySerial = value; }
        }

        #region 一账户

        /// <summary>
        /// A const, so its text is compiled into each assembly that uses it. Changing it needs
        /// those assemblies rebuilt, unlike the static fields around it, which change at run time.
        /// </summary>
        public const string COIN_RMB = "RMB";

        /// <summary>
        /// These payment settings start as String.Empty, so readers get "" rather than null before
        /// configuration. They are plain strings with no format check.
        /// </summary>
        private static String _yzfpay_appid = String.Empty;

        public static String yzfpay_appid
        {
            get { return RetailGlobal._yzfpay_appid; }
            set { RetailGlobal._yzfpay_appid = value; }
        }

        private static String _yzfpay_key = String.Empty;

        public static String yzfpay_key
        {
            get { return RetailGlobal._yzfpay_key; }
            set { RetailGlobal._yzfpay_key = value; }
        }

        private static String _yzfpay_cs = String.Empty;

        public static String yzfpay_cs
        {
            get { return RetailGlobal._yzfpay_cs; }
            set { RetailGlobal._yzfpay_cs = value; }
        }

        private static String _vafunc = String.Empty;

        public static String vafunc
        {
            get { return RetailGlobal._vafunc; }
            set { RetailGlobal._vafunc = value; }
        }

        private static String _jykey = String.Empty;

        public static String jykey
        {
            get { return RetailGlobal._jykey; }
            set { RetailGlobal._jykey = value; }
        }

        /// <summary>
        /// IsUseYZF and IsUseYLK are separate on/off flags. Nothing here ties either to whether the
        /// string settings above are filled in.
        /// </summary>
        private static Boolean _isUseYZF = false;

        public static Boolean IsUseYZF
        {
            get { return _isUseYZF; }
            set { _isUseYZF = value; }
        }

        private static Boolean _isUseYLK = false;

        public static Boolean IsUseYLK
        {
            get { return _isUseYLK; }
            set { _isUseYLK = value; }
        }
        #endregion


        /// <summary>
        /// IsPosBranch starts false, while PosBranchName and BranchName start as empty strings. The
        /// names are not cleared when the flag is turned off.
        /// </summary>
        private static bool _isPosBranch = false;

        public static bool IsPosBranch
        {
            get { return _isPosBranch; }
            set { _isPosBranch = value; }
        }
        private static string _posBranchName = string.Empty;

        public static string PosBranchName
        {
            get { return _posBranchName; }
            set { _posBranchName = value; }
        }
        private static string _branchName = string.Empty;

        public static string BranchName
        {
            get { return _branchName; }
            set { _branchName = value; }
        }
        /// <summary>
        /// One shared message slot for the whole process. A message left by one operation stays
        /// readable by the next until overwritten, and when two threads write it only the later
        /// value is kept.
        /// </summary>
        private static string _errMsg;

        public static string ErrMsg
        {
            get { return _errMsg; }
            set { _errMsg = value; }
        }
        /// <summary>
        /// Null until a loader assigns a dictionary, so reading an entry through SysParm before
        /// then throws NullReferenceException. The getter returns the same dictionary object every
        /// time, so a key added or changed by one caller is seen by all.
        /// </summary>
        private static Dictionary<string, string> _sysParm = null;

        public static Dictionary<string, string> SysParm
        {
            get { return _sysParm; }
            set { _sysParm = value; }
        }
        private static string _compStopPos;

        public static string CompStopPos
        {
            get { return _compStopPos; }
            set { _compStopPos = value; }
        }
        private static bool _isSwitchDataAuto = false;

        public static bool IsSwitchDataAuto
        {
            get { return _isSwitchDataAuto; }
            set { _isSwitchDataAuto = value; }
        }
        private static bool _isBeeping = false;

        public static bool IsBeeping
        {
            get { return _isBeeping; }
            set { _isBeeping = value; }
        }
        private static bool _isSoundCard = false;

        public static bool IsSoundCard
        {
            get { return _isSoundCard; }
            set { _isSoundCard = value; }
        }
        private static bool _isStudyFlag = false;

        public static bool IsStudyFlag
        {
            get { return _isStudyFlag; }
            set { _isStudyFlag = value; }
        }
        /// <summary>
        /// SysState is an int starting at 0. The setter accepts any int, so no set of allowed
        /// states is enforced here.
        /// </summary>
        private static int _sysState = 0;

        public static int SysState
        {
            get { return _sysState; }
            set { _sysState = value; }
        }
        private static bool _isBillPrintLog = false;

        public static bool IsBillPrintLog
        {
            get { return _isBillPrintLog; }
            set { _isBillPrintLog = value; }
        }
        private static bool _isDayLog = false;

        public static bool IsDayLog
        {
            get { return _isDayLog; }
            set { _isDayLog = value; }
        }
        private static bool _isDispStudy = false;

        public static bool IsDispStudy
        {
            get { return _isDispStudy; }
            set { _isDispStudy = value; }
        }
        /// <summary>
        /// ScreenTime is a long starting at 0 that accepts any value, negatives included; this
        /// class fixes no unit for it.
        /// </summary>
        private static long _screenTime = 0;

        public static long ScreenTime
        {
            get { return _screenTime; }
            set { _screenTime = value; }
        }
        private static bool _isLockNo;

        public static bool IsLockNo
        {
            get { return _isLockNo; }
            set { _isLockNo = value; }
        }
        private static bool _isOrderRetPrint;

        public static bool IsOrderRetPrint
        {
            get { return _isOrderRetPrint; }
            set { _isOrderRetPrint = value; }
        }
        private static string _customerName;

        public static string CustomerName
        {
            get { return RetailGlobal._customerName; }
            set { RetailGlobal._customerName = value; }
        }

        #region POS机基本参数
        /// <summary>
        /// BranchNo, StoreNo and CashNo are zero-padded strings ("00", "0001", "99"), so leading
        /// zeros survive. Compared as text, "0001" and "1" differ; parsed to numbers, they are
        /// equal.
        /// </summary>
        private static string _branchNo = "00";

        public static string BranchNo
        {
            get { return _branchNo; }
            set { _branchNo = value; }
        }
        private static string _storeNo = "0001";

        public static string StoreNo
        {
            get { return _storeNo; }
            set { _storeNo = value; }
        }
        private static string _cashNo = "99";

        public static string CashNo
        {
            get { return _cashNo; }
            set { _cashNo = value; }
        }
        /// <summary>
        /// DataBaseLog is an int starting at 0, with no allowed range enforced.
        /// </summary>
        private static int _dataBaseLog = 0;

        public static int DataBaseLog
        {
            get { return _dataBaseLog; }
            set { _dataBaseLog = value; }
        }
        /// <summary>
        /// CounterCtrl, CounterItemCtrl and SalesCtrl are text settings starting at "0".
        /// SalesCtrlDB further down is a separate field, so setting SalesCtrl does not change it.
        /// </summary>
        private static string _counterCtrl = "0";

        public static string CounterCtrl
        {
            get { return _counterCtrl; }
            set { _counterCtrl = value; }
        }
        private static string _counterItemCtrl = "0";

        public static string CounterItemCtrl
        {
            get { return _counterItemCtrl; }
            set { _counterItemCtrl = value; }
        }
        private static string _salesCtrl = "0";

        public static string SalesCtrl
        {
            get { return _salesCtrl; }
            set { _salesCtrl = value; }
        }
        private static string _storeInfo = "";

        public static string StoreInfo
        {
            get { return _storeInfo; }
            set { _storeInfo = value; }
        }
        /// <summary>
        /// Starts empty rather than null. Nothing in this class reads the machine name itself, so
        /// ComputerName holds only what startup code writes.
        /// </summary>
        private static string _computerName = "";

        public static string ComputerName
        {
            get { return _computerName; }
            set { _computerName = value; }
        }
        private static bool _isTotRollBack = false;

        public static bool IsTotRollBack
        {
            get { return _isTotRollBack; }
            set { _isTotRollBack = value; }
        }
        private static bool _isPayAll = false;

        public static bool IsPayAll
        {
            get { return _isPayAll; }
            set { _isPayAll = value; }
        }
        private static bool _isAutoAdd = false;

        public static bool IsAutoAdd
        {
            get { return _isAutoAdd; }
            set { _isAutoAdd = value; }
        }
        private static bool _isUseBackColor = false;

        public static bool IsUseBackColor
        {
            get { return _isUseBackColor; }
            set { _isUseBackColor = value; }
        }
        private static bool _isZoomItemName = false;

        public static bool IsZoomItemName
        {
            get { return _isZoomItemName; }
            set { _isZoomItemName = value; }
        }
        private static bool _isPosDrawOpen = false;

        public static bool IsPosDrawOpen
        {
            get { return _isPosDrawOpen; }
            set { _isPosDrawOpen = value; }
        }
        private static bool _isPosBranchSaleQuery = false;

        public static bool IsPosBranchSaleQuery
        {
            get { return _isPosBranchSaleQuery; }
            set { _isPosBranchSaleQuery = value; }
        }
        private static bool _isPosGrantByCard;

        public static bool IsPosGrantByCard
        {
            get { return _isPosGrantByCard; }
            set { _isPosGrantByCard = value; }
        }
        private static bool _isPosGrantCardSub;

        public static bool IsPosGrantCardSub
        {
            get { return _isPosGrantCardSub; }
            set { _isPosGrantCardSub = value; }
        }
        private static bool _isInitSet = false;

        public static bool IsInitSet
        {
            get { return _isInitSet; }
            set { _isInitSet = value; }
        }
        private static bool _isBillflowLog = false;

        public static bool IsBillflowLog
        {
            get { return _isBillflowLog; }
            set { _isBillflowLog = value; }
        }
        private static bool _isTransCrdAll = false;

        public static bool IsTransCrdAll
        {
            get { return _isTransCrdAll; }
            set { _isTransCrdAll = value; }
        }
        /// <summary>
        /// ItemClsLen starts at 2 and accepts any int, 0 and negatives included. Code that cuts a
        /// class code to this length must guard those cases itself.
        /// </summary>
        private static int _itemClsLen = 2;

        public static int ItemClsLen
        {
            get { return RetailGlobal._itemClsLen; }
            set { RetailGlobal._itemClsLen = value; }
        }
        private static string _salesCtrlDB = "0";

        public static string SalesCtrlDB
        {
            get { return RetailGlobal._salesCtrlDB; }
            set { RetailGlobal._salesCtrlDB = value; }
        }
        /// <summary>
        /// ShutdownCheck and ShutdownWindows are separate flags, with no relation enforced between
        /// them.
        /// </summary>
        private static bool _shutdowncheck = false;

        public static bool ShutdownCheck
        {
            get { return RetailGlobal._shutdowncheck; }
            set { RetailGlobal._shutdowncheck = value; }
        }
        private static bool _shutdownWindows = false;

        public static bool ShutdownWindows
        {
            get { return RetailGlobal._shutdownWindows; }
            set { RetailGlobal._shutdownWindows = value; }
        }
        /// <summary>
        /// NeedConnectTime is an int starting at 0; no unit is fixed here.
        /// </summary>
        private static int _needConnectTime = 0;

        public static int NeedConnectTime
        {
            get { return RetailGlobal._needConnectTime; }
            set { RetailGlobal._needConnectTime = value; }
        }
        private static bool _dataExcOnlyFirst = false;

        public static bool DataExcOnlyFirst
        {
            get { return _dataExcOnlyFirst; }
            set { _dataExcOnlyFirst = value; }
        }

        private static bool _isDefaultChooseYes = false;

        public static bool IsDefaultChooseYes
        {
            get { return _isDefaultChooseYes; }
            set { _isDefaultChooseYes = value; }
        }
        #endregion

        #region POS机文件名称
        /// <summary>
        /// These file-name settings start null. The class never opens or checks any of them, so
        /// each is just a string until the code that uses it does so.
        /// </summary>
        private static String _billFile;

        public static String BillFile
        {
            get { return RetailGlobal._billFile; }
            set { RetailGlobal._billFile = value; }
        }
        private static String _billFlowFile;

        public static String BillFlowFile
        {
            get { return RetailGlobal._billFlowFile; }
            set { RetailGlobal._billFlowFile = value; }
        }
        private static String _flowNoFile;

        public static String FlowNoFile
        {
            get { return RetailGlobal._flowNoFile; }
            set { RetailGlobal._flowNoFile = value; }
        }
        private static String _logFile;

        public static String LogFile
        {
            get { return RetailGlobal._logFile; }
            set { RetailGlobal._logFile = value; }
        }
        private static String _savlogFile;

        public static String SavLogFile
        {
            get { return RetailGlobal._savlogFile; }
            set { RetailGlobal._savlogFile = value; }
        }
        /// <summary>
        /// Created when the type first initializes, and PosPrinter has no setter. The process
        /// therefore keeps one printer object for its whole lifetime: callers can change its state
        /// through its members but cannot swap it.
        /// </summary>
        private static PosPrint _posPrinter = new PosPrint();

        public static PosPrint PosPrinter
        {
            get { return _posPrinter; }
        }
        /// <summary>
        /// Created eagerly like the printer, and PosDisplay is likewise getter-only, so every
        /// caller shares this one display object.
        /// </summary>
        private static CustDisplay _posDisplay = new CustDisplay();

        public static CustDisplay PosDisplay
        {
            get { return _posDisplay; }
        }

        /// <summary>
        /// Also created at type initialization, but PosCashBox has a setter, so another cash box
        /// object can replace it. Code that held the old reference keeps using the old object.
        /// </summary>
        private static CashBox _posCashBox = new CashBox();

        public static CashBox PosCashBox
        {
            get { return _posCashBox; }
            set { _posCashBox = value; }
        }

        /// <summary>
        /// Created eagerly like the printer, display and cash box, with a setter. All these
        /// initializers run in the static constructor. If any of their constructors throws, the
        /// first use of any RetailGlobal member raises TypeInitializationException, and the type
        /// stays unusable for the rest of the process.
        /// </summary>
        private static EVMETOR.Balance.EvmetorBalanceFatory _evmetorBalanceFatory=new EvmetorBalanceFatory();

        public static EVMETOR.Balance.EvmetorBalanceFatory EvmetorBalanceFatory
        {
            get { return RetailGlobal._evmetorBalanceFatory; }
            set { RetailGlobal._evmetorBalanceFatory = value; }
        }

        private static String _doubleModule;

        /// <summary>
        /// 存储双屏幕模块
        /// </summary>
        public static String DoubleModule
        {
            get { return RetailGlobal._doubleModule; }
            set { RetailGlobal._doubleModule = value; }
        }

        /// <summary>
        /// Starts at 0 and accepts any int. Nothing here turns it into an actual wait, so its
        /// effect comes only from the code that reads it.
        /// </summary>
        private static int _doubleModuleWaitSecond = 0;

        /// <summary>
        /// 双模切换等待秒数
        /// </summary>
        public static int DoubleModuleWaitSecond
        {
            get { return RetailGlobal._doubleModuleWaitSecond; }
            set { RetailGlobal._doubleModuleWaitSecond = value; }
        }
        
        private static String _playFile;

        public static String PlayFile
        {
            get { return RetailGlobal._playFile; }
            set { RetailGlobal._playFile = value; }
        }
        

        #endregion

        #region POS机自定义参数
        /// <summary>
        /// IntColorR, IntColorG and IntColorB start at 0 and are not clamped. Nothing here keeps
        /// them within the 0 to 255 range that a colour channel takes.
        /// </summary>
        private static int _intColorR = 0;

        public static int IntColorR
        {
            get { return _intColorR; }
            set { _intColorR = value; }
        }
        private static int _intColorG = 0;

        public static int IntColorG
        {
            get { return _intColorG; }
            set { _intColorG = value; }
        }
        private static int _intColorB = 0;

        public static int IntColorB
        {
            get { return _intColorB; }
            set { _intColorB = value; }
        }
        /// <summary>
        /// CashierNo starts as "", but CashierName has no initializer and starts null. Code that
        /// shows the name before a login must handle null.
        /// </summary>
        private static string _cashierNo = "";

        public static string CashierNo
        {
            get { return _cashierNo; }
            set { _cashierNo = value; }
        }
        private static string _cashierName;

        public static string CashierName
        {
            get { return _cashierName; }
            set { _cashierName = value; }
        }
        /// <summary>
        /// CounterNo and SaleMan both start as "9999" and are independent strings; changing one
        /// leaves the other as it was.
        /// </summary>
        private static string _counterNo = "9999";

        public static string CounterNo
        {
            get { return _counterNo; }
            set { _counterNo = value; }
        }
        private static string _saleMan = "9999";

        public static string SaleMan
        {
            get { return _saleMan; }
            set { _saleMan = value; }
        }
        /// <summary>
        /// FlowNo starts at 1, not 0, and is a plain int. Nothing here increments it or stops it at
        /// int.MaxValue, so the code that advances it owns both the step and any wrap-around.
        /// </summary>
        private static int _flowNo = 1;

        public static int FlowNo
        {
            get { return _flowNo; }
            set { _flowNo = value; }
        }
        /// <summary>
        /// HungBillMaxNo starts at 99 and TotDelay at 3. Both accept any int, so a limit or delay
        /// of 0 or less is not rejected here.
        /// </summary>
        private static int _hungBillMaxNo = 99;

        public static int HungBillMaxNo
        {
            get { return _hungBillMaxNo; }
            set { _hungBillMaxNo = value; }
        }
        private static int _totDelay = 3;

        public static int TotDelay
        {
            get { return _totDelay; }
            set { _totDelay = value; }
        }

        private static bool _isIntQuantity = false;
        public static bool IsIntQuantity
        {
            get { return _isIntQuantity; }
            set { _isIntQuantity = value; }

        }

        //记录找零金额

        private static Boolean _isRecordGivChg = false;

        /// <summary>
        /// IsRecordGivChg starts false and is stored apart from GivChgMaxAmt further down;
        /// switching it does not change that amount.
        /// </summary>
        public static Boolean IsRecordGivChg
        {
            get { return _isRecordGivChg; }
            set { _isRecordGivChg = value; }
        }

        //传入传出的金额货币符号
        private static string _moneyDispWay = "0";
        /// <summary>
        /// Text setting starting at "0"; the setter accepts any string, null included.
        /// </summary>
        public static string MoneyDispWay
        {
            get { return _moneyDispWay; }
            set { _moneyDispWay = value; }
        }
            
        /// <summary>
        /// PayAmt is a single shared decimal starting at 0, so it holds one amount at a time. Code
        /// starting a new payment must overwrite it, since nothing here clears it.
        /// </summary>
        private static decimal _payAmt = 0;

        public static decimal PayAmt
        {
            get { return _payAmt; }
            set { _payAmt = value; }
        }
        private static Boolean _isReturnPay = false;

        public static Boolean IsReturnPay
        {
            get { return _isReturnPay; }
            set { _isReturnPay = value; }
        }
        /// <summary>
        /// PosDctMax starts at 0 and accepts any decimal, negatives included.
        /// </summary>
        private static decimal _posDctMax = 0;

        public static decimal PosDctMax
        {
            get { return _posDctMax; }
            set { _posDctMax = value; }
        }
        /// <summary>
        /// Has no initializer, so PosPZBigCls starts false like the flags that are initialized
        /// explicitly.
        /// </summary>
        private static bool _posPZBigCls;

        public static bool PosPZBigCls
        {
            get { return _posPZBigCls; }
            set { _posPZBigCls = value; }
        }
        private static bool _isOpenDrawerAfterPay = false;

        public static bool IsOpenDrawerAfterPay
        {
            get { return _isOpenDrawerAfterPay; }
            set { _isOpenDrawerAfterPay = value; }
        }

        /// <summary>
        /// VipDctItem starts as the text "11", not a number; PosRetVip below starts null.
        /// </summary>
        private static string _vipDctItem = "11";

        public static string VipDctItem
        {
            get { return _vipDctItem; }
            set { _vipDctItem = value; }
        }
        private static string _posRetVip;

        public static string PosRetVip
        {
            get { return _posRetVip; }
            set { _posRetVip = value; }
        }
        /// <summary>
        /// PosPriceType is text starting at "0", separate from DctVipPriceType and VipPriceType.
        /// </summary>
        private static string _posPriceType = "0";

        public static string PosPriceType
        {
            get { return _posPriceType; }
            set { _posPriceType = value; }
        }
        private static bool _is100 = false;

        public static bool Is100
        {
            get { return _is100; }
            set { _is100 = value; }
        }
        private static bool _pos_Ph_Tj = false;

        public static bool Pos_Ph_Tj
        {
            get { return _pos_Ph_Tj; }
            set { _pos_Ph_Tj = value; }
        }
        private static bool _pos_Spec_Nopr = false;

        public static bool Pos_Spec_Nopr
        {
            get { return _pos_Spec_Nopr; }
            set { _pos_Spec_Nopr = value; }
        }
        private static bool _isSaleZeroPrice = false;

        public static bool IsSaleZeroPrice
        {
            get { return _isSaleZeroPrice; }
            set { _isSaleZeroPrice = value; }
        }
        private static bool _isGetLastSaleMan = false;

        public static bool IsGetLastSaleMan
        {
            get { return _isGetLastSaleMan; }
            set { _isGetLastSaleMan = value; }
        }
        private static bool _isNegPrcAlert = false;

        public static bool IsNegPrcAlert
        {
            get { return _isNegPrcAlert; }
            set { _isNegPrcAlert = value; }
        }
        /// <summary>
        /// MaxSaleQty is a long with no initializer, so it starts at 0 until configuration assigns
        /// it.
        /// </summary>
        private static long _maxSaleQty;

        public static long MaxSaleQty
        {
            get { return _maxSaleQty; }
            set { _maxSaleQty = value; }
        }
        private static bool _isAutoCombSale = false;

        public static bool IsAutoCombSale
        {
            get { return _isAutoCombSale; }
            set { _isAutoCombSale = value; }
        }
        private static bool _isRiOpenWindow = false;

        public static bool IsRiOpenWindow
        {
            get { return _isRiOpenWindow; }
            set { _isRiOpenWindow = value; }
        }
        private static bool _isChgPrcCanDis = false;

        public static bool IsChgPrcCanDis
        {
            get { return _isChgPrcCanDis; }
            set { _isChgPrcCanDis = value; }
        }
        /// <summary>
        /// GivChgMaxAmt starts at 100 as a decimal. The setter accepts any value, 0 or negative
        /// included.
        /// </summary>
        private static decimal _givChgMaxAmt = 100;

        public static decimal GivChgMaxAmt
        {
            get { return _givChgMaxAmt; }
            set { _givChgMaxAmt = value; }
        }
        /// <summary>
        /// DctVipPriceType is text starting at "0", kept apart from VipPriceType and PosPriceType.
        /// </summary>
        private static string _dctVipPriceType = "0";

        public static string DctVipPriceType
        {
            get { return _dctVipPriceType; }
            set { _dctVipPriceType = value; }
        }
        private static bool _isQtyMultiply = false;

        public static bool IsQtyMultiply
        {
            get { return _isQtyMultiply; }
            set { _isQtyMultiply = value; }
        }
        private static bool _isRetSavAmt = false;

        public static bool IsRetSavAmt
        {
            get { return _isRetSavAmt; }
            set { _isRetSavAmt = value; }
        }
        private static bool _isPromotionFlag = false;

        public static bool IsPromotionFlag
        {
            get { return _isPromotionFlag; }
            set { _isPromotionFlag = value; }
        }
        private static bool _isSpecPriceFlag = false;

        public static bool IsSpecPriceFlag
        {
            get { return _isSpecPriceFlag; }
            set { _isSpecPriceFlag = value; }
        }
        private static bool _isItemNotExistTip = false;

        public static bool IsItemNotExistTip
        {
            get { return _isItemNotExistTip; }
            set { _isItemNotExistTip =value; }
        }
        private static bool _isNonStockAlert = false;

        public static bool IsNonStockAlert
        {
            get { return _isNonStockAlert; }
            set { _isNonStockAlert =value; }
        }
        private static bool _isNonStockSale = false;

        public static bool IsNonStockSale
        {
            get { return _isNonStockSale; }
            set { _isNonStockSale = value; }
        }
        private static bool _isDctSpecPrc = false;

        public static bool IsDctSpecPrc
        {
            get { return _isDctSpecPrc; }
            set { _isDctSpecPrc = value; }
        }
        private static bool _isMultiCounter = false;

        public static bool IsMultiCounter
        {
            get { return _isMultiCounter; }
            set { _isMultiCounter = value; }
        }
        private static bool _isScalQtyModify = false;

        public static bool IsScalQtyModify
        {
            get { return _isScalQtyModify; }
            set { _isScalQtyModify = value; }
        }
        private static bool _isShpPayChg = false;

        public static bool IsShpPayChg
        {
            get { return _isShpPayChg; }
            set { _isShpPayChg = value; }
        }
        private static bool _isScalCptSaleAmt = false;

        public static bool IsScalCptSaleAmt
        {
            get { return _isScalCptSaleAmt; }
            set { _isScalCptSaleAmt = value; }
        }
        private static bool _isDelItemType = false;

        public static bool IsDelItemType
        {
            get { return _isDelItemType; }
            set { _isDelItemType = value; }
        }
        private static bool _isVipNoMust = false;

        public static bool IsVipNoMust
        {
            get { return _isVipNoMust; }
            set { _isVipNoMust = value; }
        }
        private static bool _isGetWeightCom = false;

        public static bool IsGetWeightCom
        {
            get { return _isGetWeightCom; }
            set { _isGetWeightCom = value; }
        }
        private static bool _isPromptWhenDiff = false;

        public static bool IsPromptWhenDiff
        {
            get { return _isPromptWhenDiff; }
            set { _isPromptWhenDiff = value; }
        }
        private static bool _isModifyAccTime = false;

        public static bool IsModifyAccTime
        {
            get { return _isModifyAccTime; }
            set { _isModifyAccTime = value; }
        }
        private static bool _isUseShp = false;

        public static bool IsUseShp
        {
            get { return _isUseShp; }
            set { _isUseShp = value; }
        }
        private static bool _isUseItemInfoCounter = false;

        public static bool IsUseItemInfoCounter
        {
            get { return _isUseItemInfoCounter; }
            set { _isUseItemInfoCounter = value; }
        }
        private static bool _isNoRecAccTime = false;

        public static bool IsNoRecAccTime
        {
            get { return _isNoRecAccTime; }
            set { _isNoRecAccTime = value; }
        }
        private static bool _isOtherGiveWay = false;

        public static bool IsOtherGiveWay
        {
            get { return _isOtherGiveWay; }
            set { _isOtherGiveWay = value; }
        }
        private static bool _isVipPriceDiscount = false;

        public static bool IsVipPriceDiscount
        {
            get { return _isVipPriceDiscount; }
            set { _isVipPriceDiscount = value; }
        }
        private static bool _isPosHandOver = false;

        public static bool IsPosHandOver
        {
            get { return _isPosHandOver; }
            set { _isPosHandOver = value; }
        }
        private static bool _isSaleByZjm = false;

        public static bool IsSaleByZjm
        {
            get { return _isSaleByZjm; }
            set { _isSaleByZjm = value; }
        }
        /// <summary>
        /// DataConvert is text starting at "0"; any string is accepted.
        /// </summary>
        private static string _dataConvert = "0";

        public static string DataConvert
        {
            get { return _dataConvert; }
            set { _dataConvert = value; }
        }
        private static bool _isNoOtherLogin = false;

        public static bool IsNoOtherLogin
        {
            get { return _isNoOtherLogin; }
            set { _isNoOtherLogin = value; }
        }
        /// <summary>
        /// LockPw starts empty, not null, so a comparison made before configuration compares
        /// against "".
        /// </summary>
        private static string _lockPw = "";

        public static string LockPw
        {
            get { return _lockPw; }
            set { _lockPw = value; }
        }
        private static bool _isVipSavSameUse = false;

        public static bool IsVipSavSameUse
        {
            get { return _isVipSavSameUse; }
            set { _isVipSavSameUse = value; }
        }
        private static bool _isDisplayMinPrice = false;

        public static bool IsDisplayMinPrice
        {
            get { return _isDisplayMinPrice; }
            set { _isDisplayMinPrice = value; }
        }
        /// <summary>
        /// VipdctType and VipPriceType are separate text settings, each starting at "0".
        /// </summary>
        private static string _vipdctType = "0";

        public static string VipdctType
        {
            get { return _vipdctType; }
            set { _vipdctType = value; }
        }
        private static string _vipPriceType = "0";

        public static string VipPriceType
        {
            get { return _vipPriceType; }
            set { _vipPriceType = value; }
        }
        /// <summary>
        /// CashierShpRate holds text starting at "0"; a reader that needs a number must parse it.
        /// </summary>
        private static string _cashierShpRate = "0";

        public static string CashierShpRate
        {
            get { return _cashierShpRate; }
            set { _cashierShpRate = value; }
        }
        private static bool _isPosPnOnlyMore = false;

        public static bool IsPosPnOnlyMore
        {
            get { return _isPosPnOnlyMore; }
            set { _isPosPnOnlyMore =value; }
        }
        /// <summary>
        /// CashierStatus starts as an empty string rather than null.
        /// </summary>
        private static string _cashierStatus = "";

        public static string CashierStatus
        {
            get { return _cashierStatus; }
            set { _cashierStatus = value; }
        }
        private static bool _isGiftNumModify = false;

        public static bool IsGiftNumModify
        {
            get { return _isGiftNumModify; }
            set { _isGiftNumModify = value; }
        }
        private static bool _isNegotiatePrcBill = false;

        public static bool IsNegotiatePrcBill
        {
            get { return _isNegotiatePrcBill; }
            set { _isNegotiatePrcBill = value; }
        }
        private static bool _isReturnChangePrice = false;

        public static bool IsReturnChangePrice
        {
            get { return _isReturnChangePrice; }
            set { _isReturnChangePrice = value; }
        }
        /// <summary>
        /// IsNotSpecialPZ, IsNoAddWeight and IsPressEntTotRmb have no initializer, so they start
        /// false.
        /// </summary>
        private static bool _isNotSpecialPZ;

        public static bool IsNotSpecialPZ
        {
            get { return _isNotSpecialPZ; }
            set { _isNotSpecialPZ = value; }
        }
        private static bool _isNoAddWeight;

        public static bool IsNoAddWeight
        {
            get { return _isNoAddWeight; }
            set { _isNoAddWeight = value; }
        }
        private static bool _isPressEntTotRmb;

        public static bool IsPressEntTotRmb
        {
            get { return _isPressEntTotRmb; }
            set { _isPressEntTotRmb = value; }
        }

        /// <summary>
        /// IsSpecNodis, IsManualDctPrc and IsEvenSpec have no initializer, so they start false.
        /// </summary>
        private static bool _isSpecNodis;

        public static bool IsSpecNodis
        {
            get { return _isSpecNodis; }
            set { _isSpecNodis = value; }
        }
        private static bool _isManualDctPrc;

        public static bool IsManualDctPrc
        {
            get { return _isManualDctPrc; }
            set { _isManualDctPrc = value; }
        }
        private static bool _isEvenSpec;

        public static bool IsEvenSpec
        {
            get { return _isEvenSpec; }
            set { _isEvenSpec = value; }
        }

        /// <summary>
        /// One of the few flags that start true, so IsPosKeyInputGwq reads true until configuration
        /// says otherwise.
        /// </summary>
        private static bool _isPosKeyInputGwq = true;

        public static bool IsPosKeyInputGwq
        {
            get { return _isPosKeyInputGwq; }
            set { _isPosKeyInputGwq = value; }
        }

        /// <summary>
        /// Exposed through a property spelled PosLevYypeDef while the field is _posLevTypeDef;
        /// search for the property's spelling when tracing uses. Starts null.
        /// </summary>
        private static String _posLevTypeDef;

        public static String PosLevYypeDef
        {
            get { return RetailGlobal._posLevTypeDef; }
            set { RetailGlobal._posLevTypeDef = value; }
        }
        
        #endregion

        #region 参数
        //获取外卡卡号 用于查询消费流水
        private static bool _isRtOtherCard = false;

        public static bool IsRtOtherCard
        {
            get { return _isRtOtherCard; }
            set { _isRtOtherCard = value; }
        }
        private static bool _ispos_PrintAmt = false;

        public static bool Ispos_PrintAmt
        {
            get { return _ispos_PrintAmt; }
            set { _ispos_PrintAmt = value; }
        }
        /// <summary>
        /// Title, TitleAlpha, PrtOption and Footer start null, unlike PosTitle and PosFoot1 to
        /// PosFoot3 further down, which start empty.
        /// </summary>
        private static string _title;

        public static string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        private static string _titleAlpha;

        public static string TitleAlpha
        {
            get { return _titleAlpha; }
            set { _titleAlpha = value; }
        }
        private static string _prtOption;

        public static string PrtOption
        {
            get { return _prtOption; }
            set { _prtOption = value; }
        }
        private static string _footer;

        public static string Footer
        {
            get { return _footer; }
            set { _footer = value; }
        }
        /// <summary>
        /// NumPrinterNL starts at 0 and accepts any int.
        /// </summary>
        private static int _numPrinterNL = 0;

        public static int NumPrinterNL
        {
            get { return _numPrinterNL; }
            set { _numPrinterNL = value; }
        }
        /// <summary>
        /// ItemInfo is text starting at "1", unlike most text settings here, which start at "0".
        /// </summary>
        private static string _itemInfo = "1";

        public static string ItemInfo
        {
            get { return _itemInfo; }
            set { _itemInfo = value; }
        }
        /// <summary>
        /// PrtLen and the column widths below it all start at 0 and accept any int. Nothing here
        /// checks that the widths fit inside PrtLen, so a layout built from them must check that
        /// itself.
        /// </summary>
        private static int _prtLen = 0;

        public static int PrtLen
        {
            get { return _prtLen; }
            set { _prtLen = value; }
        }
        private static int _itemLen = 0;

        public static int ItemLen
        {
            get { return _itemLen; }
            set { _itemLen = value; }
        }
        private static int _qtyLen = 0;

        public static int QtyLen
        {
            get { return _qtyLen; }
            set { _qtyLen = value; }
        }
        private static int _prcLen = 0;

        public static int PrcLen
        {
            get { return _prcLen; }
            set { _prcLen = value; }
        }
        private static int _cntLen = 0;

        public static int CntLen
        {
            get { return _cntLen; }
            set { _cntLen = value; }
        }
        private static int _payWayLen = 0;

        public static int PayWayLen
        {
            get { return _payWayLen; }
            set { _payWayLen = value; }
        }
        private static int _coinLen = 0;

        public static int CoinLen
        {
            get { return _coinLen; }
            set { _coinLen = value; }
        }
        private static int _payLen = 0;

        public static int PayLen
        {
            get { return _payLen; }
            set { _payLen = value; }
        }
        private static int _infoLen = 0;

        public static int InfoLen
        {
            get { return _infoLen; }
            set { _infoLen = value; }
        }
        private static bool _isPrtMode = false;

        public static bool IsPrtMode
        {
            get { return _isPrtMode; }
            set { _isPrtMode = value; }
        }

        /// <summary>
        /// The property printTime is lower-case, unlike the other print settings. It starts at 0,
        /// and PrintNonIncomeTimes below is a separate count.
        /// </summary>
        private static Int32 _printTime = 0;

        public static Int32 printTime
        {
            get { return _printTime; }
            set { _printTime = value; }
        }

        private static Boolean _isPrtAfterPay = false;

        public static Boolean IsPrtAfterPay
        {
            get { return _isPrtAfterPay; }
            set { _isPrtAfterPay = value; }
        }

        private static bool _isAdvancePrintTitle;

        public static bool IsAdvancePrintTitle
        {
            get { return _isAdvancePrintTitle; }
            set { _isAdvancePrintTitle = value; }
        }

        private static Boolean _isTempletPrint = false;

        public static Boolean IsTempletPrint
        {
            get { return _isTempletPrint; }
            set { _isTempletPrint = value; }
        }

        //将未付款时打印的次数做成数据库参数
        private static Int32 _printNonIncomeTimes = 0;

        /// <summary>
        /// Starts at 0 and accepts any int.
        /// </summary>
        public static Int32 PrintNonIncomeTimes
        {
            get { return RetailGlobal._printNonIncomeTimes; }
            set { RetailGlobal._printNonIncomeTimes = value; }
        }

        /// <summary>
        /// IsCardPrtTwich pairs with CardPrintTime, but the flag and the count are separate fields,
        /// so turning the flag off leaves the count as it was.
        /// </summary>
        private static bool _isCardPrtTwich = false;

        public static bool IsCardPrtTwich
        {
            get { return _isCardPrtTwich; }
            set { _isCardPrtTwich = value; }
        }
        private static int _cardPrintTime = 0;

        public static int CardPrintTime
        {
            get { return _cardPrintTime; }
            set { _cardPrintTime = value; }
        }
        /// <summary>
        /// From IsWXPrt to IsYZFPrt, each flag has its own int count field right after it, all
        /// starting false and 0. No pair affects another, and nothing here requires a count above 0
        /// when its flag is on.
        /// </summary>
        private static bool _isWXPrt = false;

        public static bool IsWXPrt
        {
            get { return _isWXPrt; }
            set { _isWXPrt = value; }
        }
        private static int _wXPrtTime = 0;

        public static int WXPrtTime
        {
            get { return _wXPrtTime; }
            set { _wXPrtTime = value; }
        }
        private static bool _isJFPPrt = false;

        public static bool IsJFPPrt
        {
            get { return _isJFPPrt; }
            set { _isJFPPrt = value; }
        }
        private static int _jFPPrtTime = 0;

        public static int JFPPrtTime
        {
            get { return _jFPPrtTime; }
            set { _jFPPrtTime = value; }
        }
        private static bool _isZFBPrt = false;

        public static bool IsZFBPrt
        {
            get { return _isZFBPrt; }
            set { _isZFBPrt = value; }
        }
        private static int _zFBPrtTime = 0;

        public static int ZFBPrtTime
        {
            get { return _zFBPrtTime; }
            set { _zFBPrtTime = value; }
        }
        private static bool _isSXPPrt = false;

        public static bool IsSXPPrt
        {
            get { return _isSXPPrt; }
            set { _isSXPPrt = value; }
        }
        private static int _SXPPrtTime = 0;

        public static int SXPPrtTime
        {
            get { return _SXPPrtTime; }
            set { _SXPPrtTime = value; }
        }
        private static bool _isYZFPrt = false;

        public static bool IsYZFPrt
        {
            get { return _isYZFPrt; }
            set { _isYZFPrt = value; }
        }
        private static int _YZFPrtTime = 0;

        public static int YZFPrtTime
        {
            get { return _YZFPrtTime; }
            set { _YZFPrtTime = value; }
        }
        /// <summary>
        /// IsSavAddPrtTwich has no companion count, unlike the pairs above.
        /// </summary>
        private static bool _isSavAddPrtTwich = false;

        public static bool IsSavAddPrtTwich
        {
            get { return _isSavAddPrtTwich; }
            set { _isSavAddPrtTwich = value; }
        }
        private static bool _isOrderAmt = false;

        public static bool IsOrderAmt
        {
            get { return _isOrderAmt; }
            set { _isOrderAmt = value; }
        }
        /// <summary>
        /// IsPluRoundWght and RoundWght are stored apart. RoundWght starts at 0 and accepts any int
        /// whether or not the flag is on.
        /// </summary>
        private static bool _isPluRoundWght = false;

        public static bool IsPluRoundWght
        {
            get { return _isPluRoundWght; }
            set { _isPluRoundWght = value; }
        }
        private static int _roundWght = 0;

        public static int RoundWght
        {
            get { return _roundWght; }
            set { _roundWght = value; }
        }
        private static bool _isPosIcConvert = false;

        public static bool IsPosIcConvert
        {
            get { return _isPosIcConvert; }
            set { _isPosIcConvert = value; }
        }
        private static bool _isPrintAtOnce = false;

        public static bool IsPrintAtOnce
        {
            get { return _isPrintAtOnce; }
            set { _isPrintAtOnce = value; }
        }
        private static bool _isPrtCounter = false;

        public static bool IsPrtCounter
        {
            get { return _isPrtCounter; }
            set { _isPrtCounter = value; }
        }
        /// <summary>
        /// PrtSec and PrtSource are strings that start null.
        /// </summary>
        private static string _prtSec;

        public static string PrtSec
        {
            get { return _prtSec; }
            set { _prtSec = value; }
        }
        private static bool _isPrtCashier = false;

        public static bool IsPrtCashier
        {
            get { return _isPrtCashier; }
            set { _isPrtCashier = value; }
        }
        private static string _prtSource;

        public static string PrtSource
        {
            get { return _prtSource; }
            set { _prtSource = value; }
        }
        private static bool _isPrtComplexItem = false;

        public static bool IsPrtComplexItem
        {
            get { return _isPrtComplexItem; }
            set { _isPrtComplexItem = value; }
        }


        /// <summary>
        /// IsPrtHangBill, IsExitHangBill and IsEnterRMB have no initializer, so they start false.
        /// </summary>
        private static bool _isPrtHangBill;

        public static bool IsPrtHangBill
        {
            get { return _isPrtHangBill; }
            set { _isPrtHangBill = value; }
        }
        private static bool _isExitHangBill;

        public static bool IsExitHangBill
        {
            get { return _isExitHangBill; }
            set { _isExitHangBill = value; }
        }
        private static bool _isEnterRMB;

        public static bool IsEnterRMB
        {
            get { return _isEnterRMB; }
            set { _isEnterRMB = value; }
        }
        private static bool _isPrtDis = false;

        public static bool IsPrtDis
        {
            get { return _isPrtDis; }
            set { _isPrtDis = value; }
        }
        private static bool _isNoSpec = false;

        public static bool IsNoSpec
        {
            get { return _isNoSpec; }
            set { _isNoSpec = value; }
        }
        private static bool _isSumItem = false;

        public static bool IsSumItem
        {
            get { return _isSumItem; }
            set { _isSumItem = value; }
        }

        /// <summary>
        /// PrtCnLineFlag starts null.
        /// </summary>
        private static string _prtCnLineFlag;

        public static string PrtCnLineFlag
        {
            get { return RetailGlobal._prtCnLineFlag; }
            set { RetailGlobal._prtCnLineFlag = value; }
        }

        private static bool _isPrintItemMemo;

        public static bool IsPrintItemMemo
        {
            get { return _isPrintItemMemo; }
            set { _isPrintItemMemo = value; }
        }

        //打印联数
        private static int _billPrtNum = 0;

        /// <summary>
        /// BillPrtNum starts at 0; the setter accepts any int.
        /// </summary>
        public static int BillPrtNum
        {
            get { return _billPrtNum; }
            set { _billPrtNum = value; }
        }

        //根据数据库中的小数配置，设置金额，数量的小数位
        private static int _qytDecDigts;
        /// <summary>
        /// QytDecDigts is an int with no initializer, so it starts at 0. The three text digit
        /// settings below are separate and not derived from it.
        /// </summary>
        public static int QytDecDigts
        {
            get { return RetailGlobal._qytDecDigts; }
            set { RetailGlobal._qytDecDigts = value; }
        }

        /// <summary>
        /// PricePrtDigit, QtyPrtDigit and AmtPrtDigit are strings that start null. Each must be set
        /// on its own, since none is computed from QytDecDigts or MaxDecimal.
        /// </summary>
        private static String _pricePrtDigit;

        public static String PricePrtDigit
        {
            get { return RetailGlobal._pricePrtDigit; }
            set { RetailGlobal._pricePrtDigit = value; }
        }

        private static String _qtyPrtDigit;

        public static String QtyPrtDigit
        {
            get { return RetailGlobal._qtyPrtDigit; }
            set { RetailGlobal._qtyPrtDigit = value; }
        }

        private static String _amtPrtDigit;

        public static String AmtPrtDigit
        {
            get { return RetailGlobal._amtPrtDigit; }
            set { RetailGlobal._amtPrtDigit = value; }
        }

        private static bool _isPrtItemNo = false;

        public static bool IsPrtItemNo
        {
            get { return _isPrtItemNo; }
            set { _isPrtItemNo = value; }
        }
        private static bool _isPrtFreshNo = false;

        public static bool IsPrtFreshNo
        {
            get { return _isPrtFreshNo; }
            set { _isPrtFreshNo = value; }
        }
        //暂放安全密码不能修改的选项[POSP_VD_SafeC]
        private static decimal _secLimit = 0;

        /// <summary>
        /// SecLimit is a decimal starting at 0, with no range check.
        /// </summary>
        public static decimal SecLimit
        {
            get { return _secLimit; }
            set { _secLimit = value; }
        }

        //posp_prt_Footer3
        private static bool _isPosPrtFooter3 = false;
        /// <summary>
        /// The flag starts false and PosPrtFooter3's text starts null; switching the flag on does
        /// not fill the text.
        /// </summary>
        public static bool IsPosPrtFooter3
        {
            get { return _isPosPrtFooter3; }
            set { _isPosPrtFooter3 = value; }
        }
        //posp_prt_Footer3
        private static string _posPrtFooter3;
        public static string PosPrtFooter3
        {
            get { return _posPrtFooter3; }
            set { _posPrtFooter3 = value; }
        }
        private static bool _isPrtNo = false;

        public static bool IsPrtNo
        {
            get { return _isPrtNo; }
            set { _isPrtNo = value; }
        }
        /// <summary>
        /// PosTitle and PosFoot1 to PosFoot3 start as empty strings, while PosFoot4 to PosFoot6
        /// below start null. A reader that treats all six alike must handle both empty and null.
        /// </summary>
        private static string _posTitle = "";

        public static string PosTitle
        {
            get { return _posTitle; }
            set { _posTitle = value; }
        }
        private static string _posFoot1 = "";

        public static string PosFoot1
        {
            get { return _posFoot1; }
            set { _posFoot1 = value; }
        }
        private static string _posFoot2 = "";

        public static string PosFoot2
        {
            get { return _posFoot2; }
            set { _posFoot2 = value; }
        }
        private static string _posFoot3 = "";

        public static string PosFoot3
        {
            get { return _posFoot3; }
            set { _posFoot3 = value; }
        }
        /// <summary>
        /// First footer line with no initializer, so it reads null until assigned.
        /// </summary>
        private static string _posFoot4;

        public static string PosFoot4
        {
            get { return RetailGlobal._posFoot4; }
            set { RetailGlobal._posFoot4 = value; }
        }
        private static string _posFoot5;

        public static string PosFoot5
        {
            get { return RetailGlobal._posFoot5; }
            set { RetailGlobal._posFoot5 = value; }
        }
        private static string _posFoot6;

        public static string PosFoot6
        {
            get { return RetailGlobal._posFoot6; }
            set { RetailGlobal._posFoot6 = value; }
        }
        /// <summary>
        /// FootInfo starts empty and is not built from the PosFoot lines here.
        /// </summary>
        private static string _footInfo = "";

        public static string FootInfo
        {
            get { return _footInfo; }
            set { _footInfo = value; }
        }
        private static bool _isPrtUseValid = false;

        public static bool IsPrtUseValid
        {
            get { return _isPrtUseValid; }
            set { _isPrtUseValid = value; }
        }
        /// <summary>
        /// IsPosPrtChange and IsPrtOtherChange are independent flags.
        /// </summary>
        private static bool _isPosPrtChange = false;

        public static bool IsPosPrtChange
        {
            get { return _isPosPrtChange; }
            set { _isPosPrtChange = value; }
        }

        private static bool _isPrtOtherChange = false;

        public static bool IsPrtOtherChange
        {
            get { return _isPrtOtherChange; }
            set { _isPrtOtherChange = value; }
        }

        /// <summary>
        /// PrtFont starts null.
        /// </summary>
        private static String _prtFont;

        public static String PrtFont
        {
            get { return RetailGlobal._prtFont; }
            set { RetailGlobal._prtFont = value; }
        }

        private static bool _isPrtSaveName = false;

        public static bool IsPrtSaveName
        {
            get { return _isPrtSaveName; }
            set { _isPrtSaveName = value; }
        }
        /// <summary>
        /// IsSpecNoVip and IsPrtCashierName have no initializer, so they start false.
        /// </summary>
        private static bool _isSpecNoVip;

        public static bool IsSpecNoVip
        {
            get { return _isSpecNoVip; }
            set { _isSpecNoVip = value; }
        }
        private static bool _isPrtCashierName;

        public static bool IsPrtCashierName
        {
            get { return _isPrtCashierName; }
            set { _isPrtCashierName = value; }
        }
        //headlogo
        private static bool _isPrnHeadLogo = false;
        /// <summary>
        /// IsPrnHeadLogo and IsPrnFootLogo are flags kept apart from HeadLogoPath and FootLogoPath,
        /// which start as String.Empty. Nothing here checks that a path is set, or that its file
        /// exists, when the matching flag is on.
        /// </summary>
        public static bool IsPrnHeadLogo
        {
            get { return RetailGlobal._isPrnHeadLogo; }
            set { RetailGlobal._isPrnHeadLogo = value; }
        }

        private static bool _isPrnFootLogo = false;
        public static bool IsPrnFootLogo
        {
            get { return RetailGlobal._isPrnFootLogo; }
            set { RetailGlobal._isPrnFootLogo = value; }
        }

        private static string _headLogoPath = string.Empty;
        public static string HeadLogoPath
        {
            get { return _headLogoPath; }
            set { _headLogoPath = value; }
        }

        private static string _footLogoPath = string.Empty;
        public static string FootLogoPath
        {
            get { return _footLogoPath; }
            set { _footLogoPath = value; }
        }

        //SYSP_PRT_WD
        //外挂打印
        private static String _whoCallPrint;
        /// <summary>
        /// WhoCallPrint starts null.
        /// </summary>
        public static String WhoCallPrint
        {
            get { return _whoCallPrint; }
            set { _whoCallPrint = value; }
        }

        /// <summary>
        /// IsPrtItemAmt, IsPrtItemPrice and IsPrtItemNum start true, so these columns stay on until
        /// configuration clears them.
        /// </summary>
        private static bool _isPrtItemAmt = true;

        public static bool IsPrtItemAmt
        {
            get { return _isPrtItemAmt; }
            set { _isPrtItemAmt = value; }
        }
        private static bool _isPrtItemPrice = true;

        public static bool IsPrtItemPrice
        {
            get { return _isPrtItemPrice; }
            set { _isPrtItemPrice = value; }
        }
        private static bool _isPrtItemNum = true;

        public static bool IsPrtItemNum
        {
            get { return _isPrtItemNum; }
            set { _isPrtItemNum = value; }
        }
        /// <summary>
        /// PluFreshNo starts null and PluFreshAmt at 0. Each is a single slot holding one value at
        /// a time.
        /// </summary>
        private static string _pluFreshNo;

        public static string PluFreshNo
        {
            get { return _pluFreshNo; }
            set { _pluFreshNo = value; }
        }
        private static decimal _pluFreshAmt = 0;

        public static decimal PluFreshAmt
        {
            get { return _pluFreshAmt; }
            set { _pluFreshAmt = value; }
        }
        private static bool _isFreshItemDisWay = false;
        public static bool IsFreshItemDisWay
        {
            get { return _isFreshItemDisWay; }
            set { _isFreshItemDisWay = value; }
        }
        /// <summary>
        /// IsPluBarWght, WeightLen and WeightDec are stored apart. WeightLen is an int and
        /// WeightDec a decimal, both starting at 0, with no range check.
        /// </summary>
        private static bool _isPluBarWght = false;

        public static bool IsPluBarWght
        {
            get { return _isPluBarWght; }
            set { _isPluBarWght = value; }
        }
        private static int _weightLen = 0;

        public static int WeightLen
        {
            get { return _weightLen; }
            set { _weightLen = value; }
        }
        private static decimal _weightDec = 0;

        public static decimal WeightDec
        {
            get { return _weightDec; }
            set { _weightDec = value; }
        }
        private static bool _pluFreshEan13Chk = false;

        public static bool PluFreshEan13Chk
        {
            get { return _pluFreshEan13Chk; }
            set { _pluFreshEan13Chk = value; }
        }
        private static bool _uploadAgain = false;

        public static bool UploadAgain
        {
            get { return _uploadAgain; }
            set { _uploadAgain = value; }
        }
        /// <summary>
        /// IsCountWeightDec and CountWeightDec are a flag and a decimal stored apart, starting
        /// false and 0.
        /// </summary>
        private static bool _isCountWeightDec = false;

        public static bool IsCountWeightDec
        {
            get { return _isCountWeightDec; }
            set { _isCountWeightDec = value; }
        }
        private static decimal _countWeightDec = 0;

        public static decimal CountWeightDec
        {
            get { return _countWeightDec; }
            set { _countWeightDec = value; }
        }
        private static bool _isShiftCtrl = false;

        public static bool IsShiftCtrl
        {
            get { return _isShiftCtrl; }
            set { _isShiftCtrl = value; }
        }

        /// <summary>
        /// ShiftNumber starts empty rather than null.
        /// </summary>
        private static string _shiftNumber = "";
        public static string ShiftNumber
        {
            get { return _shiftNumber; }
            set { _shiftNumber = value; }
        }
        /// <summary>
        /// The shift times have no initializer, so each reads DateTime.MinValue until assigned. The
        /// start/end pairs with suffixes M, A, N and R are independent: nothing checks that a start
        /// comes before its end or that pairs do not overlap.
        /// </summary>
        private static DateTime _shiftStartTimeM;
        public static DateTime ShiftStartTimeM
        {
            get { return _shiftStartTimeM; }
            set { _shiftStartTimeM = value; }
        }
        private static DateTime _shiftEndTimeM;
        public static DateTime ShiftEndTimeM
        {
            get { return _shiftEndTimeM; }
            set { _shiftEndTimeM = value; }
        }
        private static DateTime _shiftStartTimeA;
        public static DateTime ShiftStartTimeA
        {
            get { return _shiftStartTimeA; }
            set { _shiftStartTimeA = value; }
        }
        private static DateTime _shiftEndTimeA;
        public static DateTime ShiftEndTimeA
        {
            get { return _shiftEndTimeA; }
            set { _shiftEndTimeA = value; }
        }

        private static DateTime _shiftStartTimeN;
        public static DateTime ShiftStartTimeN
        {
            get { return _shiftStartTimeN; }
            set { _shiftStartTimeN = value; }
        }
        private static DateTime _shiftEndTimeN;
        public static DateTime ShiftEndTimeN
        {
            get { return _shiftEndTimeN; }
            set { _shiftEndTimeN = value; }
        }
        private static DateTime _shiftStartTimeR;
        public static DateTime ShiftStartTimeR
        {
            get { return _shiftStartTimeR; }
            set { _shiftStartTimeR = value; }
        }
        private static DateTime _shiftEndTimeR;
        public static DateTime ShiftEndTimeR
        {
            get { return _shiftEndTimeR; }
            set { _shiftEndTimeR = value; }
        }
        /// <summary>
        /// ShiftDate is text, not a DateTime, and starts null; it is not derived from the shift
        /// times above.
        /// </summary>
        private static string _shiftDate;
        public static string ShiftDate
        {
            get { return _shiftDate; }
            set { _shiftDate = value; }
        }

        //打印金固税控发票
        public static Boolean gb_print_tax = false;
        /// <summary>
        /// These tax-printing settings are public fields rather than properties, so they can be
        /// assigned directly or passed by ref. They start false, 0 or null.
        /// </summary>
        public static Boolean gb_print_tax_epson = false;
        //票号
        public static Int32 gi_tax_number = 0;
        public static String gs_tax_machine_use;
        //开票机类型
        public static String gs_tax_machine_type;
        //开票机串口地址
        public static String gs_tax_machine_com;
        #endregion

        #region 外设功能参数

        /// <summary>
        /// No reader object until one is assigned, so CardReadWirter returns null before device
        /// setup. The property returns whatever object was stored, shared by every caller.
        /// </summary>
        private static IReadWriter _devReadWirter = null;

        public static IReadWriter CardReadWirter
        {
            get { return _devReadWirter; }
            set { _devReadWirter = value; }
        }

        /// <summary>
        /// Likewise null until assigned; DevOSDWriter has no default object.
        /// </summary>
        private static OSDWriter _devOSDWirter = null;

        public static OSDWriter DevOSDWriter
        {
            get { return _devOSDWirter; }
            set { _devOSDWirter = value; }
        }

        private static bool _isVipKeyInput = false;

        public static bool IsVipKeyInput
        {
            get { return _isVipKeyInput; }
            set { _isVipKeyInput = value; }
        }

        /// <summary>
        /// TimeCleanTxtboxt is an int starting at 0.
        /// </summary>
        private static int _timeCleanTxtboxt = 0;

        public static int TimeCleanTxtboxt
        {
            get { return _timeCleanTxtboxt; }
            set { _timeCleanTxtboxt = value; }
        }

        /// <summary>
        /// Exposed as IsVipKeyInputSave rather than a name matching the field; search for the
        /// property name when tracing uses.
        /// </summary>
        private static bool _isVipSavKeyInput = false;

        public static bool IsVipKeyInputSave
        {
            get { return _isVipSavKeyInput; }
            set { _isVipSavKeyInput = value; }
        }
        private static bool _isVipSav = false;

        public static bool IsVipSav
        {
            get { return _isVipSav; }
            set { _isVipSav = value; }
        }

        private static bool _isOctVip = false;

        public static bool IsOctVip
        {
            get { return _isOctVip; }
            set { _isOctVip = value; }
        }

        private static bool _isRealTimeConnectRemote = false;

        public static bool IsRealTimeConnectRemote
        {
            get { return _isRealTimeConnectRemote; }
            set { _isRealTimeConnectRemote = value; }
        }

        /// <summary>
        /// VipSavCardType and VipCardType start null, while VipIcCardType starts empty, so a reader
        /// comparing them must allow for both.
        /// </summary>
        private static string _vipSavCardType;

        public static string VipSavCardType
        {
            get { return _vipSavCardType; }
            set { _vipSavCardType = value; }
        }
        private static string _vipCardType;

        public static string VipCardType
        {
            get { return _vipCardType; }
            set { _vipCardType = value; }
        }
        private static string _vipIcCardType = "";

        public static string VipIcCardType
        {
            get { return _vipIcCardType; }
            set { _vipIcCardType = value; }
        }
        /// <summary>
        /// VipNoPrefix and VipNoPostfix start empty, so wrapping them around a number before
        /// configuration adds nothing.
        /// </summary>
        private static string _vipNoPrefix = "";

        public static string VipNoPrefix
        {
            get { return _vipNoPrefix; }
            set { _vipNoPrefix = value; }
        }
        private static string _vipNoPostfix = "";

        public static string VipNoPostfix
        {
            get { return _vipNoPostfix; }
            set { _vipNoPostfix = value; }
        }
        /// <summary>
        /// VipScore is a shared decimal starting at 0. It holds one value at a time and is not
        /// cleared here between members.
        /// </summary>
        private static decimal _vipScore = 0;

        public static decimal VipScore
        {
            get { return _vipScore; }
            set { _vipScore = value; }
        }
        private static bool _isVipNoPrt = false;

        public static bool IsVipNoPrt
        {
            get { return _isVipNoPrt; }
            set { _isVipNoPrt = value; }
        }
        private static bool _isOctPrtName = false;

        public static bool IsOctPrtName
        {
            get { return _isOctPrtName; }
            set { _isOctPrtName = value; }
        }
        private static bool _isVipPrtName = false;

        public static bool IsVipPrtName
        {
            get { return _isVipPrtName; }
            set { _isVipPrtName = value; }
        }
        /// <summary>
        /// VipPrtConsumePoints and VipPrtCurPoints are text that start null.
        /// </summary>
        private static string _vipPrtConsumePoints;

        public static string VipPrtConsumePoints
        {
            get { return _vipPrtConsumePoints; }
            set { _vipPrtConsumePoints = value; }
        }
        private static string _vipPrtCurPoints;

        public static string VipPrtCurPoints
        {
            get { return _vipPrtCurPoints; }
            set { _vipPrtCurPoints = value; }
        }
        private static bool _isVipPolicy = false;

        public static bool IsVipPolicy
        {
            get { return _isVipPolicy; }
            set { _isVipPolicy = value; }
        }
        /// <summary>
        /// VipSavDataBase starts empty and is separate from DataBase and DefaultDataBase.
        /// </summary>
        private static string _vipSavDataBase = "";

        public static string VipSavDataBase
        {
            get { return _vipSavDataBase; }
            set { _vipSavDataBase = value; }
        }
        /// <summary>
        /// VipSavAmtType and VipLevAmtType are text settings, each starting at "0".
        /// </summary>
        private static string _vipSavAmtType = "0";

        public static string VipSavAmtType
        {
            get { return _vipSavAmtType; }
            set { _vipSavAmtType = value; }
        }
        private static string _vipLevAmtType = "0";

        public static string VipLevAmtType
        {
            get { return _vipLevAmtType; }
            set { _vipLevAmtType = value; }
        }
        private static bool _isVipSavPrtFlow = false;

        public static bool IsVipSavPrtFlow
        {
            get { return _isVipSavPrtFlow; }
            set { _isVipSavPrtFlow = value; }
        }
        /// <summary>
        /// VipSavMinAmt starts at 0 and accepts any decimal.
        /// </summary>
        private static decimal _vipSavMinAmt = 0;

        public static decimal VipSavMinAmt
        {
            get { return _vipSavMinAmt; }
            set { _vipSavMinAmt = value; }
        }
        private static bool _isVipPrtSavCount = false;

        public static bool IsVipPrtSavCount
        {
            get { return _isVipPrtSavCount; }
            set { _isVipPrtSavCount = value; }
        }
        private static bool _isPrtSavID = false;
        public static bool IsPrtSavID
        {
            get { return _isPrtSavID; }
            set { _isPrtSavID = value; }
        }

        private static bool _isPrintVipAmt = false;
        public static bool IsPrintVipAmt
        {
            get { return _isPrintVipAmt; }
            set { _isPrintVipAmt = value; }
        }
        private static bool _isVipNoInvisible = false;

        public static bool IsVipNoInvisible
        {
            get { return _isVipNoInvisible; }
            set { _isVipNoInvisible = value; }
        }

        private static bool _isPrintCardFace = false;
        public static bool IsPrintCardFace
        {
            get { return _isPrintCardFace; }
            set { _isPrintCardFace = value; }
        }
        private static bool _isVipSavPosNeedPwd = false;

        public static bool IsVipSavPosNeedPwd
        {
            get { return _isVipSavPosNeedPwd; }
            set { _isVipSavPosNeedPwd = value; }
        }
        /// <summary>
        /// VipSavPosNeedAmt starts at 0 and is stored apart from IsVipSavPosNeedPwd, so setting an
        /// amount does not switch that flag on.
        /// </summary>
        private static decimal _vipSavPosNeedAmt = 0;

        public static decimal VipSavPosNeedAmt
        {
            get { return _vipSavPosNeedAmt; }
            set { _vipSavPosNeedAmt = value; }
        }
        private static bool _isVipDctUsePrice = false;

        public static bool IsVipDctUsePrice
        {
            get { return _isVipDctUsePrice; }
            set { _isVipDctUsePrice = value; }
        }
        private static bool _isVipMultiType = false;

        public static bool IsVipMultiType
        {
            get { return _isVipMultiType; }
            set { _isVipMultiType = value; }
        }
        private static bool _isSavMultiType = false;

        public static bool IsSavMultiType
        {
            get { return _isSavMultiType; }
            set { _isSavMultiType = value; }
        }
        private static bool _isVipSmallPay = false;

        public static bool IsVipSmallPay
        {
            get { return _isVipSmallPay; }
            set { _isVipSmallPay = value; }
        }


        //定义为全局变量
        public static bool IsVipSmallPayChange = false;

        /// <summary>
        /// Lower-case property name; starts empty. IsVipSmallPayChange just above is a public
        /// field, not a property.
        /// </summary>
        private static string _pos_vipcard_post_new = "";

        public static string pos_vipcard_post_new
        {
            get { return _pos_vipcard_post_new; }
            set { _pos_vipcard_post_new = value; }
        }


        //经理审批参数
        private static string _vipday_mode = "0";

        /// <summary>
        /// Vipday_mode is text starting at "0", and Vipday_value starts String.Empty.
        /// </summary>
        public static string Vipday_mode
        {
            get { return _vipday_mode; }
            set { _vipday_mode = value; }
        }
        private static string _vipday_value = String.Empty;

        public static string Vipday_value
        {
            get { return _vipday_value; }
            set { _vipday_value = value; }
        }
        /// <summary>
        /// Vipday_acc starts at 1 rather than 0, so multiplying by it before configuration leaves a
        /// value unchanged; for example, 50 × 1 stays 50.
        /// </summary>
        private static decimal _vipday_acc = 1;

        public static decimal Vipday_acc
        {
            get { return _vipday_acc; }
            set { _vipday_acc = value; }
        }
        
        #endregion

        #region POS机统一参数
        /// <summary>
        /// TransServerName and TransDBName start empty. IsTransUse is a separate flag and is not
        /// set by filling them in.
        /// </summary>
        private static string _transServerName = "";

        public static string TransServerName
        {
            get { return _transServerName; }
            set { _transServerName = value;}
        }
        private static string _transDBName = "";

        public static string TransDBName
        {
            get { return _transDBName; }
            set { _transDBName = value; }
        }
        private static bool _isTransUse = false;

        public static bool IsTransUse
        {
            get { return _isTransUse; }
            set { _isTransUse = value; }
        }
        /// <summary>
        /// TransType and TransTypeVal start empty, while TransWay starts at "0".
        /// </summary>
        private static string _transType = "";

        public static string TransType
        {
            get { return _transType; }
            set { _transType = value; }
        }
        private static string _transTypeVal = "";

        public static string TransTypeVal
        {
            get { return _transTypeVal; }
            set { _transTypeVal = value; }
        }
        private static bool _isTransItemCls = false;

        public static bool IsTransItemCls
        {
            get { return _isTransItemCls; }
            set { _isTransItemCls = value; }
        }
        private static string _transWay = "0";

        public static string TransWay
        {
            get { return _transWay; }
            set { _transWay = value; }
        }
        /// <summary>
        /// PluKeys is null until a loader assigns a dictionary, while ListPlukey further down
        /// starts as an empty list. The two are separate objects, so filling one leaves the other
        /// as it was.
        /// </summary>
        private static Dictionary<string, t_sys_plukey> _PluKeys = null;

        public static Dictionary<string, t_sys_plukey> PluKeys
        {
            get { return _PluKeys; }
            set { _PluKeys = value; }
        }
        private static bool _isCertUse = false;

        public static bool IsCertUse
        {
            get { return _isCertUse; }
            set { _isCertUse = value; }
        }
        /// <summary>
        /// PrinterName and PrinterPort start null, and PrintCut is a flag starting false.
        /// </summary>
        private static string _printerName;

        public static string PrinterName
        {
            get { return RetailGlobal._printerName; }
            set { RetailGlobal._printerName = value; }
        }
        private static bool _printCut = false;

        public static bool PrintCut
        {
            get { return RetailGlobal._printCut; }
            set { RetailGlobal._printCut = value; }
        }
        private static string _printerPort;

        public static string PrinterPort
        {
            get { return RetailGlobal._printerPort; }
            set { RetailGlobal._printerPort = value; }
        }
        /// <summary>
        /// IsReturnAll and IsPosReturnAll are separate flags; setting one never changes the other.
        /// </summary>
        private static bool _isReturnAll = false;

        public static bool IsReturnAll
        {
            get { return _isReturnAll; }
            set { _isReturnAll = value; }
        }

        //自由退货
        private static bool _isPosReturnAll;
        public static bool IsPosReturnAll
        {
            get { return _isPosReturnAll; }
            set { _isPosReturnAll = value; }
        }

        private static bool _isPosAutoDrawCashbox = false;

        public static bool IsPosAutoDrawCashbox
        {
            get { return _isPosAutoDrawCashbox; }
            set { _isPosAutoDrawCashbox = value; }
        }

        /// <summary>
        /// MaxDecimal starts at 2 and accepts any int, 0 and negatives included.
        /// </summary>
        private static int _maxDecimal = 2;

        public static int MaxDecimal
        {
            get { return _maxDecimal; }
            set { _maxDecimal = value; }
        }
        private static bool _isDisPlayerMoreInfo = false;

        public static bool IsDisPlayerMoreInfo
        {
            get { return _isDisPlayerMoreInfo; }
            set { _isDisPlayerMoreInfo = value; }
        }
        private static string _moreInfoType = "";

        public static string MoreInfoType
        {
            get { return _moreInfoType; }
            set { _moreInfoType = value; }
        }
        /// <summary>
        /// OrderFlowNo starts empty rather than null.
        /// </summary>
        private static string _orderFlowNo = "";

        public static string OrderFlowNo
        {
            get { return RetailGlobal._orderFlowNo; }
            set { RetailGlobal._orderFlowNo = value; }
        }
        private static bool _isOpenVipWin = false;

        public static bool IsOpenVipWin
        {
            get { return RetailGlobal._isOpenVipWin; }
            set { RetailGlobal._isOpenVipWin = value; }
        }

        private static Boolean _isIcAmtToDB = false;

        public static bool IsIcAmtToDB
        {
            get { return RetailGlobal._isIcAmtToDB; }
            set { RetailGlobal._isIcAmtToDB = value; }
        }

        private static Boolean _isReadOldCard = false;

        public static bool IsReadOldCard
        {
            get { return RetailGlobal._isReadOldCard; }
            set { RetailGlobal._isReadOldCard = value; }
        }

        private static Boolean _isConvertCard = false;

        public static bool IsConvertCard
        {
            get { return RetailGlobal._isConvertCard; }
            set { RetailGlobal._isConvertCard = value; }
        }

        private static Boolean _isvipscan = false;

        public static Boolean IsVipscan
        {
            get { return _isvipscan; }
            set { _isvipscan = value; }
        }

        private static Boolean _downbyThread = false;

        public static Boolean DownbyThread
        {
            get { return _downbyThread; }
            set { _downbyThread = value; }
        }

        private static Boolean _writeDMLog = false;

        public static Boolean WriteDMLog
        {
            get { return _writeDMLog; }
            set { _writeDMLog = value; }
        }

        /// <summary>
        /// HasCustInfo is a separate flag, so it can read false while CustInfo still holds an
        /// object. A reader must check the flag rather than rely on CustInfo being null.
        /// </summary>
        private static Boolean _HasCustInfo = false;

        public static Boolean HasCustInfo
        {
            get { return _HasCustInfo; }
            set { _HasCustInfo = value; }
        }

        /// <summary>
        /// CustInfo starts as a new object, so reading it before any customer is loaded gives an
        /// object with default members rather than null. The setter does not stop null from being
        /// assigned.
        /// </summary>
        private static t_rm_salecust_info _CustInfo = new t_rm_salecust_info();

        public static t_rm_salecust_info CustInfo
        {
            get { return _CustInfo; }
            set { _CustInfo = value; }
        }

        /// <summary>
        /// PosExtendedPay is null until an implementation is assigned.
        /// </summary>
        private static IExtendedPay _posExtendedPay = null;

        public static IExtendedPay PosExtendedPay
        {
            get { return RetailGlobal._posExtendedPay; }
            set { RetailGlobal._posExtendedPay = value; }
        }

        private static String _posExpIP;

        public static String PosExpIP
        {
            get { return RetailGlobal._posExpIP; }
            set { RetailGlobal._posExpIP = value; }
        }

        private static String _posExpComNo;

        public static String PosExpComNo
        {
            get { return RetailGlobal._posExpComNo; }
            set { RetailGlobal._posExpComNo = value; }
        }

        private static bool _isCardDiscountAtPay = false;

        public static bool IsCardDiscountAtPay
        {
            get { return _isCardDiscountAtPay; }
            set { _isCardDiscountAtPay = value; }
        }

        private static bool _isVipNegative = false;

        public static bool IsVipNegative
        {
            get { return _isVipNegative; }
            set { _isVipNegative = value; }
        }

        private static bool _isPayAsSaleTotalAmt = false;

        public static bool IsPayAsSaleTotalAmt
        {
            get { return _isPayAsSaleTotalAmt; }
            set { _isPayAsSaleTotalAmt = value; }
        }

        private static bool _isPayAsSaleTotalAmt2 = false;

        public static bool IsPayAsSaleTotalAmt2
        {
            get { return _isPayAsSaleTotalAmt2; }
            set { _isPayAsSaleTotalAmt2 = value; }
        }

        private static bool _isRemoteCheckBySocket = false;

        public static bool IsRemoteCheckBySocket
        {
            get { return _isRemoteCheckBySocket; }
            set { _isRemoteCheckBySocket = value; }
        }

        private static bool _isAllowVipSelectByFlowNo = false;

        public static bool IsAllowVipSelectByFlowNo
        {
            get { return _isAllowVipSelectByFlowNo; }
            set { _isAllowVipSelectByFlowNo = value; }
        }

        private static bool _isYlkAvailable = false;

        public static bool IsYlkAvailable
        {
            get { return _isYlkAvailable; }
            set { _isYlkAvailable = value; }
        }

        private static bool _ylPrinterAllow = false;

        public static bool YLprinterAllow
        {
            get { return _ylPrinterAllow; }
            set { _ylPrinterAllow = value; }
        }

        private static string _ylPrinterName;

        public static string YLPrinterName
        {
            get { return _ylPrinterName; }
            set { _ylPrinterName = value; }
        }

        private static bool _ylPrinterWin = false;

        public static bool YLprinterwin
        {
            get { return _ylPrinterWin; }
            set { _ylPrinterWin = value; }
        }

        private static bool _isPrintByteDataSleep = false;

        public static bool IsPrintByteDataSleep
        {
            get { return _isPrintByteDataSleep; }
            set { _isPrintByteDataSleep = value; }
        }

        private static bool _isUsePCScale = false;

        public static bool IsUsePCScale
        {
            get { return _isUsePCScale; }
            set { _isUsePCScale = value; }
        }

        /// <summary>
        /// ThreadDownloadSpan starts at 0 and accepts any int.
        /// </summary>
        private static int _threadDownloadSpan = 0;

        public static int ThreadDownloadSpan
        {
            get { return _threadDownloadSpan; }
            set { _threadDownloadSpan = value; }
        }

        private static bool _isDownloadSpecprice = false;

        public static bool IsDownloadSpecprice
        {
            get { return _isDownloadSpecprice; }
            set { _isDownloadSpecprice = value; }
        }

        private static bool _isGiftCertiNoGetByVipCardID = false;

        public static bool IsGiftCertiNoGetByVipCardID
        {
            get { return _isGiftCertiNoGetByVipCardID; }
            set { _isGiftCertiNoGetByVipCardID = value; }
        }

        private static bool _isPrtOctNo = false;

        public static bool IsPrtOctNo
        {
            get { return _isPrtOctNo; }
            set { _isPrtOctNo = value; }
        }
        
        private static Boolean _isSignin = false;

        public static Boolean IsSignin
        {
            get { return _isSignin; }
            set { _isSignin = value; }
        }
        /// <summary>
        /// CmdTimeOut starts at 300. Its unit is set by the code that uses it, not here.
        /// </summary>
        private static int _cmdTimeOut = 300;

        public static int CmdTimeOut
        {
            get { return _cmdTimeOut; }
            set { _cmdTimeOut = value; }
        }

        //优化菜单查询方式
        private static List<t_rm_function> _listFunction = new List<t_rm_function>();
        /// <summary>
        /// ListFunction starts as an empty list, so iterating it before loading yields nothing
        /// rather than throwing; FunctionKeys below starts null instead.
        /// </summary>
        public static List<t_rm_function> ListFunction
        {
            get { return _listFunction; }
            set { _listFunction = value; }
        }

        private static List<t_sys_plukey> _listPlukey = new List<t_sys_plukey>();
        public static List<t_sys_plukey> ListPlukey
        {
            get { return _listPlukey; }
            set { _listPlukey = value; }
        }


        /// <summary>
        /// FunctionKeys is null until assigned, unlike ListFunction, so looping over it before
        /// loading throws NullReferenceException.
        /// </summary>
        private static List<t_rm_function> _functionKeys;
        public static List<t_rm_function> FunctionKeys
        {
            get { return _functionKeys; }
            set { _functionKeys = value; }
        }

        /// <summary>
        /// OtherPayKeys is null until a dictionary is assigned, and every caller then gets that
        /// same dictionary object.
        /// </summary>
        private static Dictionary<String, t_rm_function> _otherPayKeys;
        public static Dictionary<String, t_rm_function> OtherPayKeys
        {
            get { return RetailGlobal._otherPayKeys; }
            set { RetailGlobal._otherPayKeys = value; }
        }

        /// <summary>
        /// The PosBll instance is created at type initialization and shared by every caller. The
        /// setter lets another instance replace it for all later readers.
        /// </summary>
        private static PosBll _bll = new PosBll();
        public static PosBll Bll
        {
            get { return _bll; }
            set { _bll = value; }
        }

        /// <summary>
        /// PrintVipInfo starts as a new object, not null.
        /// </summary>
        private static t_rm_vip_info _printVipInfo = new t_rm_vip_info();

        public static t_rm_vip_info PrintVipInfo
        {
            get { return _printVipInfo; }
            set { _printVipInfo = value; }
        }
        
        /// <summary>
        /// InputTextNow starts empty rather than null.
        /// </summary>
        private static String _inputTextNow = "";

        public static String InputTextNow
        {
            get { return RetailGlobal._inputTextNow; }
            set { RetailGlobal._inputTextNow = value; }
        }

        private static bool _isMultiIp = false;

        public static bool IsMultiIp
        {
            get { return RetailGlobal._isMultiIp; }
            set { RetailGlobal._isMultiIp = value; }
        }

        //add for save to localdb
        private static Boolean _hasItemDb = true;

        /// <summary>
        /// HasItemDb starts true, one of the flags a loader must clear explicitly.
        /// </summary>
        public static bool HasItemDb
        {
            get { return _hasItemDb; }
            set { _hasItemDb = value; }
        }
        //pos 数据日志文件控制
        private static bool _isPluLog = false;

        public static bool IsPluLog
        {
            get { return _isPluLog; }
            set { _isPluLog = value; }
        }

        //pos 日志文件
        private static string _posLogFile = "";

        /// <summary>
        /// The lower-case property posLogFile is separate from LogFile and SavLogFile above.
        /// </summary>
        public static string posLogFile
        {
            get { return RetailGlobal._posLogFile; }
            set { RetailGlobal._posLogFile = value; }
        }

        //add error for POS小票
        private static bool _isErrorPOSBill = false;
        public static bool IsErrorPOSBill
        {
            get { return RetailGlobal._isErrorPOSBill; }
            set { RetailGlobal._isErrorPOSBill = value; }
        }

        
        //20150429 关刀片
        private static Boolean _isopdbydrv=false;
        public static bool Isopdbydrv
        {
          get { return _isopdbydrv; }
          set { _isopdbydrv = value; }
        }


        private static string _lockposmsg = "";

        public static string LockPosMsg
        {
            get { return _lockposmsg; }
            set { _lockposmsg = value; }
        }

        //配置 保存小票记录文件路径
        private static string _saveBillLogFile = "";
        public static string SaveBillLogFile
        {
            get { return _saveBillLogFile; }
            set { _saveBillLogFile = value; }
        }

        //配置 是否保存小票记录文件
        private static bool _isSaveBillLog = false;
        public static bool IsSaveBillLog
        {
            get { return _isSaveBillLog; }
            set { _isSaveBillLog = value; }
        }

        //barcodepay.wcf地址
        private static string _barCodePayURL = "";
        /// <summary>
        /// The property BarCodePayWCFIP stores into _barCodePayURL; the names differ, but both
        /// refer to the same value.
        /// </summary>
        public static string BarCodePayWCFIP
        {
            get { return _barCodePayURL; }
            set { _barCodePayURL = value; }
        }


        /// <summary>
        /// zfb_partner and zfb_md5key start empty rather than null.
        /// </summary>
        private static string _zfb_partner = "";
        public static string zfb_partner
        {
            get { return _zfb_partner; }
            set { _zfb_partner = value; }
        }

        private static string _zfb_md5key = "";
        public static string zfb_md5key
        {
            get { return _zfb_md5key; }
            set { _zfb_md5key = value; }
        }

        private static bool _isUseBarPrice = false;

        public static bool IsUseBarPrice
        {
            get { return _isUseBarPrice; }
            set { _isUseBarPrice = value; }
        }

        #region 
        /// <summary>
        /// Starts at 0.02 as a decimal literal, so the value is held exactly; the setter accepts
        /// any decimal.
        /// </summary>
        private static decimal _pos18SpecValue = 0.02m;

        public static decimal Pos18SpecValue
        {
            get { return _pos18SpecValue; }
            set { _pos18SpecValue = value; }
        }


        #endregion

        #region 
        /// <summary>
        /// IsOctInit, IsOctRet and IsOctKeyInput are independent flags, each starting false.
        /// </summary>
        private static bool _isOctInit = false;

        public static bool IsOctInit
        {
            get { return _isOctInit; }
            set { _isOctInit = value; }
        }

        private static bool _isOctRet = false;

        public static bool IsOctRet
        {
            get { return _isOctRet; }
            set { _isOctRet = value; }
        }

        private static bool _isOctKeyInput = false;

        public static bool IsOctKeyInput
        {
            get { return _isOctKeyInput; }
            set { _isOctKeyInput = value; }
        }
        private static bool _isKeyInputOCTPay= false;

        public static bool IsKeyInputOCTPay//手工输入应付
        {
            get { return _isKeyInputOCTPay; }
            set { _isKeyInputOCTPay = value; }
        }

        #endregion

        #region 新中台

        /// <summary>
        /// Explicitly starts at DateTime.MinValue, which is also DateTime's default. A reader can
        /// compare against it to tell the value was never set.
        /// </summary>
        private static DateTime _dtOperdate = DateTime.MinValue;

        public static DateTime DtOperdate
        {
            get { return _dtOperdate; }
            set { _dtOperdate = value; }
        }

        /// <summary>
        /// Zfb_paynum starts at 0 and accepts any int.
        /// </summary>
        private static int _zfb_paynum = 0;

        public static int Zfb_paynum
        {
            get { return _zfb_paynum; }
            set { _zfb_paynum = value; }
        }

        /// <summary>
        /// AppConnectionString starts empty, but RemoteConnectionString starts null;
        /// string.IsNullOrEmpty covers both cases.
        /// </summary>
        private static string _appConnectionString = string.Empty;
        public static string AppConnectionString
        {
            get { return _appConnectionString; }
            set { _appConnectionString = value; }
        }

        private static string _remoteConstr;

        public static string RemoteConnectionString
        {
            get { return _remoteConstr; }
            set { _remoteConstr = value; }
        }

        private static bool _isPosForServerLoadDefaultFlag = false;
        public static bool IsPosForServerLoadDefaultFlag
        {
            get { return _isPosForServerLoadDefaultFlag; }
            set { _isPosForServerLoadDefaultFlag = value; }
        }

        #endregion

        #region 微信本部

        /// <summary>
        /// wx_appid, wx_mch_id, wx_sub_mch_id and wx_appkey all start null, unlike the zfb and
        /// yzfpay settings, which start empty.
        /// </summary>
        private static string _wx_appid;

        public static string wx_appid
        {
            get { return _wx_appid; }
            set { _wx_appid = value; }
        }

        private static string _wx_mch_id;

        public static string wx_mch_id
        {
            get { return _wx_mch_id; }
            set { _wx_mch_id = value; }
        }

        private static string _wx_sub_mch_id;

        public static string wx_sub_mch_id
        {
            get { return _wx_sub_mch_id; }
            set { _wx_sub_mch_id = value; }
        }

        private static string _wx_appkey;

        public static string wx_appkey
        {
            get { return _wx_appkey; }
            set { _wx_appkey = value; }
        }

        //微信小程序发货地址
        private static string _wx_serverip;
        /// <summary>
        /// Starts null and is stored as given.
        /// </summary>
        public static string wx_serverip
        {
            get { return _wx_serverip; }
            set { _wx_serverip = value; }
        }

        #endregion

        #region 临时保存的之前买的单品决定的单货单品商品

        /// <summary>
        /// Starts as a new object rather than null. The setter replaces it and does not reject
        /// null.
        /// </summary>
        private static t_rm_spec_price_pl _selectedSpecPricePL =
            new t_rm_spec_price_pl();
        public static t_rm_spec_price_pl SelectedSpecPricePL
        {
            get { return _selectedSpecPricePL; }
            set { _selectedSpecPricePL = value; }
        }

        private static bool _isPos_Spec_NoPL = false;

        public static bool IsPos_Spec_NoPL
        {
            get { return _isPos_Spec_NoPL; }
            set { _isPos_Spec_NoPL = value; }
        }

        #endregion

        #region 新机制单品决定的单货换单品
        /// <summary>
        /// 目前只考虑单商品决定的单货换单品
        /// </summary>
        public static List<t_rm_spec_price_pl>
            SelectedSpecPricePLList = new List<t_rm_spec_price_pl>();
        #endregion

        /// <summary>
        /// IsSpecWithoutVIP and its numbered siblings below are independent auto-properties, each
        /// starting false; none reads another.
        /// </summary>
        public static bool IsSpecWithoutVIP { get; set; }

        //设置SI会员根据网络自动上线
        public static bool IsSpecWithoutVIP1 { get; set; }

        //设置SI会员根据开机后10分钟是否有称重成功
        public static bool IsSpecWithoutVIP2 { get; set; }

        //设置SI会员根据开机后10分钟是否有称重成功
        public static bool IsSpecWithoutVIP3 { get; set; }

        //创建讯卡的联机方式
        /// <summary>
        /// 云一卡通
        /// </summary>
        private static string _siVipOL = "云一卡通";
        /// <summary>
        /// Starts with a fixed non-empty text, which the setter replaces.
        /// </summary>
        public static string SIVipOL
        {
            get { return RetailGlobal._siVipOL; }
            set { RetailGlobal._siVipOL = value; }
        }

        //siVipOLIS的值表示 是否讯卡硬件 开启时 非0 关闭时 0 
        private static bool _siVipOLIS = false;
        /// <summary>
        /// Lower-case siVipOLIS is a bool kept apart from the string SIVipOL above.
        /// </summary>
        public static bool siVipOLIS
        {
            get { return _siVipOLIS; }
            set { _siVipOLIS = value; }
        }

        /// <summary>
        /// Starts empty. The setter stores whatever string it gets, and any grouping inside it is
        /// left to the code that builds and parses it.
        /// </summary>
        private static string _item_msg = "";
        /// <summary>
        /// 需要积分的商品列表，该列表最多设置三组数据
        /// </summary>
        public static string item_msg
        {
            get { return _item_msg; }
            set { _item_msg = value; }
        }

        //记录上一笔的小票
        #region 储存上一笔的积分参数
        private static string _kz_flowno = "";
        /// <summary>
        /// kz_flowno, kz_vipno and kz_time are text fields starting empty. They are separate
        /// values, so code must set them together for them to describe one bill.
        /// </summary>
        public static string kz_flowno
        {
            get { return _kz_flowno; }
            set { _kz_flowno = value; }
        }

        private static string _kz_vipno = "";
        public static string kz_vipno
        {
            get { return _kz_vipno; }
            set { _kz_vipno = value; }
        }

        private static string _kz_time = "";
        public static string kz_time
        {
            get { return _kz_time; }
            set { _kz_time = value; }
        }

        /// <summary>
        /// kz_payamount and kz_spamount are double, while kz_modamount is decimal. C# has no
        /// implicit conversion between double and decimal, so arithmetic mixing them needs an
        /// explicit cast, and a double may not hold a value like 0.1 exactly.
        /// </summary>
        private static double _kz_payamount = 0.0;
        public static double kz_payamount
        {
            get { return _kz_payamount; }
            set { _kz_payamount = value; }
        }

        private static double _kz_spamount = 0.0;
        public static double kz_spamount
        {
            get { return _kz_spamount; }
            set { _kz_spamount = value; }
        }

        private static decimal _kz_modamount = 0;
        public static decimal kz_modamount
        {
            get { return _kz_modamount; }
            set { _kz_modamount = value; }
        }

        //单品单货是否开启
        private static string _pdb_specflag = "0";
        /// <summary>
        /// pdb_specflag is text starting at "0", not a bool.
        /// </summary>
        public static string pdb_specflag
        {
            get { return _pdb_specflag; }
            set { _pdb_specflag = value; }
        }
        #endregion

        #region 一卡通会员卡
        /// <summary>
        /// IsAutoCardPay, IsCardPayByPhone and IsCardPayByFlowNo are separate flags; the last has
        /// no initializer but still starts false.
        /// </summary>
        private static bool _isAutoCardPay = false;
        public static bool IsAutoCardPay
        {
            get { return _isAutoCardPay; }
            set { _isAutoCardPay = value; }
        }
        private static bool _isCardpayByPhone = false;
        public static bool IsCardPayByPhone
        {
            get { return _isCardpayByPhone; }
            set { _isCardpayByPhone = value; }
        }
        private static bool _isCardPayByFlowNo;
        public static bool IsCardPayByFlowNo
        {
            get { return _isCardPayByFlowNo; }
            set { _isCardPayByFlowNo = value; }
        }
        #endregion

        #region 配置项

        private static bool _pHListItemMaxAmt = false;
        public static bool PHListItemMaxAmt
        {
            get { return _pHListItemMaxAmt; }
            set { _pHListItemMaxAmt = value; }
        }

        private static bool _pHPrintAgain = false;
        public static bool PHPrintAgain
        {
            get { return _pHPrintAgain; }
            set { _pHPrintAgain = value; }
        }

        /// <summary>
        /// OrderCustNume, OrderCustTel and OrderAddress start null, while OrderAmt starts at 0.
        /// </summary>
        private static string _orderCustNume;
        public static string OrderCustNume
        {
            get { return _orderCustNume; }
            set { _orderCustNume = value; }
        }

        private static string _orderCustTel;
        public static string OrderCustTel
        {
            get { return _orderCustTel; }
            set { _orderCustTel = value; }
        }

        private static decimal _orderAmt = 0;
        public static decimal OrderAmt
        {
            get { return _orderAmt; }
            set { _orderAmt = value; }
        }

        private static string _orderAddress;
        public static string OrderAddress
        {
            get { return _orderAddress; }
            set { _orderAddress = value; }
        }

        //税费
        private static decimal _taxPayAmt;
        /// <summary>
        /// TaxPayAmt and TaxChgAmt have no initializer, so they start at 0.
        /// </summary>
        public static decimal TaxPayAmt
        {
            get { return _taxPayAmt; }
            set { _taxPayAmt = value; }
        }

        private static decimal _taxChgAmt;
        public static decimal TaxChgAmt
        {
            get { return _taxChgAmt; }
            set { _taxChgAmt = value; }
        }

        #endregion

        private static bool _istranslog = false;
        public static bool Istranslog
        {
            get { return _istranslog; }
            set { _istranslog = value; }
        }
        /// <summary>
        /// IsPay is text starting at "1" despite its Is prefix; it is not a bool.
        /// </summary>
        private static String _isPay = "1";
        public static String IsPay
        {
            get { return _isPay; }
            set { _isPay = value; }
        }

        private static Boolean _isTOTEnd = false;
        public static Boolean IsTOTEnd
        {
            get { return _isTOTEnd; }
            set { _isTOTEnd = value; }
        }
        /// <summary>
        /// The flags from IsWDDInput to IsWDDPrtDouble have no initializer, so they start false.
        /// </summary>
        private static bool _isWDDInput;

        public static bool IsWDDInput
        {
            get { return _isWDDInput; }
            set { _isWDDInput = value; }
        }
        private static bool _isWDDVip;

        public static bool IsWDDVip
        {
            get { return _isWDDVip; }
            set { _isWDDVip = value; }
        }
        private static bool _isWDDSavPay;
        public static bool IsWDDSavPay
        {
            get { return _isWDDSavPay; }
            set { _isWDDSavPay = value; }
        }
        private static bool _isWDDPrtDouble;
        public static bool IsWDDPrtDouble
        {
            get { return _isWDDPrtDouble; }
            set { _isWDDPrtDouble = value; }
        }
        //付款账户多卡通

        private static bool _useMoreBank = false;
        public static bool UseMoreBank
        {
            get { return _useMoreBank; }
            set { _useMoreBank = value; }
        }       

        #region 支付宝

        /// <summary>
        /// The getter substitutes "1.0" whenever the stored text is null or empty. After setting ""
        /// or null it reads "1.0"; after setting "2.0" it reads "2.0". The field itself still holds
        /// what was set.
        /// </summary>
        private static string _alipay_version = string.Empty;
        public static string Alipay_version
        {
            get { return string.IsNullOrEmpty(_alipay_version) ? "1.0" : _alipay_version; }
            set { _alipay_version = value; }
        }

        /// <summary>
        /// The key and id settings start empty and are stored as given, with no format check here.
        /// </summary>
        private static string _alipay_private_key = string.Empty;
        public static string Alipay_private_key
        {
            get { return _alipay_private_key; }
            set { _alipay_private_key = value; }
        }

        private static string _alipay_public_key = string.Empty;
        public static string Alipay_public_key
        {
            get { return _alipay_public_key; }
            set { _alipay_public_key = value; }
        }

        private static string _alipay_appid = string.Empty;
        public static string Alipay_appid
        {
            get { return _alipay_appid; }
            set { _alipay_appid = value; }
        }

        private static string _alipay_storeid = string.Empty;
        public static string Alipay_storeid
        {
            get { return _alipay_storeid; }
            set { _alipay_storeid = value; }
        }

        private static string _alipay_discount_mode = string.Empty;
        public static string Alipay_discount_mode
        {
            get { return _alipay_discount_mode; }
            set { _alipay_discount_mode = value; }
        }

        /// <summary>
        /// Alipay_authorize has no initializer, so it starts false.
        /// </summary>
        private static bool _alipay_authorize;
        public static bool Alipay_authorize
        {
            get { return _alipay_authorize; }
            set { _alipay_authorize = value; }
        }

        #endregion

        /// <summary>
        /// SPay_shopno and SPay_sisspayapi start null.
        /// </summary>
        private static string _sPay_shopno;
        public static string SPay_shopno
        {
            get { return _sPay_shopno; }
            set { _sPay_shopno = value; }
        }

        private static string _sPay_sisspayapi;
        public static string SPay_sisspayapi
        {
            get { return _sPay_sisspayapi; }
            set { _sPay_sisspayapi = value; }
        }

        //防外挂
        public static String CwgVerStr
            = "24D71CB955BDD5579BC812587716F854";
        /// <summary>
        /// Private lock object used only around wgFlag. CwgVerStr just above is a public mutable
        /// field, not a const or readonly. CheckRun reads it on every pass, so assigning it at run
        /// time changes what the next check accepts.
        /// </summary>
        private static object wgFlagLock = new object();
        /// <summary>
        /// Starts false. CheckRun only ever sets it to true, so once interference is reported the
        /// flag stays true unless other code assigns false through HaveWG.
        /// </summary>
        private static bool wgFlag = false;
        /// <summary>
        /// Both accessors take wgFlagLock, so a UI-thread read and a CheckRun write cannot
        /// interleave, and each read sees the most recent completed write.
        /// </summary>
        public static bool HaveWG
        {
            get
            {
                lock (wgFlagLock)
                {
                    return wgFlag;
                }
            }
            set
            {
                lock (wgFlagLock)
                {
                    wgFlag = value;
                }
            }
        }

        /// <summary>
        /// Holds the single check thread; null means none has been started or the last start
        /// failed.
        /// </summary>
        private static Thread checkThread = null;

        /// <summary>
        /// Starts the check at most once: if checkThread is already set, the call does nothing.
        /// KeyID and KeySerial are read here, at start, and handed to CheckRun as a two-element
        /// array.
        /// </summary>
        public static void StartCheckThread()
        {
            try
            {
                if (checkThread == null)
                {
                    string[] args = { KeyID, KeySerial };
                    checkThread = new Thread(new ParameterizedThreadStart(CheckRun));
                    // A background thread does not keep the process alive, so the process can end
                    // while CheckRun is still sleeping in its endless loop.
                    checkThread.IsBackground = true;
                    checkThread.Start(args);
                }
            }
            catch (Exception)
            {
                // If creating or starting the thread fails, any half-made thread is aborted and
                // the field reset to null, so a later call can try again. The exception is
                // swallowed, and the caller gets no sign of it.
                if (checkThread != null)
                {
                    try
                    {
                        checkThread.Abort();
                    }
                    catch (Exception)
                    {
                    }
                    checkThread = null;
                }
            }
        }

        /// <summary>
        /// Shows a message on the UI thread on behalf of the check thread, marshalling through the
        /// first open form. With no form open, the message is dropped silently.
        /// </summary>
        private static void ShowCheckCwgMsg(string msg)
        {
            if (Application.OpenForms.Count > 0)
            {
                Form frm = Application.OpenForms[0];
                try
                {
                    // Invoke is synchronous, so the check thread waits here until the message box
                    // is closed. The Application.Exit or process kill that follows in CheckRun
                    // runs only after the user dismisses it.
                    frm.Invoke(new Action<string>(
                        (string s) =>
                        {
                            MsgBox.Show(s, RetailGlobal.AppTitle);
                        }), msg);
                }
                catch (Exception ex)
                {
                    // Invoke throws if the form's handle is gone or not yet created; that
                    // exception is logged and the message is skipped.
                    Logger.Error("防外挂检查提示异常", ex);
                }
            }
        }

        /// <summary>
        /// Endless loop run on the check thread. Each pass first compares an MD5 hash of the
        /// component file beside the executable with CwgVerStr. On any failure there it sleeps 5
        /// seconds and retries without reaching the second stage. Once the file passes, it runs the
        /// CheckCWG calls, latches HaveWG and sleeps 15 seconds. Repeated failures in either stage
        /// end the process.
        /// </summary>
        private static void CheckRun(object args)
        {
            string secretID = string.Empty;
            string checkKey = string.Empty;
            // The argument arrives as object. A non-array or null leaves both values empty, and a
            // missing or null entry leaves just that value empty, so the checks below still run,
            // with empty strings.
            string[] parmss = args as string[];
            if (parmss != null)
            {
                if (parmss.Length > 0 && parmss[0] != null)
                {
                    secretID = parmss[0];
                }
                if (parmss.Length > 1 && parmss[1] != null)
                {
                    checkKey = parmss[1];
                }
            }
            // cwgError counts consecutive failures of the file stage, and otherError those of the
            // CheckCWG stage. Each resets to 0 only on a success of its own stage.
            int cwgError = 0;
            int otherError = 0;
            // firstCheck stays true until CheckCWG.getlist succeeds once, and firstHaveError makes
            // the interference message log only once.
            bool firstCheck = true;
            bool firstHaveError = true;
            while (true)
            {
                // Rebuilt every pass from the application base directory, so the file is looked up
                // next to the executable whatever the current working directory is.
                string testCwg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "checkcwg.dll");
                if (File.Exists(testCwg))
                {
                    try
                    {
                        // FileShare.ReadWrite lets other handles keep reading and writing the file
                        // while it is hashed here.
                        using (FileStream fs = new FileStream(testCwg, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            var md5 = new MD5CryptoServiceProvider();
                            var bs = md5.ComputeHash(fs);
                            // BitConverter.ToString gives uppercase hex pairs separated by
                            // hyphens, and removing the hyphens gives the unbroken hex form that
                            // CwgVerStr is compared in. For example, bytes 0x0A, 0xFF become
                            // "0A-FF" and then "0AFF".
                            string verInfo = System.BitConverter.ToString(bs);
                            verInfo = verInfo.Replace("-", "").ToUpper();
                            if (verInfo != CwgVerStr)
                            {
                                // A hash mismatch is thrown with this exact message so that the
                                // catch below can tell it apart from I/O errors by comparing
                                // ex.Message.
                                throw new Exception("程序组件异常");
                            }
                            else
                            {
                                // A match clears the file-stage counter, so only consecutive
                                // failures count toward the exit.
                                cwgError = 0;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Info("程序组件异常");
                        // A mismatch exits at once. Any other exception, such as an I/O error,
                        // exits only when cwgError is already above 4. Because the check comes
                        // before the increment, that is the sixth consecutive failure: the first
                        // five see counts 0 to 4, and the sixth sees 5.
                        if (cwgError > 4 || ex.Message == "程序组件异常")
                        {
                            try
                            {
                                Logger.Info("退出程序");
                                ShowCheckCwgMsg("程序组件异常");
                                // Application.Exit closes forms and ends message loops but does
                                // not stop this thread, which carries on to the increment and
                                // sleep below until the process ends.
                                Application.Exit();
                            }
                            catch (Exception)
                            {
                            }
                        }
                        // Failures retry every 5 seconds, faster than the normal 15-second cycle,
                        // and skip the CheckCWG stage for that pass.
                        cwgError++;
                        Thread.Sleep(5000);
                        continue;
                    }
                }
                else
                {
                    // The missing-file branch shares cwgError with the hash branch, so failures of
                    // both kinds add up toward the same limit.
                    Logger.Info("程序组件缺失");
                    // Same threshold as a hash read error. Counting from 0, misses at 0, 5, 10, 15
                    // and 20 seconds raise the count to 5, and the miss at 25 seconds kills the
                    // process. Past the limit, the counter is no longer incremented here.
                    if (cwgError > 4)
                    {
                        try
                        {
                            Logger.Info("退出程序");
                            ShowCheckCwgMsg("程序组件缺失");
                            // Finds the current process by Id among all processes and kills it.
                            // This ends it at once, without closing forms or running shutdown
                            // code; any failure is swallowed, and the loop tries again after 5
                            // seconds.
                            int curprocID = Process.GetCurrentProcess().Id;//获取当前进程的ID
                            Process[] ps = Process.GetProcesses();
                            foreach (var p in ps)
                            {
                                if (p.Id == curprocID)
                                {
                                    p.Kill();
                                    break;
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                    else
                    {
                        cwgError++;
                    }
                    Thread.Sleep(5000);
                    continue;
                }
                try
                {
                    if (firstCheck)
                    {
                        // getlist is called on every pass until it returns true, and only then
                        // does firstCheck become false. For example, results false, false, true
                        // mean calls on three passes and none after.
                        firstCheck = CheckCWG.getlist(false, secretID, checkKey) == false;
                    }
                    // hasInterference is called on every pass. A true result latches HaveWG, and a
                    // false result never clears it.
                    bool thisHaveInference = CheckCWG.hasInterference(true);
                    if (!HaveWG && thisHaveInference) HaveWG = true;
                    // firstHaveError is cleared the first time HaveWG is seen true, so this log
                    // line is written once per thread even though HaveWG stays true.
                    if (HaveWG && firstHaveError)
                    {
                        firstHaveError = false;
                        Logger.Info("系统环境异常");
                    }
                    // Reaching here means both CheckCWG calls returned without throwing, which
                    // resets the second-stage counter.
                    otherError = 0;
                }
                catch (Exception)
                {
                    Logger.Info("系统环境检查发生异常");
                    // Exceptions from the CheckCWG calls are counted like those of the file stage.
                    // The sixth consecutive one, seen with otherError at 5, kills the process, and
                    // here no message is shown to the user first.
                    if (otherError > 4)
                    {
                        try
                        {
                            Logger.Info("退出程序");
                            int curprocID = Process.GetCurrentProcess().Id;//获取当前进程的ID
                            Process[] ps = Process.GetProcesses();
                            foreach (var p in ps)
                            {
                                if (p.Id == curprocID)
                                {
                                    p.Kill();
                                    break;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        otherError++;
                    }
                }
                // After a pass in which the file matched, the next pass starts 15 seconds later.
                Thread.Sleep(15000);
            }
        }

        #region 线下-全渠道

        /// <summary>
        /// IsDownloadingLocalData is a plain flag with no lock around it, unlike HaveWG.
        /// </summary>
        private static bool _isDownloadingLocalData = false;

        public static bool IsDownloadingLocalData
        {
            get { return _isDownloadingLocalData; }
            set { _isDownloadingLocalData = value; }
        }

        #endregion

        #region 餐盘参数配置

        /// <summary>
        /// IsPosShowItemPic starts false.
        /// </summary>
        private static bool _isPosShowItemPic = false;

        public static bool IsPosShowItemPic
        {
            get { return _isPosShowItemPic; }
            set { _isPosShowItemPic = value; }
        }

        private static bool _isConfirmWgt = false;

        /// <summary>
        /// 餐盘前端是否需要称重确认
        /// </summary>
        public static bool IsConfirmWgt
        {
            get { return _isConfirmWgt; }
            set { _isConfirmWgt = value; }
        }
        private static bool _isCancelAllPrint = false;

        public static bool IsCancelAllPrint
        {
            get { return _isCancelAllPrint; }
            set { _isCancelAllPrint = value; }
        }
        private static bool _isShowSavCardCompany = false;
        /// <summary>
        /// 是否显示一卡通会员卡收银机器表卡的发卡公司名称
        /// </summary>
        public static bool IsShowSavCardCompany
        {
            get { return _isShowSavCardCompany; }
            set { _isShowSavCardCompany = value; }
        }
        #endregion

        #region 会员储值
        /// <summary>
        /// IsSavDuplicateNotPrint and IsSavDuplicatePrinting are separate flags; nothing here keeps
        /// them from both being true.
        /// </summary>
        private static bool _isSavDuplicateNotPrint = false;
        /// <summary>
        /// 是否允许本店储值挂失单重复小票补打
        /// </summary>
        public static bool IsSavDuplicateNotPrint
        {
            get { return _isSavDuplicateNotPrint; }
            set { _isSavDuplicateNotPrint = value; }
        }

        private static bool _isSavDuplicatePrinting = false;
        /// <summary>
        /// 储值挂失单重复小票补打
        /// </summary>
        public static bool IsSavDuplicatePrinting
        {
            get { return _isSavDuplicatePrinting; }
            set { _isSavDuplicatePrinting = value; }
        }

        private static bool _isVipShowResidualAmt = false;
        /// <summary>
        /// 一卡通顾客用第三方支付储值前，是否需要显示附属卡余额
        /// </summary>
        public static bool IsVipShowResidualAmt
        {
            get { return _isVipShowResidualAmt; }
            set { _isVipShowResidualAmt = value; }
        }
        #endregion

        /// <summary>
        /// IsConfirmSavPay and IsPosDirectDistributeBranch start false and are independent.
        /// </summary>
        private static bool _isConfirmSavPay = false;
        public static bool IsConfirmSavPay
        {
            get { return _isConfirmSavPay; }
            set { _isConfirmSavPay = value; }
        }
        private static bool _isPosDirectDistributeBranch = false;

        public static bool IsPosDirectDistributeBranch
        {
            get { return _isPosDirectDistributeBranch; }
            set { _isPosDirectDistributeBranch = value; }
        }



        #region 称重处理
        //bool IsSpecNoPU //生鲜不检验PU
        // bool IsPgNoPU  //散货不检验PU
        // bool IsResetSalePriceByPG //散货大于100g重设单价
        // bool IsOctIC_Input bool IsMsr_Input  //参数未定  ICSV

        private static bool _IsSpecNoPU = false;

        /// <summary>
        /// The weighing flags in this region start false and do not depend on each other.
        /// </summary>
        public static bool IsSpecNoPU
        {
            get { return _IsSpecNoPU; }
            set { _IsSpecNoPU = value; }
        }

        private static bool _IsPgNoPU = false;

        public static bool IsPgNoPU
        {
            get { return _IsPgNoPU; }
            set { _IsPgNoPU = value; }
        }

        private static bool _IsResetSalePriceByPG = false;

        public static bool IsResetSalePriceByPG
        {
            get { return _IsResetSalePriceByPG; }
            set { _IsResetSalePriceByPG = value; }
        }

        private static bool _IsOctIC_Input = false;

        public static bool IsOctIC_Input
        {
            get { return _IsOctIC_Input; }
            set { _IsOctIC_Input = value; }
        }

        #endregion


        //营业员控制
        private static bool _VipOctSaleStateset = false;

        /// <summary>
        /// VipOctSaleStateset and VipOctSaleStatedzj are independent flags.
        /// </summary>
        public static bool VipOctSaleStateset
        {
            get { return _VipOctSaleStateset; }
            set { _VipOctSaleStateset = value; }
        }

        private static bool _VipOctSaleStatedzj = false;

        public static bool VipOctSaleStatedzj
        {
            get { return _VipOctSaleStatedzj; }
            set { _VipOctSaleStatedzj = value; }
        }

        #region 会员密码
        /// <summary>
        /// IsNeedSavPwd starts false, and SavPassword, with no initializer, starts null. Setting
        /// the flag does not require a password to have been stored.
        /// </summary>
        private static bool _IsNeedSavPwd = false;

        public static bool IsNeedSavPwd
        {
            get { return _IsNeedSavPwd; }
            set { _IsNeedSavPwd = value; }
        }

        private static string _SavPassword;

        public static string SavPassword
        {
            get { return _SavPassword; }
            set { _SavPassword = value; }
        }

        #endregion

        private static bool _IsMobilePaySetForeground = false;

        public static bool IsMobilePaySetForeground
        {
            get { return _IsMobilePaySetForeground; }
            set { _IsMobilePaySetForeground = value; }
        }

        private static bool _ShowThreeCls = false;

        public static bool ShowThreeCls
        {
            get { return _ShowThreeCls; }
            set { _ShowThreeCls = value; }
        }

        //外卡换零售卡
        private static bool _IsOctRtOtherCard = false;

        public static bool IsOctRtOtherCard
        {
            get { return _IsOctRtOtherCard; }
            set { _IsOctRtOtherCard = value; }
        }

        #region 微店单

        /// <summary>
        /// The WDD display flags start false and are set independently.
        /// </summary>
        private static bool _WDD_show_shoporder = false;

        public static bool WDD_show_shoporder
        {
            get { return _WDD_show_shoporder; }
            set { _WDD_show_shoporder = value; }
        }

        private static bool _IsShowWddNum = false;

        public static bool IsShowWddNum
        {
            get { return _IsShowWddNum; }
            set { _IsShowWddNum= value; }
        }

        private static bool _IsAlertWddNew = false;

        public static bool IsAlertWddNew
        {
            get { return _IsAlertWddNew; }
            set { _IsAlertWddNew = value; }
        }
        #endregion

        private static bool _IsPrintActualPay = false;

        public static bool IsPrintActualPay
        {
            get { return _IsPrintActualPay; }
            set { _IsPrintActualPay = value; }
        }

        private static Boolean _isSavAddHasDiscount = false;

        public static Boolean IsSavAddHasDiscount
        {
            get { return _isSavAddHasDiscount; }
            set { _isSavAddHasDiscount = value; }
        }


        private static bool _IsTouchBtnShowUnit = false;

        public static bool IsTouchBtnShowUnit
        {
            get { return _IsTouchBtnShowUnit; }
            set { _IsTouchBtnShowUnit = value; }
        }
        //小票打印会员剩余

        private static bool _isPrtOctSavRemain=false;

        public static bool IsPrtOctSavRemain
        {
            get { return _isPrtOctSavRemain; }
            set { _isPrtOctSavRemain = value; }
        }
        #region  启动自动关闭消息框
        //自动关闭
        private static int _autoCloseMsgBoxMin = 0;
        
        /// <summary>
        /// Starts at 0 and accepts any int; no unit or lower bound is enforced here.
        /// </summary>
        public static int AutoCloseMsgBoxMin
        {
            get { return _autoCloseMsgBoxMin; }
            set { _autoCloseMsgBoxMin = value; }
        }
        #endregion

        /// <summary>
        /// QuickTot starts false.
        /// </summary>
        private static bool _quickTot = false;

        public static bool QuickTot
        {
            get { return _quickTot; }
            set { _quickTot = value; }
        }

        private static bool _IsOctSavMultiType = false;

        public static bool IsOctSavMultiType
        {
            get { return _IsOctSavMultiType; }
            set { _IsOctSavMultiType = value; }
        }

        /// <summary>
        /// LoginLockTime has no initializer, so it reads DateTime.MinValue until set.
        /// </summary>
        private static DateTime _LoginLockTime;

        public static DateTime LoginLockTime
        {
            get { return _LoginLockTime; }
            set { _LoginLockTime = value; }
        }

        /// <summary>
        /// SaleMoneyAccuracy has no initializer, so it starts at 0. It is separate from MaxDecimal
        /// and QytDecDigts.
        /// </summary>
        private static int _saleMoneyAccuracy;

        public static int SaleMoneyAccuracy
        {
            get { return _saleMoneyAccuracy; }
            set { _saleMoneyAccuracy = value; }
        }

        /// <summary>
        /// 每个餐色列表网格行数
        /// </summary>
        private static int _PerItemRowNum;

        /// <summary>
        /// The grid sizes, margin and font size in this group all start at 0 and accept any int.
        /// Code that divides by a row or column count, or builds a font from the size, must cope
        /// with 0 until configuration sets them.
        /// </summary>
        public static int PerItemRowNum
        {
            get { return _PerItemRowNum; }
            set { _PerItemRowNum = value; }
        }

        /// <summary>
        /// 每个餐色列表网格列数
        /// </summary>
        private static int _PerItemColNum;

        public static int PerItemColNum
        {
            get { return _PerItemColNum; }
            set { _PerItemColNum = value; }
        }

        /// <summary>
        /// 餐色图标网格行数
        /// </summary>
        private static int _ItemRowNum;

        public static int ItemRowNum
        {
            get { return _ItemRowNum; }
            set { _ItemRowNum = value; }
        }

        /// <summary>
        /// 餐色图标网格列数
        /// </summary>
        private static int _ItemColNum;

        public static int ItemColNum
        {
            get { return _ItemColNum; }
            set { _ItemColNum = value; }
        }

        /// <summary>
        /// 餐色图标的边距
        /// </summary>
        private static int _ItemBtnMargin;

        public static int ItemBtnMargin
        {
            get { return _ItemBtnMargin; }
            set { _ItemBtnMargin = value; }
        }
        /// <summary>
        /// 餐品中文名称的字符大小
        /// </summary>
        private static int _PerItemFontSize;

        public static int PerItemFontSize
        {
            get { return _PerItemFontSize; }
            set { _PerItemFontSize = value; }
        }

        /// <summary>
        /// ShowTakeOutOrderNum, EnableTakeOutOrder and EnableTakOrderTestUrl are independent flags.
        /// </summary>
        private static bool _showTakeOutOrderNum = false;
        /// <summary>
        /// 显示外卖订单号
        /// </summary>
        public static bool ShowTakeOutOrderNum
        {
            get { return _showTakeOutOrderNum; }
            set { _showTakeOutOrderNum = value; }
        }
        private static bool _enableTakeOutOrder = false;
        /// <summary>
        /// 开启外卖订单
        /// </summary>
        public static bool EnableTakeOutOrder
        {
            get { return _enableTakeOutOrder; }
            set { _enableTakeOutOrder = value; }
        }

        private static bool _enableTakOrderTestUrl = false;
        public static bool EnableTakOrderTestUrl
        {
            get { return _enableTakOrderTestUrl; }
            set { _enableTakOrderTestUrl = value; }
        }

        /// <summary>
        /// Starts at 0; any int is accepted, and no unit is fixed here.
        /// </summary>
        private static int _checkIdleTime = 0;

        /// <summary>
        /// 闲置检查时间间隔
        /// </summary>
        public static int CheckIdleTime
        {
            get { return _checkIdleTime; }
            set { _checkIdleTime = value; }
        }

        /// <summary>
        /// IsIdle is a plain flag with no locking.
        /// </summary>
        private static bool _isIdle = false;
        /// <summary>
        /// 根据订单同步操作时间判断是否闲置
        /// </summary>
        public static bool IsIdle
        {
            get { return _isIdle; }
            set { _isIdle = value; }
        }

        private static bool _isSaleItemAccount = false;
        /// <summary>
        /// 销售称量商品是否连动会员账户
        /// </summary>
        public static bool IsSaleItemAccount
        {
            get { return _isSaleItemAccount; }
            set { _isSaleItemAccount = value; }
        }

        /// <summary>
        /// Starts at 0 and accepts any int.
        /// </summary>
        private static int _wddRefreshTime = 0;
        /// <summary>
        /// 微店单自动刷新时间
        /// </summary>
        public static int WddRefreshTime
        {
            get { return _wddRefreshTime; }
            set { _wddRefreshTime = value; }
        }

        private static bool _isVipAccPayNeedPass = false;
        /// <summary>
        /// 会员账户支付需要输入密码  
        /// </summary>
        public static bool IsVipAccPayNeedPass
        {
            get { return _isVipAccPayNeedPass; }
            set { _isVipAccPayNeedPass = value; }
        }

        private static bool _isSelectYlkPay = false;
        /// <summary>
        /// 云零卡选择支付方式
        /// </summary>
        public static bool IsSelectYlkPay
        {
            get { return _isSelectYlkPay; }
            set { _isSelectYlkPay = value; }
        }

        /// <summary>
        /// IsSheetPI_CheckValidDate and IsSheetPI_CheckLifeDays are separate switches, each
        /// starting false.
        /// </summary>
        private static bool _isSheetPI_CheckValidDate = false;
        /// <summary>
        /// 手册管理，PI入库时是否检查保质日期
        /// </summary>
        public static bool IsSheetPI_CheckValidDate
        {
            get { return _isSheetPI_CheckValidDate; }
            set { _isSheetPI_CheckValidDate = value; }
        }


        private static bool _isSheetPI_CheckLifeDays = false;
        /// <summary>
        /// 手册管理，PI入库时是否检查生产日期
        /// </summary>
        public static bool IsSheetPI_CheckLifeDays
        {
            get { return _isSheetPI_CheckLifeDays; }
            set { _isSheetPI_CheckLifeDays = value; }
        }

        /// <summary>
        /// 移动支付是否在锁屏状态下仍然发ｚｂｍ在中台显示
        /// </summary>
        private static bool _isMobilePaySendItemZBM = false;
        /// <summary>
        /// 移动支付是否在锁屏状态下仍然发ｚｂｍ在中台显示
        /// </summary>
        public static bool IsMobilePaySendItemZBM
        {
            get { return _isMobilePaySendItemZBM; }
            set { _isMobilePaySendItemZBM = value; }
        }

        /// <summary>
        /// Text value that starts null.
        /// </summary>
        private static String _ThreadDownDataProcess;
        /// <summary>
        /// 单品决定的单货参数传的计时参数
        /// </summary>
        public static String ThreadDownDataProcess
        {
            get { return _ThreadDownDataProcess; }
            set { _ThreadDownDataProcess = value; }
        }

        /// <summary>
        /// Int16 starting at 0; the property name is lower-case.
        /// </summary>
        private static Int16 _hDev;

        public static Int16 hDev
        {
            get { return _hDev; }
            set { _hDev = value; }
        }

        #region 扫描笔

        /// <summary>
        /// ShpPayMax and ShpPayUseNumSet are decimals starting at 0 that accept any value.
        /// </summary>
        private static Decimal _shpPayMax = 0m;
        /// <summary>
        /// 扫描第一笔支付的最大值
        /// </summary>
        public static Decimal ShpPayMax
        {
            get { return _shpPayMax; }
            set { _shpPayMax = value; }
        }

        private static Decimal _shpPayUseNumSet = 0m;

        public static Decimal ShpPayUseNumSet
        {
            get { return _shpPayUseNumSet; }
            set { _shpPayUseNumSet = value; }
        }

        /// <summary>
        /// IsUseKLD_Scanner starts false.
        /// </summary>
        private static Boolean _isUseKLD_Scanner = false;
        /// <summary>
        /// 使用快乐点的扫描笔
        /// </summary>
        public static Boolean IsUseKLD_Scanner
        {
            get { return _isUseKLD_Scanner; }
            set { _isUseKLD_Scanner = value; }
        }
        #endregion
        #endregion
    }
}
