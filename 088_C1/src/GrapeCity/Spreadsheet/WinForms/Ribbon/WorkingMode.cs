/*
 * Five modes numbered 0 to 4; Normal is the default zero value.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon;

internal enum WorkingMode
{
	Normal,
	Edit,
	ObjectFormula,
	ModelessSelecting,
	ModelessFormShowing
}
