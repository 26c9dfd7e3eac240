/*
 * Holds BID and VID strings, both starting as empty strings, not null, until set.
 */
namespace dotNetPOS.VipOnline.Model
{
    public class VIP_Amt_Get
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
    }
}
