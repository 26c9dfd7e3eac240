namespace dotNetPOS.Libraries.Devices
{
    /// <summary>
    /// 电子秤类型
    /// </summary>
    public enum BalanceType
    {
        /// <summary>
        /// NONE is 0, so default(BalanceType) means no scale. Values are explicit, so renumbering
        /// changes which scale any saved numeric setting selects.
        /// </summary>
        NONE = 0,             //无
        DS788DIGI = 1,		    //大昇电子秤
        DIGI5800 = 2,			//上海大昇DIGI-5800电子秤
        ACSAa5a = 3,			//顶尖电子秤
        ACSSY = 4,			    //松源电子秤
        DIBALG100 = 5,		    //大昇新型停补电子秤
        DS1X = 6,				//大昇DIGI系列
        DS2X = 7,				//大昇DIGI系列
        ECOASIA = 8,			//亚洲电子
        HBFH = 9,				//HBFH
        OS2CX = 10,           	//OS2C
        PS1XD = 11,			    //采用大昇的锡博USB，请务必升级！
        CAS_PR_PLUS = 12,       //CAS_PR_PLUS
        TLDISMART = 13,         //TLDISMART
        JY_TCS_15 = 14,			//JY_TCS_15 TCP协议
        DIBALG310 = 15          //DIBALG310 增加GPRS模块及UDP协议等;
    }
}
