namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Check mark style of a check box input field item; written from its users (the section PDF export).
	/// </summary>
	public enum InputCheckStyle
	{
		Check,
		Circle,
		Cross,
		Diamond,
		Square,
		Star
	}
}
