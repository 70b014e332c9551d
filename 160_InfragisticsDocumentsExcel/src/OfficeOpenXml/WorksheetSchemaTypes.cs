using System;
using System.Globalization;

// The simple types of the worksheet, table and external link parts (ECMA-376 Part 1, SpreadsheetML
// 18.18) and of the legacy drawing parts (VML, Part 4), as the part managers read and write them.
namespace Infragistics.Documents.OfficeOpenXml.Excel
{
	internal enum ST_CellFormulaType { normal, array, dataTable, shared, Normal = normal, Array = array, DataTable = dataTable, Shared = shared }

	internal enum ST_Pane { bottomRight, topRight, bottomLeft, topLeft }

	internal enum ST_PaneState { split, frozen, frozenSplit, Split = split, Frozen = frozen, FrozenSplit = frozenSplit }

	internal enum ST_SheetViewType { normal, pageBreakPreview, pageLayout }

	internal enum ST_SheetState { visible, hidden, veryHidden }

	internal enum ST_DataValidationType { [System.Xml.Serialization.XmlEnum("none")] Any, [System.Xml.Serialization.XmlEnum("whole")] Integer, Decimal, List, [System.Xml.Serialization.XmlEnum("date")] DateTime, Time, TextLength, Custom }

	internal enum ST_DataValidationOperator { Between, NotBetween, [System.Xml.Serialization.XmlEnum("equal")] EqualTo, [System.Xml.Serialization.XmlEnum("notEqual")] NotEqualTo, LessThan, [System.Xml.Serialization.XmlEnum("lessThanOrEqual")] LessThanOrEqualTo, GreaterThan, [System.Xml.Serialization.XmlEnum("greaterThanOrEqual")] GreaterThanOrEqualTo }

	internal enum ST_DataValidationErrorStyle { stop, warning, information }

	internal enum ST_DataValidationImeMode { noControl, off, on, disabled, hiragana, fullKatakana, halfKatakana, fullAlpha, halfAlpha, fullHangul, halfHangul }

	internal enum ST_DateTimeGrouping { year, month, day, hour, minute, second }

	internal enum ST_CalendarType { none, gregorian, gregorianUs, japan, taiwan, korea, hijri, thai, hebrew, gregorianMeFrench, gregorianArabic, gregorianXlitEnglish, gregorianXlitFrench }

	internal enum ST_PageOrder { downThenOver, overThenDown }

	internal enum ST_Orientation { @default, portrait, landscape }

	internal enum ST_CellComments { none, asDisplayed, atEnd }

	internal enum ST_PrintError { displayed, blank, dash, NA }

	internal enum ST_SortBy { value, cellColor, fontColor, icon, Value = value, FillColor = cellColor, FontColor = fontColor, Icon = icon }

	internal enum ST_SortMethod { stroke, pinYin, none, Stroke = stroke, PinYin = pinYin, None = none }

	internal enum ST_TotalsRowFunction { none, sum, min, max, average, count, countNums, stdDev, var, custom }

	internal enum ST_TableType { worksheet, xml, queryTable }

	internal enum ST_CfvoType { num, percent, max, min, formula, percentile, autoMin, autoMax }

	internal enum ST_DataBarDirection { context, leftToRight, rightToLeft }

	internal enum ST_DataBarAxisPosition { automatic, middle, none }

	internal enum ST_SparklineType { line, column, stacked }

	internal enum ST_SparklineAxisMinMax { individual, group, custom }

	internal enum ST_DispBlanksAs { span, gap, zero }

	/// <summary>A 16-bit value written as four hexadecimal digits, such as a legacy password hash.</summary>
	internal struct ST_UnsignedShortHex
	{
		private readonly ushort value;

		public ST_UnsignedShortHex(ushort value)
		{
			this.value = value;
		}

		public static explicit operator ushort(ST_UnsignedShortHex value)
		{
			return value.value;
		}

		public ushort ToUnsignedShort()
		{
			return this.value;
		}

		public static ST_UnsignedShortHex Parse(string value)
		{
			return new ST_UnsignedShortHex(ushort.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
		}

		public override string ToString()
		{
			return this.value.ToString("X4", CultureInfo.InvariantCulture);
		}
	}

	/// <summary>A GUID written in braces, such as the id of a custom view.</summary>
	internal struct ST_Guid
	{
		private readonly Guid value;

		public ST_Guid(Guid value)
		{
			this.value = value;
		}

		public static explicit operator Guid(ST_Guid value)
		{
			return value.value;
		}

		public static explicit operator ST_Guid(Guid value)
		{
			return new ST_Guid(value);
		}

		public static ST_Guid Parse(string value)
		{
			return new ST_Guid(new Guid(value));
		}

		public override string ToString()
		{
			return this.value.ToString("B", CultureInfo.InvariantCulture).ToUpperInvariant();
		}
	}
}

namespace Infragistics.Documents.OfficeOpenXml.Core
{
	// VML (urn:schemas-microsoft-com:vml, office and excel namespaces).
	internal enum ST_BWMode { color, auto, grayScale, lightGrayscale, inverseGray, grayOutline, highContrast, black, white, hide, undrawn, blackTextAndLines }

	internal enum ST_ConnectType { None, Rect, Segments, Custom }

	internal enum ST_ConnectorType { none, straight, elbow, curved }

	internal enum ST_Ext { View, Edit, BackwardCompatible }

	internal enum ST_FillType { solid, gradient, gradientRadial, tile, pattern, frame }

	internal enum ST_HrAlign { left, right, center }

	internal enum ST_ImageAspect { ignore, atMost, atLeast }

	internal enum ST_InsetMode { Auto, Custom }

	internal enum ST_ObjectType { Button, Checkbox, Dialog, Drop, Edit, GBox, Label, LineA, List, Movie, Note, Pict, Radio, RectA, Scroll, Spin, Shape, Group, Rect }

	internal enum ST_ShadowType { Single, Double, Emboss, Perspective }

	internal enum ST_StrokeArrowLength { @short, medium, @long }

	internal enum ST_StrokeArrowType { none, block, classic, oval, diamond, open }

	internal enum ST_StrokeArrowWidth { narrow, medium, wide }

	internal enum ST_StrokeEndCap { flat, square, round }

	internal enum ST_StrokeJoinStyle { Round, Bevel, Miter }

	internal enum ST_StrokeLineStyle { single, thinThin, thinThick, thickThin, thickBetweenThin }

	/// <summary>The clipboard format of an object (x:CF).</summary>
	internal enum ST_CF { PictOld, Pict, Bitmap, PictPrint, PictScreen }
}
