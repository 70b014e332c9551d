namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
	/// <summary>
	/// A side of a box, for its borders, padding and margins.
	/// </summary>
	public enum BoxSide
	{
		Left,
		Top,
		Right,
		Bottom
	}
}
