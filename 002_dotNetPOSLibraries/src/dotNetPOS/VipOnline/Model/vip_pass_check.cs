/*
 * Holds BID, VID and VPass strings, all starting empty, with no hashing or checks applied here.
 */
namespace dotNetPOS.VipOnline.Model
{
    public class vip_pass_check
    {
        string _BID = string.Empty;
        public string BID
        {
            get { return _BID; }
            set { _BID = value; }
        }
        string _VID = string.Empty;
        public string VID
        {
            get { return _VID; }
            set { _VID = value; }
        }
        string _VPass = string.Empty;
        public string VPass
        {
            get { return _VPass; }
            set { _VPass = value; }
        }
    }
}
