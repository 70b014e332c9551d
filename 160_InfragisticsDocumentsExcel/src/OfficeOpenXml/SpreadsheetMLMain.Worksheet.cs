using System;
using System.Collections.Generic;
using System.Globalization;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions
{
	using Infragistics.Documents.OfficeOpenXml.Excel;

	/// <summary>
	/// The elements of the worksheet, chartsheet, table and external link parts (ECMA-376 Part 1,
	/// 18.3, 18.5, 18.14): a read method gives the attributes with the schema's defaults; a write
	/// method starts the element with the attributes that differ from them, and the caller ends it.
	/// </summary>
	internal sealed partial class SpreadsheetMLMain
	{
		/// <summary>The strict namespace the element callbacks are registered under.</summary>
		internal const string Namespace = StrictNamespace;

		internal const string Element_cell = "cell";
		internal const string Element_ddeItem = "ddeItem";
		internal const string Element_ddeItems = "ddeItems";
		internal const string Element_ddeLink = "ddeLink";
		internal const string Element_externalBook = "externalBook";
		internal const string Element_externalLink = "externalLink";
		internal const string Element_oleItem_SS2007 = "oleItem";
		internal const string Element_oleItems = "oleItems";
		internal const string Element_oleLink = "oleLink";
		internal const string Element_row = "row";
		internal const string Element_sheetData = "sheetData";
		internal const string Element_sheetDataSet = "sheetDataSet";
		internal const string Element_sheetName = "sheetName";
		internal const string Element_sheetNames = "sheetNames";
		internal const string Element_v = "v";

		#region Reading helpers

		private static uint UIntOr(XmlPartManagerBase partManager, string name, uint defaultValue)
		{
			return UInt(partManager, name) ?? defaultValue;
		}

		private static bool BoolOr(XmlPartManagerBase partManager, string name, bool defaultValue)
		{
			return Bool(partManager, name) ?? defaultValue;
		}

		private static double? DoubleOrNull(XmlPartManagerBase partManager, string name)
		{
			string value = Attribute(partManager, name);
			return value == null ? (double?)null : double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		private static ushort? UShort(XmlPartManagerBase partManager, string name)
		{
			string value = Attribute(partManager, name);
			return value == null ? (ushort?)null : ushort.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		private static ST_UnsignedShortHex? UShortHex(XmlPartManagerBase partManager, string name)
		{
			string value = Attribute(partManager, name);
			return value == null ? (ST_UnsignedShortHex?)null : ST_UnsignedShortHex.Parse(value);
		}

		private static T EnumOr<T>(XmlPartManagerBase partManager, string name, T defaultValue) where T : struct
		{
			return Enum<T>(partManager, name) ?? defaultValue;
		}

		/// <summary>A space separated list of references (ST_Sqref, the spans of a row).</summary>
		private static List<string> List(XmlPartManagerBase partManager, string name)
		{
			return ParseList(Attribute(partManager, name), s => s) ?? new List<string>();
		}

		/// <summary>The r:id attribute.</summary>
		private static string Rid(XmlPartManagerBase partManager)
		{
			return RelationshipId(partManager);
		}

		private static string Text(XmlPartManagerBase partManager)
		{
			return partManager.XmlReadManager.ReadElementText();
		}

		/// <summary>True where the sheet protection element gives the hash of a hash algorithm rather than the legacy password hash.</summary>
		internal static bool ShouldReadStrictSheetProtectionElement(XmlPartManagerBase partManager)
		{
			return Attribute(partManager, "algorithmName") != null;
		}

		#endregion // Reading helpers

		#region Writing helpers

		private static void Write(XmlPartManagerBase partManager, string name, uint value, uint defaultValue)
		{
			if (value != defaultValue)
				Write(partManager, name, (uint?)value);
		}

		private static void Write(XmlPartManagerBase partManager, string name, int? value)
		{
			if (value != null)
				Write(partManager, name, value.Value.ToString(CultureInfo.InvariantCulture));
		}

		private static void Write(XmlPartManagerBase partManager, string name, double? value)
		{
			if (value != null)
				Write(partManager, name, value.Value.ToString("R", CultureInfo.InvariantCulture));
		}

		private static void WriteRid(XmlPartManagerBase partManager, string id)
		{
			if (id != null)
				partManager.XmlWriteManager.WriteAttribute(RelationshipIdName, id);
		}

		private static void WriteText(XmlPartManagerBase partManager, string localName, string text)
		{
			Start(partManager, localName);
			if (text != null)
				partManager.XmlWriteManager.WriteString(text);
		}

		#endregion // Writing helpers

		#region Sheet

		internal static void WriteWorksheetElement(XmlPartManagerBase partManager)
		{
			Start(partManager, "worksheet");
			partManager.XmlWriteManager.WriteNamespaceDeclaration("r", RelationshipsNamespace);
		}

		internal static void WriteChartsheetElement(XmlPartManagerBase partManager)
		{
			Start(partManager, "chartsheet");
			partManager.XmlWriteManager.WriteNamespaceDeclaration("r", RelationshipsNamespace);
		}

		private const string RelationshipsNamespace = "http://purl.oclc.org/ooxml/officeDocument/relationships";

		internal override string Prefix { get { return null; } }

		internal override string StrictNamespaceName { get { return StrictNamespace; } }

		internal static void ReadSheetPrElement(XmlPartManagerBase partManager, out bool syncHorizontal, out bool syncVertical, out string syncRef, out bool transitionEvaluation, out bool transitionEntry, out bool published, out string codeName, out bool filterMode, out bool enableFormatConditionsCalculation)
		{
			syncHorizontal = BoolOr(partManager, "syncHorizontal", false);
			syncVertical = BoolOr(partManager, "syncVertical", false);
			syncRef = Attribute(partManager, "syncRef");
			transitionEvaluation = BoolOr(partManager, "transitionEvaluation", false);
			transitionEntry = BoolOr(partManager, "transitionEntry", false);
			published = BoolOr(partManager, "published", true);
			codeName = Attribute(partManager, "codeName");
			filterMode = BoolOr(partManager, "filterMode", false);
			enableFormatConditionsCalculation = BoolOr(partManager, "enableFormatConditionsCalculation", true);
		}

		internal static void WriteSheetPrElement(XmlPartManagerBase partManager, bool syncHorizontal, bool syncVertical, string syncRef, bool transitionEvaluation, bool transitionEntry, bool published, string codeName, bool filterMode, bool enableFormatConditionsCalculation)
		{
			Start(partManager, "sheetPr");
			Write(partManager, "syncHorizontal", syncHorizontal, false);
			Write(partManager, "syncVertical", syncVertical, false);
			Write(partManager, "syncRef", syncRef);
			Write(partManager, "transitionEvaluation", transitionEvaluation, false);
			Write(partManager, "transitionEntry", transitionEntry, false);
			Write(partManager, "published", published, true);
			Write(partManager, "codeName", codeName);
			Write(partManager, "filterMode", filterMode, false);
			Write(partManager, "enableFormatConditionsCalculation", enableFormatConditionsCalculation, true);
		}

		internal static void ReadChartsheetPrElement(XmlPartManagerBase partManager, out bool published, out string codeName)
		{
			published = BoolOr(partManager, "published", true);
			codeName = Attribute(partManager, "codeName");
		}

		internal static void ReadTabColorElement(XmlPartManagerBase partManager, out bool? auto, out uint? indexed, out ST_UnsignedIntHex? rgb, out uint? theme, out double tint)
		{
			ReadColorElement(partManager, out auto, out indexed, out rgb, out theme, out tint);
		}

		internal static void WriteTabColorElement(XmlPartManagerBase partManager, bool? auto, uint? indexed, ST_UnsignedIntHex? rgb, uint? theme, double tint)
		{
			Start(partManager, "tabColor");
			WriteColorAttributes(partManager, auto, indexed, rgb, theme, tint);
		}

		/// <summary>A colour element (CT_Color) of the given name: the attributes it has replace the values given.</summary>
		internal static void ReadCT_ColorElement(XmlPartManagerBase partManager, string elementName, ref bool? auto, ref uint? indexed, ref ST_UnsignedIntHex? rgb, ref uint? theme, ref double tint)
		{
			auto = Bool(partManager, "auto") ?? auto;
			indexed = UInt(partManager, "indexed") ?? indexed;
			string value = Attribute(partManager, "rgb");
			if (value != null)
				rgb = ST_UnsignedIntHex.Parse(value);
			theme = UInt(partManager, "theme") ?? theme;
			tint = Double(partManager, "tint", tint);
		}

		internal static void WriteCT_ColorElement(XmlPartManagerBase partManager, string elementName, bool? auto, uint? indexed, ST_UnsignedIntHex? rgb, uint? theme, double tint)
		{
			Start(partManager, elementName);
			WriteColorAttributes(partManager, auto, indexed, rgb, theme, tint);
		}

		private static void WriteColorAttributes(XmlPartManagerBase partManager, bool? auto, uint? indexed, ST_UnsignedIntHex? rgb, uint? theme, double tint)
		{
			Write(partManager, "auto", auto);
			Write(partManager, "indexed", indexed);
			if (rgb != null)
				Write(partManager, "rgb", rgb.Value.ToString());
			Write(partManager, "theme", theme);
			Write(partManager, "tint", tint, 0);
		}

		internal static void ReadOutlinePrElement(XmlPartManagerBase partManager, out bool applyStyles, out bool summaryBelow, out bool summaryRight, out bool showOutlineSymbols)
		{
			applyStyles = BoolOr(partManager, "applyStyles", false);
			summaryBelow = BoolOr(partManager, "summaryBelow", true);
			summaryRight = BoolOr(partManager, "summaryRight", true);
			showOutlineSymbols = BoolOr(partManager, "showOutlineSymbols", true);
		}

		internal static void WriteOutlinePrElement(XmlPartManagerBase partManager, bool applyStyles, bool summaryBelow, bool summaryRight, bool showOutlineSymbols)
		{
			Start(partManager, "outlinePr");
			Write(partManager, "applyStyles", applyStyles, false);
			Write(partManager, "summaryBelow", summaryBelow, true);
			Write(partManager, "summaryRight", summaryRight, true);
			Write(partManager, "showOutlineSymbols", showOutlineSymbols, true);
		}

		internal static void ReadPageSetUpPrElement(XmlPartManagerBase partManager, out bool autoPageBreaks, out bool fitToPage)
		{
			autoPageBreaks = BoolOr(partManager, "autoPageBreaks", true);
			fitToPage = BoolOr(partManager, "fitToPage", false);
		}

		internal static void WritePageSetUpPrElement(XmlPartManagerBase partManager, bool autoPageBreaks, bool fitToPage)
		{
			Start(partManager, "pageSetUpPr");
			Write(partManager, "autoPageBreaks", autoPageBreaks, true);
			Write(partManager, "fitToPage", fitToPage, false);
		}

		internal static void ReadDimensionElement(XmlPartManagerBase partManager, out string @ref)
		{
			@ref = Attribute(partManager, "ref");
		}

		internal static void WriteDimensionElement(XmlPartManagerBase partManager, string @ref)
		{
			Start(partManager, "dimension");
			Write(partManager, "ref", @ref);
		}

		internal static void WriteSheetViewsElement(XmlPartManagerBase partManager) { Start(partManager, "sheetViews"); }

		internal static void ReadSheetViewElement(XmlPartManagerBase partManager, out uint workbookViewId, out bool windowProtection, out bool showFormulas, out bool showGridLines, out bool showRowColHeaders, out bool showZeros, out bool rightToLeft, out bool tabSelected, out bool showRuler, out bool showOutlineSymbols, out bool defaultGridColor, out bool showWhiteSpace, out ST_SheetViewType view, out string topLeftCell, out uint colorId, out uint zoomScale, out uint zoomScaleNormal, out uint zoomScaleSheetLayoutView, out uint zoomScalePageLayoutView)
		{
			workbookViewId = UIntOr(partManager, "workbookViewId", 0);
			windowProtection = BoolOr(partManager, "windowProtection", false);
			showFormulas = BoolOr(partManager, "showFormulas", false);
			showGridLines = BoolOr(partManager, "showGridLines", true);
			showRowColHeaders = BoolOr(partManager, "showRowColHeaders", true);
			showZeros = BoolOr(partManager, "showZeros", true);
			rightToLeft = BoolOr(partManager, "rightToLeft", false);
			tabSelected = BoolOr(partManager, "tabSelected", false);
			showRuler = BoolOr(partManager, "showRuler", true);
			showOutlineSymbols = BoolOr(partManager, "showOutlineSymbols", true);
			defaultGridColor = BoolOr(partManager, "defaultGridColor", true);
			showWhiteSpace = BoolOr(partManager, "showWhiteSpace", true);
			view = EnumOr(partManager, "view", ST_SheetViewType.normal);
			topLeftCell = Attribute(partManager, "topLeftCell");
			colorId = UIntOr(partManager, "colorId", 64);
			zoomScale = UIntOr(partManager, "zoomScale", 100);
			zoomScaleNormal = UIntOr(partManager, "zoomScaleNormal", 0);
			zoomScaleSheetLayoutView = UIntOr(partManager, "zoomScaleSheetLayoutView", 0);
			zoomScalePageLayoutView = UIntOr(partManager, "zoomScalePageLayoutView", 0);
		}

		internal static void WriteSheetViewElement(XmlPartManagerBase partManager, int workbookViewId, bool windowProtection, bool showFormulas, bool showGridLines, bool showRowColHeaders, bool showZeros, bool rightToLeft, bool tabSelected, bool showRuler, bool showOutlineSymbols, bool defaultGridColor, bool showWhiteSpace, ST_SheetViewType view, string topLeftCell, uint colorId, uint zoomScale, uint zoomScaleNormal, uint zoomScaleSheetLayoutView, uint zoomScalePageLayoutView)
		{
			Start(partManager, "sheetView");
			Write(partManager, "windowProtection", windowProtection, false);
			Write(partManager, "showFormulas", showFormulas, false);
			Write(partManager, "showGridLines", showGridLines, true);
			Write(partManager, "showRowColHeaders", showRowColHeaders, true);
			Write(partManager, "showZeros", showZeros, true);
			Write(partManager, "rightToLeft", rightToLeft, false);
			Write(partManager, "tabSelected", tabSelected, false);
			Write(partManager, "showRuler", showRuler, true);
			Write(partManager, "showOutlineSymbols", showOutlineSymbols, true);
			Write(partManager, "defaultGridColor", defaultGridColor, true);
			Write(partManager, "showWhiteSpace", showWhiteSpace, true);
			if (view != ST_SheetViewType.normal)
				Write(partManager, "view", (ST_SheetViewType?)view);
			Write(partManager, "topLeftCell", topLeftCell);
			Write(partManager, "colorId", colorId, 64);
			Write(partManager, "zoomScale", zoomScale, 100);
			Write(partManager, "zoomScaleNormal", zoomScaleNormal, 0);
			Write(partManager, "zoomScaleSheetLayoutView", zoomScaleSheetLayoutView, 0);
			Write(partManager, "zoomScalePageLayoutView", zoomScalePageLayoutView, 0);
			Write(partManager, "workbookViewId", (int?)workbookViewId);
		}

		internal static void ReadChartsheetViewElement(XmlPartManagerBase partManager, out uint workbookViewId, out bool tabSelected, out uint zoomScale, out bool zoomToFit)
		{
			workbookViewId = UIntOr(partManager, "workbookViewId", 0);
			tabSelected = BoolOr(partManager, "tabSelected", false);
			zoomScale = UIntOr(partManager, "zoomScale", 100);
			zoomToFit = BoolOr(partManager, "zoomToFit", false);
		}

		internal static void WriteChartsheetViewElement(XmlPartManagerBase partManager, int workbookViewId, bool tabSelected, uint zoomScale, bool zoomToFit)
		{
			Start(partManager, "sheetView");
			Write(partManager, "tabSelected", tabSelected, false);
			Write(partManager, "zoomScale", zoomScale, 100);
			Write(partManager, "workbookViewId", (int?)workbookViewId);
			Write(partManager, "zoomToFit", zoomToFit, false);
		}

		internal static void ReadPaneElement(XmlPartManagerBase partManager, out double xSplit, out double ySplit, out string topLeftCell, out ST_Pane activePane, out ST_PaneState state)
		{
			xSplit = Double(partManager, "xSplit", 0);
			ySplit = Double(partManager, "ySplit", 0);
			topLeftCell = Attribute(partManager, "topLeftCell");
			activePane = EnumOr(partManager, "activePane", ST_Pane.topLeft);
			state = EnumOr(partManager, "state", ST_PaneState.split);
		}

		internal static void WritePaneElement(XmlPartManagerBase partManager, double xSplit, double ySplit, string topLeftCell, ST_Pane activePane, ST_PaneState state)
		{
			Start(partManager, "pane");
			Write(partManager, "xSplit", xSplit, 0);
			Write(partManager, "ySplit", ySplit, 0);
			Write(partManager, "topLeftCell", topLeftCell);
			if (activePane != ST_Pane.topLeft)
				Write(partManager, "activePane", (ST_Pane?)activePane);
			if (state != ST_PaneState.split)
				Write(partManager, "state", (ST_PaneState?)state);
		}

		internal static void ReadSelectionElement(XmlPartManagerBase partManager, out ST_Pane pane, out string activeCell, out uint activeCellId, out List<string> sqref)
		{
			pane = EnumOr(partManager, "pane", ST_Pane.topLeft);
			activeCell = Attribute(partManager, "activeCell");
			activeCellId = UIntOr(partManager, "activeCellId", 0);
			sqref = List(partManager, "sqref");
		}

		internal static void WriteSelectionElement(XmlPartManagerBase partManager, ST_Pane pane, string activeCell, uint activeCellId, List<string> sqref)
		{
			Start(partManager, "selection");
			if (pane != ST_Pane.topLeft)
				Write(partManager, "pane", (ST_Pane?)pane);
			Write(partManager, "activeCell", activeCell);
			Write(partManager, "activeCellId", activeCellId, 0);
			if (sqref != null && sqref.Count > 0)
				Write(partManager, "sqref", string.Join(" ", sqref));
		}

		internal static void ReadSheetFormatPrElement(XmlPartManagerBase partManager, out double defaultRowHeight, out uint baseColWidth, out double? defaultColWidth, out bool customHeight, out bool zeroHeight, out bool thickTop, out bool thickBottom, out byte outlineLevelRow, out byte outlineLevelCol)
		{
			defaultRowHeight = Double(partManager, "defaultRowHeight", 0);
			baseColWidth = UIntOr(partManager, "baseColWidth", 8);
			defaultColWidth = DoubleOrNull(partManager, "defaultColWidth");
			customHeight = BoolOr(partManager, "customHeight", false);
			zeroHeight = BoolOr(partManager, "zeroHeight", false);
			thickTop = BoolOr(partManager, "thickTop", false);
			thickBottom = BoolOr(partManager, "thickBottom", false);
			outlineLevelRow = (byte)UIntOr(partManager, "outlineLevelRow", 0);
			outlineLevelCol = (byte)UIntOr(partManager, "outlineLevelCol", 0);
		}

		internal static void WriteSheetFormatPrElement(XmlPartManagerBase partManager, double defaultRowHeight, uint baseColWidth, double? defaultColWidth, bool customHeight, bool zeroHeight, bool thickTop, bool thickBottom, int outlineLevelRow, int outlineLevelCol)
		{
			Start(partManager, "sheetFormatPr");
			Write(partManager, "baseColWidth", baseColWidth, 8);
			Write(partManager, "defaultColWidth", defaultColWidth);
			Write(partManager, "defaultRowHeight", defaultRowHeight.ToString("R", CultureInfo.InvariantCulture));
			Write(partManager, "customHeight", customHeight, false);
			Write(partManager, "zeroHeight", zeroHeight, false);
			Write(partManager, "thickTop", thickTop, false);
			Write(partManager, "thickBottom", thickBottom, false);
			Write(partManager, "outlineLevelRow", (uint)outlineLevelRow, 0);
			Write(partManager, "outlineLevelCol", (uint)outlineLevelCol, 0);
		}

		internal static void WriteColsElement(XmlPartManagerBase partManager) { Start(partManager, "cols"); }

		internal static void ReadColElement(XmlPartManagerBase partManager, out uint min, out uint max, out double? width, out uint style, out bool hidden, out bool bestFit, out bool customWidth, out bool phonetic, out byte outlineLevel, out bool collapsed)
		{
			min = UIntOr(partManager, "min", 1);
			max = UIntOr(partManager, "max", min);
			width = DoubleOrNull(partManager, "width");
			style = UIntOr(partManager, "style", 0);
			hidden = BoolOr(partManager, "hidden", false);
			bestFit = BoolOr(partManager, "bestFit", false);
			customWidth = BoolOr(partManager, "customWidth", false);
			phonetic = BoolOr(partManager, "phonetic", false);
			outlineLevel = (byte)UIntOr(partManager, "outlineLevel", 0);
			collapsed = BoolOr(partManager, "collapsed", false);
		}

		internal static void WriteColElement(XmlPartManagerBase partManager, uint min, uint max, double width, uint style, bool hidden, bool bestFit, bool customWidth, bool phonetic, byte outlineLevel, bool collapsed)
		{
			Start(partManager, "col");
			Write(partManager, "min", (uint?)min);
			Write(partManager, "max", (uint?)max);
			Write(partManager, "width", (double?)width);
			Write(partManager, "style", style, 0);
			Write(partManager, "hidden", hidden, false);
			Write(partManager, "bestFit", bestFit, false);
			Write(partManager, "customWidth", customWidth, false);
			Write(partManager, "phonetic", phonetic, false);
			Write(partManager, "outlineLevel", (uint)outlineLevel, 0);
			Write(partManager, "collapsed", collapsed, false);
		}

		#endregion // Sheet

		#region Cells

		internal static void ReadSheetDataElement(XmlPartManagerBase partManager, out uint sheetId, out bool refreshError)
		{
			sheetId = UIntOr(partManager, "sheetId", 0);
			refreshError = BoolOr(partManager, "refreshError", false);
		}

		internal static void WriteSheetDataElement(XmlPartManagerBase partManager) { Start(partManager, "sheetData"); }

		/// <summary>The cached cells of a sheet of an external workbook.</summary>
		internal static void WriteSheetDataElement(XmlPartManagerBase partManager, uint sheetId, bool refreshError)
		{
			Start(partManager, "sheetData");
			Write(partManager, "sheetId", (uint?)sheetId);
			Write(partManager, "refreshError", refreshError, false);
		}

		internal static void ReadRowElement(XmlPartManagerBase partManager, out uint? r, out List<string> spans, out uint s, out bool customFormat, out double? ht, out bool hidden, out bool customHeight, out byte outlineLevel, out bool collapsed, out bool thickTop, out bool thickBot, out bool ph, bool readSpans)
		{
			r = UInt(partManager, "r");
			spans = readSpans ? List(partManager, "spans") : null;
			s = UIntOr(partManager, "s", 0);
			customFormat = BoolOr(partManager, "customFormat", false);
			ht = DoubleOrNull(partManager, "ht");
			hidden = BoolOr(partManager, "hidden", false);
			customHeight = BoolOr(partManager, "customHeight", false);
			outlineLevel = (byte)UIntOr(partManager, "outlineLevel", 0);
			collapsed = BoolOr(partManager, "collapsed", false);
			thickTop = BoolOr(partManager, "thickTop", false);
			thickBot = BoolOr(partManager, "thickBot", false);
			ph = BoolOr(partManager, "ph", false);
		}

		/// <summary>A row of the cached cells of an external workbook: its number.</summary>
		internal static void ReadRowElement(XmlPartManagerBase partManager, out uint r)
		{
			r = UIntOr(partManager, "r", 0);
		}

		internal static void WriteRowElement(XmlPartManagerBase partManager, uint r)
		{
			Start(partManager, "row");
			Write(partManager, "r", (uint?)r);
		}

		internal static void WriteRowElement(XmlPartManagerBase partManager, uint r, List<string> spans, uint s, bool customFormat, double? ht, bool hidden, bool customHeight, byte outlineLevel, bool collapsed, bool thickTop, bool thickBot, bool ph)
		{
			Start(partManager, "row");
			Write(partManager, "r", (uint?)r);
			if (spans != null && spans.Count > 0)
				Write(partManager, "spans", string.Join(" ", spans));
			Write(partManager, "s", s, 0);
			Write(partManager, "customFormat", customFormat, false);
			Write(partManager, "ht", ht);
			Write(partManager, "hidden", hidden, false);
			Write(partManager, "customHeight", customHeight, false);
			Write(partManager, "outlineLevel", (uint)outlineLevel, 0);
			Write(partManager, "collapsed", collapsed, false);
			Write(partManager, "thickTop", thickTop, false);
			Write(partManager, "thickBot", thickBot, false);
			Write(partManager, "ph", ph, false);
		}

		internal static void ReadCElement(XmlPartManagerBase partManager, out string r, out uint s, out ST_CellType t, out uint cm, out uint vm, out bool ph)
		{
			r = Attribute(partManager, "r");
			s = UIntOr(partManager, "s", 0);
			t = EnumOr(partManager, "t", ST_CellType.n);
			cm = UIntOr(partManager, "cm", 0);
			vm = UIntOr(partManager, "vm", 0);
			ph = BoolOr(partManager, "ph", false);
		}

		internal static void WriteCElement(XmlPartManagerBase partManager, string r, uint s, ST_CellType t, int cm, int vm, bool ph)
		{
			Start(partManager, "c");
			Write(partManager, "r", r);
			Write(partManager, "s", s, 0);
			if (t != ST_CellType.n)
				Write(partManager, "t", (ST_CellType?)t);
			Write(partManager, "cm", (uint)cm, 0);
			Write(partManager, "vm", (uint)vm, 0);
			Write(partManager, "ph", ph, false);
		}

		/// <summary>A cached cell of an external workbook: its reference, type and value metadata.</summary>
		internal static void ReadCellElement(XmlPartManagerBase partManager, out string r, out ST_CellType t, out uint vm)
		{
			r = Attribute(partManager, "r");
			t = EnumOr(partManager, "t", ST_CellType.n);
			vm = UIntOr(partManager, "vm", 0);
		}

		internal static void WriteCellElement(XmlPartManagerBase partManager, string r, ST_CellType t, int vm)
		{
			Start(partManager, "cell");
			Write(partManager, "r", r);
			if (t != ST_CellType.n)
				Write(partManager, "t", (ST_CellType?)t);
			Write(partManager, "vm", (uint)vm, 0);
		}

		internal static void ReadFElement(XmlPartManagerBase partManager, out ST_CellFormulaType t, out bool aca, out string @ref, out bool dt2D, out bool dtr, out bool del1, out bool del2, out string r1, out string r2, out bool ca, out uint? si, out bool bx, out string formula)
		{
			t = EnumOr(partManager, "t", ST_CellFormulaType.normal);
			aca = BoolOr(partManager, "aca", false);
			@ref = Attribute(partManager, "ref");
			dt2D = BoolOr(partManager, "dt2D", false);
			dtr = BoolOr(partManager, "dtr", false);
			del1 = BoolOr(partManager, "del1", false);
			del2 = BoolOr(partManager, "del2", false);
			r1 = Attribute(partManager, "r1");
			r2 = Attribute(partManager, "r2");
			ca = BoolOr(partManager, "ca", false);
			si = UInt(partManager, "si");
			bx = BoolOr(partManager, "bx", false);
			// An empty f element (a cell of a shared formula's group other than its first) has no text.
			formula = Text(partManager);
			if (formula != null && formula.Length == 0)
				formula = null;
		}

		internal static void WriteFElement(XmlPartManagerBase partManager, string formula, ST_CellFormulaType t, bool aca, string @ref, bool dt2D, bool dtr, bool del1, bool del2, string r1, string r2, bool ca, uint? si, bool bx)
		{
			Start(partManager, "f");
			if (t != ST_CellFormulaType.normal)
				Write(partManager, "t", (ST_CellFormulaType?)t);
			Write(partManager, "aca", aca, false);
			Write(partManager, "ref", @ref);
			Write(partManager, "dt2D", dt2D, false);
			Write(partManager, "dtr", dtr, false);
			Write(partManager, "del1", del1, false);
			Write(partManager, "del2", del2, false);
			Write(partManager, "r1", r1);
			Write(partManager, "r2", r2);
			Write(partManager, "ca", ca, false);
			Write(partManager, "si", si);
			Write(partManager, "bx", bx, false);
			if (formula != null)
				partManager.XmlWriteManager.WriteString(formula);
		}

		/// <summary>A cell's value element with its text.</summary>
		internal static void WriteVElement(XmlPartManagerBase partManager, string value)
		{
			WriteText(partManager, "v", value);
		}

		/// <summary>A cell's value element; text with space at either end keeps it (xml:space preserve).</summary>
		internal static void WriteVElementFast(XmlPartManagerBase partManager, string value, bool preserveSpace)
		{
			Start(partManager, "v");
			if (preserveSpace)
				partManager.XmlWriteManager.WriteAttribute("http://www.w3.org/XML/1998/namespace/space", "preserve");
			partManager.XmlWriteManager.WriteString(value ?? string.Empty);
		}

		internal static void ReadMergeCellsElement(XmlPartManagerBase partManager, out uint? count)
		{
			ReadCount(partManager, out count);
		}

		internal static void WriteMergeCellsElement(XmlPartManagerBase partManager, uint count) { StartWithCount(partManager, "mergeCells", count); }

		internal static void ReadMergeCellElement(XmlPartManagerBase partManager, out string @ref)
		{
			@ref = Attribute(partManager, "ref");
		}

		internal static void WriteMergeCellElement(XmlPartManagerBase partManager, string @ref)
		{
			Start(partManager, "mergeCell");
			Write(partManager, "ref", @ref);
		}

		internal static void ReadSheetCalcPrElement(XmlPartManagerBase partManager, out bool fullCalcOnLoad)
		{
			fullCalcOnLoad = BoolOr(partManager, "fullCalcOnLoad", false);
		}

		internal static void WriteSheetCalcPrElement(XmlPartManagerBase partManager, bool fullCalcOnLoad)
		{
			Start(partManager, "sheetCalcPr");
			Write(partManager, "fullCalcOnLoad", fullCalcOnLoad, false);
		}

		internal static void WriteHyperlinksElement(XmlPartManagerBase partManager) { Start(partManager, "hyperlinks"); }

		internal static void ReadHyperlinkElement(XmlPartManagerBase partManager, out string @ref, out string id, out string location, out string tooltip, out string display)
		{
			@ref = Attribute(partManager, "ref");
			id = Rid(partManager);
			location = Attribute(partManager, "location");
			tooltip = Attribute(partManager, "tooltip");
			display = Attribute(partManager, "display");
		}

		internal static void WriteHyperlinkElement(XmlPartManagerBase partManager, string @ref, string id, string location, string tooltip, string display)
		{
			Start(partManager, "hyperlink");
			Write(partManager, "ref", @ref);
			WriteRid(partManager, id);
			Write(partManager, "location", location);
			Write(partManager, "tooltip", tooltip);
			Write(partManager, "display", display);
		}

		#endregion // Cells
	}
}
