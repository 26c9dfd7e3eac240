namespace dotNetPOS.Libraries.Devices
{
	/// <summary>
	/// Summary description for OSDWriter.
	/// </summary>
	public interface OSDWriter
	{
		/// <summary>
		/// 初始化OSD客房控制器
		/// </summary>
		void Init();
        /// <summary>
        /// 关闭OSD客房控制器
        /// </summary>
        void Close();

	    /// <summary>
		/// 检查客房控制器与服务器握手
		/// </summary>
		bool Check(string szcIP,int uiPort,string szcSerial);

        /// <summary>
        /// 写卡
        /// </summary>
        int Send(string strmsg);


	}
}
