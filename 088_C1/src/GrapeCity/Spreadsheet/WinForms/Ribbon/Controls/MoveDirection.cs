/*
 * Byte-sized enum of six directions, valued 0 to 5 in declaration order.
 */
#nullable disable

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Controls;

internal enum MoveDirection : byte
{
	Up,
	Down,
	Backward,
	Foward,
	Home,
	End
}
