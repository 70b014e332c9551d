/*
 * Plain enums for border sides, font weights and line styles, each numbered contiguously from 0,
 * so BorderIndex Top..Right maps to 0..3.
 */
namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator
{
	internal enum BorderIndex
	{
		Top = 0,
		Bottom = 1,
		Left = 2,
		Right = 3,
	}

	internal enum FontWeight
	{
		Lighter = 0,
		Thin = 1,
		ExtraLight = 2,
		Light = 3,
		Normal = 4,
		Medium = 5,
		SemiBold = 6,
		Bold = 7,
		ExtraBold = 8,
		Heavy = 9,
		Bolder = 10,
	}

	internal enum LineStyle
	{
		Solid = 0,
		Dashed = 1,
		Dotted = 2,
		DashDot = 3,
		DashDotDot = 4,
		Double = 5,
		Default = 6,
		Transparent = 7,
	}
}
