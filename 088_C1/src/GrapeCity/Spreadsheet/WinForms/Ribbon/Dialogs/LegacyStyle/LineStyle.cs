namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs.LegacyStyle;

internal enum LineStyle
{
	/// <summary>
	/// An unset LineStyle defaults to None (0).
	/// </summary>
	None,
	HairLine,
	Dotted,
	DashDotDot,
	DashDot,
	Dashed,
	ThinLine,
	MediumDashDotDot,
	SlantedDashDot,
	MediumDashDot,
	MediumDashed,
	MediumLine,
	ThickLine,
	DoubleLine,
	Custom,
	/// <summary>The border editor form's names for None and Custom.</summary>
	_a = None,
	_o = Custom
}
