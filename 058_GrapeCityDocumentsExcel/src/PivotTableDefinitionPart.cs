/*
 * Builds and writes the pivotTableDefinition element for one pivot table. The constructor swaps in
 * the table's Snapshot when one is active. It then adds children in a fixed sequence: location,
 * pivot fields, the two axis field lists with their item lists, page fields, data fields, formats,
 * style info, filters and finally an extension list. Optional children appear only when their
 * source collections are non-empty. WriteAttributes emits the table options,
 * WriteRelationshipEntries points rId1 at the matching cache definition part, and WriteExtras adds
 * a lossless-mode element when there is something to keep.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
	internal class PivotTableDefinitionPart : XmlPart
	{
		public PivotTableDefinitionPart(PivotTable2 table, WorkbookDocument document, WriteContext context) : base("pivotTableDefinition", context)
		{
			// The swap happens before pivotTable is assigned, so every child part, attribute
			// writer and extension handler reads the snapshot rather than the live table.
			if (table.IsSnapshotActive)
			{
				table = table.Snapshot;
			}

			pivotTable = table;
			workbook = document;
			// Location, pivot fields and, later, style info are added for every table; each other
			// child depends on its guard.
			Children.Add(new PivotLocationPart(table, context));
			Children.Add(new PivotFieldsPart(table, context));
			// rowFields is built with useColAxis true, so it takes ColAxisFields; the guard tests
			// the same list, so this element is never created empty.
			if (table.ColAxisFields.Count > 0)
			{
				Children.Add(new FieldReferencesPart(table, "rowFields", true, context));
			}

			var rowItems = table.RowItems;
			// RowItems may be null; null and an empty list both skip rowItems.
			if (rowItems != null && rowItems.Count > 0)
            {
				Children.Add(new ItemListPart(rowItems, "rowItems", context));
            }

			// colFields takes RowAxisFields, which is the list this guard tests.
			if (table.RowAxisFields.Count > 0)
			{
				Children.Add(new FieldReferencesPart(table, "colFields", false, context));
			}

			var colItems = table.ColItems;
			// ColItems follows the same rule as RowItems: null or empty skips colItems.
			if (colItems != null && colItems.Count > 0)
            {
				Children.Add(new ItemListPart(colItems, "colItems", context));
            }

			if (table.PageFilters.Count > 0)
			{
				Children.Add(new PageFieldsPart(table, context));
			}

			if (table.DataFields.Count > 0)
			{
				Children.Add(new DataFieldsPart(table, context));
			}

			if (table.ChangedCells.Count > 0)
			{
				Children.Add(new FormatsPart(table, context));
			}

			Children.Add(new StyleInfoPart(table, context));

			// Filters are added only when the tracker Count is positive; FiltersPart writes the
			// same Count as its count.
			if (table.Tracker.Count > 0)
			{
				Children.Add(new FiltersPart(table, context));
			}

			// Extensions are added after every other child, so the extension list is the last
			// child in the sequence.
			this.AddExtensions();
		}

		public override void WriteAttributes(XmlWriterBase writer)
        {
			// The prefix and the PivotTableDefinitionIds array are written before any named
			// attribute.
			writer.WriteStartPart(PivotTableConstants.RelationIdPrefix);
			writer.WriteArray(PivotTableConstants.PivotTableDefinitionIds);
			if (pivotTable.DataHeader != null)
            {
				writer.WriteAttribute("name", pivotTable.DataHeader);
            }
			// cacheId is always written, taken from CacheIndex; name above is written only when
			// DataHeader is non-null.
			writer.WriteAttribute("cacheId", pivotTable.CacheIndex.ToString(InvariantFormats.e));
			// Boolean options follow one rule: a default is omitted, so a false flag whose default
			// is on writes "0" and a true flag whose default is off writes "1".
			if (!pivotTable.ShowColHeaders)
            {
				writer.WriteAttribute("applyNumberFormats", "0");
            }
			if (!pivotTable.ShowGrandTotalsCol)
            {
				writer.WriteAttribute("applyBorderFormats", "0");
			}
			if (!pivotTable.ShowRowHeaders)
			{
				writer.WriteAttribute("applyFontFormats", "0");
			}
			if (!pivotTable.ShowFieldButtons)
			{
				writer.WriteAttribute("applyPatternFormats", "0");
			}
			if (!pivotTable.ShowGrandTotalsRow)
			{
				writer.WriteAttribute("applyAlignmentFormats", "0");
			}
			if (pivotTable.RepeatItemLabels)
            {
				writer.WriteAttribute("applyWidthHeightFormats", "1");
            }
			// dataCaption has no null guard and is written for every table.
			writer.WriteAttribute("dataCaption", pivotTable.ValuesCaption);
			// "Grand Total" is treated as the default caption and omitted; any other value, null
			// included, goes to grandTotalCaption.
			if (!"Grand Total".Equals(pivotTable.NumberFormat))
            {
				writer.WriteAttribute("grandTotalCaption", pivotTable.NumberFormat);
            }
			if (pivotTable.Comment != null)
            {
				writer.WriteAttribute("errorCaption", pivotTable.Comment);
            }
			if (pivotTable.AutoResize)
            {
				writer.WriteAttribute("showError", "1");
            }
			if (pivotTable.Separator != null)
            {
				writer.WriteAttribute("missingCaption", pivotTable.Separator);
            }
			if (!pivotTable.ShowErrors)
            {
				writer.WriteAttribute("showMissing", "0");
            }
			// updatedVersion comes from MaxItemCount and is omitted at 0 or below.
			if (pivotTable.MaxItemCount > 0)
            {
				writer.WriteAttribute("updatedVersion", pivotTable.MaxItemCount.ToString(InvariantFormats.e));
            }
			// IndentSpacing must be positive and no greater than PageSize, which also feeds
			// createdVersion; for example, 3 with a PageSize of 6 writes minRefreshableVersion=3,
			// while 7 with a PageSize of 6 writes nothing.
			if (pivotTable.IndentSpacing > 0 && pivotTable.IndentSpacing <= pivotTable.PageSize)
            {
				writer.WriteAttribute("minRefreshableVersion", pivotTable.IndentSpacing.ToString(InvariantFormats.e));
            }
			if (pivotTable.IsTabular)
            {
				writer.WriteAttribute("printDrill", "1");
            }
			if (!pivotTable.ShowRowGrandTotals)
            {
				writer.WriteAttribute("showDrill", "0");
            }
			if (!pivotTable.ShowTotalColumn)
            {
				writer.WriteAttribute("showDataTips", "0");
            }
			if (!pivotTable.ShowEmptyRows)
            {
				writer.WriteAttribute("enableDrill", "0");
            }
			if (!pivotTable.ShowEmptyItems)
            {
				writer.WriteAttribute("preserveFormatting", "0");
            }
			if (pivotTable.IsMultiSelect)
            {
				writer.WriteAttribute("useAutoFormatting", "1");
            }
			// pageWrap is written from Indent only when positive.
			if (pivotTable.Indent > 0)
            {
				writer.WriteAttribute("pageWrap", pivotTable.Indent.ToString(InvariantFormats.e));
            }
			if (pivotTable.CompactRows)
            {
				writer.WriteAttribute("pageOverThenDown", "1");
            }
			if (!pivotTable.ShowSubtotalsAtTop)
            {
				writer.WriteAttribute("rowGrandTotals", "0");
            }
			if (!pivotTable.ShowAxisData)
            {
				writer.WriteAttribute("colGrandTotals", "0");
            }
			if (pivotTable.IsOutline)
            {
				writer.WriteAttribute("itemPrintTitles", "1");
            }
			if (pivotTable.EnableHighlight)
            {
				writer.WriteAttribute("fieldPrintTitles", "1");
            }
			if (pivotTable.ShowFieldNames)
            {
				writer.WriteAttribute("mergeItem", "1");
            }
			if (pivotTable.PageSize > 0)
            {
				writer.WriteAttribute("createdVersion", pivotTable.PageSize.ToString(InvariantFormats.e));
            }
			// indent is written for every table: 127 for any negative filterPageIndex, for example
			// -1, and otherwise the index itself, so 4 writes indent=4.
			if (pivotTable.filterPageIndex < 0)
            {
				writer.WriteAttribute("indent", "127");
			}
			else if (pivotTable.filterPageIndex >= 0)
            {
				writer.WriteAttribute("indent", pivotTable.filterPageIndex.ToString(InvariantFormats.e));
            }
			if (pivotTable.AutoFormat)
            {
				writer.WriteAttribute("asteriskTotals", "1");
            }
			if (pivotTable.DefaultIndex > 0)
            {
				writer.WriteAttribute("autoFormatId", pivotTable.DefaultIndex.ToString(InvariantFormats.e));
            }
			if (pivotTable.DataCaption != null)
            {
				writer.WriteAttribute("colHeaderCaption", pivotTable.DataCaption);
            }
			if (!pivotTable.SingleValueAxis)
            {
				writer.WriteAttribute("compact", "0");
            }
			if (!pivotTable.DefaultExpand)
            {
				writer.WriteAttribute("compactData", "0");
            }
			if (pivotTable.HasDataOnColumns)
            {
				writer.WriteAttribute("dataOnRows", "1");
            }
			// dataPosition is written only when positive, so a position of 0 looks the same as an
			// unset one.
			if (pivotTable.DataPosition > 0)
            {
				writer.WriteAttribute("dataPosition", pivotTable.DataPosition.ToString(InvariantFormats.e));
            }
			if (pivotTable.UseCustomSort)
            {
				writer.WriteAttribute("disableFieldList", "1");
            }
			if (pivotTable.RepeatRowLabels)
            {
				writer.WriteAttribute("editData", "1");
            }
			if (!pivotTable.ShowEmptyCols)
            {
				writer.WriteAttribute("enableFieldProperties", "0");
            }
			if (!pivotTable.FillBlankCells)
            {
				writer.WriteAttribute("enableWizard", "0");
            }
			if (pivotTable.HasColumnHeaders)
            {
				writer.WriteAttribute("gridDropZones", "1");
            }
			if (pivotTable.HasRowHeaders)
            {
				writer.WriteAttribute("immersive", "1");
            }
			if (pivotTable.ShowButtonRow)
            {
				writer.WriteAttribute("mdxSubqueries", "1");
            }
			if (!pivotTable.ShowDataCaption)
            {
				writer.WriteAttribute("showHeaders", "0");
            }
			if (pivotTable.ShowDrillIndicators)
            {
				writer.WriteAttribute("outline", "1");
            }
			if (pivotTable.MergeLabels)
            {
				writer.WriteAttribute("outlineData", "1");
            }
			if (!pivotTable.AutoFit)
            {
				writer.WriteAttribute("multipleFieldFilters", "0");
            }
			// chartFormat comes from PageOrder and is written only when positive.
			if (pivotTable.PageOrder > 0)
            {
				writer.WriteAttribute("chartFormat", pivotTable.PageOrder.ToString(InvariantFormats.e));
            }
			if (pivotTable.EnableRefresh)
            {
				writer.WriteAttribute("fieldListSortAscending", "1");
            }
			if (!pivotTable.AutoSort)
            {
				writer.WriteAttribute("customListSort", "0");
            }
			if (pivotTable.PageFieldCaption != null)
            {
				writer.WriteAttribute("pageStyle", pivotTable.PageFieldCaption);
            }
			if (pivotTable.ShowRepeatedLabels)
            {
				writer.WriteAttribute("published", "1");
            }
			if (pivotTable.SubtotalCaption != null)
            {
				writer.WriteAttribute("rowHeaderCaption", pivotTable.SubtotalCaption);
            }
			if (!pivotTable.AllowMultipleFilters)
            {
				writer.WriteAttribute("showCalcMbrs", "0");
            }
			if (!pivotTable.ShowTotalRow)
            {
				writer.WriteAttribute("showDataDropDown", "0");
            }
			if (!pivotTable.ShowColGrandTotals)
            {
				writer.WriteAttribute("showDropZones", "0");
            }
			if (!pivotTable.ShowPageFieldList)
            {
				writer.WriteAttribute("showEmptyCol", "0");
            }
			if (!pivotTable.ShowCaption)
            {
				writer.WriteAttribute("showEmptyRow", "0");
            }
			if (!pivotTable.ShowTitle)
            {
				writer.WriteAttribute("showItems", "0");
            }
			if (!pivotTable.ShowAltText)
            {
				writer.WriteAttribute("showMemberPropertyTips", "0");
            }
			if (!pivotTable.ShowBlankRows)
            {
				writer.WriteAttribute("showMultipleLabel", "0");
            }
			if (pivotTable.ShowBlankCols)
            {
				writer.WriteAttribute("subtotalHiddenItems", "1");
            }
			if (pivotTable.DisplayName != null)
            {
				writer.WriteAttribute("tag", pivotTable.DisplayName);
            }
			if (pivotTable.EmptyCellText != null)
            {
				writer.WriteAttribute("vacatedStyle", pivotTable.EmptyCellText);
            }
			if (!pivotTable.ShowEmptyHeaders)
            {
				writer.WriteAttribute("visualTotals", "0");
            }
		}

		/// <summary>
		/// Always true: every pivot table definition carries the cache definition relationship
		/// written by WriteRelationshipEntries.
		/// </summary>
		public override bool HasRelationships
		{
			get
			{
				return true;
			}
		}

		public override void WriteRelationshipEntries(XmlWriterBase writer)
		{
			// The cast requires the workbook's ObjectHelper to be a TableRangeTracker, or it
			// throws. Cache parts are numbered from 1 by position, so tracked index 2 gives
			// pivotCacheDefinition3, and a definition not in the list gives IndexOf -1 and the
			// number 0.
			var cacheNumber = 1 + ((TableRangeTracker)workbook.ObjectHelper).TrackedRanges.IndexOf(pivotTable.CacheDefinition);

			// The target is relative to the pivot table part, and its file name ends with the
			// XmlExtension suffix.
			RelationshipWriter.WriteRelationship(writer, "rId1", PivotTableConstants.PivotCacheDefinitionRelType, String.Concat("../pivotCache/pivotCacheDefinition" + cacheNumber, XmlNames.XmlExtension), null);
		}

		/// <summary>
		/// The extension list is always added. The {51, 52} extension is unconditional, while the
		/// {49, 1} extension is added only when at least one of its four optional values is set.
		/// </summary>
		private void AddExtensions()
		{
			var extensions = new ExtensionList(Array.Empty<XmlPart>());
			// These are the same four checks WriteExtensionDefaults makes, so that extension is
			// skipped only when it would carry nothing but its fixed attributes.
			if (pivotTable.PrintTitles || pivotTable.PrintHeaders || !String.IsNullOrEmpty(pivotTable.PageOrderLabel) || !String.IsNullOrEmpty(pivotTable.DataSourceName))
            {
				extensions.Children.Add(new ExtensionPart(new int[] { 49, 1 }, new ObjectEventHandler(PivotTableDefinitionPart.WriteExtensionDefaults), pivotTable));
            }
			extensions.Children.Add(new ExtensionPart(new int[] { 51, 52 }, new ObjectEventHandler(PivotTableDefinitionPart.WriteExtension16Defaults), pivotTable));
			Children.Add(extensions);
		}

		/// <summary>
		/// The handler state must be a PivotTable2; the as-cast yields null otherwise, and the
		/// first property read then throws.
		/// </summary>
		public static void WriteExtensionDefaults(XmlWriterBase writer, object state)
        {
			PivotTable2 table = state as PivotTable2;
			writer.WriteAttribute(XmlNames.NumberPrefix, "pivotTableDefinition");
			writer.WriteStartPart(PivotTableConstants.RelationIdPrefix);
			writer.WriteArray(new int[] { 2 });
			if (table.PrintHeaders)
            {
				writer.WriteAttribute("fillDownLabelsDefault", "1");
            }
			if (table.PrintTitles)
            {
				writer.WriteAttribute("hideValuesRow", "1");
            }
			if (!String.IsNullOrEmpty(table.PageOrderLabel))
            {
				writer.WriteAttribute("altText", table.PageOrderLabel);
            }
			if (!String.IsNullOrEmpty(table.DataSourceName))
            {
				writer.WriteAttribute("altTextSummary", table.DataSourceName);
            }
		}

		/// <summary>
		/// Writes SubtotalsOnTopDefault=0 only when EnableSort is false; when it is true, the
		/// element carries just its name.
		/// </summary>
		public static void WriteExtension16Defaults(XmlWriterBase writer, object state)
        {
			PivotTable2 table = state as PivotTable2;
			writer.WriteAttribute(XmlNames.NumberPrefix, "pivotTableDefinition16");
			if (!table.EnableSort)
            {
				writer.WriteAttribute("SubtotalsOnTopDefault", "0");
            }
		}

		public override void WriteExtras(XmlWriterBase writer)
        {
			// Both values are read from the same source Flags.SecondFlag, so they are always equal.
			bool? dataValueEditing = pivotTable.Flags.SecondFlag;
			bool? fillDownLabels = pivotTable.Flags.SecondFlag;
			// Nothing is written when Description is null and the flag has no value. Otherwise a
			// single lossless-mode element carries whichever of the three values are present.
			if (pivotTable.Description == null && dataValueEditing == null && fillDownLabels == null)
            {
				return;
            }
			writer.WriteStartPart(XmlNames.LosslessMode);
			writer.WriteStartElement();
			if (dataValueEditing != null)
            {
				writer.WriteProperty("enableDataValueEditing", dataValueEditing.Value);
            }
			if (fillDownLabels != null)
            {
				writer.WriteProperty("fillDownLabels", fillDownLabels.Value);
            }
			// Description is written under a views part, after the two flag properties.
			if (pivotTable.Description != null)
            {
				writer.WriteStartPart("views");
				writer.WriteRawValue2(pivotTable.Description);
            }
			writer.WriteEndElement();
		}

		/// <summary>
		/// The table that is actually serialized, which is the snapshot when one was active at
		/// construction.
		/// </summary>
		private readonly PivotTable2 pivotTable;

		/// <summary>
		/// Read only to find the cache definition number for the relationship entry.
		/// </summary>
		private readonly WorkbookDocument workbook;
	}
}
