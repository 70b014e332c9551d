namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Border style of an input field item; written from its users (the section PDF export, the GcGraphics renderer).
	/// </summary>
	public enum InputBorderStyle
	{
		None,
		Solid,
		Dashed,
		Dotted,
		Double,
		Beveled,
		Inset,
		Underline,
		UnderlineDouble
	}
}
