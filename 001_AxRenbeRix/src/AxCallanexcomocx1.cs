/*
 * Hosts a COM ActiveX control, identified by a CLSID, as a Windows Forms control through AxHost.
 * AxHost calls AttachInterfaces to cache the control's _DCallanexcomocx1 interface in ocx. Every
 * public method forwards its arguments unchanged to that interface and returns its string result,
 * or throws InvalidActiveXStateException while ocx is still null. CreateSink and DetachSink
 * connect and disconnect an event sink through a connection point, but the sink handles no events.
 */
namespace AxRenbeRix
{
    /// <summary>
    /// ClassInterfaceType.None leaves _DCallanexcomocx1Events as the only interface COM sees on
    /// this sink.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class AxCallanexcomocx1EventMulticaster : RenbeRix._DCallanexcomocx1Events
    {

        private AxCallanexcomocx1 parent;

        public AxCallanexcomocx1EventMulticaster(AxCallanexcomocx1 parent)
        {
            this.parent = parent;
        }

        // no events
    }

    /// <summary>
    /// The same CLSID string is passed to the base constructor, which AxHost uses to create the COM
    /// object.
    /// </summary>
    [System.Windows.Forms.AxHost.ClsidAttribute("{d179cb16-6873-44f3-8f8a-3a381660ce86}")]
    [System.ComponentModel.DesignTimeVisible(true)]
    public class AxCallanexcomocx1 : System.Windows.Forms.AxHost
    {

        /// <summary>
        /// Null until AttachInterfaces succeeds. If the cast there fails, the exception is
        /// swallowed and ocx stays null, so every wrapper method throws
        /// InvalidActiveXStateException.
        /// </summary>
        private RenbeRix._DCallanexcomocx1 ocx;

        private AxCallanexcomocx1EventMulticaster eventMulticaster;

        /// <summary>
        /// Set by CreateSink and read by DetachSink to break the connection made there.
        /// </summary>
        private System.Windows.Forms.AxHost.ConnectionPointCookie cookie;

        public AxCallanexcomocx1() :
                base("d179cb16-6873-44f3-8f8a-3a381660ce86")
        {
        }

        /// <summary>
        /// Each wrapper follows the same pattern: fail fast with InvalidActiveXStateException,
        /// naming the member and the invoke kind, when no control is attached. Otherwise it makes
        /// one call through ocx.
        /// </summary>
        public virtual string SaleTranRequest(string pusAmount)
        {
            if ((ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SaleTranRequest", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The string comes straight from the COM control and is returned without checking or
            // conversion, so null or empty is passed on as-is.
            string _retVal = ocx.SaleTranRequest(pusAmount);
            return _retVal;
        }

        public virtual string SaleTranVoid(string pszInvno)
        {
            if ((ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SaleTranVoid", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string _retVal = ocx.SaleTranVoid(pszInvno);
            return _retVal;
        }

        /// <summary>
        /// The port is a 16-bit short and is passed to the control without any range check.
        /// </summary>
        public virtual string CallaNexSettle(short nPort)
        {
            if ((ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CallaNexSettle", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string _retVal = ocx.CallaNexSettle(nPort);
            return _retVal;
        }

        public virtual string CallaNexGetPosInfo(short nPort)
        {
            if ((ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CallaNexGetPosInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string _retVal = ocx.CallaNexGetPosInfo(nPort);
            return _retVal;
        }

        public virtual string CallaNexSetTime(short nTime)
        {
            if ((ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CallaNexSetTime", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string _retVal = ocx.CallaNexSetTime(nTime);
            return _retVal;
        }

        public virtual string CallaNexRefund(short nPort, string pusPcSysRef, string pusRef, string pusDateTime, string pusAmount)
        {
            if ((ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CallaNexRefund", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The five arguments reach the control in the same order as this method's parameters.
            string _retVal = ocx.CallaNexRefund(nPort, pusPcSysRef, pusRef, pusDateTime, pusAmount);
            return _retVal;
        }

        public virtual string LogonRequest()
        {
            if ((ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("LogonRequest", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string _retVal = ocx.LogonRequest();
            return _retVal;
        }

        public virtual string ReprintRequest()
        {
            if ((ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ReprintRequest", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string _retVal = ocx.ReprintRequest();
            return _retVal;
        }

        public virtual string CheckBalanceRequest()
        {
            if ((ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CheckBalanceRequest", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string _retVal = ocx.CheckBalanceRequest();
            return _retVal;
        }

        protected override void CreateSink()
        {
            try
            {
                this.eventMulticaster = new AxCallanexcomocx1EventMulticaster(this);
                // This advises the control's connection point for _DCallanexcomocx1Events. If the
                // constructor throws, for example because the control exposes no such point, the
                // catch below leaves cookie null.
                this.cookie = new System.Windows.Forms.AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(RenbeRix._DCallanexcomocx1Events));
            }
            catch (System.Exception)
            {
            }
        }

        protected override void DetachSink()
        {
            try
            {
                // If CreateSink failed, cookie is null here, and the resulting exception is
                // swallowed by the catch.
                this.cookie.Disconnect();
            }
            catch (System.Exception)
            {
            }
        }

        protected override void AttachInterfaces()
        {
            try
            {
                // GetOcx returns the underlying COM object. If it does not implement
                // _DCallanexcomocx1, the cast throws InvalidCastException, which is caught, and
                // ocx remains null.
                this.ocx = ((RenbeRix._DCallanexcomocx1)(this.GetOcx()));
            }
            catch (System.Exception)
            {
            }
        }
    }
}
