namespace ViceController {
	/// <summary>
	/// 发给副屏窗体的指令
	/// </summary>
	public class ViceCmd {
	}
}
