using System.Drawing;

namespace ViceDisplay {
	/// <summary>
	/// 文字样式
	/// </summary>
	public class TextStyle {
		/// <summary>
		/// 宽度; IsPecent 为 true 时是占整行的比例
		/// </summary>
		public float Width { get; set; }
		public bool IsPecent { get; set; }
		public Font TextFont { get; set; }
		public Brush FontBrush { get; set; }
		public TextAlign Align { get; set; }
		public StringFormat TextFormat { get; set; }
	}
}
