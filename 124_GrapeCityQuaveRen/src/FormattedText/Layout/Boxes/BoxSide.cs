namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
	/// <summary>
	/// A side of a box, for its borders, padding and margins. Its value indexes the per-side
	/// arrays, which run top, right, bottom, left.
	/// </summary>
	public enum BoxSide
	{
		Top,
		Right,
		Bottom,
		Left
	}
}
