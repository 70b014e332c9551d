/*
 * Five border preview scopes, numbered 0 to 4 in declaration order.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs.LegacyStyle;

internal enum BorderPreviewStyle
{
	Cell,
	Column,
	Row,
	Range,
	Sheet
}
