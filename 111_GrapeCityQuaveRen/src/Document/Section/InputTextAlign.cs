namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Horizontal alignment of a text input field item; written from its users.
	/// </summary>
	public enum InputTextAlign
	{
		Left,
		Center,
		Right
	}
}
