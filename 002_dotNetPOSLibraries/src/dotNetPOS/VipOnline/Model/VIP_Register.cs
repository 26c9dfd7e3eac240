/*
 * Holds the BID and VMobile strings, each starting as an empty string, not null.
 */
namespace dotNetPOS.VipOnline.Model
{
    public class VIP_Register
    {
        string _BID = string.Empty;
        public string BID
        {
            get { return _BID; }
            set { _BID = value; }
        }
        string _VMobile = string.Empty;
        public string VMobile
        {
            get { return _VMobile; }
            set { _VMobile = value; }
        }
    }
}
