/*
 * Holds an order call's outcome as error code, message, result text and a success flag.
 */
namespace dotNetPOS.Libraries.OrderService
{
    public class TakOrdResponse
    {
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string Result { get; set; }
        public bool IsSuccesss { get; set; }
        /// <summary>
        /// The strings start empty rather than null, and IsSuccesss stays false until set.
        /// </summary>
        public TakOrdResponse()
        {
            this.ErrorCode = string.Empty;
            this.ErrorMessage = string.Empty;
            this.Result = string.Empty;
        }
    }
}
