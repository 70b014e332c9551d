using System;
using System.Globalization;
using Infragistics.Documents.Excel;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.OfficeOpenXml.Excel
{
	/// <summary>A SpreadsheetML colour value: ARGB as eight hexadecimal digits.</summary>
	internal struct ST_UnsignedIntHex
	{
		private readonly uint value;

		public ST_UnsignedIntHex(uint value)
		{
			this.value = value;
		}

		public static explicit operator uint(ST_UnsignedIntHex value)
		{
			return value.value;
		}

		public static explicit operator ST_UnsignedIntHex(uint value)
		{
			return new ST_UnsignedIntHex(value);
		}

		public static ST_UnsignedIntHex Parse(string value)
		{
			return new ST_UnsignedIntHex(uint.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
		}

		public override string ToString()
		{
			return this.value.ToString("X8", CultureInfo.InvariantCulture);
		}
	}

	/// <summary>The border lines of the schema (CellBorderLineStyle without Default).</summary>
	internal enum ST_BorderStyle { none, thin, medium, dashed, dotted, thick, @double, hair, mediumDashed, dashDot, mediumDashDot, dashDotDot, mediumDashDotDot, slantDashDot }

	/// <summary>The fill patterns of the schema, in the order of FillPatternStyle.</summary>
	internal enum ST_PatternType { none, solid, mediumGray, darkGray, lightGray, darkHorizontal, darkVertical, darkDown, darkUp, darkGrid, darkTrellis, lightHorizontal, lightVertical, lightDown, lightUp, lightGrid, lightTrellis, gray125, gray0625 }

	internal enum ST_HorizontalAlignment { general, left, center, right, fill, justify, centerContinuous, distributed }

	internal enum ST_VerticalAlignment { top, center, bottom, justify, distributed }

	internal enum ST_GradientType { linear, path }

	internal enum ST_UnderlineValues { single, @double, singleAccounting, doubleAccounting, none }

	internal enum ST_VerticalAlignRun { baseline, superscript, subscript }

	internal enum ST_FontScheme { none, major, minor }

	/// <summary>The areas of a table style; WorksheetTableStyleArea takes the values of those it formats.</summary>
	internal enum ST_TableStyleType
	{
		wholeTable, headerRow, totalRow, firstColumn, lastColumn, firstRowStripe, secondRowStripe, firstColumnStripe, secondColumnStripe,
		firstHeaderCell, lastHeaderCell, firstTotalCell, lastTotalCell, firstSubtotalColumn, secondSubtotalColumn, thirdSubtotalColumn,
		firstSubtotalRow, secondSubtotalRow, thirdSubtotalRow, blankRow, firstColumnSubheading, secondColumnSubheading, thirdColumnSubheading,
		firstRowSubheading, secondRowSubheading, thirdRowSubheading, pageFieldLabels, pageFieldValues
	}

	/// <summary>The conversions between the schema's style values and those of the object model.</summary>
	internal static class SpreadsheetMLStyleConversions
	{
		public static CellBorderLineStyle ToCellBorderLineStyle(this ST_BorderStyle value)
		{
			return (CellBorderLineStyle)((int)value + 1);
		}

		public static ST_BorderStyle ToST_BorderStyle(this CellBorderLineStyle value)
		{
			return value == CellBorderLineStyle.Default ? ST_BorderStyle.none : (ST_BorderStyle)((int)value - 1);
		}

		/// <summary>No pattern where the fill names none.</summary>
		public static FillPatternStyle ToFillPatternStyle(this ST_PatternType? value)
		{
			return (FillPatternStyle)(int)(value ?? ST_PatternType.none);
		}

		public static ST_PatternType ToST_PatternType(this FillPatternStyle value)
		{
			return (ST_PatternType)(int)value;
		}

		public static HorizontalCellAlignment ToHorizontalCellAlignment(this ST_HorizontalAlignment value)
		{
			return (HorizontalCellAlignment)((int)value + 1);
		}

		/// <summary>Default is written as general, the schema's default.</summary>
		public static ST_HorizontalAlignment? ToST_HorizontalAlignment(this HorizontalCellAlignment value)
		{
			return value == HorizontalCellAlignment.Default ? (ST_HorizontalAlignment?)null : (ST_HorizontalAlignment)((int)value - 1);
		}

		public static VerticalCellAlignment ToVerticalCellAlignment(this ST_VerticalAlignment value)
		{
			return (VerticalCellAlignment)((int)value + 1);
		}

		public static ST_VerticalAlignment? ToST_VerticalAlignment(this VerticalCellAlignment value)
		{
			return value == VerticalCellAlignment.Default ? (ST_VerticalAlignment?)null : (ST_VerticalAlignment)((int)value - 1);
		}

		public static ST_TableStyleType ToST_TableStyleType(this WorksheetTableStyleArea value)
		{
			return (ST_TableStyleType)(int)value;
		}
	}
}

namespace Infragistics.Documents.Excel
{
	using Infragistics.Documents.OfficeOpenXml.Excel;

	/// <summary>The areas of a table that a table style formats; the values are those of the schema.</summary>
	public enum WorksheetTableStyleArea
	{
		WholeTable = ST_TableStyleType.wholeTable,
		HeaderRow = ST_TableStyleType.headerRow,
		TotalRow = ST_TableStyleType.totalRow,
		FirstColumn = ST_TableStyleType.firstColumn,
		LastColumn = ST_TableStyleType.lastColumn,
		RowStripe = ST_TableStyleType.firstRowStripe,
		AlternateRowStripe = ST_TableStyleType.secondRowStripe,
		ColumnStripe = ST_TableStyleType.firstColumnStripe,
		AlternateColumnStripe = ST_TableStyleType.secondColumnStripe,
		FirstHeaderCell = ST_TableStyleType.firstHeaderCell,
		LastHeaderCell = ST_TableStyleType.lastHeaderCell,
		FirstTotalCell = ST_TableStyleType.firstTotalCell,
		LastTotalCell = ST_TableStyleType.lastTotalCell,
	}
}

namespace Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions
{
	using Infragistics.Documents.OfficeOpenXml.Excel;

	/// <summary>
	/// The SpreadsheetML main namespace: the reading and writing of the elements of the styles
	/// part. A read method gives the element's attributes, with the schema's defaults for those
	/// it lacks; a write method starts the element with its attributes, and the caller ends it.
	/// </summary>
	internal sealed partial class SpreadsheetMLMain : XmlNamespaceDefinitionBase
	{
		internal static readonly SpreadsheetMLMain Instance = new SpreadsheetMLMain();

		private const string StrictNamespace = "http://purl.oclc.org/ooxml/spreadsheetml/main";

		private SpreadsheetMLMain()
		{
		}

		internal string GetNamespaceUri(ST_ConformanceClass conformance)
		{
			return conformance == ST_ConformanceClass.Strict ? StrictNamespace : "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
		}

		#region Reading

		private static string Attribute(XmlPartManagerBase partManager, string name)
		{
			foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
			{
				if (attribute.AttributeName.LocalName == name && string.IsNullOrEmpty(attribute.AttributeName.NamespaceUri))
					return attribute.Value;
			}
			return null;
		}

		private static uint? UInt(XmlPartManagerBase partManager, string name)
		{
			string value = Attribute(partManager, name);
			return value == null ? (uint?)null : uint.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		private static int? Int(XmlPartManagerBase partManager, string name)
		{
			string value = Attribute(partManager, name);
			return value == null ? (int?)null : int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		private static double Double(XmlPartManagerBase partManager, string name, double defaultValue)
		{
			string value = Attribute(partManager, name);
			return value == null ? defaultValue : double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		private static bool? Bool(XmlPartManagerBase partManager, string name)
		{
			string value = Attribute(partManager, name);
			if (value == null)
				return null;
			return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
		}

		private static T? Enum<T>(XmlPartManagerBase partManager, string name) where T : struct
		{
			string value = Attribute(partManager, name);
			if (value == null)
				return null;
			return ParseAttributeEnumValue(value.Length > 0 && char.IsDigit(value[0]) ? "_" + value : value, default(T));
		}

		private static void ReadCount(XmlPartManagerBase partManager, out uint? count)
		{
			count = UInt(partManager, "count");
		}

		internal static void ReadAlignmentElement(XmlPartManagerBase partManager, out ST_HorizontalAlignment? horizontal, out ST_VerticalAlignment? vertical, out uint? textRotation, out bool wrapText, out uint? indent, out int? relativeIndent, out bool justifyLastLine, out bool shrinkToFit, out uint? readingOrder)
		{
			horizontal = Enum<ST_HorizontalAlignment>(partManager, "horizontal");
			vertical = Enum<ST_VerticalAlignment>(partManager, "vertical");
			textRotation = UInt(partManager, "textRotation");
			wrapText = Bool(partManager, "wrapText") ?? false;
			indent = UInt(partManager, "indent");
			relativeIndent = Int(partManager, "relativeIndent");
			justifyLastLine = Bool(partManager, "justifyLastLine") ?? false;
			shrinkToFit = Bool(partManager, "shrinkToFit") ?? false;
			readingOrder = UInt(partManager, "readingOrder");
		}

		/// <summary>A colour element (CT_Color) of any name.</summary>
		internal static void ReadColorElement(XmlPartManagerBase partManager, out bool? auto, out uint? indexed, out ST_UnsignedIntHex? rgb, out uint? theme, out double tint)
		{
			auto = Bool(partManager, "auto");
			indexed = UInt(partManager, "indexed");
			string value = Attribute(partManager, "rgb");
			rgb = value == null ? (ST_UnsignedIntHex?)null : ST_UnsignedIntHex.Parse(value);
			theme = UInt(partManager, "theme");
			tint = Double(partManager, "tint", 0);
		}

		internal static void ReadBgColorElement(XmlPartManagerBase partManager, out bool? auto, out uint? indexed, out ST_UnsignedIntHex? rgb, out uint? theme, out double tint)
		{
			ReadColorElement(partManager, out auto, out indexed, out rgb, out theme, out tint);
		}

		internal static void ReadFgColorElement(XmlPartManagerBase partManager, out bool? auto, out uint? indexed, out ST_UnsignedIntHex? rgb, out uint? theme, out double tint)
		{
			ReadColorElement(partManager, out auto, out indexed, out rgb, out theme, out tint);
		}

		internal static void ReadBorderElement(XmlPartManagerBase partManager, out bool diagonalUp, out bool diagonalDown, out bool outline)
		{
			diagonalUp = Bool(partManager, "diagonalUp") ?? false;
			diagonalDown = Bool(partManager, "diagonalDown") ?? false;
			outline = Bool(partManager, "outline") ?? true;
		}

		internal static void ReadBordersElement(XmlPartManagerBase partManager, out uint? count) { ReadCount(partManager, out count); }

		internal static void ReadCellStylesElement(XmlPartManagerBase partManager, out uint? count) { ReadCount(partManager, out count); }

		internal static void ReadCellStyleXfsElement(XmlPartManagerBase partManager, out uint? count) { ReadCount(partManager, out count); }

		internal static void ReadCellXfsElement(XmlPartManagerBase partManager, out uint? count) { ReadCount(partManager, out count); }

		internal static void ReadDxfsElement(XmlPartManagerBase partManager, out uint? count) { ReadCount(partManager, out count); }

		internal static void ReadFillsElement(XmlPartManagerBase partManager, out uint? count) { ReadCount(partManager, out count); }

		internal static void ReadFontsElement(XmlPartManagerBase partManager, out uint? count) { ReadCount(partManager, out count); }

		internal static void ReadNumFmtsElement(XmlPartManagerBase partManager, out uint? count) { ReadCount(partManager, out count); }

		/// <summary>A side of a border (CT_BorderPr): its line, none where it names none.</summary>
		private static void ReadBorderPr(XmlPartManagerBase partManager, out ST_BorderStyle style)
		{
			style = Enum<ST_BorderStyle>(partManager, "style") ?? ST_BorderStyle.none;
		}

		internal static void ReadBottomElement(XmlPartManagerBase partManager, out ST_BorderStyle style) { ReadBorderPr(partManager, out style); }

		internal static void ReadDiagonalElement(XmlPartManagerBase partManager, out ST_BorderStyle style) { ReadBorderPr(partManager, out style); }

		internal static void ReadEndElement(XmlPartManagerBase partManager, out ST_BorderStyle style) { ReadBorderPr(partManager, out style); }

		internal static void ReadHorizontalElement(XmlPartManagerBase partManager, out ST_BorderStyle style) { ReadBorderPr(partManager, out style); }

		internal static void ReadLeftElement(XmlPartManagerBase partManager, out ST_BorderStyle style) { ReadBorderPr(partManager, out style); }

		internal static void ReadRightElement(XmlPartManagerBase partManager, out ST_BorderStyle style) { ReadBorderPr(partManager, out style); }

		internal static void ReadStartElement(XmlPartManagerBase partManager, out ST_BorderStyle style) { ReadBorderPr(partManager, out style); }

		internal static void ReadTopElement(XmlPartManagerBase partManager, out ST_BorderStyle style) { ReadBorderPr(partManager, out style); }

		internal static void ReadVerticalElement(XmlPartManagerBase partManager, out ST_BorderStyle style) { ReadBorderPr(partManager, out style); }

		internal static void ReadCellStyleElement(XmlPartManagerBase partManager, out uint xfId, out string name, out uint? builtinId, out uint? outlineLevel, out bool hidden, out bool customBuiltin)
		{
			xfId = UInt(partManager, "xfId") ?? 0;
			name = Attribute(partManager, "name");
			builtinId = UInt(partManager, "builtinId");
			outlineLevel = UInt(partManager, "iLevel");
			hidden = Bool(partManager, "hidden") ?? false;
			customBuiltin = Bool(partManager, "customBuiltin") ?? false;
		}

		internal static void ReadGradientFillElement(XmlPartManagerBase partManager, out ST_GradientType type, out double degree, out double left, out double right, out double top, out double bottom)
		{
			type = Enum<ST_GradientType>(partManager, "type") ?? ST_GradientType.linear;
			degree = Double(partManager, "degree", 0);
			left = Double(partManager, "left", 0);
			right = Double(partManager, "right", 0);
			top = Double(partManager, "top", 0);
			bottom = Double(partManager, "bottom", 0);
		}

		/// <summary>An element whose value is its val attribute (a font's name).</summary>
		internal static void ReadNameElement(XmlPartManagerBase partManager, out string val)
		{
			val = Attribute(partManager, "val");
		}

		internal static void ReadNumFmtElement(XmlPartManagerBase partManager, out uint numFmtId, out string formatCode)
		{
			numFmtId = UInt(partManager, "numFmtId") ?? 0;
			formatCode = Attribute(partManager, "formatCode");
		}

		internal static void ReadPatternFillElement(XmlPartManagerBase partManager, out ST_PatternType? patternType)
		{
			patternType = Enum<ST_PatternType>(partManager, "patternType");
		}

		internal static void ReadProtectionElement(XmlPartManagerBase partManager, out bool? locked, out bool? hidden)
		{
			locked = Bool(partManager, "locked");
			hidden = Bool(partManager, "hidden");
		}

		internal static void ReadRgbColorElement(XmlPartManagerBase partManager, out ST_UnsignedIntHex? rgb)
		{
			string value = Attribute(partManager, "rgb");
			rgb = value == null ? (ST_UnsignedIntHex?)null : ST_UnsignedIntHex.Parse(value);
		}

		internal static void ReadStopElement(XmlPartManagerBase partManager, out double position)
		{
			position = Double(partManager, "position", 0);
		}

		internal static void ReadTableStyleElement(XmlPartManagerBase partManager, out string name, out bool pivot, out bool table, out uint? count)
		{
			name = Attribute(partManager, "name");
			pivot = Bool(partManager, "pivot") ?? true;
			table = Bool(partManager, "table") ?? true;
			count = UInt(partManager, "count");
		}

		internal static void ReadTableStyleElementElement(XmlPartManagerBase partManager, out ST_TableStyleType type, out uint size, out uint? dxfId)
		{
			type = Enum<ST_TableStyleType>(partManager, "type") ?? ST_TableStyleType.wholeTable;
			size = UInt(partManager, "size") ?? 1;
			dxfId = UInt(partManager, "dxfId");
		}

		internal static void ReadTableStylesElement(XmlPartManagerBase partManager, out uint? count, out string defaultTableStyle, out string defaultPivotStyle)
		{
			count = UInt(partManager, "count");
			defaultTableStyle = Attribute(partManager, "defaultTableStyle");
			defaultPivotStyle = Attribute(partManager, "defaultPivotStyle");
		}

		internal static void ReadXfElement(XmlPartManagerBase partManager, out uint? numFmtId, out uint? fontId, out uint? fillId, out uint? borderId, out uint? xfId, out bool quotePrefix, out bool pivotButton, out bool? applyNumberFormat, out bool? applyFont, out bool? applyFill, out bool? applyBorder, out bool? applyAlignment, out bool? applyProtection)
		{
			numFmtId = UInt(partManager, "numFmtId");
			fontId = UInt(partManager, "fontId");
			fillId = UInt(partManager, "fillId");
			borderId = UInt(partManager, "borderId");
			xfId = UInt(partManager, "xfId");
			quotePrefix = Bool(partManager, "quotePrefix") ?? false;
			pivotButton = Bool(partManager, "pivotButton") ?? false;
			applyNumberFormat = Bool(partManager, "applyNumberFormat");
			applyFont = Bool(partManager, "applyFont");
			applyFill = Bool(partManager, "applyFill");
			applyBorder = Bool(partManager, "applyBorder");
			applyAlignment = Bool(partManager, "applyAlignment");
			applyProtection = Bool(partManager, "applyProtection");
		}

		/// <summary>A flag element of a font (b, i, strike): its val, true where it has none.</summary>
		private static void ReadBooleanProperty(XmlPartManagerBase partManager, out bool val)
		{
			val = Bool(partManager, "val") ?? true;
		}

		internal static void ReadBElement(XmlPartManagerBase partManager, out bool val) { ReadBooleanProperty(partManager, out val); }

		internal static void ReadIElement(XmlPartManagerBase partManager, out bool val) { ReadBooleanProperty(partManager, out val); }

		internal static void ReadStrikeElement(XmlPartManagerBase partManager, out bool val) { ReadBooleanProperty(partManager, out val); }

		/// <summary>A font's size in points.</summary>
		internal static void ReadSzElement(XmlPartManagerBase partManager, out double val)
		{
			val = Double(partManager, "val", 0);
		}

		internal static void ReadFamilyElement(XmlPartManagerBase partManager, out int val)
		{
			val = Int(partManager, "val") ?? 0;
		}

		/// <summary>An underline; single where the element names none.</summary>
		internal static void ReadUElement(XmlPartManagerBase partManager, ref ST_UnderlineValues val)
		{
			val = Enum<ST_UnderlineValues>(partManager, "val") ?? ST_UnderlineValues.single;
		}

		internal static void ReadVertAlignElement(XmlPartManagerBase partManager, ref ST_VerticalAlignRun val)
		{
			val = Enum<ST_VerticalAlignRun>(partManager, "val") ?? val;
		}

		internal static void ReadSchemeElement(XmlPartManagerBase partManager, ref ST_FontScheme val)
		{
			val = Enum<ST_FontScheme>(partManager, "val") ?? val;
		}

		/// <summary>The font name of a run's properties.</summary>
		internal static void ReadRFontElement(XmlPartManagerBase partManager, out string val)
		{
			val = Attribute(partManager, "val");
		}

		/// <summary>The text of a t element, all of it as written.</summary>
		internal static void ReadTElement(XmlPartManagerBase partManager, out string text)
		{
			text = partManager.XmlReadManager.ReadElementText();
		}

		/// <summary>A cell's value element: its text.</summary>
		internal static void ReadVElement(XmlPartManagerBase partManager, out string text)
		{
			text = partManager.XmlReadManager.ReadElementText();
		}

		/// <summary>The anchor of an object (CT_ObjectAnchor): whether it moves and sizes with the cells.</summary>
		internal static void ReadAnchorElement(XmlPartManagerBase partManager, out bool moveWithCells, out bool sizeWithCells)
		{
			moveWithCells = Bool(partManager, "moveWithCells") ?? false;
			sizeWithCells = Bool(partManager, "sizeWithCells") ?? false;
		}

		/// <summary>A defined name of the workbook part: its attributes, and its formula as the element's text.</summary>
		internal static void ReadDefinedNameElement(XmlPartManagerBase partManager, out string refersTo, out string name, out string comment, out string customMenu, out string description, out string help, out string statusBar, out uint? localSheetId, out bool hidden, out bool function, out bool vbProcedure, out bool xlm, out uint? functionGroupId, out string shortcutKey, out bool publishToServer, out bool workbookParameter)
		{
			name = Attribute(partManager, "name");
			comment = Attribute(partManager, "comment");
			customMenu = Attribute(partManager, "customMenu");
			description = Attribute(partManager, "description");
			help = Attribute(partManager, "help");
			statusBar = Attribute(partManager, "statusBar");
			localSheetId = UInt(partManager, "localSheetId");
			hidden = Bool(partManager, "hidden") ?? false;
			function = Bool(partManager, "function") ?? false;
			vbProcedure = Bool(partManager, "vbProcedure") ?? false;
			xlm = Bool(partManager, "xlm") ?? false;
			functionGroupId = UInt(partManager, "functionGroupId");
			shortcutKey = Attribute(partManager, "shortcutKey");
			publishToServer = Bool(partManager, "publishToServer") ?? false;
			workbookParameter = Bool(partManager, "workbookParameter") ?? false;
			refersTo = partManager.XmlReadManager.ReadElementText();
		}

		/// <summary>A defined name of an external workbook (CT_ExternalDefinedName).</summary>
		internal static void ReadDefinedNameElement(XmlPartManagerBase partManager, out string name, out string refersTo, out uint? sheetId)
		{
			name = Attribute(partManager, "name");
			refersTo = Attribute(partManager, "refersTo");
			sheetId = UInt(partManager, "sheetId");
		}

		/// <summary>A sheet of the workbook part: its name, number, visibility and the relationship to its part.</summary>
		internal static void ReadSheetElement(XmlPartManagerBase partManager, out string name, out uint sheetId, out string state, out string id)
		{
			name = Attribute(partManager, "name");
			sheetId = UInt(partManager, "sheetId") ?? 0;
			state = Attribute(partManager, "state") ?? "visible";
			id = RelationshipId(partManager);
		}

		/// <summary>The r:id attribute of the element: the relationship to the part it stands for.</summary>
		internal static string RelationshipId(XmlPartManagerBase partManager)
		{
			foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
			{
				if (attribute.AttributeName.GetStrictQualifiedName(partManager.DocumentManager) == RelationshipIdName)
					return attribute.Value;
			}
			return null;
		}

		internal static void ReadWorkbookPrElement(XmlPartManagerBase partManager, out bool date1904)
		{
			date1904 = Bool(partManager, "date1904") ?? false;
		}

		/// <summary>The locks of the workbook with the hash of its password: legacy (16-bit, hex) or of a hash algorithm.</summary>
		internal static void ReadWorkbookProtectionElement(XmlPartManagerBase partManager, out bool lockStructure, out bool lockWindows, out string workbookPassword, out string algorithmName, out string hashValue, out string saltValue, out uint? spinCount)
		{
			lockStructure = Bool(partManager, "lockStructure") ?? false;
			lockWindows = Bool(partManager, "lockWindows") ?? false;
			workbookPassword = Attribute(partManager, "workbookPassword");
			algorithmName = Attribute(partManager, "workbookAlgorithmName");
			hashValue = Attribute(partManager, "workbookHashValue");
			saltValue = Attribute(partManager, "workbookSaltValue");
			spinCount = UInt(partManager, "workbookSpinCount");
		}

		/// <summary>An external reference of the workbook part: the relationship to its external link part.</summary>
		internal static void ReadExternalReferenceElement(XmlPartManagerBase partManager, out string id)
		{
			id = RelationshipId(partManager);
		}

		#endregion // Reading

		#region Writing

		private const string RelationshipIdName = "http://purl.oclc.org/ooxml/officeDocument/relationships/id";

		internal static void WriteWorkbookElement(XmlPartManagerBase partManager) { Start(partManager, "workbook"); }

		internal static void WriteWorkbookPrElement(XmlPartManagerBase partManager, bool date1904)
		{
			Start(partManager, "workbookPr");
			Write(partManager, "date1904", date1904, false);
		}

		internal static void WriteWorkbookProtectionElement(XmlPartManagerBase partManager, string algorithmName, string hashValue, string saltValue, uint? spinCount, bool lockStructure, bool lockWindows)
		{
			Start(partManager, "workbookProtection");
			Write(partManager, "workbookAlgorithmName", algorithmName);
			Write(partManager, "workbookHashValue", hashValue);
			Write(partManager, "workbookSaltValue", saltValue);
			Write(partManager, "workbookSpinCount", spinCount);
			Write(partManager, "lockStructure", lockStructure, false);
			Write(partManager, "lockWindows", lockWindows, false);
		}

		internal static void WriteSheetsElement(XmlPartManagerBase partManager) { Start(partManager, "sheets"); }

		internal static void WriteSheetElement(XmlPartManagerBase partManager, string name, uint sheetId, string state, string id)
		{
			Start(partManager, "sheet");
			Write(partManager, "name", name);
			Write(partManager, "sheetId", (uint?)sheetId);
			if (state != "visible")
				Write(partManager, "state", state);
			partManager.XmlWriteManager.WriteAttribute(RelationshipIdName, id);
		}

		/// <summary>The shared string table, with the number of the cells that use it and of its strings.</summary>
		internal static void WriteSstElement(XmlPartManagerBase partManager, uint? count, uint? uniqueCount)
		{
			Start(partManager, "sst");
			Write(partManager, "count", count);
			Write(partManager, "uniqueCount", uniqueCount);
		}

		internal static void WriteSiElement(XmlPartManagerBase partManager) { Start(partManager, "si"); }

		private static void Start(XmlPartManagerBase partManager, string localName)
		{
			partManager.XmlWriteManager.WriteStartElement(StrictNamespace + "/" + localName, null);
		}

		private static void Write(XmlPartManagerBase partManager, string name, string value)
		{
			if (value != null)
				partManager.XmlWriteManager.WriteAttribute(name, value);
		}

		private static void Write(XmlPartManagerBase partManager, string name, uint? value)
		{
			if (value != null)
				Write(partManager, name, value.Value.ToString(CultureInfo.InvariantCulture));
		}

		private static void Write(XmlPartManagerBase partManager, string name, double value, double defaultValue)
		{
			if (value != defaultValue)
				Write(partManager, name, value.ToString("R", CultureInfo.InvariantCulture));
		}

		private static void Write(XmlPartManagerBase partManager, string name, bool? value)
		{
			if (value != null)
				Write(partManager, name, value.Value ? "1" : "0");
		}

		/// <summary>A flag written only where it differs from the schema's default.</summary>
		private static void Write(XmlPartManagerBase partManager, string name, bool value, bool defaultValue)
		{
			if (value != defaultValue)
				Write(partManager, name, (bool?)value);
		}

		private static void Write<T>(XmlPartManagerBase partManager, string name, T? value) where T : struct
		{
			if (value != null)
				Write(partManager, name, GetEnumAttributeString(value.Value).TrimStart('_', '@'));
		}

		private static void StartWithCount(XmlPartManagerBase partManager, string localName, uint? count)
		{
			Start(partManager, localName);
			Write(partManager, "count", count);
		}

		internal static void WriteStyleSheetElement(XmlPartManagerBase partManager) { Start(partManager, "styleSheet"); }

		internal static void WriteColorsElement(XmlPartManagerBase partManager) { Start(partManager, "colors"); }

		internal static void WriteIndexedColorsElement(XmlPartManagerBase partManager) { Start(partManager, "indexedColors"); }

		internal static void WriteFillElement(XmlPartManagerBase partManager) { Start(partManager, "fill"); }

		internal static void WriteBordersElement(XmlPartManagerBase partManager, uint? count) { StartWithCount(partManager, "borders", count); }

		internal static void WriteCellStylesElement(XmlPartManagerBase partManager, uint? count) { StartWithCount(partManager, "cellStyles", count); }

		internal static void WriteCellStyleXfsElement(XmlPartManagerBase partManager, uint? count) { StartWithCount(partManager, "cellStyleXfs", count); }

		internal static void WriteCellXfsElement(XmlPartManagerBase partManager, uint? count) { StartWithCount(partManager, "cellXfs", count); }

		internal static void WriteDxfsElement(XmlPartManagerBase partManager, uint? count) { StartWithCount(partManager, "dxfs", count); }

		internal static void WriteFillsElement(XmlPartManagerBase partManager, uint? count) { StartWithCount(partManager, "fills", count); }

		internal static void WriteFontsElement(XmlPartManagerBase partManager, uint? count) { StartWithCount(partManager, "fonts", count); }

		internal static void WriteNumFmtsElement(XmlPartManagerBase partManager, uint? count) { StartWithCount(partManager, "numFmts", count); }

		/// <summary>A differential format under its strict element name (dxf, or another of CT_Dxf's type).</summary>
		internal static void WriteDxfElement(XmlPartManagerBase partManager, string strictElementName)
		{
			partManager.XmlWriteManager.WriteStartElement(strictElementName, null);
		}

		internal static void WriteAlignmentElement(XmlPartManagerBase partManager, ST_HorizontalAlignment? horizontal, ST_VerticalAlignment? vertical, uint? textRotation, bool wrapText, uint? indent, int? relativeIndent, bool justifyLastLine, bool shrinkToFit, uint? readingOrder)
		{
			Start(partManager, "alignment");
			Write(partManager, "horizontal", horizontal);
			Write(partManager, "vertical", vertical);
			Write(partManager, "textRotation", textRotation);
			Write(partManager, "wrapText", wrapText, false);
			Write(partManager, "indent", indent);
			if (relativeIndent != null)
				Write(partManager, "relativeIndent", relativeIndent.Value.ToString(CultureInfo.InvariantCulture));
			Write(partManager, "justifyLastLine", justifyLastLine, false);
			Write(partManager, "shrinkToFit", shrinkToFit, false);
			Write(partManager, "readingOrder", readingOrder);
		}

		private static void WriteColor(XmlPartManagerBase partManager, string localName, bool? auto, uint? indexed, ST_UnsignedIntHex? rgb, uint? theme, double tint)
		{
			Start(partManager, localName);
			Write(partManager, "auto", auto);
			Write(partManager, "indexed", indexed);
			if (rgb != null)
				Write(partManager, "rgb", rgb.Value.ToString());
			Write(partManager, "theme", theme);
			Write(partManager, "tint", tint, 0);
		}

		internal static void WriteColorElement(XmlPartManagerBase partManager, bool? auto, uint? indexed, ST_UnsignedIntHex? rgb, uint? theme, double tint) { WriteColor(partManager, "color", auto, indexed, rgb, theme, tint); }

		internal static void WriteBgColorElement(XmlPartManagerBase partManager, bool? auto, uint? indexed, ST_UnsignedIntHex? rgb, uint? theme, double tint) { WriteColor(partManager, "bgColor", auto, indexed, rgb, theme, tint); }

		internal static void WriteFgColorElement(XmlPartManagerBase partManager, bool? auto, uint? indexed, ST_UnsignedIntHex? rgb, uint? theme, double tint) { WriteColor(partManager, "fgColor", auto, indexed, rgb, theme, tint); }

		internal static void WriteBorderElement(XmlPartManagerBase partManager, bool diagonalUp, bool diagonalDown, bool outline)
		{
			Start(partManager, "border");
			Write(partManager, "diagonalUp", diagonalUp, false);
			Write(partManager, "diagonalDown", diagonalDown, false);
			Write(partManager, "outline", outline, true);
		}

		private static void WriteBorderPr(XmlPartManagerBase partManager, string localName, ST_BorderStyle style)
		{
			Start(partManager, localName);
			if (style != ST_BorderStyle.none)
				Write(partManager, "style", (ST_BorderStyle?)style);
		}

		internal static void WriteBottomElement(XmlPartManagerBase partManager, ST_BorderStyle style) { WriteBorderPr(partManager, "bottom", style); }

		internal static void WriteDiagonalElement(XmlPartManagerBase partManager, ST_BorderStyle style) { WriteBorderPr(partManager, "diagonal", style); }

		internal static void WriteEndElement(XmlPartManagerBase partManager, ST_BorderStyle style) { WriteBorderPr(partManager, "end", style); }

		internal static void WriteHorizontalElement(XmlPartManagerBase partManager, ST_BorderStyle style) { WriteBorderPr(partManager, "horizontal", style); }

		internal static void WriteLeftElement(XmlPartManagerBase partManager, ST_BorderStyle style) { WriteBorderPr(partManager, "left", style); }

		internal static void WriteRightElement(XmlPartManagerBase partManager, ST_BorderStyle style) { WriteBorderPr(partManager, "right", style); }

		internal static void WriteStartElement(XmlPartManagerBase partManager, ST_BorderStyle style) { WriteBorderPr(partManager, "start", style); }

		internal static void WriteTopElement(XmlPartManagerBase partManager, ST_BorderStyle style) { WriteBorderPr(partManager, "top", style); }

		internal static void WriteVerticalElement(XmlPartManagerBase partManager, ST_BorderStyle style) { WriteBorderPr(partManager, "vertical", style); }

		internal static void WriteCellStyleElement(XmlPartManagerBase partManager, uint xfId, string name, uint? builtinId, uint? outlineLevel, bool hidden, bool customBuiltin)
		{
			Start(partManager, "cellStyle");
			Write(partManager, "name", name);
			Write(partManager, "xfId", (uint?)xfId);
			Write(partManager, "builtinId", builtinId);
			Write(partManager, "iLevel", outlineLevel);
			Write(partManager, "hidden", hidden, false);
			Write(partManager, "customBuiltin", customBuiltin, false);
		}

		internal static void WriteGradientFillElement(XmlPartManagerBase partManager, ST_GradientType type, double degree, double left, double right, double top, double bottom)
		{
			Start(partManager, "gradientFill");
			if (type != ST_GradientType.linear)
				Write(partManager, "type", (ST_GradientType?)type);
			Write(partManager, "degree", degree, 0);
			Write(partManager, "left", left, 0);
			Write(partManager, "right", right, 0);
			Write(partManager, "top", top, 0);
			Write(partManager, "bottom", bottom, 0);
		}

		internal static void WriteNumFmtElement(XmlPartManagerBase partManager, uint numFmtId, string formatCode)
		{
			Start(partManager, "numFmt");
			Write(partManager, "numFmtId", (uint?)numFmtId);
			Write(partManager, "formatCode", formatCode ?? string.Empty);
		}

		internal static void WritePatternFillElement(XmlPartManagerBase partManager, ST_PatternType? patternType)
		{
			Start(partManager, "patternFill");
			Write(partManager, "patternType", patternType);
		}

		internal static void WriteProtectionElement(XmlPartManagerBase partManager, bool? locked, bool? hidden)
		{
			Start(partManager, "protection");
			Write(partManager, "locked", locked);
			Write(partManager, "hidden", hidden);
		}

		internal static void WriteRgbColorElement(XmlPartManagerBase partManager, ST_UnsignedIntHex rgb)
		{
			Start(partManager, "rgbColor");
			Write(partManager, "rgb", rgb.ToString());
		}

		internal static void WriteStopElement(XmlPartManagerBase partManager, double position)
		{
			Start(partManager, "stop");
			Write(partManager, "position", position.ToString("R", CultureInfo.InvariantCulture));
		}

		internal static void WriteTableStyleElement(XmlPartManagerBase partManager, string name, bool pivot, bool table, uint? count)
		{
			Start(partManager, "tableStyle");
			Write(partManager, "name", name);
			Write(partManager, "pivot", pivot, true);
			Write(partManager, "table", table, true);
			Write(partManager, "count", count);
		}

		internal static void WriteTableStyleElementElement(XmlPartManagerBase partManager, ST_TableStyleType type, uint size, uint? dxfId)
		{
			Start(partManager, "tableStyleElement");
			Write(partManager, "type", (ST_TableStyleType?)type);
			if (size != 1)
				Write(partManager, "size", (uint?)size);
			Write(partManager, "dxfId", dxfId);
		}

		internal static void WriteTableStylesElement(XmlPartManagerBase partManager, uint? count, string defaultTableStyle, string defaultPivotStyle)
		{
			StartWithCount(partManager, "tableStyles", count);
			Write(partManager, "defaultTableStyle", defaultTableStyle);
			Write(partManager, "defaultPivotStyle", defaultPivotStyle);
		}

		internal static void WriteXfElement(XmlPartManagerBase partManager, uint? numFmtId, uint? fontId, uint? fillId, uint? borderId, uint? xfId, bool quotePrefix, bool pivotButton, bool? applyNumberFormat, bool? applyFont, bool? applyFill, bool? applyBorder, bool? applyAlignment, bool? applyProtection)
		{
			Start(partManager, "xf");
			Write(partManager, "numFmtId", numFmtId);
			Write(partManager, "fontId", fontId);
			Write(partManager, "fillId", fillId);
			Write(partManager, "borderId", borderId);
			Write(partManager, "xfId", xfId);
			Write(partManager, "quotePrefix", quotePrefix, false);
			Write(partManager, "pivotButton", pivotButton, false);
			Write(partManager, "applyNumberFormat", applyNumberFormat);
			Write(partManager, "applyFont", applyFont);
			Write(partManager, "applyFill", applyFill);
			Write(partManager, "applyBorder", applyBorder);
			Write(partManager, "applyAlignment", applyAlignment);
			Write(partManager, "applyProtection", applyProtection);
		}

		internal static void WriteFontElement(XmlPartManagerBase partManager) { Start(partManager, "font"); }

		internal static void WriteRElement(XmlPartManagerBase partManager) { Start(partManager, "r"); }

		internal static void WriteRPrElement(XmlPartManagerBase partManager) { Start(partManager, "rPr"); }

		private static void WriteVal(XmlPartManagerBase partManager, string localName, string val)
		{
			Start(partManager, localName);
			Write(partManager, "val", val);
		}

		internal static void WriteNameElement(XmlPartManagerBase partManager, string val) { WriteVal(partManager, "name", val); }

		internal static void WriteRFontElement(XmlPartManagerBase partManager, string val) { WriteVal(partManager, "rFont", val); }

		internal static void WriteFamilyElement(XmlPartManagerBase partManager, int val) { WriteVal(partManager, "family", val.ToString(CultureInfo.InvariantCulture)); }

		/// <summary>A flag element of a font; a true flag has no val.</summary>
		private static void WriteBooleanProperty(XmlPartManagerBase partManager, string localName, bool val)
		{
			Start(partManager, localName);
			Write(partManager, "val", val, true);
		}

		internal static void WriteBElement(XmlPartManagerBase partManager, bool val) { WriteBooleanProperty(partManager, "b", val); }

		internal static void WriteIElement(XmlPartManagerBase partManager, bool val) { WriteBooleanProperty(partManager, "i", val); }

		internal static void WriteStrikeElement(XmlPartManagerBase partManager, bool val) { WriteBooleanProperty(partManager, "strike", val); }

		internal static void WriteSzElement(XmlPartManagerBase partManager, double val) { WriteVal(partManager, "sz", val.ToString("R", CultureInfo.InvariantCulture)); }

		internal static void WriteUElement(XmlPartManagerBase partManager, ST_UnderlineValues val)
		{
			Start(partManager, "u");
			if (val != ST_UnderlineValues.single)
				Write(partManager, "val", (ST_UnderlineValues?)val);
		}

		internal static void WriteVertAlignElement(XmlPartManagerBase partManager, ST_VerticalAlignRun val)
		{
			Start(partManager, "vertAlign");
			Write(partManager, "val", (ST_VerticalAlignRun?)val);
		}

		internal static void WriteSchemeElement(XmlPartManagerBase partManager, ST_FontScheme val)
		{
			Start(partManager, "scheme");
			Write(partManager, "val", (ST_FontScheme?)val);
		}

		/// <summary>A t element with its text; space at either end is kept (xml:space preserve).</summary>
		internal static void WriteTElement(XmlPartManagerBase partManager, string text)
		{
			Start(partManager, "t");
			text = text ?? string.Empty;
			if (text.Length > 0 && (char.IsWhiteSpace(text[0]) || char.IsWhiteSpace(text[text.Length - 1])))
				partManager.XmlWriteManager.WriteAttribute("http://www.w3.org/XML/1998/namespace/space", "preserve");
			partManager.XmlWriteManager.WriteString(text);
		}

		internal static void WriteDefinedNamesElement(XmlPartManagerBase partManager) { Start(partManager, "definedNames"); }

		/// <summary>A defined name of the workbook part; the formula is the element's text.</summary>
		internal static void WriteDefinedNameElement(XmlPartManagerBase partManager, string refersTo, string name, string comment, string customMenu, string description, string help, string statusBar, uint? localSheetId, bool hidden, bool function, bool vbProcedure, bool xlm, uint? functionGroupId, string shortcutKey, bool publishToServer, bool workbookParameter)
		{
			Start(partManager, "definedName");
			Write(partManager, "name", name);
			Write(partManager, "comment", comment);
			Write(partManager, "customMenu", customMenu);
			Write(partManager, "description", description);
			Write(partManager, "help", help);
			Write(partManager, "statusBar", statusBar);
			Write(partManager, "localSheetId", localSheetId);
			Write(partManager, "hidden", hidden, false);
			Write(partManager, "function", function, false);
			Write(partManager, "vbProcedure", vbProcedure, false);
			Write(partManager, "xlm", xlm, false);
			Write(partManager, "functionGroupId", functionGroupId);
			Write(partManager, "shortcutKey", shortcutKey);
			Write(partManager, "publishToServer", publishToServer, false);
			Write(partManager, "workbookParameter", workbookParameter, false);
			if (refersTo != null)
				partManager.XmlWriteManager.WriteString(refersTo);
		}

		/// <summary>A defined name of an external workbook (CT_ExternalDefinedName).</summary>
		internal static void WriteDefinedNameElement(XmlPartManagerBase partManager, string name, string refersTo, uint? sheetId)
		{
			Start(partManager, "definedName");
			Write(partManager, "name", name);
			Write(partManager, "refersTo", refersTo);
			Write(partManager, "sheetId", sheetId);
		}

		#endregion // Writing
	}
}
