namespace dotNetPOS.Libraries.Devices
{
	/// <summary>
	/// Summary description for ReadWrite.
	/// </summary>
	public interface IReadWriter
	{
        /// <summary>
        /// 初始化端口
        /// </summary>
        /// <param name="port"></param>
        /// <param name="baudrate"></param>
        /// <param name="devRwPass"></param> 
		void Init( string port, int baudrate,string devRwPass);

        /// <summary>
        /// 制卡
        /// </summary>
        /// <param name="cardId">卡号</param>
        void MakCard(string cardId);

        /// <summary>
        /// 获取卡号
        /// </summary>
        /// <returns></returns>
        string GetCardId();

        /// <summary>
        /// 设置卡号
        /// </summary>
        /// <param name="cardId">卡号</param>
        void SetCardId(string cardId);

        /// <summary>
        /// 获取卡密码
        /// </summary>
        /// <returns></returns>
        string GetCardPass();

        /// <summary>
        /// 设置卡密码
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="password"></param>
        void SetCardPass(string cardId,string password);

        /// <summary>
        /// 获取卡余额
        /// </summary>
        /// <returns></returns>
        decimal GetCardAmt();

        /// <summary>
        /// 设置卡余额
        /// </summary>
        /// <param name="amount"></param>
        void SetCardAmt(string cardId,decimal amount);

        /// <summary>
        /// 卡挂失
        /// </summary>
        /// <param name="cardId"></param>
        void BlankOut(string cardId);
	}
}
