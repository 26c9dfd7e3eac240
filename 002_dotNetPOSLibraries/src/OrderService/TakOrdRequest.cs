/*
 * Holds five string values describing an order request, each kept in its own private field behind
 * a plain get/set property.
 */
namespace dotNetPOS.Libraries.OrderService
{
    public class TakOrdRequest
    {
        /// <summary>
        /// Each backing field is read and written only through its matching property below.
        /// </summary>
        private string orderId;
        private string shopId;
        private string businessType;
        private string cmd;
        private string reson;

        public string OrderId
        {
            get => orderId;
            set => orderId = value;
        }

        public string ShopId
        {
            get => shopId;
            set => shopId = value;
        }

        public string BusinessType
        {
            get => businessType;
            set => businessType = value;
        }

        public string Cmd
        {
            get => cmd;
            set => cmd = value;
        }

        public string Reson
        {
            get => reson;
            set => reson = value;
        }


        /// <summary>
        /// Sets every property to an empty string, so a new request holds no null values; the
        /// setters store whatever they are given, null included.
        /// </summary>
        public TakOrdRequest()
        {
            OrderId = string.Empty;
            ShopId = string.Empty;
            BusinessType = string.Empty;
            Cmd = string.Empty;
            Reson = string.Empty;
        }
    }
}
