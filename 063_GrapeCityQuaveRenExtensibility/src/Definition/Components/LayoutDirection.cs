namespace GrapeCity.QuaveRen.Extensibility.Definition.Components
{
	/// <summary>
	/// Specifies the direction of the layout.
	/// </summary>
	public enum LayoutDirection
	{
		/// <summary>
		/// Left to right.
		/// </summary>
		Ltr = 0,

		/// <summary>
		/// Right to left.
		/// </summary>
		Rtl = 1
	}
}
