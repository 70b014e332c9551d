namespace GrapeCity.QuaveRen.FormattedText.Layout
{
	/// <summary>
	/// A box's CSS page-break-before/-after/-inside value, as ContainingBlock reads it from the style
	/// (auto, always, avoid, left, right); IPaged reports it for each container.
	/// </summary>
	internal enum PageBreak
	{
		Auto,
		Always,
		Avoid,
		Left,
		Right
	}
}
