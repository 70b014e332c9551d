/*
 * Converts pivot view settings and pivot axis grouping between in-memory objects and JSON.
 * PivotViewSerializer writes views from the top down: config, options, styles, field lists,
 * filters and sort info. It leaves out most values that are null, negative or false. Its Parse
 * methods read the same property names back into fresh objects, and each one stops at the closing
 * token whose depth matches where it began. PivotAxisSerializer writes an axis as a direction
 * flag, a per-index "items" array and a list of "itemsData" ranges. On read it rebuilds ranges and
 * collapsed summaries only from "itemsData", and applies them to the AxisLayout after the whole
 * object is scanned.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The constants below serve as both the names the Write methods emit and the names the Parse
    /// switch statements match, so changing one string changes the JSON format on both sides.
    /// </summary>
    internal class PivotViewSerializer
    {
		const string JSON_VIEW_NAME = "name";
		const string JSON_VIEW_CONFIG = "config";

		const string JSON_CONIFG_OPTIONS = "options";
		const string JSON_CONIFG_LAYOUT_TYPE = "layoutType";
		const string JSON_CONIFG_PIVOT_TABLE_POSITION = "pivotTablePosition";
		const string JSON_CONIFG_THEME = "theme";
		const string JSON_CONIFG_STYLES = "styles";
		const string JSON_CONIFG_VALUE_POSITION = "valuePosition";
		const string JSON_CONIFG_FIELDS_INFO = "fieldsInfo";
		const string JSON_CONIFG_SHOW_DATA_AS_LIST = "showDataAsList";
		const string JSON_CONIFG_COLLAPSE_ITEMS = "collapseItems";

		/// <summary>
		/// Keys of the "options" object, written by WriteOptions and matched by ParseOptions.
		/// </summary>
		const string JSON_CONFIG_ALLOW_MULTIPLE_FILTERS_PER_FIELD = "allowMultipleFiltersPerField";
		const string JSON_CONFIG_FILL_DOWN_LABELS = "fillDownLabels";
		const string JSON_CONFIG_GRAND_TOTAL_POSITION = "grandTotalPosition";
		const string JSON_CONFIG_SUBTOTAL_POSITION = "subTotalsPosition";
		const string JSON_CONFIG_DISPLAY_FIELDS_IN_PAGE_FILTER_AREA = "displayFieldsInPageFilterArea";
		const string JSON_CONFIG_REPORT_FILTER_FIELDS_PER_COLUMN = "reportFilterFieldsPerColumn";
		const string JSON_CONFIG_BAND_ROWS = "bandRows";
		const string JSON_CONFIG_BAND_COLUMNS = "bandColumns";
		const string JSON_CONFIG_SHOW_ROW_HEADER = "showRowHeader";
		const string JSON_CONFIG_SHOW_COLUMN_HEADER = "showColumnHeader";
		const string JSON_CONFIG_SHOW_DRILL = "showDrill";
		const string JSON_CONFIG_SHOW_MISSING = "showMissing";
		const string JSON_CONFIG_ROW_LABEL_INDENT = "rowLabelIndent";
		const string JSON_CONFIG_ITEM_PRINT_TITLES = "itemPrintTitles";
		const string JSON_CONFIG_SHOW_FILTER = "showFilter";
		const string JSON_CONFIG_SHOW_TOOLTIP = "showToolTip";
		const string JSON_CONFIG_MERGE_ITEM = "mergeItem";
		const string JSON_CONFIG_SHOW_ERROR_VALUE = "isShowErrorValue";
		const string JSON_CONFIG_DISPLAY_INSERT_BLANK_LINE_AFTER_EACH_ITEM = "insertBlankLineAfterEachItem";
		const string JSON_CONFIG_ERROR_VALUE_INFO = "errorValueInfo";

		/// <summary>
		/// Keys used inside each style entry and inside the valuePosition object.
		/// </summary>
		const string JSON_COMP_CONFIG_PIVOT_AREA = "pivotArea";
		const string JSON_COMP_CONFIG_STYLE = "style";
		const string JSON_COMP_CONFIG_POSITION_TYPE = "positionType";
		const string JSON_COMP_CONFIG_POSITION_INDEX = "positionIndex";
		const string JSON_COMP_CONFIG_DISPLAY = "display";

		/// <summary>
		/// Keys for field entries, their label and value filters, sort info and showDataAs entries.
		/// </summary>
		const string JSON_FIELDS_SOURCE_NAME = "sourceName";
		const string JSON_FIELDS_DISPLAY_NAME = "displayName";
		const string JSON_FIELDS_SUBTOTAL = "subtotal";
		const string JSON_FIELDS_VALUE_FIELD_NAME = "valueFieldName";
		const string JSON_FIELDS_SHOW_DATA_AS_INFO = "showDataAsInfo";
		const string JSON_FIELDS_SHOW_DATA_AS = "showDataAs";
		const string JSON_FIELDS_BASE_FIELD_NAME = "baseFieldName";
		const string JSON_FIELDS_BASE_FIELD_ITEM = "baseFieldItem";
		const string JSON_FIELDS_BASE_FIELD_ITEM_TYPE = "baseFieldItemType";
		const string JSON_FIELDS_LABEL_FILTER = "labelFilter";
		const string JSON_FIELDS_CONDITION_BY_NAME = "conditionByName";
		const string JSON_FIELDS_TEXT_ITEM = "textItem";
		const string JSON_FIELDS_LIST = "list";
		const string JSON_FIELDS_LIST_IS_ALL = "isAll";
		const string JSON_FIELDS_VALUE_FILTER = "valueFilter";
		const string JSON_FIELDS_SORT_INFO = "sortInfo";
		const string JSON_FIELDS_SORT_TYPE = "sortType";
		const string JSON_FIELDS_SORT_IS_DATE = "isDate";
		const string JSON_FIELDS_SORT_IS_NUMBER_GROUP = "isNumberGroup";
		const string JSON_FIELDS_SORT_CACHE_NAME = "cacheName";
		const string JSON_FIELDS_SORT_VALUE_FIELD_NAME = "sortValueFieldName";
		const string JSON_FIELDS_SORT_VALUE_SUBTOTAL_TEXT = "sortValueSubtotalText";
		const string JSON_FIELDS_SORT_BY = "by";
		const string JSON_FIELDS_CONDITION = "condition";

		/// <summary>
		/// Writes a "views" property holding one object per view, in list order. A view whose
		/// Config is null becomes an object with only its name. A property name is written first,
		/// so the caller must already be inside an open object.
		/// </summary>
		internal static void WriteViews(List<PivotView> viewList, JsonStreamWriter2 gen, WorkbookDocument ctx)
		{
			gen.WritePropertyName("views");
			gen.StartArray();

			foreach (var view in viewList)
			{
				gen.StartObject();
				gen.WriteProperty(JSON_VIEW_NAME, view.Name);

				if (view.Config != null)
				{
					WriteViewConfig(view.Config, gen, ctx);
				}

				gen.EndObject();
			}

			gen.EndArray();
		}

		/// <summary>
		/// Writes the "config" object. Each member is left out when null, and LayoutType is left
		/// out when negative. For missing keys, ParseViewConfig leaves those members as a new
		/// PivotConfig holds them.
		/// </summary>
		private static void WriteViewConfig(PivotConfig config, JsonStreamWriter2 gen, WorkbookDocument ctx)
		{
			gen.WritePropertyName(JSON_VIEW_CONFIG);
			gen.StartObject();

			if (config.Options != null)
			{
				WriteOptions(config.Options, gen);
			}

			if (config.LayoutType >= 0)
			{
				gen.WriteProperty(JSON_CONIFG_LAYOUT_TYPE, config.LayoutType);
			}

			if (config.PivotTablePosition != null)
			{
				WritePivotTablePostion(config.PivotTablePosition, gen);
			}

			if (config.Theme != null)
			{
				gen.WriteProperty(JSON_CONIFG_THEME, config.Theme);
			}

			if (config.Styles != null)
			{
				WritePivotItemNameStyleList(config.Styles, gen, ctx);
			}

			if(config.showDataAsList != null)
			{
				WriteShowDataAsList(config.showDataAsList, gen);
			}

			if (config.ValuePosition != null)
			{
				WriteValuePosition(config.ValuePosition, gen);
			}

			if(config.FieldsInfo != null)
			{
				WriteFieldsInfo(config.FieldsInfo, gen);
			}

			// Slicer collapse state nests two levels: slicer name, then item name to bool. For
			// example {"collapseItems":{"S1":{"A":true}}}; ParseSlicerCollapsedInfo reads this
			// shape back.
			if(config.StoredSlicerInfo != null)
			{
				gen.WritePropertyName(JSON_CONIFG_COLLAPSE_ITEMS);
				gen.StartObject();

				foreach(var slicerInfoPair in config.StoredSlicerInfo)
				{
					gen.WritePropertyName(slicerInfoPair.Key);
					gen.StartObject();

					foreach(var slicerInfo in slicerInfoPair.Value)
					{
						gen.WriteProperty(slicerInfo.Key, slicerInfo.Value);
					}

					gen.EndObject();
				}

				gen.EndObject();
			}

			gen.EndObject();
		}

		/// <summary>
		/// Boolean options are always written. Integer options use a negative value to mean unset
		/// and are then left out, and ErrorValueInfo is left out when null. ParseOptions matches by
		/// name, so the write order here does not matter to it.
		/// </summary>
		private static void WriteOptions(PivotOptions options, JsonStreamWriter2 gen)
		{
			gen.WritePropertyName(JSON_CONIFG_OPTIONS);
			gen.StartObject();
			gen.WriteProperty(JSON_CONFIG_ALLOW_MULTIPLE_FILTERS_PER_FIELD, options.AllowMultipleFiltersPerField);
			gen.WriteProperty(JSON_CONFIG_BAND_COLUMNS, options.BandColumns);
			gen.WriteProperty(JSON_CONFIG_BAND_ROWS, options.BandRows);

			if (options.DisplayFieldsInPageFilterArea >= 0)
			{
				gen.WriteProperty(JSON_CONFIG_DISPLAY_FIELDS_IN_PAGE_FILTER_AREA, options.DisplayFieldsInPageFilterArea);
			}

			gen.WriteProperty(JSON_CONFIG_FILL_DOWN_LABELS, options.FillDownLabels);

			if (options.GrandTotalPosition >= 0)
			{
				gen.WriteProperty(JSON_CONFIG_GRAND_TOTAL_POSITION, options.GrandTotalPosition);
			}

			gen.WriteProperty(JSON_CONFIG_DISPLAY_INSERT_BLANK_LINE_AFTER_EACH_ITEM, options.DisplayInsertBlankLineAfterEachItem);
			gen.WriteProperty(JSON_CONFIG_SHOW_ERROR_VALUE, options.isShowErrorValue);
			gen.WriteProperty(JSON_CONFIG_ITEM_PRINT_TITLES, options.ItemPrintTitles);
			gen.WriteProperty(JSON_CONFIG_MERGE_ITEM, options.MergeItem);

			if (options.ReportFilterFieldsPerColumn >= 0)
			{
				gen.WriteProperty(JSON_CONFIG_REPORT_FILTER_FIELDS_PER_COLUMN, options.ReportFilterFieldsPerColumn);
			}

			if (options.RowLabelIndent >= 0)
			{
				gen.WriteProperty(JSON_CONFIG_ROW_LABEL_INDENT, options.RowLabelIndent);
			}

			gen.WriteProperty(JSON_CONFIG_SHOW_COLUMN_HEADER, options.ShowColumnHeader);
			gen.WriteProperty(JSON_CONFIG_SHOW_DRILL, options.ShowDrill);
			gen.WriteProperty(JSON_CONFIG_SHOW_FILTER, options.ShowFilter);
			gen.WriteProperty(JSON_CONFIG_SHOW_MISSING, options.ShowMissing);
			gen.WriteProperty(JSON_CONFIG_SHOW_ROW_HEADER, options.ShowRowHeader);
			gen.WriteProperty(JSON_CONFIG_SHOW_TOOLTIP, options.ShowToolTip);

			if (options.SubTotalsPosition >= 0)
			{
				gen.WriteProperty(JSON_CONFIG_SUBTOTAL_POSITION, options.SubTotalsPosition);
			}

			if (options.ErrorValueInfo != null)
			{
				gen.WriteProperty(JSON_CONFIG_ERROR_VALUE_INFO, options.ErrorValueInfo);
			}

			gen.EndObject();
		}

		/// <summary>
		/// Writes the list as a JSON array of raw integers and inserts the separators itself. For
		/// [2, 7] the stream gets 2, then ",", then 7; no comma comes before the first value.
		/// </summary>
		private static void WritePivotTablePostion(List<int> items, JsonStreamWriter2 gen)
		{
			gen.WritePropertyName(JSON_CONIFG_PIVOT_TABLE_POSITION);
			gen.StartArray();

			bool next = false;

			foreach (var item in items)
			{
				if (next)
				{
					gen.WriteRawContent(",");
				}

				gen.WriteRawValue(item);

				next = true;
			}

			gen.EndArray();
		}

		private static void WritePivotItemNameStyleList(List<PivotStyle> items, JsonStreamWriter2 gen, WorkbookDocument ctx)
		{
			gen.WritePropertyName(JSON_CONIFG_STYLES);
			gen.StartArray();

			foreach (var item in items)
			{
				WritePivotItemNameStyle(item, gen, ctx);
			}

			gen.EndArray();
		}

		/// <summary>
		/// Each style becomes one object. PivotArea is JSON text captured by
		/// ParsePivotItemNameStyle; it is written back unchanged with WriteRawValue and closed with
		/// EndProperty. The cell format goes through StyleWriter.WriteFormatProperties inside a
		/// nested "style" object.
		/// </summary>
		private static void WritePivotItemNameStyle(PivotStyle item, JsonStreamWriter2 gen, WorkbookDocument ctx)
		{
			gen.StartObject();

			if(item.PivotArea != null)
			{
				gen.WritePropertyName(JSON_COMP_CONFIG_PIVOT_AREA);
				gen.WriteRawValue(item.PivotArea);
				gen.EndProperty();
			}

			if (item.Style != null)
			{
				gen.WritePropertyName(JSON_COMP_CONFIG_STYLE);
				gen.StartObject();

				StyleWriter.WriteFormatProperties(ctx, item.Style, gen, false, false, null);

				gen.EndObject();
			}

			gen.EndObject();
		}

		/// <summary>
		/// PositionType and PositionIndex are left out when negative, and Display is written only
		/// when true. A false Display and a missing one therefore read back the same.
		/// </summary>
		private static void WriteValuePosition(ValuePosition valuePos, JsonStreamWriter2 gen)
		{
			gen.WritePropertyName(JSON_CONIFG_VALUE_POSITION);
			gen.StartObject();

			if (valuePos.PositionType >= 0)
			{
				gen.WriteProperty(JSON_COMP_CONFIG_POSITION_TYPE, valuePos.PositionType);
			}

			if (valuePos.PositionIndex >= 0)
			{
				gen.WriteProperty(JSON_COMP_CONFIG_POSITION_INDEX, valuePos.PositionIndex);
			}

			if (valuePos.Display)
			{
				gen.WriteProperty(JSON_COMP_CONFIG_DISPLAY, valuePos.Display);
			}

			gen.EndObject();
		}

		/// <summary>
		/// The four lists go out as positional inner arrays in a fixed order: rows, columns, page,
		/// values. ParseFieldsInfo assigns them back by position alone, so this order and the one
		/// there must stay in step.
		/// </summary>
		private static void WriteFieldsInfo(FieldsInfo fields, JsonStreamWriter2 gen)
		{
			gen.WritePropertyName(JSON_CONIFG_FIELDS_INFO);
			gen.StartArray();

			WriteFieldsInfoList(fields.RowFieldInfos, gen);
			WriteFieldsInfoList(fields.ColumnFieldInfos, gen);
			WriteFieldsInfoList(fields.PageFieldInfos, gen);
			WriteFieldsInfoList(fields.ValueFieldInfos, gen);

			gen.EndArray();
		}

		/// <summary>
		/// Writes one inner array with one object per field, in list order.
		/// </summary>
		private static void WriteFieldsInfoList(List<FieldInfo2> infoList, JsonStreamWriter2 gen)
		{
			gen.StartArray();

			foreach(var info in infoList)
			{
				WritePivotViewFieldInfo(info, gen);
			}

			gen.EndArray();
		}

		/// <summary>
		/// Index and Subtotal are left out when negative, and the strings when null.
		/// WritePivotViewFilterConditionInfo opens its own object, so only the property name is
		/// written here. WritePivotViewSortInfo writes its own property name.
		/// </summary>
		private static void WritePivotViewFieldInfo(FieldInfo2 info, JsonStreamWriter2 gen)
		{
			gen.StartObject();

			if (info.Index >= 0)
			{
				gen.WriteProperty("index", info.Index);
			}

			if (info.Subtotal >= 0)
			{
				gen.WriteProperty(JSON_FIELDS_SUBTOTAL, info.Subtotal);
			}

			if (info.SourceName != null)
			{
				gen.WriteProperty(JSON_FIELDS_SOURCE_NAME, info.SourceName);
			}

			if (info.DisplayName != null)
			{
				gen.WriteProperty(JSON_FIELDS_DISPLAY_NAME, info.DisplayName);
			}

			if (info.LabelFilter != null)
			{
				gen.WritePropertyName(JSON_FIELDS_LABEL_FILTER);
				WritePivotViewFilterConditionInfo(info.LabelFilter, gen);
			}

			if (info.ValueFilter != null)
			{
				gen.WritePropertyName(JSON_FIELDS_VALUE_FILTER);
				WritePivotViewFilterConditionInfo(info.ValueFilter, gen);
			}

			if (info.SortInfo != null)
			{
				WritePivotViewSortInfo(info.SortInfo, gen);
			}

			gen.EndObject();
		}

		/// <summary>
		/// The text list is written only when it has at least one entry, and isAll only when true,
		/// so an empty list and a missing one look the same on read. condition holds JSON text
		/// captured by ParsePivotViewFilterConditionInfo and is copied out raw.
		/// </summary>
		private static void WritePivotViewFilterConditionInfo(FieldFilter info, JsonStreamWriter2 gen)
		{
			gen.StartObject();

			if (info.conditionByName != null)
			{
				gen.WriteProperty(JSON_FIELDS_CONDITION_BY_NAME, info.conditionByName);
			}

			if (info.textItem != null)
			{
				gen.WritePropertyName(JSON_FIELDS_TEXT_ITEM);
				gen.StartObject();

				if(info.textItem.list != null && info.textItem.list.Count != 0)
				{
					gen.WritePropertyName(JSON_FIELDS_LIST);
					gen.WriteArray(info.textItem.list.ToArray());
				}

				if (info.textItem.isAll)
				{
					gen.WriteProperty(JSON_FIELDS_LIST_IS_ALL, info.textItem.isAll);
				}

				gen.EndObject();
			}

			if (info.condition != null)
			{
				gen.WritePropertyName(JSON_FIELDS_CONDITION);
				gen.WriteRawValue(info.condition);
			}

			gen.EndObject();
		}

		/// <summary>
		/// sortType and autoSortField use -1 as unset, and autoSortField goes out under the key
		/// "by". The two flags are written only when true, and the strings only when non-null.
		/// </summary>
		private static void WritePivotViewSortInfo(SortInfo info, JsonStreamWriter2 gen)
		{
			gen.WritePropertyName(JSON_FIELDS_SORT_INFO);
			gen.StartObject();

			if (info.sortType != -1)
			{
				gen.WriteProperty(JSON_FIELDS_SORT_TYPE, info.sortType);
			}

			if (info.autoSortField != -1)
			{
				gen.WriteProperty(JSON_FIELDS_SORT_BY, info.autoSortField);
			}

			if(info.cacheName != null)
			{
				gen.WriteProperty(JSON_FIELDS_SORT_CACHE_NAME, info.cacheName);
			}

			if (info.isDate)
			{
				gen.WriteProperty(JSON_FIELDS_SORT_IS_DATE, info.isDate);
			}

			if (info.isNumberGroup)
			{
				gen.WriteProperty(JSON_FIELDS_SORT_IS_NUMBER_GROUP, info.isNumberGroup);
			}

			if (info.sortValueFieldName != null)
			{
				gen.WriteProperty(JSON_FIELDS_SORT_VALUE_FIELD_NAME, info.sortValueFieldName);
			}

			if (info.sortValueSubtotalText != null)
			{
				gen.WriteProperty(JSON_FIELDS_SORT_VALUE_SUBTOTAL_TEXT, info.sortValueSubtotalText);
			}

			gen.EndObject();
		}

		/// <summary>
		/// Writes one object per entry, in list order; ReadShowDataAsList reads the array back.
		/// </summary>
		private static void WriteShowDataAsList(List<ShowDataAsEntry> items, JsonStreamWriter2 gen)
		{
			gen.WritePropertyName(JSON_CONIFG_SHOW_DATA_AS_LIST);
			gen.StartArray();

			foreach(var item in items)
			{
				WriteShowDataAsInfo(item, gen);
			}

			gen.EndArray();
		}

		/// <summary>
		/// The inner showDataAsInfo object is written whenever ShowDataAsInfo is non-null, even if
		/// all its members are skipped. showDataAs and baseFieldItemType are left out when
		/// negative.
		/// </summary>
		private static void WriteShowDataAsInfo(ShowDataAsEntry info, JsonStreamWriter2 gen)
		{
			gen.StartObject();

			if (info.ValueFieldName != null)
			{
				gen.WriteProperty(JSON_FIELDS_VALUE_FIELD_NAME, info.ValueFieldName);
			}

			if (info.ShowDataAsInfo != null)
			{
				ShowDataAsInfo wApInfo = info.ShowDataAsInfo;

				gen.WritePropertyName(JSON_FIELDS_SHOW_DATA_AS_INFO);
				gen.StartObject();
				if (wApInfo.showDataAs >= 0)
				{
					gen.WriteProperty(JSON_FIELDS_SHOW_DATA_AS, wApInfo.showDataAs);
				}

				if (wApInfo.baseFieldItemType >= 0)
				{
					gen.WriteProperty(JSON_FIELDS_BASE_FIELD_ITEM_TYPE, wApInfo.baseFieldItemType);
				}

				if (wApInfo.baseFieldName != null)
				{
					gen.WriteProperty(JSON_FIELDS_BASE_FIELD_NAME, wApInfo.baseFieldName);
				}

				if (wApInfo.baseFieldItem != null)
				{
					gen.WriteProperty(JSON_FIELDS_BASE_FIELD_ITEM, wApInfo.baseFieldItem);
				}

				gen.EndObject();
			}

			gen.EndObject();
		}

		/// <summary>
		/// Steps past the current token and copies the JSON that follows as text. The opening
		/// bracket is added here, and the last character AppendJsonTokens leaves is removed. The
		/// result is kept in the pivot table's Description as a string and is not parsed.
		/// </summary>
		internal static void ReadRawJson(PivotTable2 pivotTable, Newtonsoft.Json.JsonTextReader p)
		{
			p.Read();

			StringBuilder sb = new StringBuilder();
			sb.Append("[");
			SheetSerializer2.AppendJsonTokens(p, sb);
			sb.Remove(sb.Length - 1, 1);
			pivotTable.Description = sb.ToString();
		}

		/// <summary>
		/// Fills a view from the object at the reader. It records the starting depth and stops only
		/// at the EndObject with that same depth, so closing tokens of nested objects do not end it
		/// early; every Parse method in this class follows this pattern.
		/// </summary>
		private static void ParseView(PivotView view, Newtonsoft.Json.JsonTextReader p)
		{
			int objStart = p.Depth;

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && objStart == p.Depth)
				{
					break;
				}

				if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (p.Value as string)
					{
						case JSON_VIEW_NAME:
							// ReadAsString moves the reader onto the value token, so the loop's
							// next Read continues after the value.
							view.Name = p.ReadAsString();
							break;
						case JSON_VIEW_CONFIG:
							view.Config = new PivotConfig();
							ParseViewConfig(view.Config, p);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Called with the reader on the "config" property name. In Json.NET, the value's
		/// StartObject and EndObject carry that same depth, and that is what ends the loop. Each
		/// recognized key replaces the member with a fresh object, so when a key repeats only the
		/// last one is kept.
		/// </summary>
		private static void ParseViewConfig(PivotConfig config, Newtonsoft.Json.JsonTextReader p)
		{
			int objStart = p.Depth;

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && objStart == p.Depth)
				{
					break;
				}

				if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (p.Value as string)
					{
						case JSON_CONIFG_OPTIONS:
							config.Options = new PivotOptions();
							ParseOptions(config.Options, p);
							break;
						case JSON_CONIFG_LAYOUT_TYPE:
							// ReadAsInt32 returns null for a JSON null, and .Value then throws
							// InvalidOperationException. The same holds for each ReadAsInt32 and
							// ReadAsBoolean .Value read in this class.
							config.LayoutType = p.ReadAsInt32().Value;
							break;
						case JSON_CONIFG_PIVOT_TABLE_POSITION:
							config.PivotTablePosition = new List<int>();
							ParsePivotTablePostion(config.PivotTablePosition, p);
							break;
						case JSON_CONIFG_THEME:
							config.Theme = p.ReadAsString();
							break;
						case JSON_CONIFG_STYLES:
							config.Styles = new List<PivotStyle>();
							ReadStyles(config.Styles, p);
							break;
						case JSON_CONIFG_VALUE_POSITION:
							config.ValuePosition = new ValuePosition();
							ParseValuePosition(config.ValuePosition, p);
							break;
						case JSON_CONIFG_SHOW_DATA_AS_LIST:
							config.showDataAsList = new List<ShowDataAsEntry>();
							ReadShowDataAsList(config.showDataAsList, p);
							break;
						case JSON_CONIFG_FIELDS_INFO:
							config.FieldsInfo = new FieldsInfo();
							ParseFieldsInfo(config.FieldsInfo, p);
							break;
						case JSON_CONIFG_COLLAPSE_ITEMS:
							config.StoredSlicerInfo = new Dictionary<string, Dictionary<string, bool>>();

							ParseSlicerCollapsedInfo(config.StoredSlicerInfo, p);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Names that match no case have no effect; the loop simply keeps reading tokens until the
		/// closing brace of the options object.
		/// </summary>
		private static void ParseOptions(PivotOptions options, Newtonsoft.Json.JsonTextReader p)
		{
			int objStart = p.Depth;

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && objStart == p.Depth)
				{
					break;
				}

				if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (p.Value as string)
					{
						case JSON_CONFIG_ALLOW_MULTIPLE_FILTERS_PER_FIELD:
							options.AllowMultipleFiltersPerField = p.ReadAsBoolean().Value;
							break;
						case JSON_CONFIG_FILL_DOWN_LABELS:
							options.FillDownLabels = p.ReadAsBoolean().Value;
							break;
						case JSON_CONFIG_GRAND_TOTAL_POSITION:
							options.GrandTotalPosition = p.ReadAsInt32().Value;
							break;
						case JSON_CONFIG_SUBTOTAL_POSITION:
							options.SubTotalsPosition = p.ReadAsInt32().Value;
							break;
						case JSON_CONFIG_DISPLAY_FIELDS_IN_PAGE_FILTER_AREA:
							options.DisplayFieldsInPageFilterArea = p.ReadAsInt32().Value;
							break;
						case JSON_CONFIG_REPORT_FILTER_FIELDS_PER_COLUMN:
							options.ReportFilterFieldsPerColumn = p.ReadAsInt32().Value;
							break;
						case JSON_CONFIG_BAND_ROWS:
							options.BandRows = p.ReadAsBoolean().Value;
							break;
						case JSON_CONFIG_BAND_COLUMNS:
							options.BandColumns = p.ReadAsBoolean().Value;
							break;
						case JSON_CONFIG_SHOW_ROW_HEADER:
							options.ShowRowHeader = p.ReadAsBoolean().Value;
							break;
						case JSON_CONFIG_SHOW_COLUMN_HEADER:
							options.ShowColumnHeader = p.ReadAsBoolean().Value;
							break;
						case JSON_CONFIG_SHOW_DRILL:
							options.ShowDrill = p.ReadAsBoolean().Value;
							break;
						case JSON_CONFIG_SHOW_MISSING:
							options.ShowMissing = p.ReadAsBoolean().Value;
							break;
						case JSON_CONFIG_ROW_LABEL_INDENT:
							options.RowLabelIndent = p.ReadAsInt32().Value;
							break;
						case JSON_CONFIG_ITEM_PRINT_TITLES:
							options.ItemPrintTitles = p.ReadAsBoolean().Value;
							break;
						case JSON_CONFIG_SHOW_FILTER:
							options.ShowFilter = p.ReadAsBoolean().Value;
							break;
						case JSON_CONFIG_SHOW_TOOLTIP:
							options.ShowToolTip = p.ReadAsBoolean().Value;
							break;
						case JSON_CONFIG_MERGE_ITEM:
							options.MergeItem = p.ReadAsBoolean().Value;
							break;
						case JSON_CONFIG_SHOW_ERROR_VALUE:
							options.isShowErrorValue = p.ReadAsBoolean().Value;
							break;
						case JSON_CONFIG_DISPLAY_INSERT_BLANK_LINE_AFTER_EACH_ITEM:
							options.DisplayInsertBlankLineAfterEachItem = p.ReadAsBoolean().Value;
							break;
						case JSON_CONFIG_ERROR_VALUE_INFO:
							options.ErrorValueInfo = p.ReadAsString();
							break;
					}
				}
			}
		}

		/// <summary>
		/// Only Integer tokens are kept; strings, floats and nulls inside the array are passed
		/// over. Convert.ToInt32 throws OverflowException for a value outside the int range.
		/// </summary>
		private static void ParsePivotTablePostion(List<int> items, Newtonsoft.Json.JsonTextReader p)
		{
			int objStart = p.Depth;

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndArray && objStart == p.Depth)
				{
					break;
				}

				if (p.TokenType == Newtonsoft.Json.JsonToken.Integer)
				{
					items.Add(Convert.ToInt32(p.Value));
				}
			}
		}

		/// <summary>
		/// Called on the "styles" property name. A new PivotStyle is added to the list for each
		/// object in the array, and then that object is parsed into it.
		/// </summary>
		internal static void ReadStyles(List<PivotStyle> list, Newtonsoft.Json.JsonTextReader p)
		{
			int objStart = p.Depth;

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndArray && objStart == p.Depth)
				{
					break;
				}

				if (p.TokenType == Newtonsoft.Json.JsonToken.StartObject)
				{
					var style = new PivotStyle();
					list.Add(style);
					ParsePivotItemNameStyle(style, p);
				}
			}
		}

		/// <summary>
		/// Called on the style's StartObject, so the loop ends at that object's matching EndObject.
		/// </summary>
		private static void ParsePivotItemNameStyle(PivotStyle style, Newtonsoft.Json.JsonTextReader p)
		{
			int objStart = p.Depth;

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && objStart == p.Depth)
				{
					break;
				}

				if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (p.Value as string)
					{
						case JSON_COMP_CONFIG_PIVOT_AREA:
							// Steps onto the pivotArea value and captures it as text with "{"
							// prepended and the final character removed. WritePivotItemNameStyle
							// later writes this text back verbatim.
							p.Read();
							StringBuilder sb = new StringBuilder();
							sb.Append("{");
							SheetSerializer2.AppendJsonTokens(p, sb);
							sb.Remove(sb.Length - 1, 1);
							style.PivotArea = sb.ToString();
							break;

						case JSON_COMP_CONFIG_STYLE:
							// Cell format parsing is handed to SheetSerializer2.ReadCellStyle, and
							// only its styleResult is kept.
							style.Style = SheetSerializer2.ReadCellStyle(p, null).styleResult;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Reads the valuePosition object; keys that are absent keep the values a new ValuePosition
		/// holds.
		/// </summary>
		private static void ParseValuePosition(ValuePosition position, Newtonsoft.Json.JsonTextReader p)
		{
			int objStart = p.Depth;

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && objStart == p.Depth)
				{
					break;
				}

				if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (p.Value as string)
					{
						case JSON_COMP_CONFIG_POSITION_TYPE:
							position.PositionType = p.ReadAsInt32().Value;
							break;
						case JSON_COMP_CONFIG_POSITION_INDEX:
							position.PositionIndex = p.ReadAsInt32().Value;
							break;
						case JSON_COMP_CONFIG_DISPLAY:
							position.Display = p.ReadAsBoolean().Value;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Collects each inner array found one level below the outer array, in order, and then
		/// assigns them by position. For [[a],[b]] only RowFieldInfos and ColumnFieldInfos are set,
		/// and the page and value lists keep what a new FieldsInfo holds. Arrays beyond the fourth
		/// are read and discarded.
		/// </summary>
		private static void ParseFieldsInfo(FieldsInfo infos, Newtonsoft.Json.JsonTextReader p)
		{
			int objStart = p.Depth;

			List<List<FieldInfo2>> infoLists = new List<List<FieldInfo2>>();

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndArray && objStart == p.Depth)
				{
					break;
				}

				// The depth check keeps arrays nested inside field objects from being taken as
				// extra lists. ParsePivotViewLabelInfoList reads each list through to its own
				// EndArray.
				if (p.TokenType == Newtonsoft.Json.JsonToken.StartArray && p.Depth == objStart + 1)
				{
					var infoList = new List<FieldInfo2>();
					infoLists.Add(infoList);
					ParsePivotViewLabelInfoList(infoList, p);
				}
			}

			if(infoLists.Count > 0)
			{
				infos.RowFieldInfos = infoLists[0];
			}

			if(infoLists.Count > 1)
			{
				infos.ColumnFieldInfos = infoLists[1];
			}

			if (infoLists.Count > 2)
			{
				infos.PageFieldInfos = infoLists[2];
			}

			if (infoLists.Count > 3)
			{
				infos.ValueFieldInfos = infoLists[3];
			}
		}

		/// <summary>
		/// Adds a new FieldInfo2 for each object in the array, in order, and parses that object
		/// into it.
		/// </summary>
		private static void ParsePivotViewLabelInfoList(List<FieldInfo2> infoList, Newtonsoft.Json.JsonTextReader p)
		{
			int objStart = p.Depth;

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndArray && objStart == p.Depth)
				{
					break;
				}

				if (p.TokenType == Newtonsoft.Json.JsonToken.StartObject)
				{
					var info = new FieldInfo2();
					infoList.Add(info);
					ParsePivotViewLabelInfo(info, p);
				}
			}
		}

		/// <summary>
		/// Reads one field object. The label and value filters share one parser, and each gets a
		/// new FieldFilter.
		/// </summary>
		private static void ParsePivotViewLabelInfo(FieldInfo2 info, Newtonsoft.Json.JsonTextReader p)
		{
			int objStart = p.Depth;

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && objStart == p.Depth)
				{
					break;
				}

				if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (p.Value as string)
					{
						case JSON_FIELDS_SOURCE_NAME:
							info.SourceName = p.ReadAsString();
							break;
						case JSON_FIELDS_DISPLAY_NAME:
							info.DisplayName = p.ReadAsString();
							break;
						case JSON_FIELDS_SUBTOTAL:
							info.Subtotal = p.ReadAsInt32().Value;
							break;
						case JSON_FIELDS_LABEL_FILTER:
							info.LabelFilter = new FieldFilter();
							ParsePivotViewFilterConditionInfo(info.LabelFilter, p);
							break;
						case JSON_FIELDS_VALUE_FILTER:
							info.ValueFilter = new FieldFilter();
							ParsePivotViewFilterConditionInfo(info.ValueFilter, p);
							break;
						case JSON_FIELDS_SORT_INFO:
							info.SortInfo = new SortInfo();
							ParsePivotViewSortInfo(info.SortInfo, p);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Called on the "showDataAsList" property name; it adds one entry per object in the array.
		/// </summary>
		internal static void ReadShowDataAsList(List<ShowDataAsEntry> items, Newtonsoft.Json.JsonTextReader p)
		{
			int objStart = p.Depth;

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndArray && objStart == p.Depth)
				{
					break;
				}

				if (p.TokenType == Newtonsoft.Json.JsonToken.StartObject)
				{
					var info = new ShowDataAsEntry();
					items.Add(info);

					ParseShowDataAsInfo(info, p);
				}
			}
		}

		/// <summary>
		/// The showDataAsInfo value gets a new object, read by ParseShowDataAsInfoChild up to its
		/// matching EndObject.
		/// </summary>
		private static void ParseShowDataAsInfo(ShowDataAsEntry info, Newtonsoft.Json.JsonTextReader p)
		{
			int objStart = p.Depth;

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && objStart == p.Depth)
				{
					break;
				}

				if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (p.Value as string)
					{
						case JSON_FIELDS_VALUE_FIELD_NAME:
							info.ValueFieldName = p.ReadAsString();
							break;
						case JSON_FIELDS_SHOW_DATA_AS_INFO:
							info.ShowDataAsInfo = new ShowDataAsInfo();
							ParseShowDataAsInfoChild(info.ShowDataAsInfo, p);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Keys that are absent keep what a new ShowDataAsInfo holds, which the writer's negative
		/// and null checks treat as unset.
		/// </summary>
		private static void ParseShowDataAsInfoChild(ShowDataAsInfo item, Newtonsoft.Json.JsonTextReader p)
		{
			int objStart = p.Depth;

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && objStart == p.Depth)
				{
					break;
				}

				if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (p.Value as string)
					{
						case JSON_FIELDS_SHOW_DATA_AS:
							item.showDataAs = p.ReadAsInt32().Value;
							break;
						case JSON_FIELDS_BASE_FIELD_NAME:
							item.baseFieldName = p.ReadAsString();
							break;
						case JSON_FIELDS_BASE_FIELD_ITEM:
							item.baseFieldItem = p.ReadAsString();
							break;
						case JSON_FIELDS_BASE_FIELD_ITEM_TYPE:
							item.baseFieldItemType = p.ReadAsInt32().Value;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Each property name is a slicer, and its object is read into a new dictionary.
		/// Dictionary.Add throws ArgumentException if a slicer name appears twice.
		/// </summary>
		private static void ParseSlicerCollapsedInfo(Dictionary<string, Dictionary<string, bool>> slicerInfo, Newtonsoft.Json.JsonTextReader p)
		{
			int objStart = p.Depth;

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && objStart == p.Depth)
				{
					break;
				}

				if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					string slicerName = p.Value as string;
					var collapsedItems = new Dictionary<string, bool>();
					// The inner parser starts at the property-name token, whose depth matches that
					// of the value object's EndObject.
					ParseSlicerCollapsedItems(collapsedItems, p);
					slicerInfo.Add(slicerName, collapsedItems);
				}
			}
		}

		private static void ParseSlicerCollapsedItems(Dictionary<string, bool> collapsedItems, Newtonsoft.Json.JsonTextReader p)
		{
			int objStart = p.Depth;

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && objStart == p.Depth)
				{
					break;
				}

				if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					string itemName = p.Value as string;
					// Each value must be a JSON boolean for .Value to succeed, and a repeated item
					// name makes Add throw.
					bool collapsed = p.ReadAsBoolean().Value;
					collapsedItems.Add(itemName, collapsed);
				}
			}
		}

		/// <summary>
		/// Reads one filter object for either a label filter or a value filter. Only the three keys
		/// below are recognized.
		/// </summary>
		private static void ParsePivotViewFilterConditionInfo(FieldFilter info, Newtonsoft.Json.JsonTextReader p)
		{
			int objStart = p.Depth;

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && objStart == p.Depth)
				{
					break;
				}

				if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (p.Value as string)
					{
						case JSON_FIELDS_CONDITION_BY_NAME:
							info.conditionByName = p.ReadAsString();
							break;
						case JSON_FIELDS_CONDITION:
							// condition is not parsed into a type. It is stored as JSON text with
							// "{" prepended and the last character removed, and
							// WritePivotViewFilterConditionInfo writes it out raw.
							p.Read();
							StringBuilder sb = new StringBuilder();
							sb.Append("{");
							SheetSerializer2.AppendJsonTokens(p, sb);
							sb.Remove(sb.Length - 1, 1);
							info.condition = sb.ToString();
							break;
						case JSON_FIELDS_TEXT_ITEM:
							info.textItem = new TextItemFilter();
							ParsePivotViewTextItem(info.textItem, p);
							break;
					}
				}
			}
		}

		private static void ParsePivotViewTextItem(TextItemFilter textItem, Newtonsoft.Json.JsonTextReader p)
		{
			int objStart = p.Depth;

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && objStart == p.Depth)
				{
					break;
				}

				if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (p.Value as string)
					{
						case JSON_FIELDS_LIST:
							textItem.list = new List<string>();
							ParsePivotViewTextItemList(textItem.list, p);
							break;
						case JSON_FIELDS_LIST_IS_ALL:
							textItem.isAll = p.ReadAsBoolean().Value;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Only String tokens are added; numbers or nulls in the list are passed over.
		/// </summary>
		private static void ParsePivotViewTextItemList(List<string> texts, Newtonsoft.Json.JsonTextReader p)
		{
			int objStart = p.Depth;

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndArray && objStart == p.Depth)
				{
					break;
				}

				if (p.TokenType == Newtonsoft.Json.JsonToken.String)
				{
					texts.Add(p.Value as string);
				}
			}
		}

		/// <summary>
		/// The JSON key "by" fills autoSortField, matching the key the writer uses for it.
		/// </summary>
		private static void ParsePivotViewSortInfo(SortInfo info, Newtonsoft.Json.JsonTextReader p)
		{
			int objStart = p.Depth;

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && objStart == p.Depth)
				{
					break;
				}

				if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (p.Value as string)
					{
						case JSON_FIELDS_SORT_TYPE:
							info.sortType = p.ReadAsInt32().Value;
							break;
						case JSON_FIELDS_SORT_IS_DATE:
							info.isDate = p.ReadAsBoolean().Value;
							break;
						case JSON_FIELDS_SORT_IS_NUMBER_GROUP:
							info.isNumberGroup = p.ReadAsBoolean().Value;
							break;
						case JSON_FIELDS_SORT_CACHE_NAME:
							info.cacheName = p.ReadAsString();
							break;
						case JSON_FIELDS_SORT_VALUE_FIELD_NAME:
							info.sortValueFieldName = p.ReadAsString();
							break;
						case JSON_FIELDS_SORT_VALUE_SUBTOTAL_TEXT:
							info.sortValueSubtotalText = p.ReadAsString();
							break;
						case JSON_FIELDS_SORT_BY:
							info.autoSortField = p.ReadAsInt32().Value;
							break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Writes and reads the grouping of a sheet axis. AxisLayout.GroupLevels holds ranges tagged
	/// with a level, and SummaryIndexSet holds the summary indexes written as collapsed.
	/// </summary>
	internal class PivotAxisSerializer
	{
		const string JSON_HEAD = "head";
		const string JSON_TAIL = "tail";
		const string JSON_DIRECTION = "direction";
		const string JSON_ITEMS_DATA = "itemsData";
		const string JSON_ITEMS = "items";

		/// <summary>
		/// Writes one axis object. rowsHead picks ColumnAxis when true and ColumnAxis2 otherwise;
		/// the direction is the summary side, written as 1 when summaries follow their details
		/// (IsSummaryAfter) and 0 otherwise.
		/// </summary>
		internal void WriteAxis(Worksheet3 sheet, JsonStreamWriter2 gen, bool rowsHead = true)
		{
			gen.StartObject();
			{
				var labelsInfo = rowsHead ? sheet.ColumnAxis : sheet.ColumnAxis2;

				gen.WriteProperty(JSON_DIRECTION, labelsInfo.IsSummaryAfter ? 1 : 0);

				gen.WritePropertyName(JSON_ITEMS);
				{
					WriteCollapsedItems(labelsInfo, gen);
				}
				gen.EndProperty();

				gen.WritePropertyName(JSON_ITEMS_DATA);
				{
					WriteLabelsRangeInfo(labelsInfo, gen);
				}
				gen.EndProperty();
			}
			gen.EndObject();
		}

		private void CleanItems(AxisLayout labelsInfo, JsonStreamWriter2 gen)
		{
			gen.StartObject();

			gen.EndObject();
		}

		private void CleanItemsData(AxisLayout labelsInfo, JsonStreamWriter2 gen)
		{
			gen.StartObject();

			gen.EndObject();
		}

		/// <summary>
		/// The "items" array has one slot per index. A slot is null when the index has a level and
		/// is not in SummaryIndexSet. Otherwise it is an object with the level minus one, whether
		/// the index is in SummaryIndexSet, and the result of GetHiddenState(i, 1). ReadAxis passes
		/// over this array, so it is only ever written.
		/// </summary>
		private void WriteCollapsedItems(AxisLayout labelsInfo, JsonStreamWriter2 gen)
		{
			gen.StartArray();

			var collapsedItems = labelsInfo.SummaryIndexSet;
			var labelsRange = labelsInfo.GroupLevels.Clone();

			// Assumes GroupLevels is non-empty; an empty axis would index at -1 and throw here.
			var maxRange = labelsRange[labelsRange.Count - 1];

			// A summaries-after axis includes the last range's End index (its summary) and a
			// summaries-before axis stops one short. For example, a last range ending at 10 writes
			// 11 entries after and 10 before.
			for (int maxIndex = labelsInfo.IsSummaryAfter ? maxRange.End : maxRange.End - 1, i = 0; i <= maxIndex; i++)
			{
				bool isFound = false;
				// isFound is false for an index that no range covers; such an index always gets an
				// object rather than null.
				int labelItemLevel = labelsRange.ValueAt(i, out isFound);

				if (!isFound || collapsedItems.Contains(i))
				{
					gen.StartObject();

					gen.WriteProperty("level", labelItemLevel - 1);
					gen.WriteProperty("collapsed", collapsedItems.Contains(i));
					// The object cast picks the object overload of WriteProperty for the
					// hidden-state value.
					gen.WriteProperty("viewCollapsed", (object)labelsInfo.GetHiddenState(i, 1));

					gen.EndObject();
				}
				else
				{
					gen.WriteNull();
				}
			}

			gen.EndArray();
		}

		/// <summary>
		/// Writes one itemsData entry per range, consuming a clone so that GroupLevels is not
		/// changed. Each entry holds count, index, and info with level Tag minus one and a
		/// collapsed flag from the group FindGroupBySummary finds at the range start. A range from
		/// 4 to 7 with Tag 2 gives count 3, index 4, level 1.
		/// </summary>
		private void WriteLabelsRangeInfo(AxisLayout labelsInfo, JsonStreamWriter2 gen)
		{
			gen.StartArray();

			var labelsRange = labelsInfo.GroupLevels.Clone();

			while (labelsRange.Count > 0)
			{
				var range = labelsRange[0];
				gen.StartObject();

				gen.WriteProperty("count", range.Length);
				gen.WriteProperty("index", range.Start);

				gen.WritePropertyName("info");
				gen.StartObject();
				var group = labelsInfo.FindGroupBySummary(range.Start);
				gen.WriteProperty("collapsed", group != null && group.Collapsed);
				gen.WriteProperty("level", range.Tag - 1);
				gen.EndObject();
				gen.EndProperty();

				gen.EndObject();
				labelsRange.RemoveSlots(0, 1);

				// Same end rule as WriteCollapsedItems: for a range starting at 4 with
				// length 3, a summaries-after axis checks index 7 and a summaries-before axis 6.
				var labelIndex = (labelsInfo.IsSummaryAfter ? range.End : range.End - 1);

				// A collapsed summary next to the range gets its own one-slot entry marked
				// collapsed. ReadAxis turns that entry back into a SummaryIndexSet index.
				if (labelsInfo.SummaryIndexSet.Contains(labelIndex))
				{
					gen.StartObject();

					gen.WriteProperty("count", 1);
					gen.WriteProperty("index", labelIndex);

					gen.WritePropertyName("info");
					gen.StartObject();
					gen.WriteProperty("collapsed", true);
					gen.WriteProperty("level", labelsInfo.GroupLevels.ValueAt(labelIndex) - 1);
					gen.EndObject();
					gen.EndProperty();

					gen.EndObject();

					// Removing from the clone only; GroupLevels itself is left untouched, which is
					// why the level above is still read from it.
					labelsRange.RemoveSpan(labelIndex, 1);
				}
			}

			gen.EndArray();
		}

		/// <summary>
		/// Reads one axis object. head, tail and items are passed over, and itemsData is gathered
		/// into stateLabelsInfo and applied only after the whole object has been read. With
		/// requireIsRowsAxis true, the direction and the gathered ranges are both ignored, so the
		/// container keeps its state.
		/// </summary>
		public void ReadAxis(AxisLayout container, Newtonsoft.Json.JsonTextReader p, bool requireIsRowsAxis)
		{
			// Keyed by span and level; the value is the collapsed flag from that entry's info
			// object.
			var stateLabelsInfo = new Dictionary<TaggedSpan<int>, bool>();

			// A null axis leaves the container unchanged, including IsSummaryAfter and its label
			// ranges.
			if (p.TokenType == Newtonsoft.Json.JsonToken.Null)
			{
				return;
			}

			int objStart = p.Depth;

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && objStart == p.Depth)
				{
					break;
				}

				if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (p.Value as string)
					{
						case JSON_HEAD:
							{
								p.Skip();
							}
							break;
						case JSON_TAIL:
							{
								p.Skip();
							}
							break;
						case JSON_DIRECTION:
							{
								// Moves onto the direction value. Convert.ToBoolean turns the 1
								// that WriteAxis writes into true and the 0 into false.
								p.Read();

								if (!requireIsRowsAxis)
								{
									container.IsSummaryAfter = Convert.ToBoolean(p.Value);
								}
							}
							break;
						case JSON_ITEMS_DATA:
							{
								// Steps onto the StartArray so that ReadItemsData records the
								// array's depth as its stopping point.
								p.Read();
								ReadItemsData(container, p, stateLabelsInfo);
							}
							break;
						case JSON_ITEMS:
							{
								// The per-index array that WriteCollapsedItems writes is not read
								// back; its tokens are only stepped over.
								StyleWriter.SkipToEnd(p, false);
							}
							break;
					}
				}
			}

			if (!requireIsRowsAxis)
			{
				foreach (var labelInfo in stateLabelsInfo)
				{
					// Tag is -1 when an entry's info gave no level, because ReadItemsDataChildInfo
					// defaults to -1; such entries are dropped.
					if (labelInfo.Key.Tag >= 0)
					{
						// A range is added only where GroupLevels has no value over it, so an
						// existing grouping there is kept. The collapsed flag is applied either
						// way.
						if (!container.GroupLevels.HasValueIn(labelInfo.Key.Start, labelInfo.Key.Length))
						{
							container.GroupLevels.AddSegment(labelInfo.Key, true);
						}

						if (labelInfo.Value)
						{
							container.SummaryIndexSet.Add(labelInfo.Key.Start);
						}
					}
				}

				// RefreshGroups runs once, after all the ranges and summary indexes are in place.
				container.RefreshGroups();
			}
		}

		/// <summary>
		/// Turns each object in the itemsData array into a span from index to index plus count,
		/// tagged with the level. For {"index":4,"count":3,"info":{"level":1,"collapsed":true}} the
		/// key is 4 to 7 with Tag 2 and the value is true. A missing index or count defaults to 0,
		/// and a key equal to an earlier one is not added again.
		/// </summary>
		private void ReadItemsData(AxisLayout container, Newtonsoft.Json.JsonTextReader p, Dictionary<TaggedSpan<int>, bool> stateLabelsInfo)
		{
			int objStart = p.Depth;

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndArray && objStart == p.Depth)
				{
					break;
				}

				if (p.TokenType == Newtonsoft.Json.JsonToken.StartObject)
				{
					var labelsIndex = 0;
					var labelsCount = 0;

					var level = -1;
					bool collapsed = false;

					int arrObjStart = p.Depth;

					while (p.Read())
					{
						if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && arrObjStart == p.Depth)
						{
							break;
						}

						if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
						{
							switch (p.Value as string)
							{
								case "index":
									p.Read();
									// Convert.ToInt32 uses InvariantFormats.Culture when the value
									// arrives as a string instead of a number.
									labelsIndex = Convert.ToInt32(p.Value, InvariantFormats.Culture);
									break;
								case "count":
									p.Read();
									labelsCount = Convert.ToInt32(p.Value, InvariantFormats.Culture);
									break;
								case "info":
									p.Read();
									ReadItemsDataChildInfo(p, out level, out collapsed);
									break;
							}
						}
					}

					var key = new TaggedSpan<int> { Start = labelsIndex, End = labelsIndex + labelsCount, Tag = level };
					bool value;

					if (!stateLabelsInfo.TryGetValue(key, out value))
					{
						stateLabelsInfo.Add(key, collapsed);
					}
				}
			}
		}

		/// <summary>
		/// level and collapsed are reset first, so an info object without them gives -1 and false.
		/// The writer stores the level minus one, so one is added back here: a JSON level of 0
		/// becomes 1.
		/// </summary>
		private void ReadItemsDataChildInfo(Newtonsoft.Json.JsonTextReader p, out int level, out bool collapsed)
		{
			level = -1;
			collapsed = false;

			int arrObjStart = p.Depth;

			while (p.Read())
			{
				if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && arrObjStart == p.Depth)
				{
					break;
				}

				if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (p.Value as string)
					{
						case "level":
							p.Read();
							level = Convert.ToInt32(p.Value) + 1;
							break;
						case "collapsed":
							p.Read();
							collapsed = Convert.ToBoolean(p.Value);
							break;
					}
				}
			}
		}
	}
}
