/*
 * Base form for the display windows. It exposes a loaded flag read under a lock, plus an Execut
 * hook that takes a ViceCmd and does nothing until a subclass overrides it.
 */
using System.Windows.Forms;
using ViceController;

namespace ViceDisplay {
	/// <summary>
	/// 基础窗体,提供接收指令
	/// </summary>
	public partial class FrmDisplayBase : Form {
		public FrmDisplayBase() {
			InitializeComponent();
		}

		#region   收到指令,但线程可能尚未启动的情况处理

		protected bool _isLoaded = false;
		/// <summary>
		/// 是否已加载
		/// </summary>
		public bool IsLoaded {
			get {
				bool returnBool = false;
				// The lock guards _isLoaded, which subclasses set.
				lock(this._isLoadedLock) {
					returnBool = this._isLoaded;
				}
				return returnBool;
			}
		}
		protected object _isLoadedLock = new object();


		#endregion
		internal virtual void Execut(ViceCmd cmd) {

		}

	}
}
