using System;
using System.Collections.Generic;
using System.Globalization;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions
{
	using Infragistics.Documents.OfficeOpenXml.Excel;

	// The elements of a sheet beside its cells: protection, printing, filters and sorting, data
	// validation, conditional formats, the parts it relates to, and those of tables and external links.
	internal sealed partial class SpreadsheetMLMain
	{
		#region Protection

		internal static void ReadSheetProtectionElement(XmlPartManagerBase partManager, out ST_UnsignedShortHex? password, out bool sheet, out bool objects, out bool scenarios, out bool formatCells, out bool formatColumns, out bool formatRows, out bool insertColumns, out bool insertRows, out bool insertHyperlinks, out bool deleteColumns, out bool deleteRows, out bool selectLockedCells, out bool sort, out bool autoFilter, out bool pivotTables, out bool selectUnlockedCells)
		{
			password = UShortHex(partManager, "password");
			ReadSheetProtectionFlags(partManager, out sheet, out objects, out scenarios, out formatCells, out formatColumns, out formatRows, out insertColumns, out insertRows, out insertHyperlinks, out deleteColumns, out deleteRows, out selectLockedCells, out sort, out autoFilter, out pivotTables, out selectUnlockedCells);
		}

		internal static void ReadSheetProtectionElement(XmlPartManagerBase partManager, out string algorithmName, out string hashValue, out string saltValue, out uint? spinCount, out bool sheet, out bool objects, out bool scenarios, out bool formatCells, out bool formatColumns, out bool formatRows, out bool insertColumns, out bool insertRows, out bool insertHyperlinks, out bool deleteColumns, out bool deleteRows, out bool selectLockedCells, out bool sort, out bool autoFilter, out bool pivotTables, out bool selectUnlockedCells)
		{
			algorithmName = Attribute(partManager, "algorithmName");
			hashValue = Attribute(partManager, "hashValue");
			saltValue = Attribute(partManager, "saltValue");
			spinCount = UInt(partManager, "spinCount");
			ReadSheetProtectionFlags(partManager, out sheet, out objects, out scenarios, out formatCells, out formatColumns, out formatRows, out insertColumns, out insertRows, out insertHyperlinks, out deleteColumns, out deleteRows, out selectLockedCells, out sort, out autoFilter, out pivotTables, out selectUnlockedCells);
		}

		// True for a locked action; the schema locks formatting, inserting, deleting, sorting,
		// filtering and pivot tables by default and leaves the rest open.
		private static void ReadSheetProtectionFlags(XmlPartManagerBase partManager, out bool sheet, out bool objects, out bool scenarios, out bool formatCells, out bool formatColumns, out bool formatRows, out bool insertColumns, out bool insertRows, out bool insertHyperlinks, out bool deleteColumns, out bool deleteRows, out bool selectLockedCells, out bool sort, out bool autoFilter, out bool pivotTables, out bool selectUnlockedCells)
		{
			sheet = BoolOr(partManager, "sheet", false);
			objects = BoolOr(partManager, "objects", false);
			scenarios = BoolOr(partManager, "scenarios", false);
			formatCells = BoolOr(partManager, "formatCells", true);
			formatColumns = BoolOr(partManager, "formatColumns", true);
			formatRows = BoolOr(partManager, "formatRows", true);
			insertColumns = BoolOr(partManager, "insertColumns", true);
			insertRows = BoolOr(partManager, "insertRows", true);
			insertHyperlinks = BoolOr(partManager, "insertHyperlinks", true);
			deleteColumns = BoolOr(partManager, "deleteColumns", true);
			deleteRows = BoolOr(partManager, "deleteRows", true);
			selectLockedCells = BoolOr(partManager, "selectLockedCells", false);
			sort = BoolOr(partManager, "sort", true);
			autoFilter = BoolOr(partManager, "autoFilter", true);
			pivotTables = BoolOr(partManager, "pivotTables", true);
			selectUnlockedCells = BoolOr(partManager, "selectUnlockedCells", false);
		}

		internal static void WriteSheetProtectionElement(XmlPartManagerBase partManager, ST_UnsignedShortHex? password, bool sheet, bool objects, bool scenarios, bool formatCells, bool formatColumns, bool formatRows, bool insertColumns, bool insertRows, bool insertHyperlinks, bool deleteColumns, bool deleteRows, bool selectLockedCells, bool sort, bool autoFilter, bool pivotTables, bool selectUnlockedCells)
		{
			Start(partManager, "sheetProtection");
			if (password != null)
				Write(partManager, "password", password.Value.ToString());
			WriteSheetProtectionFlags(partManager, sheet, objects, scenarios, formatCells, formatColumns, formatRows, insertColumns, insertRows, insertHyperlinks, deleteColumns, deleteRows, selectLockedCells, sort, autoFilter, pivotTables, selectUnlockedCells);
		}

		internal static void WriteSheetProtectionElement(XmlPartManagerBase partManager, string algorithmName, string hashValue, string saltValue, uint? spinCount, bool sheet, bool objects, bool scenarios, bool formatCells, bool formatColumns, bool formatRows, bool insertColumns, bool insertRows, bool insertHyperlinks, bool deleteColumns, bool deleteRows, bool selectLockedCells, bool sort, bool autoFilter, bool pivotTables, bool selectUnlockedCells)
		{
			Start(partManager, "sheetProtection");
			Write(partManager, "algorithmName", algorithmName);
			Write(partManager, "hashValue", hashValue);
			Write(partManager, "saltValue", saltValue);
			Write(partManager, "spinCount", spinCount);
			WriteSheetProtectionFlags(partManager, sheet, objects, scenarios, formatCells, formatColumns, formatRows, insertColumns, insertRows, insertHyperlinks, deleteColumns, deleteRows, selectLockedCells, sort, autoFilter, pivotTables, selectUnlockedCells);
		}

		private static void WriteSheetProtectionFlags(XmlPartManagerBase partManager, bool sheet, bool objects, bool scenarios, bool formatCells, bool formatColumns, bool formatRows, bool insertColumns, bool insertRows, bool insertHyperlinks, bool deleteColumns, bool deleteRows, bool selectLockedCells, bool sort, bool autoFilter, bool pivotTables, bool selectUnlockedCells)
		{
			Write(partManager, "sheet", sheet, false);
			Write(partManager, "objects", objects, false);
			Write(partManager, "scenarios", scenarios, false);
			Write(partManager, "formatCells", formatCells, true);
			Write(partManager, "formatColumns", formatColumns, true);
			Write(partManager, "formatRows", formatRows, true);
			Write(partManager, "insertColumns", insertColumns, true);
			Write(partManager, "insertRows", insertRows, true);
			Write(partManager, "insertHyperlinks", insertHyperlinks, true);
			Write(partManager, "deleteColumns", deleteColumns, true);
			Write(partManager, "deleteRows", deleteRows, true);
			Write(partManager, "selectLockedCells", selectLockedCells, false);
			Write(partManager, "sort", sort, true);
			Write(partManager, "autoFilter", autoFilter, true);
			Write(partManager, "pivotTables", pivotTables, true);
			Write(partManager, "selectUnlockedCells", selectUnlockedCells, false);
		}

		internal static void ReadChartSheetProtectionElement(XmlPartManagerBase partManager, out ST_UnsignedShortHex? password, out bool objects, out bool content)
		{
			password = UShortHex(partManager, "password");
			objects = BoolOr(partManager, "objects", false);
			content = BoolOr(partManager, "content", false);
		}

		internal static void ReadChartSheetProtectionElement(XmlPartManagerBase partManager, out string algorithmName, out string hashValue, out string saltValue, out uint? spinCount, out bool objects, out bool content)
		{
			algorithmName = Attribute(partManager, "algorithmName");
			hashValue = Attribute(partManager, "hashValue");
			saltValue = Attribute(partManager, "saltValue");
			spinCount = UInt(partManager, "spinCount");
			objects = BoolOr(partManager, "objects", false);
			content = BoolOr(partManager, "content", false);
		}

		internal static void WriteChartSheetProtectionElement(XmlPartManagerBase partManager, ST_UnsignedShortHex? password, bool objects, bool content)
		{
			Start(partManager, "sheetProtection");
			if (password != null)
				Write(partManager, "password", password.Value.ToString());
			Write(partManager, "content", content, false);
			Write(partManager, "objects", objects, false);
		}

		internal static void WriteChartSheetProtectionElement(XmlPartManagerBase partManager, string algorithmName, string hashValue, string saltValue, uint? spinCount, bool objects, bool content)
		{
			Start(partManager, "sheetProtection");
			Write(partManager, "algorithmName", algorithmName);
			Write(partManager, "hashValue", hashValue);
			Write(partManager, "saltValue", saltValue);
			Write(partManager, "spinCount", spinCount);
			Write(partManager, "content", content, false);
			Write(partManager, "objects", objects, false);
		}

		internal static void WriteProtectedRangesElement(XmlPartManagerBase partManager) { Start(partManager, "protectedRanges"); }

		internal static void ReadProtectedRangeElement(XmlPartManagerBase partManager, out string securityDescriptor, out string sqref, out string name, out ST_UnsignedShortHex? password)
		{
			securityDescriptor = Attribute(partManager, "securityDescriptor");
			sqref = Attribute(partManager, "sqref");
			name = Attribute(partManager, "name");
			password = UShortHex(partManager, "password");
		}

		internal static void ReadProtectedRangeElement(XmlPartManagerBase partManager, out string securityDescriptor, out string sqref, out string name, out string algorithmName, out string hashValue, out string saltValue, out uint? spinCount)
		{
			securityDescriptor = Attribute(partManager, "securityDescriptor");
			sqref = Attribute(partManager, "sqref");
			name = Attribute(partManager, "name");
			algorithmName = Attribute(partManager, "algorithmName");
			hashValue = Attribute(partManager, "hashValue");
			saltValue = Attribute(partManager, "saltValue");
			spinCount = UInt(partManager, "spinCount");
		}

		internal static void WriteProtectedRangeElement(XmlPartManagerBase partManager, string securityDescriptor, string sqref, string name, ST_UnsignedShortHex? password)
		{
			Start(partManager, "protectedRange");
			if (password != null)
				Write(partManager, "password", password.Value.ToString());
			Write(partManager, "sqref", sqref);
			Write(partManager, "name", name);
			Write(partManager, "securityDescriptor", securityDescriptor);
		}

		internal static void WriteProtectedRangeElement(XmlPartManagerBase partManager, string securityDescriptor, string sqref, string name, string algorithmName, string hashValue, string saltValue, uint? spinCount)
		{
			Start(partManager, "protectedRange");
			Write(partManager, "sqref", sqref);
			Write(partManager, "name", name);
			Write(partManager, "securityDescriptor", securityDescriptor);
			Write(partManager, "algorithmName", algorithmName);
			Write(partManager, "hashValue", hashValue);
			Write(partManager, "saltValue", saltValue);
			Write(partManager, "spinCount", spinCount);
		}

		#endregion // Protection

		#region Printing

		internal static void ReadPrintOptionsElement(XmlPartManagerBase partManager, out bool horizontalCentered, out bool verticalCentered, out bool headings, out bool gridLines, out bool gridLinesSet)
		{
			horizontalCentered = BoolOr(partManager, "horizontalCentered", false);
			verticalCentered = BoolOr(partManager, "verticalCentered", false);
			headings = BoolOr(partManager, "headings", false);
			gridLines = BoolOr(partManager, "gridLines", false);
			gridLinesSet = BoolOr(partManager, "gridLinesSet", true);
		}

		internal static void WritePrintOptionsElement(XmlPartManagerBase partManager, bool horizontalCentered, bool verticalCentered, bool headings, bool gridLines, bool gridLinesSet)
		{
			Start(partManager, "printOptions");
			Write(partManager, "horizontalCentered", horizontalCentered, false);
			Write(partManager, "verticalCentered", verticalCentered, false);
			Write(partManager, "headings", headings, false);
			Write(partManager, "gridLines", gridLines, false);
			Write(partManager, "gridLinesSet", gridLinesSet, true);
		}

		internal static void ReadPageMarginsElement(XmlPartManagerBase partManager, out double left, out double right, out double top, out double bottom, out double header, out double footer)
		{
			left = Double(partManager, "left", 0.7);
			right = Double(partManager, "right", 0.7);
			top = Double(partManager, "top", 0.75);
			bottom = Double(partManager, "bottom", 0.75);
			header = Double(partManager, "header", 0.3);
			footer = Double(partManager, "footer", 0.3);
		}

		internal static void WritePageMarginsElement(XmlPartManagerBase partManager, double left, double right, double top, double bottom, double header, double footer)
		{
			Start(partManager, "pageMargins");
			Write(partManager, "left", (double?)left);
			Write(partManager, "right", (double?)right);
			Write(partManager, "top", (double?)top);
			Write(partManager, "bottom", (double?)bottom);
			Write(partManager, "header", (double?)header);
			Write(partManager, "footer", (double?)footer);
		}

		internal static void ReadPageSetupElement(XmlPartManagerBase partManager, out uint paperSize, out string paperHeight, out string paperWidth, out uint scale, out uint firstPageNumber, out uint fitToWidth, out uint fitToHeight, out ST_PageOrder pageOrder, out ST_Orientation orientation, out bool usePrinterDefaults, out bool blackAndWhite, out bool draft, out ST_CellComments cellComments, out bool useFirstPageNumber, out ST_PrintError errors, out uint horizontalDpi, out uint verticalDpi, out uint copies, out string id)
		{
			paperSize = UIntOr(partManager, "paperSize", 1);
			paperHeight = Attribute(partManager, "paperHeight");
			paperWidth = Attribute(partManager, "paperWidth");
			scale = UIntOr(partManager, "scale", 100);
			firstPageNumber = UIntOr(partManager, "firstPageNumber", 1);
			fitToWidth = UIntOr(partManager, "fitToWidth", 1);
			fitToHeight = UIntOr(partManager, "fitToHeight", 1);
			pageOrder = EnumOr(partManager, "pageOrder", ST_PageOrder.downThenOver);
			orientation = EnumOr(partManager, "orientation", ST_Orientation.@default);
			usePrinterDefaults = BoolOr(partManager, "usePrinterDefaults", true);
			blackAndWhite = BoolOr(partManager, "blackAndWhite", false);
			draft = BoolOr(partManager, "draft", false);
			cellComments = EnumOr(partManager, "cellComments", ST_CellComments.none);
			useFirstPageNumber = BoolOr(partManager, "useFirstPageNumber", false);
			errors = EnumOr(partManager, "errors", ST_PrintError.displayed);
			horizontalDpi = UIntOr(partManager, "horizontalDpi", 600);
			verticalDpi = UIntOr(partManager, "verticalDpi", 600);
			copies = UIntOr(partManager, "copies", 1);
			id = Rid(partManager);
		}

		internal static void WritePageSetupElement(XmlPartManagerBase partManager, uint paperSize, string paperHeight, string paperWidth, uint scale, uint firstPageNumber, uint fitToWidth, uint fitToHeight, ST_PageOrder pageOrder, ST_Orientation orientation, bool usePrinterDefaults, bool blackAndWhite, bool draft, ST_CellComments cellComments, bool useFirstPageNumber, ST_PrintError errors, uint horizontalDpi, uint verticalDpi, uint copies, string id)
		{
			Start(partManager, "pageSetup");
			Write(partManager, "paperSize", paperSize, 1);
			Write(partManager, "paperHeight", paperHeight);
			Write(partManager, "paperWidth", paperWidth);
			Write(partManager, "scale", scale, 100);
			Write(partManager, "firstPageNumber", firstPageNumber, 1);
			Write(partManager, "fitToWidth", fitToWidth, 1);
			Write(partManager, "fitToHeight", fitToHeight, 1);
			if (pageOrder != ST_PageOrder.downThenOver)
				Write(partManager, "pageOrder", (ST_PageOrder?)pageOrder);
			if (orientation != ST_Orientation.@default)
				Write(partManager, "orientation", (ST_Orientation?)orientation);
			Write(partManager, "usePrinterDefaults", usePrinterDefaults, true);
			Write(partManager, "blackAndWhite", blackAndWhite, false);
			Write(partManager, "draft", draft, false);
			if (cellComments != ST_CellComments.none)
				Write(partManager, "cellComments", (ST_CellComments?)cellComments);
			Write(partManager, "useFirstPageNumber", useFirstPageNumber, false);
			if (errors != ST_PrintError.displayed)
				Write(partManager, "errors", (ST_PrintError?)errors);
			Write(partManager, "horizontalDpi", horizontalDpi, 600);
			Write(partManager, "verticalDpi", verticalDpi, 600);
			Write(partManager, "copies", copies, 1);
			WriteRid(partManager, id);
		}

		/// <summary>The page setup of a chart sheet, whose scale and page fitting are those of the chart.</summary>
		internal static void WritePageSetupElement(XmlPartManagerBase partManager, uint paperSize, string paperHeight, string paperWidth, int scale, uint firstPageNumber, int fitToWidth, int fitToHeight, ST_PageOrder pageOrder, ST_Orientation orientation, bool usePrinterDefaults, bool blackAndWhite, bool draft, ST_CellComments cellComments, bool useFirstPageNumber, ST_PrintError errors, uint horizontalDpi, uint verticalDpi, uint copies, string id)
		{
			WritePageSetupElement(partManager, paperSize, paperHeight, paperWidth, (uint)scale, firstPageNumber, (uint)fitToWidth, (uint)fitToHeight, pageOrder, orientation, usePrinterDefaults, blackAndWhite, draft, cellComments, useFirstPageNumber, errors, horizontalDpi, verticalDpi, copies, id);
		}

		internal static void ReadHeaderFooterElement(XmlPartManagerBase partManager, out bool differentOddEven, out bool differentFirst, out bool scaleWithDoc, out bool alignWithMargins)
		{
			differentOddEven = BoolOr(partManager, "differentOddEven", false);
			differentFirst = BoolOr(partManager, "differentFirst", false);
			scaleWithDoc = BoolOr(partManager, "scaleWithDoc", true);
			alignWithMargins = BoolOr(partManager, "alignWithMargins", true);
		}

		internal static void WriteHeaderFooterElement(XmlPartManagerBase partManager, bool differentOddEven, bool differentFirst, bool scaleWithDoc, bool alignWithMargins)
		{
			Start(partManager, "headerFooter");
			Write(partManager, "differentOddEven", differentOddEven, false);
			Write(partManager, "differentFirst", differentFirst, false);
			Write(partManager, "scaleWithDoc", scaleWithDoc, true);
			Write(partManager, "alignWithMargins", alignWithMargins, true);
		}

		internal static void ReadOddHeaderElement(XmlPartManagerBase partManager, out string text) { text = Text(partManager); }

		internal static void ReadOddFooterElement(XmlPartManagerBase partManager, out string text) { text = Text(partManager); }

		internal static void WriteOddHeaderElement(XmlPartManagerBase partManager, string text) { WriteText(partManager, "oddHeader", text); }

		internal static void WriteOddFooterElement(XmlPartManagerBase partManager, string text) { WriteText(partManager, "oddFooter", text); }

		internal static void ReadRowBreaksElement(XmlPartManagerBase partManager, out uint count, out uint manualBreakCount)
		{
			count = UIntOr(partManager, "count", 0);
			manualBreakCount = UIntOr(partManager, "manualBreakCount", 0);
		}

		internal static void ReadColBreaksElement(XmlPartManagerBase partManager, out uint count, out uint manualBreakCount)
		{
			count = UIntOr(partManager, "count", 0);
			manualBreakCount = UIntOr(partManager, "manualBreakCount", 0);
		}

		internal static void WriteRowBreaksElement(XmlPartManagerBase partManager, uint count, uint manualBreakCount)
		{
			Start(partManager, "rowBreaks");
			Write(partManager, "count", count, 0);
			Write(partManager, "manualBreakCount", manualBreakCount, 0);
		}

		internal static void WriteColBreaksElement(XmlPartManagerBase partManager, uint count, uint manualBreakCount)
		{
			Start(partManager, "colBreaks");
			Write(partManager, "count", count, 0);
			Write(partManager, "manualBreakCount", manualBreakCount, 0);
		}

		internal static void ReadBrkElement(XmlPartManagerBase partManager, out uint id, out uint? min, out uint? max, out bool man, out bool pt)
		{
			id = UIntOr(partManager, "id", 0);
			min = UInt(partManager, "min");
			max = UInt(partManager, "max");
			man = BoolOr(partManager, "man", false);
			pt = BoolOr(partManager, "pt", false);
		}

		internal static void WriteBrkElement(XmlPartManagerBase partManager, uint id, uint? min, uint? max, bool man, bool pt)
		{
			Start(partManager, "brk");
			Write(partManager, "id", id, 0);
			Write(partManager, "min", min);
			Write(partManager, "max", max);
			Write(partManager, "man", man, false);
			Write(partManager, "pt", pt, false);
		}

		#endregion // Printing

		#region Related parts

		internal static void ReadDrawingElement(XmlPartManagerBase partManager, out string id) { id = Rid(partManager); }

		internal static void WriteDrawingElement(XmlPartManagerBase partManager, string id)
		{
			Start(partManager, "drawing");
			WriteRid(partManager, id);
		}

		internal static void ReadLegacyDrawingElement(XmlPartManagerBase partManager, out string id) { id = Rid(partManager); }

		internal static void WriteLegacyDrawingElement(XmlPartManagerBase partManager, string id)
		{
			Start(partManager, "legacyDrawing");
			WriteRid(partManager, id);
		}

		internal static void ReadLegacyDrawingHFElement(XmlPartManagerBase partManager, out string id) { id = Rid(partManager); }

		internal static void WriteLegacyDrawingHFElement(XmlPartManagerBase partManager, string id)
		{
			Start(partManager, "legacyDrawingHF");
			WriteRid(partManager, id);
		}

		internal static void ReadPictureElement(XmlPartManagerBase partManager, out string id) { id = Rid(partManager); }

		internal static void WritePictureElement(XmlPartManagerBase partManager, string id)
		{
			Start(partManager, "picture");
			WriteRid(partManager, id);
		}

		internal static void ReadTablePartsElement(XmlPartManagerBase partManager, out uint? count) { ReadCount(partManager, out count); }

		internal static void WriteTablePartsElement(XmlPartManagerBase partManager, uint count) { StartWithCount(partManager, "tableParts", count); }

		internal static void ReadTablePartElement(XmlPartManagerBase partManager, out string id) { id = Rid(partManager); }

		internal static void WriteTablePartElement(XmlPartManagerBase partManager, string id)
		{
			Start(partManager, "tablePart");
			WriteRid(partManager, id);
		}

		internal static void WriteControlsElement(XmlPartManagerBase partManager) { Start(partManager, "controls"); }

		internal static void ReadControlElement(XmlPartManagerBase partManager, out uint shapeId, out string id, out string name)
		{
			shapeId = UIntOr(partManager, "shapeId", 0);
			id = Rid(partManager);
			name = Attribute(partManager, "name");
		}

		internal static void WriteControlElement(XmlPartManagerBase partManager, uint shapeId, string id, string name)
		{
			Start(partManager, "control");
			Write(partManager, "shapeId", (uint?)shapeId);
			WriteRid(partManager, id);
			Write(partManager, "name", name);
		}

		internal static void ReadControlPrElement(XmlPartManagerBase partManager, out bool autoFill, out bool autoLine, out bool autoPict, out bool defaultSize, out bool disabled, out bool locked, out bool print, out bool recalcAlways, out bool uiObject, out string altText, out string cf, out string id, out string linkedCell, out string listFillRange, out string macro)
		{
			autoFill = BoolOr(partManager, "autoFill", true);
			autoLine = BoolOr(partManager, "autoLine", true);
			autoPict = BoolOr(partManager, "autoPict", true);
			defaultSize = BoolOr(partManager, "defaultSize", true);
			disabled = BoolOr(partManager, "disabled", false);
			locked = BoolOr(partManager, "locked", true);
			print = BoolOr(partManager, "print", true);
			recalcAlways = BoolOr(partManager, "recalcAlways", false);
			uiObject = BoolOr(partManager, "uiObject", false);
			altText = Attribute(partManager, "altText");
			cf = Attribute(partManager, "cf") ?? "pict";
			id = Rid(partManager);
			linkedCell = Attribute(partManager, "linkedCell");
			listFillRange = Attribute(partManager, "listFillRange");
			macro = Attribute(partManager, "macro");
		}

		internal static void WriteExtLstElement(XmlPartManagerBase partManager) { Start(partManager, "extLst"); }

		internal static void ReadExtElement(XmlPartManagerBase partManager, out string uri) { uri = Attribute(partManager, "uri"); }

		/// <summary>An extension of the extension list, with the namespace its content is in declared on it.</summary>
		internal static void WriteExtElement(XmlPartManagerBase partManager, string uri, Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions.XmlNamespaceDefinitionBase contentNamespace)
		{
			Start(partManager, "ext");
			if (contentNamespace != null)
				partManager.XmlWriteManager.WriteNamespaceDeclaration(contentNamespace);
			Write(partManager, "uri", uri);
		}

		internal static void WriteCustomSheetViewsElement(XmlPartManagerBase partManager) { Start(partManager, "customSheetViews"); }

		internal static void ReadCustomSheetViewElement(XmlPartManagerBase partManager, out ST_Guid guid, out uint scale, out uint colorId, out bool showPageBreaks, out bool showFormulas, out bool showGridLines, out bool showRowCol, out bool outlineSymbols, out bool zeroValues, out ST_SheetState state, out bool fitToPage, out ST_SheetViewType view, out bool showRuler, out string topLeftCell)
		{
			string id = Attribute(partManager, "guid");
			guid = id == null ? default(ST_Guid) : ST_Guid.Parse(id);
			scale = UIntOr(partManager, "scale", 100);
			colorId = UIntOr(partManager, "colorId", 64);
			showPageBreaks = BoolOr(partManager, "showPageBreaks", false);
			showFormulas = BoolOr(partManager, "showFormulas", false);
			showGridLines = BoolOr(partManager, "showGridLines", true);
			showRowCol = BoolOr(partManager, "showRowCol", true);
			outlineSymbols = BoolOr(partManager, "outlineSymbols", true);
			zeroValues = BoolOr(partManager, "zeroValues", true);
			state = EnumOr(partManager, "state", ST_SheetState.visible);
			fitToPage = BoolOr(partManager, "fitToPage", false);
			view = EnumOr(partManager, "view", ST_SheetViewType.normal);
			showRuler = BoolOr(partManager, "showRuler", true);
			topLeftCell = Attribute(partManager, "topLeftCell");
		}

		internal static void WriteCustomSheetViewElement(XmlPartManagerBase partManager, ST_Guid guid, uint scale, uint colorId, bool showPageBreaks, bool showFormulas, bool showGridLines, bool showRowCol, bool outlineSymbols, bool zeroValues, bool fitToPage, bool printArea, bool filter, bool showAutoFilter, bool hiddenRows, bool hiddenColumns, ST_SheetState state, bool filterUnique, ST_SheetViewType view, bool showRuler, string topLeftCell)
		{
			Start(partManager, "customSheetView");
			Write(partManager, "guid", guid.ToString());
			Write(partManager, "scale", scale, 100);
			Write(partManager, "colorId", colorId, 64);
			Write(partManager, "showPageBreaks", showPageBreaks, false);
			Write(partManager, "showFormulas", showFormulas, false);
			Write(partManager, "showGridLines", showGridLines, true);
			Write(partManager, "showRowCol", showRowCol, true);
			Write(partManager, "outlineSymbols", outlineSymbols, true);
			Write(partManager, "zeroValues", zeroValues, true);
			Write(partManager, "fitToPage", fitToPage, false);
			Write(partManager, "printArea", printArea, false);
			Write(partManager, "filter", filter, false);
			Write(partManager, "showAutoFilter", showAutoFilter, false);
			Write(partManager, "hiddenRows", hiddenRows, false);
			Write(partManager, "hiddenColumns", hiddenColumns, false);
			if (state != ST_SheetState.visible)
				Write(partManager, "state", (ST_SheetState?)state);
			Write(partManager, "filterUnique", filterUnique, false);
			if (view != ST_SheetViewType.normal)
				Write(partManager, "view", (ST_SheetViewType?)view);
			Write(partManager, "showRuler", showRuler, true);
			Write(partManager, "topLeftCell", topLeftCell);
		}

		internal static void ReadCustomChartSheetViewElement(XmlPartManagerBase partManager, out ST_Guid guid, out uint scale, out ST_SheetState state, out bool zoomToFit)
		{
			string id = Attribute(partManager, "guid");
			guid = id == null ? default(ST_Guid) : ST_Guid.Parse(id);
			scale = UIntOr(partManager, "scale", 100);
			state = EnumOr(partManager, "state", ST_SheetState.visible);
			zoomToFit = BoolOr(partManager, "zoomToFit", false);
		}

		internal static void WriteCustomChartSheetViewElement(XmlPartManagerBase partManager, ST_Guid guid, uint scale, ST_SheetState state, bool zoomToFit)
		{
			Start(partManager, "customSheetView");
			Write(partManager, "guid", guid.ToString());
			Write(partManager, "scale", scale, 100);
			if (state != ST_SheetState.visible)
				Write(partManager, "state", (ST_SheetState?)state);
			Write(partManager, "zoomToFit", zoomToFit, false);
		}

		#endregion // Related parts
	}
}
