namespace Infragistics.Documents.OfficeOpenXml.Core
{
	/// <summary>The preset shapes the library reads and writes.</summary>
	public enum ShapeType
	{
		Diamond, Ellipse, Heart, HostControl, IrregularSeal1, IrregularSeal2, LightningBolt, Line, Pentagon, PictureFrame,
		Rectangle, RightTriangle, StraightConnector1,
	}

	/// <summary>The preset geometry names of DrawingML (ST_ShapeType) for those shapes.</summary>
	public enum ST_ShapeType { diamond, ellipse, heart, irregularSeal1, irregularSeal2, lightningBolt, line, pentagon, rect, rtTriangle, straightConnector1 }
}

namespace Infragistics.Documents.OfficeOpenXml.Excel
{
	/// <summary>The dynamic filter types of SpreadsheetML (ST_DynamicFilterType).</summary>
	public enum ST_DynamicFilterType
	{
		// The values are the filter's code in xls files (cFmlaCriteria of AUTOFILTER12).
		_null = 0x00, aboveAverage = 0x01, belowAverage = 0x02, Tomorrow = 0x08, ToDay, Yesterday, nextWeek, thisWeek, lastWeek, nextMonth, thisMonth,
		lastMonth, nextQuarter, thisQuarter, lastQuarter, nextYear, thisYear, lastYear, yearToDate,
		Q1, Q2, Q3, Q4, M1, M2, M3, M4, M5, M6, M7, M8, M9, M10, M11, M12,
	}

	/// <summary>The comparison of a filter condition; the values are the operator's code in xls files.</summary>
	internal enum ST_FilterOperator
	{
		lessThan = 1,
		equal = 2,
		lessThanOrEqual = 3,
		greaterThan = 4,
		notEqual = 5,
		greaterThanOrEqual = 6,
	}

	/// <summary>The icon sets of SpreadsheetML (ST_IconSetType and the x14 additions).</summary>
	public enum ST_IconSetType
	{
		_3Arrows, _3ArrowsGray, _3Flags, _3TrafficLights1, _3TrafficLights2, _3Signs, _3Symbols, _3Symbols2, _4Arrows, _4ArrowsGray, _4RedToBlack, _4Rating, _4TrafficLights, _5Arrows, _5ArrowsGray, _5Rating, _5Quarters, _3Stars, _3Triangles, _5Boxes, NoIcons,
		ThreeArrows = _3Arrows, TrafficLights = _3TrafficLights1,
	}
	/// <summary>The cell value types of SpreadsheetML (ST_CellType).</summary>
	public enum ST_CellType { b, d, n, e, s, str, inlineStr, SharedString = s, InlineString = inlineStr }
}
