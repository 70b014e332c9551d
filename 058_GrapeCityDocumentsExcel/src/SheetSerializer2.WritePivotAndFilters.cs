/*
 * Turns a sheet's pivot tables, auto filter, frozen panes, default sizes, outline column and
 * protection into JSON through a JsonStreamWriter2, and works out the sheet's row and column
 * bounds. Pivot output goes from WriteFields and WriteField through the data, page and axis field
 * writers. Filter output goes from WriteAutoFilter through WriteFilterItemMap and
 * WriteFilteredColumns to one writer per criteria type. Each WritePropertyName is closed by
 * EndProperty once its value is written, and StartObject and StartArray by their matching End
 * calls. Most flags are written only when they differ from a default, so readers of the JSON must
 * supply those defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Core.Table;
using GrapeCity.Documents.Excel.Drawing;
using Newtonsoft.Json.Linq;
namespace GrapeCity.Documents.Excel
{
	internal partial class SheetSerializer2
	{
		/// <summary>
		/// Writes a "references" array with one object per FilterItem, each flag becoming a
		/// property only when set. "field" is written only when Position is not -1; it is cast
		/// through uint to double, so for example -2 would come out as 4294967294. "selected" is
		/// written as false only for items that are not visible, and "indexes" only when the item
		/// has values.
		/// </summary>
		private static void WriteFilterColumns(List<FilterItem> a, JsonStreamWriter2 b)
		{
			b.WritePropertyName("references");
			b.StartArray();
			foreach (FilterItem item in a)
			{
				b.StartObject();
				if (item.Position != -1)
				{
					b.WriteProperty("field", (double)(uint)item.Position);
				}
				if (item.IsExcluded)
				{
					b.WriteProperty("avgSubtotal", value: true);
				}
				if (item.IsTop)
				{
					b.WriteProperty("byPosition", value: true);
				}
				if (item.IsBottom)
				{
					b.WriteProperty("countASubtotal", value: true);
				}
				if (item.IsFirst)
				{
					b.WriteProperty("countSubtotal", value: true);
				}
				if (item.IsLast)
				{
					b.WriteProperty("defaultSubtotal", value: true);
				}
				if (item.IsNullable)
				{
					b.WriteProperty("maxSubtotal", value: true);
				}
				if (item.IsEmpty)
				{
					b.WriteProperty("minSubtotal", value: true);
				}
				if (item.IsSelected)
				{
					b.WriteProperty("productSubtotal", value: true);
				}
				if (item.IsRange)
				{
					b.WriteProperty("relative", value: true);
				}
				if (!item.IsVisible)
				{
					b.WriteProperty("selected", value: false);
				}
				if (item.IsLocked)
				{
					b.WriteProperty("stdDevPSubtotal", value: true);
				}
				if (item.IsDefault)
				{
					b.WriteProperty("stdDevSubtotal", value: true);
				}
				if (item.IsFixed)
				{
					b.WriteProperty("sumSubtotal", value: true);
				}
				if (item.IsGrouped)
				{
					b.WriteProperty("varPSubtotal", value: true);
				}
				if (item.IsExpanded)
				{
					b.WriteProperty("varSubtotal", value: true);
				}
				if (item.Values.Count > 0)
				{
					b.WritePropertyName("indexes");
					b.WriteArray(item.Values.ToArray());
					b.EndProperty();
				}
				b.EndObject();
			}
			b.EndArray();
			b.EndProperty();
		}

		/// <summary>
		/// Writes one object per settings entry straight into whatever array the caller has open; a
		/// null list writes nothing. "pivotItemIndexes" is always present. "dataFieldIndex" is
		/// omitted when LevelIndex is -1, "repeatCount" when Position is 0 or less, and "type" when
		/// Placement is Index.
		/// </summary>
		private void WritePivotItemIndexes(List<PivotFieldSettings> a, JsonStreamWriter2 b, PivotTable2 c)
		{
			if (a != null)
			{
				foreach (PivotFieldSettings item in a)
				{
					b.StartObject();
					b.WritePropertyName("pivotItemIndexes");
					b.WriteArray(item.ItemIndexes.ToArray());
					b.EndProperty();
					if (item.LevelIndex != -1)
					{
						b.WriteProperty("dataFieldIndex", item.LevelIndex);
					}
					if (item.Position > 0)
					{
						b.WriteProperty("repeatCount", item.Position);
					}
					if (item.Placement != PivotSubtotalType.Index)
					{
						b.WriteProperty("type", StringHelper.ToCamelCase(item.Placement.ToString()));
					}
					b.EndObject();
				}
			}
		}

		/// <summary>
		/// Writes the "dataFields" array. "name", "fld" and the camel-cased "subtotal" appear on
		/// every entry; "baseField" and "baseItem" are left out when 0, "numberFormat" when
		/// NumberFormatId is -1, and "showDataAs" when there is no extra calculation.
		/// </summary>
		private void WriteDataFields(List<DataFieldModel> a, JsonStreamWriter2 b, PivotTable2 c)
		{
			b.WritePropertyName("dataFields");
			b.StartArray();
			foreach (DataFieldModel item in a)
			{
				b.StartObject();
				b.WriteProperty("name", StyleWriter.DecodeEscapedText(item.Name));
				b.WriteProperty("fld", item.FieldIndex);
				if (item.BaseField != 0)
				{
					b.WriteProperty("baseField", item.BaseField);
				}
				if (item.BaseItem != 0)
				{
					b.WriteProperty("baseItem", item.BaseItem);
				}
				if (item.NumberFormatId != -1)
				{
					b.WriteProperty("numberFormat", GetNumberFormatCode(c, item.NumberFormatId));
				}
				b.WriteProperty("subtotal", StringHelper.ToCamelCase(item.Function.ToString()));
				if (item.ShowDataAs != PivotFieldCalculation.NoAdditionalCalculation)
				{
					b.WriteProperty("showDataAs", GetShowDataAsText(item.ShowDataAs));
				}
				b.EndObject();
			}
			b.EndArray();
			b.EndProperty();
		}

		/// <summary>
		/// Maps eight calculation types to fixed names, for example RunningTotal to "runTotal";
		/// every other value falls back to its enum name in camel case.
		/// </summary>
		private string GetShowDataAsText(PivotFieldCalculation a)
		{
			switch (a)
			{
			case PivotFieldCalculation.DifferenceFrom:
				return "difference";
			case PivotFieldCalculation.PercentDifferenceFrom:
				return "percentDiff";
			case PivotFieldCalculation.PercentOf:
				return "percent";
			case PivotFieldCalculation.PercentOfColumn:
				return "percentOfCol";
			case PivotFieldCalculation.PercentOfParentColumn:
				return "percentOfParentCol";
			case PivotFieldCalculation.PercentRunningTotal:
				return "percentOfRunningTotal";
			case PivotFieldCalculation.RankDecending:
				return "rankDescending";
			case PivotFieldCalculation.RunningTotal:
				return "runTotal";
			default:
				return StringHelper.ToCamelCase(a.ToString());
			}
		}

		/// <summary>
		/// Looks up the format code in the workbook's number format table by id. Ids past the end
		/// of the table, or entries with no code, give null. Each backslash is doubled, so a code
		/// with one backslash comes back with two.
		/// </summary>
		private string GetNumberFormatCode(PivotTable2 a, int b)
		{
			NumberFormatState[] numberFormats = ((IWorksheetModel)a.Sheet.Workbook.Model).Layout.NumberFormats;
			string text = null;
			if (b < numberFormats.Length)
			{
				text = numberFormats[b].FormatCode;
			}
			if (text == null)
			{
				return null;
			}
			return text.Replace("\\", "\\\\");
		}

		/// <summary>
		/// Writes the "pageFields" array, one object per label holding its Title as "name" and
		/// Primary as "fld".
		/// </summary>
		private void WritePageFields(List<CellLabel> a, JsonStreamWriter2 b)
		{
			b.WritePropertyName("pageFields");
			b.StartArray();
			foreach (CellLabel item in a)
			{
				b.StartObject();
				b.WriteProperty("name", item.Title);
				b.WriteProperty("fld", item.Primary);
				b.EndObject();
			}
			b.EndArray();
			b.EndProperty();
		}

		/// <summary>
		/// "columnFields" is filled from RowAxisFields and "rowFields" from ColAxisFields, each
		/// written as a plain index array.
		/// </summary>
		private void WriteFieldIndexes(PivotTable2 a, JsonStreamWriter2 b)
		{
			b.WritePropertyName("columnFields");
			b.WriteArray(a.RowAxisFields.ToArray());
			b.EndProperty();
			b.WritePropertyName("rowFields");
			b.WriteArray(a.ColAxisFields.ToArray());
			b.EndProperty();
		}

		/// <summary>
		/// Wraps each field in its own object around WriteField, which writes only properties and
		/// relies on this method to open and close the object.
		/// </summary>
		private void WriteFields(List<PivotField2> a, JsonStreamWriter2 b, PivotTable2 c)
		{
			b.WritePropertyName("fields");
			b.StartArray();
			foreach (PivotField2 item in a)
			{
				b.StartObject();
				WriteField(item, b, c);
				b.EndObject();
			}
			b.EndArray();
			b.EndProperty();
		}

		/// <summary>
		/// Writes one pivot field's properties into an object the caller has opened. Most entries
		/// appear only when they differ from a default: true flags are written only when set, and
		/// false flags only when cleared.
		/// </summary>
		private void WriteField(PivotField2 a, JsonStreamWriter2 b, PivotTable2 c)
		{
			b.WriteProperty("name", StyleWriter.DecodeEscapedText(a.CustomName));
			b.WriteProperty("fld", a.FieldIndex);
			// The axis is omitted both for AxisValues and for the zero value of the enum.
			if (a.Axis != PivotFieldAxis.AxisValues && a.Axis != 0)
			{
				b.WriteProperty("axis", StringHelper.ToCamelCase(a.Axis.ToString()));
			}
			if (a.IsCollapsed)
			{
				b.WriteProperty("allDrilled", value: true);
			}
			if (a.IsFiltered)
			{
				b.WriteProperty("autoShow", value: true);
			}
			if (a.IsDataField)
			{
				b.WriteProperty("dataField", value: true);
			}
			if (!a.ShowTotalsRow)
			{
				b.WriteProperty("compact", value: false);
			}
			// A field without its own format borrows one from the first data field with the same
			// FieldIndex, if that data field has a format id of 0 or more.
			if (a.NumberFormatId >= 0)
			{
				b.WriteProperty("numberFormat", GetNumberFormatCode(c, a.NumberFormatId));
			}
			else
			{
				DataFieldModel dataField = c.DataFields.Find((DataFieldModel d) => d.FieldIndex == a.FieldIndex);
				if (dataField != null && dataField.NumberFormatId >= 0)
				{
					b.WriteProperty("numberFormat", GetNumberFormatCode(c, dataField.NumberFormatId));
				}
			}
			if (!a.ColumnTotalsEnabled)
			{
				b.WriteProperty("outline", value: false);
			}
			if (!a.AutoRefresh)
			{
				b.WriteProperty("subtotalTop", value: false);
			}
			if (a.IsStale)
			{
				b.WriteProperty("multipleItemSelectionAllowed", value: true);
			}
			if (!a.ShowRowGrandTotals)
			{
				b.WriteProperty("showAll", value: false);
			}
			if (a.ShowEmptyRows)
			{
				b.WriteProperty("insertBlankRow", value: true);
			}
			if (a.IsOutline)
			{
				b.WriteProperty("insertPageBreak", value: true);
			}
			if (a.RepeatLabels)
			{
				b.WriteProperty("includeNewItemsInFilter", value: true);
			}
			if (a.SumSubtotal)
			{
				b.WriteProperty("sumSubtotal", value: true);
			}
			if (a.CountSubtotal)
			{
				b.WriteProperty("countASubtotal", value: true);
			}
			if (a.AverageSubtotal)
			{
				b.WriteProperty("avgSubtotal", value: true);
			}
			if (a.MaxSubtotal)
			{
				b.WriteProperty("maxSubtotal", value: true);
			}
			if (a.MinSubtotal)
			{
				b.WriteProperty("minSubtotal", value: true);
			}
			if (a.ProductSubtotal)
			{
				b.WriteProperty("productSubtotal", value: true);
			}
			if (a.CountNumsSubtotal)
			{
				b.WriteProperty("countSubtotal", value: true);
			}
			if (a.StdDevSubtotal)
			{
				b.WriteProperty("stdDevSubtotal", value: true);
			}
			if (a.StdDevPSubtotal)
			{
				b.WriteProperty("stdDevPSubtotal", value: true);
			}
			if (a.IsSorted)
			{
				b.WriteProperty("dataSourceSort", value: true);
			}
			if (a.HasCustomSort)
			{
				b.WriteProperty("defaultAttributeDrillState", value: true);
			}
			if (!a.CanHide)
			{
				b.WriteProperty("dragOff", value: false);
			}
			if (!a.CanMoveToCols)
			{
				b.WriteProperty("dragToCol", value: false);
			}
			if (!a.CanMoveToValues)
			{
				b.WriteProperty("dragToData", value: false);
			}
			if (!a.CanMoveToPage)
			{
				b.WriteProperty("dragToPage", value: false);
			}
			if (!a.CanMoveToRows)
			{
				b.WriteProperty("dragToRow", value: false);
			}
			if (a.ShowAllItems)
			{
				b.WriteProperty("hiddenLevel", value: true);
			}
			if (a.ShowDetail)
			{
				b.WriteProperty("hideNewItems", value: true);
			}
			// A limit of 10 is treated as the default and left out; any other value, such as 25,
			// is written as "itemPageCount".
			if (a.ItemLimit != 10)
			{
				b.WriteProperty("itemPageCount", a.ItemLimit);
			}
			if (a.IsAutoSort)
			{
				b.WriteProperty("measureFilter", value: true);
			}
			if (a.HasNumberFormat)
			{
				b.WriteProperty("nonAutoSortDefault", value: true);
			}
			if (a.IsInsertedBlank)
			{
				b.WriteProperty("serverField", value: true);
			}
			if (!a.IsAutoSortEnabled)
			{
				b.WriteProperty("showDropDowns", value: false);
			}
			if (a.RepeatItemLabels)
			{
				b.WriteProperty("showPropAsCaption", value: true);
			}
			if (a.IsAutoFormat)
			{
				b.WriteProperty("showPropCell", value: true);
			}
			if (a.IsRetained)
			{
				b.WriteProperty("showPropTip", value: true);
			}
			// Manual sort order is the default and is left out; other modes are written in camel
			// case.
			if (a.SortMode != PivotItemSortOrder.Manual)
			{
				b.WriteProperty("sortType", StringHelper.ToCamelCase(a.SortMode.ToString()));
			}
			if (a.GroupIndex >= 0)
			{
				b.WriteProperty("rankBy", a.GroupIndex);
			}
			if (!a.IsAutomaticSubtotal)
			{
				b.WriteProperty("defaultSubtotal", value: false);
			}
			if (a.Caption != null)
			{
				b.WriteProperty("subtotalCaption", a.Caption);
			}
			if (!a.IsVisibleFlag)
			{
				b.WriteProperty("topAutoShow", value: false);
			}
			if (a.Comment != null)
			{
				b.WriteProperty("uniqueMemberProperty", a.Comment);
			}
			if (a.VarSubtotal)
			{
				b.WriteProperty("varSubtotal", value: true);
			}
			if (a.VarPSubtotal)
			{
				b.WriteProperty("varPSubtotal", value: true);
			}
			if (a.ShowSubtotalsInline)
			{
				b.WriteProperty("fillDownLabels", value: true);
			}
			// Items are not written for fields on the values axis or for fields with no items; the
			// early return leaves the caller's object open for it to close.
			if (a.ItemCollection.Count <= 0 || a.Axis == PivotFieldAxis.AxisValues)
			{
				return;
			}
			b.WritePropertyName("items");
			b.StartArray();
			foreach (PivotItem3 item in a.ItemCollection)
			{
				b.StartObject();
				// "collapse" is written for items that are not visible and "hidden" for items that
				// are selected.
				if (!item.Visible)
				{
					b.WriteProperty("collapse", value: true);
				}
				if (item.Selected)
				{
					b.WriteProperty("hidden", value: true);
				}
				// Index items carry their index as "indexValue"; any other item type is written as
				// its camel-cased type name instead.
				if (item.Source == PivotSubtotalType.Index)
				{
					b.WriteProperty("indexValue", item.Index);
				}
				else
				{
					b.WriteProperty("type", StringHelper.ToCamelCase(item.Source.ToString()));
				}
				b.EndObject();
			}
			b.EndArray();
			b.EndProperty();
		}

		/// <summary>
		/// Builds a row "0" object keyed by column index, each entry holding the Format of the
		/// binding value at row 0 of that column, for the indexes in each span of the column
		/// bindings.
		/// </summary>
		private JObject BuildCellJson(Worksheet3 a)
		{
			JObject jObject = new JObject();
			List<JProperty> list = new List<JProperty>();
			foreach (TextSpan span in a.Bindings.Columns.Spans.ToRanges())
			{
				for (int i = span.Start; i < span.Length; i++)
				{
					string text = a.Bindings.Columns.GetValueAt(0, i).Format;
					list.Add(new JProperty(i.ToString(), new JObject(new JProperty("value", text))));
				}
			}
			jObject.Add(new JProperty("0", new JObject(list)));
			return jObject;
		}

		/// <summary>
		/// With no export state this returns true; otherwise it needs ShowHeaders off and
		/// SmoothText on.
		/// </summary>
		private bool ShouldRecalculate()
		{
			if (exportState != null)
			{
				return !exportState.ShowHeaders && exportState.SmoothText;
			}
			return true;
		}

		/// <summary>
		/// True only when an export state exists and its ShowGridlines is set; GetSheetBounds uses
		/// it to skip most extent checks.
		/// </summary>
		private bool IsRefreshOnLoad()
		{
			if (exportState != null && exportState.ShowGridlines)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// True only when an auto filter state exists and has IncludeFormulas set.
		/// </summary>
		private bool HasFilterState()
		{
			if (autoFilterState != null && autoFilterState.IncludeFormulas)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Defaults to true without an export state and otherwise follows AntiAlias; GetSheetBounds
		/// passes the result to IndexResolver.
		/// </summary>
		private bool AllowsLayoutChange()
		{
			if (exportState != null)
			{
				return exportState.AntiAlias;
			}
			return true;
		}

		/// <summary>
		/// Defaults to false without an export state and otherwise follows ShowFormulas.
		/// </summary>
		private bool IsCompactLayout()
		{
			if (exportState != null)
			{
				return exportState.ShowFormulas;
			}
			return false;
		}

		/// <summary>
		/// Returns the sheet's row and column bounds as the largest end found among many sources,
		/// starting from the used data range.
		/// </summary>
		private Tuple<int, int> GetSheetBounds(Worksheet3 a)
		{
			CellRange4 usedRange = a.GetUsedRange(UsedRangeType.Data, null, UsedRangeOptions.Json);
			int num = usedRange.EndRow;
			int num2 = usedRange.EndColumn;
			// When IsRefreshOnLoad is true, shapes, sparkline data, conditional formats,
			// validations, comments, cell styles and tables are not measured, so only the used
			// range and the sources below widen the bounds.
			if (!IsRefreshOnLoad())
			{
				Tuple<int, int> tuple = StyleWriter.GetShapeExtent(a);
				Tuple<int, int> tuple2 = SparklineSerializer.GetMaxRowAndColumn(a);
				Tuple<int, int> tuple3 = ConditionalFormatSerializer.GetMaxRowsAndColumns(a);
				Tuple<int, int> tuple4 = DataValidationSerializer.GetMaxCellBounds(a);
				Tuple<int, int> tuple5 = CommentWriter.GetCommentOffsets(a);
				Tuple<int, int> tuple6 = a.CellStyles.GetExtent();
				IndexResolver indexResolver = new IndexResolver(a.CellValues, a.ColumnAxis.RawSizeRuns, AllowsLayoutChange());
				num = Math.Max(num, indexResolver.LastColumn);
				num = Math.Max(num, tuple.Item1);
				num = Math.Max(num, tuple2.Item1);
				num = Math.Max(num, tuple3.Item1);
				num = Math.Max(num, tuple4.Item1);
				num = Math.Max(num, tuple5.Item1);
				num = Math.Max(num, tuple6.Item1);
				num2 = Math.Max(num2, indexResolver.LastRow);
				num2 = Math.Max(num2, tuple.Item2);
				num2 = Math.Max(num2, tuple2.Item2);
				num2 = Math.Max(num2, tuple3.Item2);
				num2 = Math.Max(num2, tuple5.Item2);
				num2 = Math.Max(num2, tuple4.Item2);
				num2 = Math.Max(num2, tuple6.Item2);
				// A table's end is its start plus its count, so a table at row 5 spanning 10 rows
				// pushes the first bound to at least 15.
				foreach (TableModel item in ((TableManager)a.Tables).Tables)
				{
					num = Math.Max(item.Range.Row + item.Range.RowCount, num);
					num2 = Math.Max(item.Range.Column + item.Range.ColumnCount, num2);
				}
			}
			Tuple<int, int> tuple7 = a.Pivots.GetExtent();
			num = Math.Max(num, tuple7.Item1);
			num2 = Math.Max(num2, tuple7.Item2);
			Tuple<int, int> tuple8 = a.Sparklines.GetExtent();
			num = Math.Max(num, tuple8.Item1);
			num2 = Math.Max(num2, tuple8.Item2);
			// The axes report a last index, so one is added to turn it into a count.
			num = Math.Max(num, a.ColumnAxis.LastIndex + 1);
			num2 = Math.Max(num2, a.ColumnAxis2.LastIndex + 1);
			RangeSet ranges = a.ColumnAxis.StyleRuns;
			if (ranges != null && ranges.Count > 0)
			{
				num = Math.Max(ranges[ranges.Count - 1].End, num);
			}
			RangeSet ranges2 = a.ColumnAxis2.StyleRuns;
			if (ranges2 != null && ranges2.Count > 0)
			{
				num2 = Math.Max(ranges2[ranges2.Count - 1].End, num2);
			}
			// An explicit maximum only raises the bound; with no maximum, a result of 0 or 1
			// becomes 200 rows. For example, an empty sheet with no MaxRowCount gets 200.
			if (a.MaxRowCount.HasValue)
			{
				num = Math.Max(num, a.MaxRowCount.Value);
			}
			else if (num == 0 || num == 1)
			{
				num = 200;
			}
			// Columns follow the same rule, with 20 in place of a 0 or 1 result.
			if (a.MaxColumnCount.HasValue)
			{
				num2 = Math.Max(num2, a.MaxColumnCount.Value);
			}
			else if (num2 == 0 || num2 == 1)
			{
				num2 = 20;
			}
			return new Tuple<int, int>(num, num2);
		}

		/// <summary>
		/// Walks a group shape recursively, adding visible pictures to c and visible charts to b.
		/// Every other visible item is treated as a nested group. Hidden items are skipped,
		/// together with everything inside a hidden group, because the visibility filter runs at
		/// each level.
		/// </summary>
		private void CollectDrawings(GroupShape a, List<ChartShape> b, List<PictureShape> c)
		{
			foreach (ShapeBase item in a.GroupItems.Where((ShapeBase g) => g.IsVisible))
			{
				if (item is PictureShape)
				{
					c.Add(item as PictureShape);
				}
				else if (item is ChartShape)
				{
					b.Add(item as ChartShape);
				}
				else
				{
					CollectDrawings(item as GroupShape, b, c);
				}
			}
		}

		/// <summary>
		/// Protection is written only when AllowSelectLockedCells is set, in which case
		/// "isProtected" is true and the options follow under "protectionOptions".
		/// </summary>
		private void WriteProtection(Worksheet3 a, JsonStreamWriter2 b)
		{
			if (a.Protection.AllowSelectLockedCells)
			{
				b.WriteProperty("isProtected", a.Protection.AllowSelectLockedCells);
				b.WritePropertyName("protectionOptions");
				ProtectionSerializer.Write(a.Protection, b);
				b.EndProperty();
			}
		}

		private void WriteFrozenPanes(Worksheet3 a, JsonStreamWriter2 b)
		{
			// Frozen counts are written only for the Frozen and FrozenSplit pane states.
			// "frozenRowCount" comes from FrozenColumnEnd and "frozenColCount" from FrozenRowEnd.
			if (a.SheetView.PaneState != null && (a.SheetView.PaneState.State == PaneState.Frozen || a.SheetView.PaneState.State == PaneState.FrozenSplit))
			{
				b.WriteProperty("frozenRowCount", a.SheetView.FrozenColumnEnd);
				b.WriteProperty("frozenColCount", a.SheetView.FrozenRowEnd);
			}
			if (a.SheetView.PrintOrder != Color2.Empty)
			{
				b.WriteProperty("frozenlineColor", StyleWriter.ToCssRgb(a.SheetView.PrintOrder, 0.0));
			}
			// Trailing counts of zero are left out, but both stick-to-edge flags are always
			// written.
			if (a.SheetView.FrozenTrailingRowCount != 0)
			{
				b.WriteProperty("frozenTrailingRowCount", a.SheetView.FrozenTrailingRowCount);
			}
			if (a.SheetView.FrozenTrailingColumnCount != 0)
			{
				b.WriteProperty("frozenTrailingColCount", a.SheetView.FrozenTrailingColumnCount);
			}
			b.WriteProperty("frozenTrailingRowStickToEdge", a.SheetView.FrozenTrailingRowStickToEdge);
			b.WriteProperty("frozenTrailingColumnStickToEdge", a.SheetView.FrozenTrailingColumnStickToEdge);
		}

		/// <summary>
		/// Writes a "defaults" object only when at least one axis has a positive raw default size.
		/// </summary>
		private void WriteDefaultSizes(Worksheet3 a, JsonStreamWriter2 b)
		{
			if (!(a.ColumnAxis.RawSizeRuns.DefaultValue > 0.0) && !(a.ColumnAxis2.RawSizeRuns.DefaultValue > 0.0))
			{
				return;
			}
			b.WritePropertyName("defaults");
			b.StartObject();
			b.WriteProperty("colHeaderRowHeight", (int)a.DefaultColumnWidth);
			b.WriteProperty("rowHeaderColWidth", (int)a.DefaultRowHeight);
			// A positive raw default on the first axis is converted with PixelsToPoints; without
			// one, the axis SizeValue is used instead.
			double defaultRowHeightResolved = FormulaUtil.PixelsToPoints((a.ColumnAxis.RawSizeRuns.DefaultValue > 0.0) ? a.ColumnAxis.RawSizeRuns.DefaultValue : FormulaUtil.PixelsToPoints(a.ColumnAxis.SizeValue));
			b.WriteProperty("rowHeight", defaultRowHeightResolved);
			// The second axis size is rounded with RoundToPixels against the workbook's measured
			// default height.
			double num = FormulaUtil.RoundToPixels((a.ColumnAxis2.RawSizeRuns.DefaultValue > 0.0) ? a.ColumnAxis2.RawSizeRuns.DefaultValue : a.ColumnAxis2.SizeValue, WorkbookJsonSerializer.MeasureDefaultHeight(a.Workbook2), false);
			b.WriteProperty("colWidth", num);
			b.EndObject();
			b.EndProperty();
		}

		/// <summary>
		/// Writes one outline column object. Options are left out at their defaults: showImage and
		/// showCheckBox false, showIndicator true, and maxLevel 10.
		/// </summary>
		private void WriteOutlineColumn(PictureState a, JsonStreamWriter2 b)
		{
			b.StartObject();
			b.WriteProperty("columnIndex", a.ColumnIndex);
			if (a.ShowImage)
			{
				b.WriteProperty("showImage", a.ShowImage);
			}
			if (a.ShowCheckBox)
			{
				b.WriteProperty("showCheckBox", a.ShowCheckBox);
			}
			if (!a.ShowIndicator)
			{
				b.WriteProperty("showIndicator", a.ShowIndicator);
			}
			if (a.Images.Count > 0)
			{
				WriteImages(a.Images, b);
			}
			// An indicator whose source resolves to null or empty text is not written.
			if (a.ExpandIndicator != null)
			{
				string text = GetImageSource(a.ExpandIndicator);
				if (!string.IsNullOrEmpty(text))
				{
					b.WriteProperty("expandIndicator", text);
				}
			}
			if (a.CollapseIndicator != null)
			{
				string text2 = GetImageSource(a.CollapseIndicator);
				if (!string.IsNullOrEmpty(text2))
				{
					b.WriteProperty("collapseIndicator", text2);
				}
			}
			if (a.MaxLevel != 10)
			{
				b.WriteProperty("maxLevel", a.MaxLevel);
			}
			// Checked items go under "data" as an object keyed by item index.
			if (a.CheckedItems.Count > 0)
			{
				b.WritePropertyName("data");
				WriteCheckedItems(a.CheckedItems, b);
				b.EndProperty();
			}
			b.EndObject();
		}

		/// <summary>
		/// Writes every image source in list order, including empty or null results, so positions
		/// in the array match positions in the list.
		/// </summary>
		private void WriteImages(List<Tuple<object, ImageType>> a, JsonStreamWriter2 b)
		{
			b.WritePropertyName("images");
			List<string> list = new List<string>();
			foreach (Tuple<object, ImageType> item in a)
			{
				list.Add(GetImageSource(item));
			}
			string[] array = list.ToArray();
			b.WriteArray(array);
			b.EndProperty();
		}

		/// <summary>
		/// A null tuple gives an empty string, a string payload is returned as it is, and a byte
		/// array becomes a data URI for its image type; any other payload gives null.
		/// </summary>
		private string GetImageSource(Tuple<object, ImageType> a)
		{
			string result = null;
			if (a == null)
			{
				result = "";
			}
			else if (a.Item1 is string)
			{
				result = (a.Item1 as string);
			}
			else if (a.Item1 is byte[])
			{
				result = StyleWriter.ToDataUri((byte[])a.Item1, ChartTypeHelper.ToModelImageType(a.Item2));
			}
			return result;
		}

		/// <summary>
		/// Each index becomes a key holding {"checked": true}; for example, indexes 2 and 5 give
		/// keys "2" and "5".
		/// </summary>
		private void WriteCheckedItems(HashSet<int> a, JsonStreamWriter2 b)
		{
			b.StartObject();
			foreach (int item in a)
			{
				b.WritePropertyName(item.ToString());
				WriteCheckedItem(b);
				b.EndProperty();
			}
			b.EndObject();
		}

		private void WriteCheckedItem(JsonStreamWriter2 a)
		{
			a.StartObject();
			a.WriteProperty("checked", value: true);
			a.EndObject();
		}

		/// <summary>
		/// Writes "rowFilter" for the sheet's auto filter, returning early when there is none or
		/// its range has no rows.
		/// </summary>
		private void WriteAutoFilter(Worksheet3 a, JsonStreamWriter2 b)
		{
			if (a.NamedRanges.AutoFilter == null || a.NamedRanges.AutoFilter.Range.RowCount <= 0)
			{
				return;
			}
			AutoFilterColumn autoFilter = a.NamedRanges.AutoFilter;
			b.WritePropertyName("rowFilter");
			b.StartObject();
			b.WriteProperty("showFilterButton", value: true);
			bool k = autoFilter.Range.IsEntireRow;
			b.WritePropertyName("range");
			b.StartObject();
			// When Parent is false the first row is excluded: a range at row 4 with 10 rows is
			// written as row 5 with rowCount 9. Entire-row ranges are written with col -1 and
			// colCount 0.
			b.WriteProperty("row", autoFilter.Range.Row + ((!autoFilter.Parent) ? 1 : 0));
			b.WriteProperty("col", k ? (-1) : autoFilter.Range.Column);
			b.WriteProperty("rowCount", autoFilter.Range.RowCount - ((!autoFilter.Parent) ? 1 : 0));
			b.WriteProperty("colCount", k ? 0 : autoFilter.Range.ColumnCount);
			b.EndObject();
			b.EndProperty();
			// Only the first sort column is written, and "ascending" is the negation of its
			// IsValueFilter.
			if (autoFilter.SortState != null && autoFilter.SortState.Columns != null && autoFilter.SortState.Columns.Count > 0)
			{
				b.WritePropertyName("sortInfo");
				b.StartObject();
				b.WriteProperty("index", autoFilter.SortState.Columns[0].Range.Column);
				b.WriteProperty("ascending", !autoFilter.SortState.Columns[0].IsValueFilter);
				b.EndObject();
				b.EndProperty();
			}
			// Per-column details are written only for ranges that are not entire rows and only
			// when the sheet is in filter mode. WriteFilterItemMap must run first, because it
			// fills the list of columns that the filtered columns and button visibility output
			// then leave out.
			if (!k && a.NamedRanges.FilterMode)
			{
				List<int> list = new List<int>();
				WriteFilterItemMap(a, b, autoFilter, list);
				WriteFilteredColumns(autoFilter, b, list);
				b.WritePropertyName("filterButtonVisibleInfo");
				b.StartObject();
				foreach (FilterColumn item in autoFilter.Cells)
				{
					if (!list.Contains(item.ColumnId))
					{
						b.WriteProperty(item.ColumnId.ToString(InvariantFormats.Culture), !item.IsInverted);
					}
				}
				b.EndObject();
				b.EndProperty();
				b.WritePropertyName("dialogVisibleInfo");
				b.StartObject();
				// The five dialog flags are copied from the filter options one to one, in the
				// pairs written here.
				b.WriteProperty("sortByValue", autoFilter.Options.ShowFilterOptions);
				b.WriteProperty("sortByColor", autoFilter.Options.ShowSearchBox);
				b.WriteProperty("filterByColor", autoFilter.Options.ShowDropdown);
				b.WriteProperty("filterByValue", autoFilter.Options.ShowSortOptions);
				b.WriteProperty("listFilterArea", autoFilter.Options.ShowSelectAll);
				b.EndObject();
				b.EndProperty();
			}
			b.EndObject();
			b.EndProperty();
		}

		/// <summary>
		/// Writes "filterItemMap" with one entry per filter column that has criteria. Columns with
		/// icon criteria or no criteria are skipped and their ColumnId is added to d for the
		/// callers that follow. "index" is the range start plus the ColumnId offset, so column
		/// offset 2 in a range starting at column 3 gives 5.
		/// </summary>
		public static void WriteFilterItemMap(Worksheet3 a, JsonStreamWriter2 b, AutoFilterColumn c, List<int> d)
		{
			if (c.Cells != null && c.Cells.Count > 0)
			{
				b.WritePropertyName("filterItemMap");
				b.StartArray();
				for (int i = 0; i < c.Cells.Count; i++)
				{
					FilterColumn filterColumn = c.Cells[i];
					if (filterColumn.Criteria is IconFilterCriteria)
					{
						d.Add(filterColumn.ColumnId);
						continue;
					}
					if (filterColumn.Criteria == null)
					{
						d.Add(filterColumn.ColumnId);
						continue;
					}
					b.StartObject();
					b.WriteProperty("index", c.Range.Column + filterColumn.ColumnId);
					b.WritePropertyName("conditions");
					b.StartArray();
					if (filterColumn.Criteria is ValueFilterCriteria)
					{
						ValueFilterCriteria valueFilter = (ValueFilterCriteria)filterColumn.Criteria;
						HashSet<object> g = valueFilter.Values;
						// A value filter with no values that matches blanks gives a single
						// condition. Otherwise there is one condition per value, with conType 1
						// for numeric values and 2 for others. With no values and no blank
						// matching, the conditions array stays empty.
						if (g.Count == 0 && valueFilter.MatchBlanks)
						{
							b.StartObject();
							b.WriteProperty("compareType", 0);
							b.WriteProperty("conType", 2);
							b.WriteProperty("ignoreBlank", valueFilter.MatchBlanks);
							b.EndObject();
						}
						else
						{
							foreach (object item in g)
							{
								b.StartObject();
								b.WriteProperty("compareType", 0);
								int value = 2;
								if (ValidationCell.IsNumeric(item))
								{
									value = 1;
								}
								b.WriteProperty("conType", value);
								b.WriteProperty("expected", item);
								b.WriteProperty("ignoreBlank", valueFilter.MatchBlanks);
								b.EndObject();
							}
						}
					}
					else if (filterColumn.Criteria is CriteriaFilter)
					{
						CriteriaFilter criteriaFilter = (CriteriaFilter)filterColumn.Criteria;
						// With two or more criteria, only the first two are written, as "item1"
						// and "item2", and compareType is 1 for And and 0 otherwise.
						if (criteriaFilter.Criteria.Count > 1)
						{
							b.StartObject();
							b.WriteProperty("conType", 0);
							b.WriteProperty("compareType", (criteriaFilter.Operator == AutoFilterOperator.And) ? 1 : 0);
							b.WritePropertyName("item1");
							WriteCustomFilterItem(criteriaFilter.Criteria[0], b);
							b.EndProperty();
							b.WritePropertyName("item2");
							WriteCustomFilterItem(criteriaFilter.Criteria[1], b);
							b.EndProperty();
							b.EndObject();
						}
						else
						{
							WriteCustomFilterItem(((CriteriaFilter)filterColumn.Criteria).Criteria[0], b);
						}
					}
					else if (filterColumn.Criteria is Top10FilterCriteria)
					{
						WriteTopTenFilter(filterColumn.Criteria as Top10FilterCriteria, c.Range, b);
					}
					else if (filterColumn.Criteria is ColorFilter)
					{
						// Colour filters go through WriteValueFilter, which writes nothing for
						// gradient fills and leaves this entry's conditions empty.
						WriteValueFilter(a, filterColumn.Criteria as ColorFilter, b);
					}
					else if (filterColumn.Criteria is DynamicFilterCriteria)
					{
						WriteDynamicFilter(filterColumn.Criteria as DynamicFilterCriteria, c.Range, b);
					}
					b.EndArray();
					b.EndProperty();
					b.EndObject();
				}
				b.EndArray();
				b.EndProperty();
			}
		}

		/// <summary>
		/// Writes the absolute column of every filter column not in c as a "filteredColumns" array,
		/// placing the separating commas as raw values. For example, a range starting at column 2
		/// with remaining offsets 0 and 3 gives 2,5. Nothing is written when no columns remain.
		/// </summary>
		public static void WriteFilteredColumns(AutoFilterColumn a, JsonStreamWriter2 b, List<int> c)
		{
			if (a.Cells != null)
			{
				List<FilterColumn> list = new List<FilterColumn>();
				foreach (FilterColumn item in a.Cells)
				{
					if (!c.Contains(item.ColumnId))
					{
						list.Add(item);
					}
				}
				if (list.Count > 0)
				{
					b.WritePropertyName("filteredColumns");
					b.StartArray();
					for (int num = 0; num < list.Count - 1; num++)
					{
						b.WriteRawValue(a.Range.Column + list[num].ColumnId);
						b.WriteRawValue(",");
					}
					b.WriteRawValue(a.Range.Column + list[list.Count - 1].ColumnId);
					b.EndArray();
					b.EndProperty();
				}
			}
		}

		/// <summary>
		/// Returns false for the average types and the day, week and month relative types listed
		/// here, and true for every other dynamic type.
		/// </summary>
		private static bool IsNonRelativeDynamicFilter(DynamicFilterCriteria a)
		{
			if (a.DynamicType != DynamicFilterType.AboveAverage && a.DynamicType != DynamicFilterType.BelowAverage && a.DynamicType != DynamicFilterType.Today && a.DynamicType != DynamicFilterType.Yesterday && a.DynamicType != DynamicFilterType.Tomorrow && a.DynamicType != DynamicFilterType.ThisMonth && a.DynamicType != DynamicFilterType.LastMonth && a.DynamicType != DynamicFilterType.NextMonth && a.DynamicType != DynamicFilterType.ThisWeek && a.DynamicType != DynamicFilterType.LastWeek)
			{
				return a.DynamicType != DynamicFilterType.NextWeek;
			}
			return false;
		}

		/// <summary>
		/// Writes one dynamic filter condition into the caller's conditions array.
		/// </summary>
		private static void WriteDynamicFilter(DynamicFilterCriteria a, CellRange4 b, JsonStreamWriter2 c)
		{
			c.StartObject();
			// Average filters write conType 10 with type 0 for above and 1 for below. Their range
			// skips the first row of the filter range.
			if (a.DynamicType == DynamicFilterType.AboveAverage || a.DynamicType == DynamicFilterType.BelowAverage)
			{
				int value = (a.DynamicType != DynamicFilterType.AboveAverage) ? 1 : 0;
				c.WriteProperty("conType", 10);
				c.WriteProperty("type", value);
				c.WritePropertyName("ranges");
				c.StartArray();
				c.StartObject();
				c.WriteProperty("row", b.Row + 1);
				c.WriteProperty("col", b.Column);
				c.WriteProperty("rowCount", b.RowCount - 1);
				c.WriteProperty("colCount", b.ColumnCount);
				c.EndObject();
				c.EndArray();
				c.EndProperty();
			}
			else
			{
				c.WriteProperty("conType", 6);
				int num = -1;
				int value2 = 0;
				// Other types write conType 6 with a code in "expected". Quarter and month types
				// also set "expectTypeId", 2 and 3 respectively, with expected counting from 0, so
				// Q2 gives expected 1 and M12 gives expected 11. A type not matched here writes
				// expected -1 and no type id.
				switch (a.DynamicType)
				{
				case DynamicFilterType.Today:
					num = 0;
					break;
				case DynamicFilterType.Yesterday:
					num = 1;
					break;
				case DynamicFilterType.Tomorrow:
					num = 2;
					break;
				case DynamicFilterType.ThisMonth:
					num = 4;
					break;
				case DynamicFilterType.LastMonth:
					num = 5;
					break;
				case DynamicFilterType.NextMonth:
					num = 6;
					break;
				case DynamicFilterType.ThisWeek:
					num = 7;
					break;
				case DynamicFilterType.LastWeek:
					num = 8;
					break;
				case DynamicFilterType.NextWeek:
					num = 9;
					break;
				case DynamicFilterType.NextQuarter:
					num = 10;
					break;
				case DynamicFilterType.ThisQuarter:
					num = 11;
					break;
				case DynamicFilterType.LastQuarter:
					num = 12;
					break;
				case DynamicFilterType.NextYear:
					num = 13;
					break;
				case DynamicFilterType.ThisYear:
					num = 14;
					break;
				case DynamicFilterType.LastYear:
					num = 15;
					break;
				case DynamicFilterType.Q1:
					value2 = 2;
					num = 0;
					break;
				case DynamicFilterType.Q2:
					value2 = 2;
					num = 1;
					break;
				case DynamicFilterType.Q3:
					value2 = 2;
					num = 2;
					break;
				case DynamicFilterType.Q4:
					value2 = 2;
					num = 3;
					break;
				case DynamicFilterType.M1:
					value2 = 3;
					num = 0;
					break;
				case DynamicFilterType.M2:
					value2 = 3;
					num = 1;
					break;
				case DynamicFilterType.M3:
					value2 = 3;
					num = 2;
					break;
				case DynamicFilterType.M4:
					value2 = 3;
					num = 3;
					break;
				case DynamicFilterType.M5:
					value2 = 3;
					num = 4;
					break;
				case DynamicFilterType.M6:
					value2 = 3;
					num = 5;
					break;
				case DynamicFilterType.M7:
					value2 = 3;
					num = 6;
					break;
				case DynamicFilterType.M8:
					value2 = 3;
					num = 7;
					break;
				case DynamicFilterType.M9:
					value2 = 3;
					num = 8;
					break;
				case DynamicFilterType.M10:
					value2 = 3;
					num = 9;
					break;
				case DynamicFilterType.M11:
					value2 = 3;
					num = 10;
					break;
				case DynamicFilterType.M12:
					value2 = 3;
					num = 11;
					break;
				}
				c.WriteProperty("expected", num);
				if (value2 != 0)
				{
					c.WriteProperty("expectTypeId", value2);
				}
			}
			c.EndObject();
		}

		/// <summary>
		/// Gradient fills return before anything is written. compareType is 0 when value matching
		/// is used and 1 otherwise.
		/// </summary>
		private static void WriteValueFilter(Worksheet3 a, ColorFilter b, JsonStreamWriter2 c)
		{
			if (b.Value is GradientFillStyle)
			{
				return;
			}
			c.StartObject();
			c.WriteProperty("compareType", (!b.useValueMatching) ? 1 : 0);
			c.WriteProperty("conType", 3);
			// The format is resolved against the sheet before Value is read for its colour.
			b.ResolveFormat(a);
			bool flag = false;
			ExcelColor value;
			if (b.Value is ExcelColor)
			{
				value = (ExcelColor)b.Value;
			}
			else
			{
				// Solid pattern fills give their foreground colour; any other pattern gives the
				// background colour, and the flag passed to WriteColorProperty records that
				// choice.
				PatternFillStyle patternFill = (PatternFillStyle)b.Value;
				flag = (patternFill.PatternType != FillPattern.Solid);
				value = (flag ? patternFill.Background : patternFill.Foreground);
			}
			StyleWriter.WriteColorProperty(a.Workbook2, "expected", value, c, true, flag, false);
			c.EndObject();
		}

		/// <summary>
		/// type is 0 for a top filter and 1 for a bottom one. The range skips the first row: row 0
		/// with 11 rows is written as row 1 with rowCount 10.
		/// </summary>
		private static void WriteTopTenFilter(Top10FilterCriteria a, CellRange4 b, JsonStreamWriter2 c)
		{
			c.StartObject();
			c.WriteProperty("type", (!a.isTop) ? 1 : 0);
			c.WriteProperty("conType", 8);
			c.WriteProperty("isPercent", a.isPercent);
			c.WriteProperty("expected", a.itemCount);
			c.WritePropertyName("ranges");
			c.StartArray();
			c.StartObject();
			c.WriteProperty("row", b.Row + 1);
			c.WriteProperty("col", b.Column);
			c.WriteProperty("rowCount", b.RowCount - 1);
			c.WriteProperty("colCount", b.ColumnCount);
			c.EndObject();
			c.EndArray();
			c.EndProperty();
			c.EndObject();
		}

		/// <summary>
		/// Text that parses as an invariant-culture float, such as "42.5", is written as a number
		/// condition; anything else, such as "abc*", becomes a text condition.
		/// </summary>
		private static void WriteCustomFilterItem(FilterCriterion a, JsonStreamWriter2 b)
		{
			b.StartObject();
			double num = default(double);
			if (double.TryParse(a.Text, System.Globalization.NumberStyles.Float, InvariantFormats.Culture, out num))
			{
				WriteNumberCondition(a, b, num);
			}
			else
			{
				WriteTextCondition(a, b);
			}
			b.EndObject();
		}

		/// <summary>
		/// conType is 2 when the text contains wildcards and 1 otherwise, and the text is written
		/// unchanged as "expected".
		/// </summary>
		internal static void WriteEqualCondition(FilterCriterion a, JsonStreamWriter2 b)
		{
			int value = GetOperatorCode(a.Operator);
			b.WriteProperty("compareType", value);
			b.WriteProperty("conType", a.HasWildcard ? 2 : 1);
			b.WriteProperty("expected", a.Text);
		}

		/// <summary>
		/// Text conditions always ignore case, and their expected value has one leading and one
		/// trailing asterisk removed.
		/// </summary>
		internal static void WriteTextCondition(FilterCriterion a, JsonStreamWriter2 b)
		{
			int value = GetCriteriaCode(a.Text, a.Operator);
			b.WriteProperty("compareType", value);
			b.WriteProperty("conType", 2);
			b.WriteProperty("ignoreCase", value: true);
			b.WriteProperty("expected", TrimWildcards(a.Text));
		}

		/// <summary>
		/// Writes conType 11 with the already parsed number as "expected".
		/// </summary>
		internal static void WriteNumberCondition(FilterCriterion a, JsonStreamWriter2 b, double c)
		{
			int value = GetOperatorCode(a.Operator);
			b.WriteProperty("compareType", value);
			b.WriteProperty("conType", 11);
			b.WriteProperty("expected", c);
		}

		/// <summary>
		/// Removes at most one asterisk from each end, so "*abc*" gives "abc" and "*" gives an
		/// empty string. Null or empty input is returned unchanged.
		/// </summary>
		internal static string TrimWildcards(string a)
		{
			string text = a;
			if (string.IsNullOrEmpty(a))
			{
				return text;
			}
			if (a.StartsWith("*", StringComparison.Ordinal))
			{
				text = a.Substring(1);
			}
			if (text.EndsWith("*", StringComparison.Ordinal))
			{
				text = text.Substring(0, text.Length - 1);
			}
			return text;
		}
	}
}
