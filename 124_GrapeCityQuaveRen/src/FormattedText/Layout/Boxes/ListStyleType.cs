namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
	/// <summary>
	/// The CSS list-style-type values the list item and marker boxes handle (written from their callers:
	/// ListMarkerBox.ParseListStyleType maps the CSS names onto these).
	/// </summary>
	internal enum ListStyleType
	{
		None,
		Disc,
		Circle,
		Square,
		Decimal,
		DecimalLeadingZero,
		LowerRoman,
		UpperRoman,
		LowerGreek,
		LowerLatin,
		UpperLatin,
		Armenian,
		Georgian
	}
}
