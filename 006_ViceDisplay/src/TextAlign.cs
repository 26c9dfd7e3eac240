namespace ViceDisplay {
	/// <summary>
	/// 文字在行内的垂直位置
	/// </summary>
	public enum TextAlign {
		Top,
		Center,
		Bottom
	}
}
