/*
 * Names the HKEY_LOCAL_MACHINE subkey and value names that FrmSetup reads and writes; every value
 * is stored as a string.
 */
namespace velbeRio
{
    /// <summary>
    /// 银联接口设置在注册表 HKEY_LOCAL_MACHINE 下的位置和值名
    /// </summary>
    public static class Config
    {
        public const string RegKeyPath = @"SOFTWARE\velbeRio\UnionPay";
        public const string RegKeyBankType = "BankType";
        public const string RegKeyTerminalNo = "TerminalNo";
        public const string RegKeyMerchantNo = "MerchantNo";
        public const string RegKeyPrintNum = "PrintNum";
    }
}
