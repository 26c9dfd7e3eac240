namespace ViceController {
	/// <summary>
	/// 副屏管理(单例)
	/// </summary>
	public class ViceManager {
		private static readonly ViceManager _viceManager = new ViceManager();

		public static ViceManager GetViceManager() {
			return _viceManager;
		}

		/// <summary>
		/// 副屏窗体状态: 0 = 副屏窗体已接管顾客显示, 客显不再发送; 1 = 没有副屏窗体
		/// </summary>
		public int ViceFromStatus { get; set; } = 1;
	}
}
