using System;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon;

/// <summary>
/// Bit flags in which each member is a distinct single bit from 0x20 up, so values combine with OR.
/// </summary>
[Flags]
internal enum AutoSwitch
{
	None = 0,
	ChartDesign = 0x20,
	ChartFormat = 0x40,
	TableDesign = 0x80,
	PictureFormat = 0x100,
	Sparkline = 0x200,
	Slicer = 0x400,
	DrawingTools = 0x800,
	Design = 0x1000,
	PivotTableDesign = 0x2000,
	ChartDesignEnhanced = 0x4000,
	ShapeFormat = 0x8000
}
