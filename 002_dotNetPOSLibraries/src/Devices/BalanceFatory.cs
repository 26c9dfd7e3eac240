/*
 * Keeps one process-wide set of serial settings (port, baud rate, parity, data bits, stop bits) in
 * static fields and uses it for every scale operation. GetBll maps a BalanceType to a new device
 * object. GetData and SetWieght each take such an object, open its port with the stored settings,
 * make one read or set-weight call and close the port in a finally block. GetListName and GetEnums
 * convert between enum values and the display names each device returns from GetName, so a stored
 * name can be turned back into a type.
 */
namespace dotNetPOS.Libraries.Devices
{
    using dotNetPOS.Libraries.Common;
    using dotNetPOS.Libraries.Utils;
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;

    public static class BalanceFatory
    {
        private static bool _isopen;
        private static BalanceType _itemtype;
        private static string comPort;
        private static int baudRate;
        private static char parity;
        private static byte byteSize;
        private static byte stopBits;
        /// <summary>
        /// These flags are copied onto the device before GetData reads it. SetWieght does not pass
        /// them on.
        /// </summary>
        public static bool Isps1xdCom = false;
        public static bool Isps1xdTest = false;


        public static bool IsOpen
        {
            get { return _isopen; }
            set { _isopen = value; }
        }



        public static BalanceType Balance
        {
            get { return _itemtype; }
            set { _itemtype = value; }
        }

        /// <summary>
        /// This value is the port argument that GetData and SetWieght pass to BalanceBase.Open.
        /// </summary>
        public static string PrinterPort
        {
            get
            {
                return comPort;
            }
            set
            {
                comPort = value;
            }
        }

        public static int BaudRate
        {
            get
            {

                return baudRate;
            }
            set
            {
                baudRate = value;
            }
        }

        public static char Cparity
        {
            get { return parity; }
            set { parity = value; }
        }

        public static byte ByteSize
        {
            get { return byteSize; }
            set { byteSize = value; }
        }

        public static byte StopBits
        {
            get { return stopBits; }
            set { stopBits = value; }
        }

        /// <summary>
        /// Returns false when the type has no device class, the port fails to open or the device
        /// reports no reading. The device's message in retmsg is dropped. On success, decwgt holds
        /// the weight the device wrote.
        /// </summary>
        public static bool GetData(BalanceType item, ref decimal decwgt)
        {
            string retmsg = string.Empty;
            BalanceBase base2 = GetBll(item);
            if (base2 == null)
            {
                return false;
            }
            base2.Isps1xdCom = Isps1xdCom;
            base2.Isps1xdTest = Isps1xdTest;
            try
            {
                // The ismart device is read without opening a port, but Close in the finally block
                // still runs for it.
                if (base2.GetName() != "托利多ismartPC秤")
                {
                    if (!base2.Open(PrinterPort, BaudRate, Cparity, ByteSize, StopBits))
                    {
                        return false;
                    }
                    if (base2.GetName() == "建宇(TCS-15)PC秤")
                    {
                        // The TCS-15 gets a 150 ms pause after its port opens, before it is read.
                        System.Threading.Thread.Sleep(150);
                    }
                }
                if (!base2.GetData(ref decwgt, ref retmsg))
                {
                    return false;
                }
            }
            catch (TimeoutException p)
            {
                throw p;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // This runs after success, a false result and exceptions alike, so the device is
                // closed before the method returns or throws.
                base2.Close();
            }
            return true;
        }

        /// <summary>
        /// Each call creates a new device object. Any value not listed in the switch, such as NONE,
        /// returns null.
        /// </summary>
        public static BalanceBase GetBll(BalanceType item)
        {
            BalanceBase base2 = null;
            switch (item)
            {
                case BalanceType.DS788DIGI:
                    return new DS788DIGI();
                case BalanceType.ACSAa5a:
                    return new ACSAa5a();
                case BalanceType.ACSSY:
                    return new ACSSY();
                case BalanceType.OS2CX:
                    return new OS2CX();
                case BalanceType.PS1XD:
                    return new PS1XD();
                case BalanceType.CAS_PR_PLUS:
                        // Reads cas_unit_kg from the PricingScale section of the init file. "1"
                        // selects CAS_PR_PLUS, and any other value, including the default "0",
                        // selects CAS_PR_PLUS_OLD.
                        string sunit = IniFileHelper.GetLocalSysParam("PricingScale", "cas_unit_kg","0", RetailGlobal.InitFile);
                        if (sunit == "1")
                            return new CAS_PR_PLUS();
                        else
                            return new CAS_PR_PLUS_OLD();
                case BalanceType.TLDISMART:
                    return new TLDISMART();
                case BalanceType.JY_TCS_15:
                    return new JY_TCS_15();
                case BalanceType.DIBALG310:
                    return new DIBALG310();
            }
            return base2;
        }

        /// <summary>
        /// Builds the name list in enum order by creating each device and asking for its name.
        /// Types with no device class or with an empty name are skipped.
        /// </summary>
        public static List<string> GetListName()
        {
            List<string> list = new List<string>();
            foreach (BalanceType type in Enum.GetValues(typeof(BalanceType)))
            {
                BalanceBase itemlist = GetBll(type);
                if (null != itemlist)
                {

                    if (itemlist.GetName() != string.Empty) list.Add(itemlist.GetName());
                }
            }
            return list;
        }
        /// <summary>
        /// Works in reverse of GetListName: returns the first enum value whose device name equals
        /// name exactly, or NONE when none matches.
        /// </summary>
        public static BalanceType GetEnums(string name)
        {

            foreach (BalanceType type in Enum.GetValues(typeof(BalanceType)))
            {
                BalanceBase itemlist = GetBll(type);
                if (null != itemlist)
                {
                    if (itemlist.GetName() == name)
                        return type;
                }
            }
            return BalanceType.NONE;
        }


        /// <summary>
        /// Follows the same open, act, close sequence as GetData but calls SetWeight, returning
        /// false if the port does not open or SetWeight fails.
        /// </summary>
        public static bool SetWieght(BalanceType item)
        {
            string retmsg = string.Empty;
            BalanceBase base2 = GetBll(item);
            if (base2 == null)
            {
                return false;
            }
            try
            {
                if (!base2.Open(PrinterPort, BaudRate, Cparity, ByteSize, StopBits))
                {
                    return false;
                }
                if (!base2.SetWeight())
                {
                    return false;
                }
            }
            catch (TimeoutException p)
            {
                throw p;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                base2.Close();
            }
            return true;
        }
    }
}
