/*
 * Holds BID, VID and a VStatus text, all starting as empty strings, with no check on which status
 * values are allowed.
 */
namespace dotNetPOS.VipOnline.Model
{
    public class VIP_Status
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
        /// <summary>
        /// VStatus is stored as text, not as a numeric code.
        /// </summary>
        string _VStatus = string.Empty;
        public string VStatus
        {
            get { return _VStatus; }
            set { _VStatus = value; }
        }
    }
}
