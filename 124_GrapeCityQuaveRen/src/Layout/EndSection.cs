namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// How a layout result ends its page: not at all, with a page break, or with a page break that
	/// makes the next page odd or even.
	/// </summary>
	internal enum EndSection
	{
		None,
		PageBreak,
		PageBreakOdd,
		PageBreakEven
	}
}
