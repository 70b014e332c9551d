using System;
using System.Collections.Generic;
using System.Globalization;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions
{
	using Infragistics.Documents.OfficeOpenXml.Excel;

	// The elements of filters and sorting, data validation, conditional formats, tables and
	// external links.
	internal sealed partial class SpreadsheetMLMain
	{
		#region Filters and sorting

		internal static void ReadAutoFilterElement(XmlPartManagerBase partManager, out string @ref) { @ref = Attribute(partManager, "ref"); }

		internal static void WriteAutoFilterElement(XmlPartManagerBase partManager, string @ref)
		{
			Start(partManager, "autoFilter");
			Write(partManager, "ref", @ref);
		}

		internal static void ReadFilterColumnElement(XmlPartManagerBase partManager, out uint colId, out bool hiddenButton, out bool showButton)
		{
			colId = UIntOr(partManager, "colId", 0);
			hiddenButton = BoolOr(partManager, "hiddenButton", false);
			showButton = BoolOr(partManager, "showButton", true);
		}

		internal static void WriteFilterColumnElement(XmlPartManagerBase partManager, uint colId, bool hiddenButton, bool showButton)
		{
			Start(partManager, "filterColumn");
			Write(partManager, "colId", (uint?)colId);
			Write(partManager, "hiddenButton", hiddenButton, false);
			Write(partManager, "showButton", showButton, true);
		}

		internal static void ReadFiltersElement(XmlPartManagerBase partManager, out bool blank, out ST_CalendarType calendarType)
		{
			blank = BoolOr(partManager, "blank", false);
			calendarType = EnumOr(partManager, "calendarType", ST_CalendarType.none);
		}

		internal static void WriteFiltersElement(XmlPartManagerBase partManager, bool blank, ST_CalendarType calendarType)
		{
			Start(partManager, "filters");
			Write(partManager, "blank", blank, false);
			if (calendarType != ST_CalendarType.none)
				Write(partManager, "calendarType", (ST_CalendarType?)calendarType);
		}

		internal static void ReadFilterElement(XmlPartManagerBase partManager, out string val) { val = Attribute(partManager, "val"); }

		internal static void WriteFilterElement(XmlPartManagerBase partManager, string val)
		{
			Start(partManager, "filter");
			Write(partManager, "val", val);
		}

		internal static void ReadDateGroupItemElement(XmlPartManagerBase partManager, out ST_DateTimeGrouping dateTimeGrouping, out ushort year, out ushort? month, out ushort? day, out ushort? hour, out ushort? minute, out ushort? second)
		{
			dateTimeGrouping = EnumOr(partManager, "dateTimeGrouping", ST_DateTimeGrouping.year);
			year = UShort(partManager, "year") ?? 0;
			month = UShort(partManager, "month");
			day = UShort(partManager, "day");
			hour = UShort(partManager, "hour");
			minute = UShort(partManager, "minute");
			second = UShort(partManager, "second");
		}

		internal static void WriteDateGroupItemElement(XmlPartManagerBase partManager, ST_DateTimeGrouping dateTimeGrouping, ushort year, ushort? month, ushort? day, ushort? hour, ushort? minute, ushort? second)
		{
			Start(partManager, "dateGroupItem");
			Write(partManager, "year", (uint?)year);
			Write(partManager, "month", (uint?)month);
			Write(partManager, "day", (uint?)day);
			Write(partManager, "hour", (uint?)hour);
			Write(partManager, "minute", (uint?)minute);
			Write(partManager, "second", (uint?)second);
			Write(partManager, "dateTimeGrouping", (ST_DateTimeGrouping?)dateTimeGrouping);
		}

		internal static void ReadCustomFiltersElement(XmlPartManagerBase partManager, out bool and) { and = BoolOr(partManager, "and", false); }

		internal static void WriteCustomFiltersElement(XmlPartManagerBase partManager, bool and)
		{
			Start(partManager, "customFilters");
			Write(partManager, "and", and, false);
		}

		internal static void ReadCustomFilterElement(XmlPartManagerBase partManager, out string val, out ST_FilterOperator @operator)
		{
			val = Attribute(partManager, "val");
			@operator = EnumOr(partManager, "operator", ST_FilterOperator.equal);
		}

		internal static void WriteCustomFilterElement(XmlPartManagerBase partManager, string val, ST_FilterOperator @operator)
		{
			Start(partManager, "customFilter");
			if (@operator != ST_FilterOperator.equal)
				Write(partManager, "operator", (ST_FilterOperator?)@operator);
			Write(partManager, "val", val);
		}

		internal static void ReadTop10Element(XmlPartManagerBase partManager, out double val, out bool top, out bool percent, out double? filterVal)
		{
			val = Double(partManager, "val", 0);
			top = BoolOr(partManager, "top", true);
			percent = BoolOr(partManager, "percent", false);
			filterVal = DoubleOrNull(partManager, "filterVal");
		}

		internal static void WriteTop10Element(XmlPartManagerBase partManager, int val, bool top, bool percent, double filterVal)
		{
			Start(partManager, "top10");
			Write(partManager, "top", top, true);
			Write(partManager, "percent", percent, false);
			Write(partManager, "val", (int?)val);
			Write(partManager, "filterVal", (double?)filterVal);
		}

		internal static void ReadDynamicFilterElement(XmlPartManagerBase partManager, out ST_DynamicFilterType type, out double? val, out DateTime? valIso, out DateTime? maxValIso)
		{
			type = EnumOr(partManager, "type", ST_DynamicFilterType._null);
			val = DoubleOrNull(partManager, "val");
			valIso = DateTimeOrNull(partManager, "valIso");
			maxValIso = DateTimeOrNull(partManager, "maxValIso");
		}

		internal static void ReadDynamicFilterElement(XmlPartManagerBase partManager, out ST_DynamicFilterType type, out double? val, out double? maxVal)
		{
			type = EnumOr(partManager, "type", ST_DynamicFilterType._null);
			val = DoubleOrNull(partManager, "val");
			maxVal = DoubleOrNull(partManager, "maxVal");
		}

		private static DateTime? DateTimeOrNull(XmlPartManagerBase partManager, string name)
		{
			string value = Attribute(partManager, name);
			return value == null ? (DateTime?)null : System.Xml.XmlConvert.ToDateTime(value, System.Xml.XmlDateTimeSerializationMode.Unspecified);
		}

		internal static void WriteDynamicFilterElement(XmlPartManagerBase partManager, ST_DynamicFilterType type, double? val, double? maxVal)
		{
			Start(partManager, "dynamicFilter");
			Write(partManager, "type", (ST_DynamicFilterType?)type);
			Write(partManager, "val", val);
			Write(partManager, "maxVal", maxVal);
		}

		internal static void WriteDynamicFilterElement(XmlPartManagerBase partManager, ST_DynamicFilterType type, double? val, DateTime? valIso, DateTime? maxValIso)
		{
			Start(partManager, "dynamicFilter");
			Write(partManager, "type", (ST_DynamicFilterType?)type);
			Write(partManager, "val", val);
			if (valIso != null)
				Write(partManager, "valIso", System.Xml.XmlConvert.ToString(valIso.Value, "yyyy-MM-ddTHH:mm:ss"));
			if (maxValIso != null)
				Write(partManager, "maxValIso", System.Xml.XmlConvert.ToString(maxValIso.Value, "yyyy-MM-ddTHH:mm:ss"));
		}

		internal static void ReadColorFilterElement(XmlPartManagerBase partManager, out uint? dxfId, out bool cellColor)
		{
			dxfId = UInt(partManager, "dxfId");
			cellColor = BoolOr(partManager, "cellColor", true);
		}

		internal static void WriteColorFilterElement(XmlPartManagerBase partManager, uint dxfId, bool cellColor)
		{
			Start(partManager, "colorFilter");
			Write(partManager, "dxfId", (uint?)dxfId);
			Write(partManager, "cellColor", cellColor, true);
		}

		internal static void ReadIconFilterElement(XmlPartManagerBase partManager, out ST_IconSetType iconSet, out uint? iconId)
		{
			iconSet = EnumOr(partManager, "iconSet", ST_IconSetType._3Arrows);
			iconId = UInt(partManager, "iconId");
		}

		internal static void WriteIconFilterElement(XmlPartManagerBase partManager, ST_IconSetType iconSet, uint? iconId)
		{
			Start(partManager, "iconFilter");
			Write(partManager, "iconSet", (ST_IconSetType?)iconSet);
			Write(partManager, "iconId", iconId);
		}

		internal static void ReadSortStateElement(XmlPartManagerBase partManager, out string @ref, out bool columnSort, out bool caseSensitive, out ST_SortMethod sortMethod)
		{
			@ref = Attribute(partManager, "ref");
			columnSort = BoolOr(partManager, "columnSort", false);
			caseSensitive = BoolOr(partManager, "caseSensitive", false);
			sortMethod = EnumOr(partManager, "sortMethod", ST_SortMethod.none);
		}

		internal static void WriteSortStateElement(XmlPartManagerBase partManager, string @ref, bool columnSort, bool caseSensitive, ST_SortMethod sortMethod)
		{
			Start(partManager, "sortState");
			Write(partManager, "columnSort", columnSort, false);
			Write(partManager, "caseSensitive", caseSensitive, false);
			if (sortMethod != ST_SortMethod.none)
				Write(partManager, "sortMethod", (ST_SortMethod?)sortMethod);
			Write(partManager, "ref", @ref);
		}

		internal static void ReadSortConditionElement(XmlPartManagerBase partManager, out string @ref, out bool descending, out ST_SortBy sortBy, out string customList, out uint? dxfId, out ST_IconSetType iconSet, out uint? iconId)
		{
			@ref = Attribute(partManager, "ref");
			descending = BoolOr(partManager, "descending", false);
			sortBy = EnumOr(partManager, "sortBy", ST_SortBy.value);
			customList = Attribute(partManager, "customList");
			dxfId = UInt(partManager, "dxfId");
			iconSet = EnumOr(partManager, "iconSet", ST_IconSetType._3Arrows);
			iconId = UInt(partManager, "iconId");
		}

		internal static void WriteSortConditionElement(XmlPartManagerBase partManager, string @ref, bool descending, ST_SortBy sortBy, string customList, uint? dxfId, ST_IconSetType iconSet, uint? iconId)
		{
			Start(partManager, "sortCondition");
			Write(partManager, "descending", descending, false);
			if (sortBy != ST_SortBy.value)
				Write(partManager, "sortBy", (ST_SortBy?)sortBy);
			Write(partManager, "ref", @ref);
			Write(partManager, "customList", customList);
			Write(partManager, "dxfId", dxfId);
			if (sortBy == ST_SortBy.icon)
			{
				Write(partManager, "iconSet", (ST_IconSetType?)iconSet);
				Write(partManager, "iconId", iconId);
			}
		}

		#endregion // Filters and sorting

		#region Data validation and conditional formats

		internal static void ReadDataValidationsElement(XmlPartManagerBase partManager, out bool disablePrompts, out uint? xWindow, out uint? yWindow, out uint? count)
		{
			disablePrompts = BoolOr(partManager, "disablePrompts", false);
			xWindow = UInt(partManager, "xWindow");
			yWindow = UInt(partManager, "yWindow");
			count = UInt(partManager, "count");
		}

		internal static void WriteDataValidationsElement(XmlPartManagerBase partManager, bool disablePrompts, uint? xWindow, uint? yWindow, uint count)
		{
			Start(partManager, "dataValidations");
			Write(partManager, "disablePrompts", disablePrompts, false);
			Write(partManager, "xWindow", xWindow);
			Write(partManager, "yWindow", yWindow);
			Write(partManager, "count", (uint?)count);
		}

		internal static void ReadDataValidationElement(XmlPartManagerBase partManager, out string sqref, out ST_DataValidationType type, out ST_DataValidationErrorStyle errorStyle, out ST_DataValidationImeMode imeMode, out ST_DataValidationOperator @operator, out bool allowBlank, out bool showDropDown, out bool showInputMessage, out bool showErrorMessage, out string errorTitle, out string error, out string promptTitle, out string prompt)
		{
			sqref = Attribute(partManager, "sqref");
			type = EnumOr(partManager, "type", ST_DataValidationType.Any);
			errorStyle = EnumOr(partManager, "errorStyle", ST_DataValidationErrorStyle.stop);
			imeMode = EnumOr(partManager, "imeMode", ST_DataValidationImeMode.noControl);
			@operator = EnumOr(partManager, "operator", ST_DataValidationOperator.Between);
			allowBlank = BoolOr(partManager, "allowBlank", false);
			showDropDown = BoolOr(partManager, "showDropDown", false);
			showInputMessage = BoolOr(partManager, "showInputMessage", false);
			showErrorMessage = BoolOr(partManager, "showErrorMessage", false);
			errorTitle = Attribute(partManager, "errorTitle");
			error = Attribute(partManager, "error");
			promptTitle = Attribute(partManager, "promptTitle");
			prompt = Attribute(partManager, "prompt");
		}

		internal static void WriteDataValidationElement(XmlPartManagerBase partManager, string sqref, ST_DataValidationType type, ST_DataValidationErrorStyle errorStyle, ST_DataValidationImeMode imeMode, ST_DataValidationOperator @operator, bool allowBlank, bool showDropDown, bool showInputMessage, bool showErrorMessage, string errorTitle, string error, string promptTitle, string prompt)
		{
			Start(partManager, "dataValidation");
			if (type != ST_DataValidationType.Any)
				Write(partManager, "type", (ST_DataValidationType?)type);
			if (errorStyle != ST_DataValidationErrorStyle.stop)
				Write(partManager, "errorStyle", (ST_DataValidationErrorStyle?)errorStyle);
			if (imeMode != ST_DataValidationImeMode.noControl)
				Write(partManager, "imeMode", (ST_DataValidationImeMode?)imeMode);
			if (@operator != ST_DataValidationOperator.Between)
				Write(partManager, "operator", (ST_DataValidationOperator?)@operator);
			Write(partManager, "allowBlank", allowBlank, false);
			Write(partManager, "showDropDown", showDropDown, false);
			Write(partManager, "showInputMessage", showInputMessage, false);
			Write(partManager, "showErrorMessage", showErrorMessage, false);
			Write(partManager, "errorTitle", errorTitle);
			Write(partManager, "error", error);
			Write(partManager, "promptTitle", promptTitle);
			Write(partManager, "prompt", prompt);
			Write(partManager, "sqref", sqref);
		}

		internal static void ReadFormula1Element(XmlPartManagerBase partManager, out string formula) { formula = Text(partManager); }

		internal static void ReadFormula2Element(XmlPartManagerBase partManager, out string formula) { formula = Text(partManager); }

		internal static void ReadFormulaElement(XmlPartManagerBase partManager, out string formula) { formula = Text(partManager); }

		internal static void WriteFormula1Element(XmlPartManagerBase partManager, string formula) { WriteText(partManager, "formula1", formula); }

		internal static void WriteFormula2Element(XmlPartManagerBase partManager, string formula) { WriteText(partManager, "formula2", formula); }

		internal static void ReadConditionalFormattingElement(XmlPartManagerBase partManager, out List<string> sqref, out bool pivot)
		{
			sqref = List(partManager, "sqref");
			pivot = BoolOr(partManager, "pivot", false);
		}

		// The cfRule attributes (2007 and x14 cfRule share them; x14 adds id). Type, operator and time
		// period stay schema names.
		internal static void ReadCfRuleElement(XmlPartManagerBase partManager, Infragistics.Documents.Excel.Serialization.Excel2007.CfRuleInfo rule)
		{
			rule.Type = Attribute(partManager, "type");
			rule.DxfId = UInt(partManager, "dxfId");
			rule.Priority = Int(partManager, "priority") ?? 0;
			rule.StopIfTrue = BoolOr(partManager, "stopIfTrue", false);
			rule.AboveAverage = BoolOr(partManager, "aboveAverage", true);
			rule.Percent = BoolOr(partManager, "percent", false);
			rule.Bottom = BoolOr(partManager, "bottom", false);
			rule.Operator = Attribute(partManager, "operator");
			rule.Text = Attribute(partManager, "text");
			rule.TimePeriod = Attribute(partManager, "timePeriod");
			rule.Rank = UInt(partManager, "rank");
			rule.StdDev = Int(partManager, "stdDev");
			rule.EqualAverage = BoolOr(partManager, "equalAverage", false);
			rule.Id = Attribute(partManager, "id");
		}

		internal static void ReadCfvoElement(XmlPartManagerBase partManager, out ST_CfvoType type, out string val, out bool gte)
		{
			type = EnumOr(partManager, "type", ST_CfvoType.num);
			val = Attribute(partManager, "val");
			gte = BoolOr(partManager, "gte", true);
		}

		internal static void ReadDatabarElement(XmlPartManagerBase partManager, out uint? maxLength, out uint? minLength, out bool? showValue)
		{
			maxLength = UInt(partManager, "maxLength");
			minLength = UInt(partManager, "minLength");
			showValue = Bool(partManager, "showValue");
		}

		internal static void ReadIconSetElement(XmlPartManagerBase partManager, out ST_IconSetType iconSet, out bool percent, out bool reverse, out bool? showValue, out bool custom)
		{
			iconSet = EnumOr(partManager, "iconSet", ST_IconSetType._3TrafficLights1);
			percent = BoolOr(partManager, "percent", true);
			reverse = BoolOr(partManager, "reverse", false);
			showValue = Bool(partManager, "showValue");
			custom = BoolOr(partManager, "custom", false);
		}

		internal static void WriteConditionalFormattingElement(XmlPartManagerBase partManager, string sqref, bool pivot)
		{
			Start(partManager, "conditionalFormatting");
			Write(partManager, "pivot", pivot, false);
			Write(partManager, "sqref", sqref);
		}

		internal static void WriteCfRuleElement(XmlPartManagerBase partManager, Infragistics.Documents.Excel.Serialization.Excel2007.CfRuleInfo rule)
		{
			Start(partManager, "cfRule");
			WriteCfRuleAttributes(partManager, rule);
			Write(partManager, "dxfId", rule.DxfId);
		}

		// The cfRule attributes that ReadCfRuleElement reads, but the dxfId (an x14 rule has none) and the id.
		internal static void WriteCfRuleAttributes(XmlPartManagerBase partManager, Infragistics.Documents.Excel.Serialization.Excel2007.CfRuleInfo rule)
		{
			Write(partManager, "type", rule.Type);
			Write(partManager, "priority", (int?)rule.Priority);
			Write(partManager, "stopIfTrue", rule.StopIfTrue, false);
			Write(partManager, "aboveAverage", rule.AboveAverage, true);
			Write(partManager, "percent", rule.Percent, false);
			Write(partManager, "bottom", rule.Bottom, false);
			Write(partManager, "operator", rule.Operator);
			Write(partManager, "text", rule.Text);
			Write(partManager, "timePeriod", rule.TimePeriod);
			Write(partManager, "rank", rule.Rank);
			Write(partManager, "stdDev", rule.StdDev);
			Write(partManager, "equalAverage", rule.EqualAverage, false);
		}

		internal static void WriteFormulaElement(XmlPartManagerBase partManager, string formula) { WriteText(partManager, "formula", formula); }

		internal static void WriteCfvoElement(XmlPartManagerBase partManager, ST_CfvoType type, string val, bool gte)
		{
			Start(partManager, "cfvo");
			Write(partManager, "type", (ST_CfvoType?)type);
			Write(partManager, "val", val);
			Write(partManager, "gte", gte, true);
		}

		internal static void WriteColorScaleElement(XmlPartManagerBase partManager) { Start(partManager, "colorScale"); }

		internal static void WriteDatabarElement(XmlPartManagerBase partManager, uint? maxLength, uint? minLength, bool? showValue)
		{
			Start(partManager, "dataBar");
			Write(partManager, "minLength", minLength);
			Write(partManager, "maxLength", maxLength);
			Write(partManager, "showValue", showValue);
		}

		internal static void WriteIconSetElement(XmlPartManagerBase partManager, ST_IconSetType iconSet, bool percent, bool reverse, bool? showValue)
		{
			Start(partManager, "iconSet");
			if (iconSet != ST_IconSetType._3TrafficLights1)
				Write(partManager, "iconSet", (ST_IconSetType?)iconSet);
			Write(partManager, "showValue", showValue);
			Write(partManager, "percent", percent, true);
			Write(partManager, "reverse", reverse, false);
		}

		#endregion // Data validation and conditional formats

		#region Tables

		internal static void ReadTableElement(XmlPartManagerBase partManager, out uint id, out string name, out string displayName, out string comment, out string @ref, out ST_TableType tableType, out uint headerRowCount, out bool insertRow, out bool insertRowShift, out uint totalsRowCount, out bool totalsRowShown, out bool published, out uint? headerRowDxfId, out uint? dataDxfId, out uint? totalsRowDxfId, out uint? headerRowBorderDxfId, out uint? tableBorderDxfId, out uint? totalsRowBorderDxfId, out string headerRowCellStyle, out string dataCellStyle, out string totalsRowCellStyle, out uint? connectionId)
		{
			id = UIntOr(partManager, "id", 0);
			name = Attribute(partManager, "name");
			displayName = Attribute(partManager, "displayName");
			comment = Attribute(partManager, "comment");
			@ref = Attribute(partManager, "ref");
			tableType = EnumOr(partManager, "tableType", ST_TableType.worksheet);
			headerRowCount = UIntOr(partManager, "headerRowCount", 1);
			insertRow = BoolOr(partManager, "insertRow", false);
			insertRowShift = BoolOr(partManager, "insertRowShift", false);
			totalsRowCount = UIntOr(partManager, "totalsRowCount", 0);
			totalsRowShown = BoolOr(partManager, "totalsRowShown", true);
			published = BoolOr(partManager, "published", false);
			headerRowDxfId = UInt(partManager, "headerRowDxfId");
			dataDxfId = UInt(partManager, "dataDxfId");
			totalsRowDxfId = UInt(partManager, "totalsRowDxfId");
			headerRowBorderDxfId = UInt(partManager, "headerRowBorderDxfId");
			tableBorderDxfId = UInt(partManager, "tableBorderDxfId");
			totalsRowBorderDxfId = UInt(partManager, "totalsRowBorderDxfId");
			headerRowCellStyle = Attribute(partManager, "headerRowCellStyle");
			dataCellStyle = Attribute(partManager, "dataCellStyle");
			totalsRowCellStyle = Attribute(partManager, "totalsRowCellStyle");
			connectionId = UInt(partManager, "connectionId");
		}

		internal static void WriteTableElement(XmlPartManagerBase partManager, uint id, string name, string displayName, string comment, string @ref, ST_TableType tableType, uint headerRowCount, bool insertRow, bool insertRowShift, uint totalsRowCount, bool totalsRowShown, bool published, uint? headerRowDxfId, uint? dataDxfId, uint? totalsRowDxfId, uint? headerRowBorderDxfId, uint? tableBorderDxfId, uint? totalsRowBorderDxfId, string headerRowCellStyle, string dataCellStyle, string totalsRowCellStyle, uint? connectionId)
		{
			Start(partManager, "table");
			Write(partManager, "id", (uint?)id);
			Write(partManager, "name", name);
			Write(partManager, "displayName", displayName);
			Write(partManager, "comment", comment);
			Write(partManager, "ref", @ref);
			if (tableType != ST_TableType.worksheet)
				Write(partManager, "tableType", (ST_TableType?)tableType);
			Write(partManager, "headerRowCount", headerRowCount, 1);
			Write(partManager, "insertRow", insertRow, false);
			Write(partManager, "insertRowShift", insertRowShift, false);
			Write(partManager, "totalsRowCount", totalsRowCount, 0);
			Write(partManager, "totalsRowShown", totalsRowShown, true);
			Write(partManager, "published", published, false);
			Write(partManager, "headerRowDxfId", headerRowDxfId);
			Write(partManager, "dataDxfId", dataDxfId);
			Write(partManager, "totalsRowDxfId", totalsRowDxfId);
			Write(partManager, "headerRowBorderDxfId", headerRowBorderDxfId);
			Write(partManager, "tableBorderDxfId", tableBorderDxfId);
			Write(partManager, "totalsRowBorderDxfId", totalsRowBorderDxfId);
			Write(partManager, "headerRowCellStyle", headerRowCellStyle);
			Write(partManager, "dataCellStyle", dataCellStyle);
			Write(partManager, "totalsRowCellStyle", totalsRowCellStyle);
			Write(partManager, "connectionId", connectionId);
		}

		internal static void ReadTableColumnsElement(XmlPartManagerBase partManager, out uint? count) { ReadCount(partManager, out count); }

		internal static void WriteTableColumnsElement(XmlPartManagerBase partManager, uint count) { StartWithCount(partManager, "tableColumns", count); }

		internal static void ReadTableColumnElement(XmlPartManagerBase partManager, out uint id, out string uniqueName, out string name, out ST_TotalsRowFunction totalsRowFunction, out string totalsRowLabel, out uint? queryTableFieldId, out uint? headerRowDxfId, out uint? dataDxfId, out uint? totalsRowDxfId, out string headerRowCellStyle, out string dataCellStyle, out string totalsRowCellStyle)
		{
			id = UIntOr(partManager, "id", 0);
			uniqueName = Attribute(partManager, "uniqueName");
			name = Attribute(partManager, "name");
			totalsRowFunction = EnumOr(partManager, "totalsRowFunction", ST_TotalsRowFunction.none);
			totalsRowLabel = Attribute(partManager, "totalsRowLabel");
			queryTableFieldId = UInt(partManager, "queryTableFieldId");
			headerRowDxfId = UInt(partManager, "headerRowDxfId");
			dataDxfId = UInt(partManager, "dataDxfId");
			totalsRowDxfId = UInt(partManager, "totalsRowDxfId");
			headerRowCellStyle = Attribute(partManager, "headerRowCellStyle");
			dataCellStyle = Attribute(partManager, "dataCellStyle");
			totalsRowCellStyle = Attribute(partManager, "totalsRowCellStyle");
		}

		internal static void WriteTableColumnElement(XmlPartManagerBase partManager, uint id, string uniqueName, string name, ST_TotalsRowFunction totalsRowFunction, string totalsRowLabel, uint? queryTableFieldId, uint? headerRowDxfId, uint? dataDxfId, uint? totalsRowDxfId, string headerRowCellStyle, string dataCellStyle, string totalsRowCellStyle)
		{
			Start(partManager, "tableColumn");
			Write(partManager, "id", (uint?)id);
			Write(partManager, "uniqueName", uniqueName);
			Write(partManager, "name", name);
			if (totalsRowFunction != ST_TotalsRowFunction.none)
				Write(partManager, "totalsRowFunction", (ST_TotalsRowFunction?)totalsRowFunction);
			Write(partManager, "totalsRowLabel", totalsRowLabel);
			Write(partManager, "queryTableFieldId", queryTableFieldId);
			Write(partManager, "headerRowDxfId", headerRowDxfId);
			Write(partManager, "dataDxfId", dataDxfId);
			Write(partManager, "totalsRowDxfId", totalsRowDxfId);
			Write(partManager, "headerRowCellStyle", headerRowCellStyle);
			Write(partManager, "dataCellStyle", dataCellStyle);
			Write(partManager, "totalsRowCellStyle", totalsRowCellStyle);
		}

		internal static void ReadCalculatedColumnFormulaElement(XmlPartManagerBase partManager, out string formula, out bool array)
		{
			array = BoolOr(partManager, "array", false);
			formula = Text(partManager);
		}

		internal static void ReadTotalsRowFormulaElement(XmlPartManagerBase partManager, out string formula, out bool array)
		{
			array = BoolOr(partManager, "array", false);
			formula = Text(partManager);
		}

		internal static void WriteCalculatedColumnFormulaElement(XmlPartManagerBase partManager, string formula, bool array)
		{
			Start(partManager, "calculatedColumnFormula");
			Write(partManager, "array", array, false);
			partManager.XmlWriteManager.WriteString(formula ?? string.Empty);
		}

		internal static void WriteTotalsRowFormulaElement(XmlPartManagerBase partManager, string formula, bool array)
		{
			Start(partManager, "totalsRowFormula");
			Write(partManager, "array", array, false);
			partManager.XmlWriteManager.WriteString(formula ?? string.Empty);
		}

		internal static void ReadTableStyleInfoElement(XmlPartManagerBase partManager, out string name, out bool? showFirstColumn, out bool? showLastColumn, out bool? showRowStripes, out bool? showColumnStripes)
		{
			name = Attribute(partManager, "name");
			showFirstColumn = Bool(partManager, "showFirstColumn");
			showLastColumn = Bool(partManager, "showLastColumn");
			showRowStripes = Bool(partManager, "showRowStripes");
			showColumnStripes = Bool(partManager, "showColumnStripes");
		}

		internal static void WriteTableStyleInfoElement(XmlPartManagerBase partManager, string name, bool? showFirstColumn, bool? showLastColumn, bool? showRowStripes, bool? showColumnStripes)
		{
			Start(partManager, "tableStyleInfo");
			Write(partManager, "name", name);
			Write(partManager, "showFirstColumn", showFirstColumn);
			Write(partManager, "showLastColumn", showLastColumn);
			Write(partManager, "showRowStripes", showRowStripes);
			Write(partManager, "showColumnStripes", showColumnStripes);
		}

		#endregion // Tables

		#region External links

		internal static void WriteExternalLinkElement(XmlPartManagerBase partManager)
		{
			Start(partManager, "externalLink");
			partManager.XmlWriteManager.WriteNamespaceDeclaration("r", RelationshipsNamespace);
		}

		internal static void ReadExternalBookElement(XmlPartManagerBase partManager, out string id) { id = Rid(partManager); }

		internal static void WriteExternalBookElement(XmlPartManagerBase partManager, string id)
		{
			Start(partManager, "externalBook");
			WriteRid(partManager, id);
		}

		internal static void WriteSheetNamesElement(XmlPartManagerBase partManager) { Start(partManager, "sheetNames"); }

		internal static void ReadSheetNameElement(XmlPartManagerBase partManager, out string val) { val = Attribute(partManager, "val"); }

		internal static void WriteSheetNameElement(XmlPartManagerBase partManager, string val)
		{
			Start(partManager, "sheetName");
			Write(partManager, "val", val);
		}

		internal static void WriteSheetDataSetElement(XmlPartManagerBase partManager) { Start(partManager, "sheetDataSet"); }

		internal static void ReadDdeLinkElement(XmlPartManagerBase partManager, out string ddeService, out string ddeTopic)
		{
			ddeService = Attribute(partManager, "ddeService");
			ddeTopic = Attribute(partManager, "ddeTopic");
		}

		internal static void WriteDdeLinkElement(XmlPartManagerBase partManager, string ddeService, string ddeTopic)
		{
			Start(partManager, "ddeLink");
			Write(partManager, "ddeService", ddeService);
			Write(partManager, "ddeTopic", ddeTopic);
		}

		internal static void WriteDdeItemsElement(XmlPartManagerBase partManager) { Start(partManager, "ddeItems"); }

		internal static void ReadDdeItemElement(XmlPartManagerBase partManager, out string name, out bool ole, out bool advise, out bool preferPic)
		{
			name = Attribute(partManager, "name") ?? "0";
			ole = BoolOr(partManager, "ole", false);
			advise = BoolOr(partManager, "advise", false);
			preferPic = BoolOr(partManager, "preferPic", false);
		}

		internal static void WriteDdeItemElement(XmlPartManagerBase partManager, string name, bool ole, bool advise, bool preferPic)
		{
			Start(partManager, "ddeItem");
			Write(partManager, "name", name);
			Write(partManager, "ole", ole, false);
			Write(partManager, "advise", advise, false);
			Write(partManager, "preferPic", preferPic, false);
		}

		internal static void ReadOleLinkElement(XmlPartManagerBase partManager, out string id, out string progId)
		{
			id = Rid(partManager);
			progId = Attribute(partManager, "progId");
		}

		internal static void WriteOleLinkElement(XmlPartManagerBase partManager, string id, string progId)
		{
			Start(partManager, "oleLink");
			WriteRid(partManager, id);
			Write(partManager, "progId", progId);
		}

		internal static void WriteOleItemsElement(XmlPartManagerBase partManager) { Start(partManager, "oleItems"); }

		internal static void ReadOleItemElement(XmlPartManagerBase partManager, out string name, out bool icon, out bool advise, out bool preferPic)
		{
			name = Attribute(partManager, "name");
			icon = BoolOr(partManager, "icon", false);
			advise = BoolOr(partManager, "advise", false);
			preferPic = BoolOr(partManager, "preferPic", false);
		}

		internal static void WriteOleItemElement(XmlPartManagerBase partManager, string name, bool icon, bool advise, bool preferPic)
		{
			Start(partManager, "oleItem");
			Write(partManager, "name", name);
			Write(partManager, "icon", icon, false);
			Write(partManager, "advise", advise, false);
			Write(partManager, "preferPic", preferPic, false);
		}

		#endregion // External links
	}
}
