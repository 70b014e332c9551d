/*
 * Serializes a worksheet auto-filter as an autoFilter element: a ref range, then one filterColumn
 * per column that has criteria or is inverted, each holding one criteria child chosen by the
 * criteria's runtime type, and finally a sortState. Every element follows the same writer pattern:
 * WriteStartElement, a name string passed under XmlNames.NumberPrefix, its attributes, and
 * WriteEndElement, with nested children enclosed by WriteStartPart(XmlNames.ColorPrefix),
 * WriteStartChildren and WriteEndChildren. WriteSortState and WriteSortCondition are static, so
 * SortStateWriter reuses them without an AutoFilterStep instance. WriteExtras adds a lossless-mode
 * block of button and dialog visibility flags unless the third constructor turned it off.
 */
using System;
using System.Globalization;

namespace GrapeCity.Documents.Excel
{
    internal class AutoFilterStep : XmlPart
    {
        readonly Worksheet3 sheet;
        /// <summary>
        /// The filter that is written; the two filter constructors store it as given, so it can be
        /// null, and WriteAttributes and WriteChildren then write nothing.
        /// </summary>
        readonly AutoFilterColumn autoFilter;

        /// <summary>
        /// Starts as true, and only the three-argument constructor can set it to false, which makes
        /// WriteExtras return before writing anything.
        /// </summary>
        private bool isSaveFilterButtonVisibleInfo = true;

        /// <summary>
        /// Reads the filter from the sheet's named ranges; when the save options exclude styles, a
        /// newly constructed AutoFilterColumn is written in place of the sheet's filter.
        /// </summary>
        public AutoFilterStep(Worksheet3 sheet, WriteContext context) : base("autoFilter")
        {
            this.sheet = sheet;
            this.autoFilter = this.sheet.NamedRanges.AutoFilter;
            if (!context.SaveOptions2.IncludeStyles)
            {
                this.autoFilter = new AutoFilterColumn();
            }
        }
        /// <summary>
        /// Used when the filter does not come from a worksheet's named ranges; the sheet field
        /// stays null with this constructor.
        /// </summary>
        public AutoFilterStep(AutoFilterColumn filter) : base("autoFilter")
        {
            this.autoFilter = filter;
        }

        public AutoFilterStep(AutoFilterColumn filter, bool isSaveFilterButtonVisibleInfo) : base("autoFilter")
        {
            this.autoFilter = filter;
            this.isSaveFilterButtonVisibleInfo = isSaveFilterButtonVisibleInfo;
        }

        public override void WriteAttributes(XmlWriterBase writer)
        {
            if (this.autoFilter != null)
            {
                CellRange4 erange = this.autoFilter.Range;
                // When Parent is false, ref skips the first row of the range, e.g. Row 0 with
                // RowCount 10 is written as Row 1 with RowCount 9; when Parent is true the range
                // is written as stored.
                if (!this.autoFilter.Parent)
                {
                    erange.Row++;
                    erange.RowCount--;
                }
                writer.WriteAttribute("ref", erange.ToString());
            }
        }

        public override void WriteChildren(XmlWriterBase writer)
        {
            if (this.autoFilter != null)
            {
                writer.WriteStartPart(XmlNames.ColorPrefix);
                writer.WriteStartChildren();
                // Walks every column of the filter, but only qualifying ones below produce output.
                foreach (FilterColumn column in this.autoFilter.Cells)
                {
                    // Columns with neither criteria nor inversion write nothing; an inverted
                    // column without criteria writes a filterColumn carrying only colId and no
                    // criteria child.
                    if (column.Criteria != null || column.IsInverted)
                    {
                        writer.WriteStartElement();
                        writer.WriteAttribute(XmlNames.NumberPrefix, "filterColumn");
                        writer.WriteProperty("colId", column.ColumnId);
                        if (column.Criteria != null)
                        {
                            writer.WriteStartPart(XmlNames.ColorPrefix);
                            writer.WriteStartChildren();
                            // The first case whose type matches the criteria wins; a criteria type
                            // that matches none of the cases leaves an empty children block inside
                            // the filterColumn.
                            switch (column.Criteria)
                            {
                                case ValueFilterCriteria autoFilterDateSet:
                                    {
                                        writer.WriteStartElement();
                                        writer.WriteAttribute(XmlNames.NumberPrefix, "filters");
                                        // calendarType is omitted for None; other calendar names
                                        // are camel-cased from the enum name.
                                        if (autoFilterDateSet.Scope != CalendarType.None)
                                        {
                                            writer.WriteAttribute("calendarType", StringHelper.ToCamelCase(autoFilterDateSet.Scope.ToString()));
                                        }
                                        writer.WriteStartPart(XmlNames.ColorPrefix);
                                        writer.WriteStartChildren();
                                        // A match-blanks entry is written as a filter with
                                        // blank="1", ahead of any value filters.
                                        if (autoFilterDateSet.MatchBlanks)
                                        {
                                            writer.WriteStartElement();
                                            writer.WriteAttribute(XmlNames.NumberPrefix, "filter");
                                            writer.WriteAttribute("blank", "1");
                                            writer.WriteEndElement();
                                        }
                                        foreach (object value in autoFilterDateSet.Values)
                                        {
                                            writer.WriteStartElement();
                                            writer.WriteAttribute(XmlNames.NumberPrefix, "filter");
                                            // The invariant culture keeps numbers and dates
                                            // independent of the thread culture, so 1.5 is written
                                            // as "1.5" and never "1,5".
                                            writer.WriteAttribute("val", Convert.ToString(value, InvariantFormats.Culture));
                                            writer.WriteEndElement();
                                        }
                                        foreach (DateGroupItem item in autoFilterDateSet.DateItems)
                                        {
                                            writer.WriteStartElement();
                                            writer.WriteAttribute(XmlNames.NumberPrefix, "dateGroupItem");
                                            writer.WriteAttribute("year", item.Year.ToString(InvariantFormats.Culture));
                                            // A negative component means it is not set and it is
                                            // left out, so an item with Year 2020 and every other
                                            // part negative writes only year and dateTimeGrouping.
                                            if (item.Month >= 0)
                                            {
                                                writer.WriteAttribute("month", item.Month.ToString(InvariantFormats.Culture));
                                            }
                                            if (item.Day >= 0)
                                            {
                                                writer.WriteAttribute("day", item.Day.ToString(InvariantFormats.Culture));
                                            }
                                            if (item.Hour >= 0)
                                            {
                                                writer.WriteAttribute("hour", item.Hour.ToString(InvariantFormats.Culture));
                                            }
                                            if (item.Minute >= 0)
                                            {
                                                writer.WriteAttribute("minute", item.Minute.ToString(InvariantFormats.Culture));
                                            }
                                            if (item.Second >= 0)
                                            {
                                                writer.WriteAttribute("second", item.Second.ToString(InvariantFormats.Culture));
                                            }
                                            // dateTimeGrouping is always written, camel-cased from
                                            // the Unit enum name.
                                            writer.WriteAttribute("dateTimeGrouping", StringHelper.ToCamelCase(item.Unit.ToString()));
                                            writer.WriteEndElement();
                                        }
                                        writer.WriteEndChildren();
                                        writer.WriteEndElement();
                                        break;
                                    }
                                case ColorFilter autoFilterColor:
                                    {
                                        writer.WriteStartElement();
                                        writer.WriteAttribute(XmlNames.NumberPrefix, "colorFilter");
                                        // cellColor="0" is written only when useValueMatching is
                                        // false; when it is true the attribute is left out.
                                        if (!autoFilterColor.useValueMatching)
                                        {
                                            writer.WriteProperty("cellColor", 0);
                                        }
                                        // A negative FormatIndex means there is no differential
                                        // format to refer to, so dxfId is omitted.
                                        if (autoFilterColor.FormatIndex >= 0)
                                        {
                                            writer.WriteProperty("dxfId", autoFilterColor.FormatIndex);
                                        }
                                        writer.WriteEndElement();
                                        break;
                                    }
                                case CriteriaFilter autoFilterCriteria:
                                    {
                                        writer.WriteStartElement();
                                        writer.WriteAttribute(XmlNames.NumberPrefix, "customFilters");
                                        // and="1" is written only for IsAnd; with the attribute
                                        // absent the custom filters combine with or.
                                        if (autoFilterCriteria.IsAnd)
                                        {
                                            writer.WriteAttribute("and", "1");
                                        }
                                        writer.WriteStartPart(XmlNames.ColorPrefix);
                                        writer.WriteStartChildren();
                                        foreach (FilterCriterion item in autoFilterCriteria.Criteria)
                                        {
                                            writer.WriteStartElement();
                                            writer.WriteAttribute(XmlNames.NumberPrefix, "customFilter");
                                            // Equal, the reader's default, writes no operator
                                            // attribute.
                                            if (item.Operator != FilterComparison.Equal)
                                            {
                                                writer.WriteAttribute("operator", StringHelper.ToCamelCase(item.Operator.ToString()));
                                            }
                                            writer.WriteAttribute("val", item.Text);
                                            writer.WriteEndElement();
                                        }
                                        writer.WriteEndChildren();
                                        writer.WriteEndElement();
                                        break;
                                    }
                                case DynamicFilterCriteria autoFilterDynamic:
                                    {
                                        writer.WriteStartElement();
                                        writer.WriteAttribute(XmlNames.NumberPrefix, "dynamicFilter");
                                        if (autoFilterDynamic.DynamicType != DynamicFilterType.None)
                                        {
                                            var nameType = autoFilterDynamic.DynamicType.ToString();
                                            // Enum names of three characters or fewer are written
                                            // unchanged, and only longer names pass through
                                            // ToCamelCase.
                                            if (nameType.Length > 3)
                                            {
                                                nameType = StringHelper.ToCamelCase(nameType);
                                            }
                                            writer.WriteAttribute("type", nameType);
                                        }
                                        // Value2 supplies the val attribute and Value1 supplies
                                        // maxVal; each is written only when it is non-null.
                                        if (autoFilterDynamic.Value2 != null)
                                        {
                                            writer.WriteAttribute("val", autoFilterDynamic.Value2);
                                        }
                                        if (autoFilterDynamic.Value1 != null)
                                        {
                                            writer.WriteAttribute("maxVal", autoFilterDynamic.Value1);
                                        }
                                        writer.WriteEndElement();
                                        break;
                                    }
                                case IconFilterCriteria autoFilterIcon:
                                    {
                                        writer.WriteStartElement();
                                        writer.WriteAttribute(XmlNames.NumberPrefix, "iconFilter");
                                        // IconNoIcons is never written as such: the Icon3Arrows
                                        // name is written in its place, so iconSet always names an
                                        // actual icon set.
                                        if (autoFilterIcon.IconSet == IconSetType2.IconNoIcons)
                                        {
                                            writer.WriteAttribute("iconSet", IconSetTable.ToName(IconSetType2.Icon3Arrows));
                                        }
                                        else
                                        {
                                            writer.WriteAttribute("iconSet", IconSetTable.ToName(autoFilterIcon.IconSet));
                                        }
                                        // iconId is written only for a non-negative index; a
                                        // negative index leaves the icon unspecified.
                                        if (autoFilterIcon.iconIndex >= 0)
                                        {
                                            writer.WriteProperty("iconId", autoFilterIcon.iconIndex);
                                        }
                                        writer.WriteEndElement();
                                        break;
                                    }
                                case Top10FilterCriteria autoFilterTop10:
                                    {
                                        writer.WriteStartElement();
                                        writer.WriteAttribute(XmlNames.NumberPrefix, "top10");
                                        if (autoFilterTop10.isPercent)
                                        {
                                            writer.WriteAttribute("percent", "1");
                                        }
                                        // top is always written as either "1" or "0", while
                                        // percent appears only when it is set.
                                        if (autoFilterTop10.isTop)
                                        {
                                            writer.WriteAttribute("top", "1");
                                        }
                                        else
                                        {
                                            writer.WriteAttribute("top", "0");
                                        }
                                        // val appears only for a positive item count, whereas
                                        // filterVal is written unconditionally from Threshold in
                                        // the invariant culture.
                                        if (autoFilterTop10.itemCount > 0)
                                        {
                                            writer.WriteAttribute("val", autoFilterTop10.itemCount.ToString());
                                        }
                                        writer.WriteAttribute("filterVal", autoFilterTop10.Threshold.ToString(CultureInfo.InvariantCulture));
                                        writer.WriteEndElement();
                                        break;
                                    }
                            }
                            // Closes the criteria children block that was opened only when
                            // Criteria is non-null, so every open has its matching close.
                            writer.WriteEndChildren();
                        }
                        writer.WriteEndElement();
                    }
                }
                // The sort state goes inside the autoFilter children after all the filter columns,
                // and it writes nothing when no sort columns exist.
                AutoFilterStep.WriteSortState(writer, autoFilter.SortState);
                writer.WriteEndChildren();
            }
        }
        /// <summary>
        /// Returns without writing anything for a null sorter or an empty or null column list, so
        /// callers can invoke it unconditionally.
        /// </summary>
        public static void WriteSortState(XmlWriterBase writer, AutoFilter aSorter)
        {
            if (aSorter == null || aSorter.Columns == null || aSorter.Columns.Count <= 0) { return; }
            writer.WriteStartElement();
            writer.WriteAttribute(XmlNames.NumberPrefix, "sortState");
            {
                if (aSorter.IsRowBased)
                {
                    writer.WriteProperty("columnSort", 1);
                }
                if (aSorter.IsColumnBased)
                {
                    writer.WriteProperty("caseSensitive", 1);
                }
                // sortMethod uses the enum name as it stands, without camel-casing, and is omitted
                // for none.
                if (aSorter.Parent != TextSortMethod.none)
                {
                    writer.WriteAttribute("sortMethod", aSorter.Parent.ToString());
                }
                // Unlike the ranges of sort conditions, the sort state's ref is written without
                // any row shift.
                if (!aSorter.Range.IsEmpty)
                {
                    var e = aSorter.Range;
                    writer.WriteAttribute("ref", e.ToString());
                }
                writer.WriteStartPart(XmlNames.ColorPrefix);
                writer.WriteStartChildren();
                for (int i = 0; i < aSorter.Columns.Count; i++)
                {
                    // Null column entries are skipped; if every entry is null, an empty sortState
                    // element is still written because the count check above has already passed.
                    if (aSorter.Columns[i] != null)
                    {
                        AutoFilterStep.WriteSortCondition(writer, aSorter.Columns[i]);
                    }
                }
                writer.WriteEndChildren();
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes one sortCondition element; attributes appear only when they differ from their
        /// defaults: no descending, sorting by values, no custom list, no dxfId and an iconId of 0.
        /// </summary>
        public static void WriteSortCondition(XmlWriterBase writer, AutoFilterColumn2 sortCondition)
        {
            writer.WriteStartElement();
            writer.WriteAttribute(XmlNames.NumberPrefix, "sortCondition");
            {
                // descending="1" is written when IsValueFilter is set; otherwise the attribute is
                // left out.
                if (sortCondition.IsValueFilter)
                {
                    writer.WriteProperty("descending", 1);
                }
                // Values is the implicit sort target; a SortOnType that matches none of the three
                // branches below also writes no sortBy.
                if (sortCondition.FilterOn != SortOnType.Values)
                {
                    if (sortCondition.FilterOn == SortOnType.CellColor)
                    {
                        writer.WriteAttribute("sortBy", "cellColor");
                    }
                    else if (sortCondition.FilterOn == SortOnType.FontColor)
                    {
                        writer.WriteAttribute("sortBy", "fontColor");
                    }
                    else if (sortCondition.FilterOn == SortOnType.CellIcon)
                    {
                        writer.WriteAttribute("sortBy", "icon");
                    }
                }
                // The ref moves down one row, and RowCount shrinks only when it exceeds 1, so it
                // never reaches 0: Row 2 with RowCount 5 becomes Row 3 with RowCount 4, and Row 2
                // with RowCount 1 becomes Row 3 with RowCount 1.
                if (!sortCondition.Range.IsEmpty)
                {
                    var e = sortCondition.Range;
                    e.Row++;
                    if (e.RowCount > 1)
                    {
                        e.RowCount--;
                    }
                    writer.WriteAttribute("ref", e.ToString());
                }
                // The custom list values are joined with commas into a single attribute, e.g.
                // values a, b and c produce "a,b,c".
                if (sortCondition.Values.Count > 0)
                {
                    writer.WriteAttribute("customList", StringHelper.JoinValues(sortCondition.Values, ","));
                }
                // -1 marks a condition with no differential format; any other value is written as
                // dxfId.
                if (sortCondition.Owner3 != -1)
                {
                    writer.WriteProperty("dxfId", sortCondition.Owner3);
                }
                // iconSet is written only when sorting by cell icon, and it is named through
                // IconSetTable.
                if (sortCondition.FilterOn == SortOnType.CellIcon)
                {
                    writer.WriteAttribute("iconSet", IconSetTable.ToName(sortCondition.Children));
                }
                // An iconId of 0 is omitted, so only non-zero icon indexes are written.
                if (sortCondition.ChildLists != 0)
                {
                    writer.WriteProperty("iconId", sortCondition.ChildLists);
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes a lossless-mode element marked isSJSFilter, followed by per-column button
        /// visibility and five dialog option flags.
        /// </summary>
        public override void WriteExtras(XmlWriterBase writer)
        {
            if (!isSaveFilterButtonVisibleInfo) { return; }
            writer.WriteStartPart(XmlNames.LosslessMode);
            writer.WriteStartElement();
            writer.WriteProperty("isSJSFilter", true);
            if (this.autoFilter.Cells != null)
            {
                writer.WriteStartPart("filterButtonVisibleInfo");
                writer.WriteStartElement();
                foreach (FilterColumn column in this.autoFilter.Cells)
                {
                    // Each property is keyed by the column id as a string, and its value is true
                    // when the column is not inverted.
                    writer.WriteProperty(column.ColumnId.ToString(), !column.IsInverted);
                }
                writer.WriteEndElement();
            }
            writer.WriteStartPart("dialogVisibleInfo");
            writer.WriteStartElement();
            // The five dialog flags are always written with their current values, even when they
            // hold their defaults.
            writer.WriteProperty("sortByValue", this.autoFilter.Options.ShowFilterOptions);
            writer.WriteProperty("sortByColor", this.autoFilter.Options.ShowSearchBox);
            writer.WriteProperty("filterByColor", this.autoFilter.Options.ShowDropdown);
            writer.WriteProperty("filterByValue", this.autoFilter.Options.ShowSortOptions);
            writer.WriteProperty("listFilterArea", this.autoFilter.Options.ShowSelectAll);
            writer.WriteEndElement();
            // Closes the outer lossless element opened before isSJSFilter; the dialogVisibleInfo
            // element was already closed on the previous line.
            writer.WriteEndElement();
        }
    }
}
