using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    // The pivot report "views" model read and written by PivotViewSerializer (PivotViewSerializer.cs).
    // Written from those callers: ints use -1 for "unset" (the serializer omits negative values),
    // strings and child objects use null.

    /// <summary>A named pivot view; a view without a config is stored with its name only.</summary>
    internal class PivotView
    {
        public string Name { get; set; }

        public PivotConfig Config { get; set; }
    }

    /// <summary>The "config" object of a pivot view.</summary>
    internal class PivotConfig
    {
        public PivotOptions Options { get; set; }

        public int LayoutType { get; set; } = -1;

        public List<int> PivotTablePosition { get; set; }

        public string Theme { get; set; }

        public List<PivotStyle> Styles { get; set; }

        public List<ShowDataAsEntry> showDataAsList;

        public ValuePosition ValuePosition { get; set; }

        public FieldsInfo FieldsInfo { get; set; }

        /// <summary>"collapseItems": slicer name -> item name -> collapsed.</summary>
        public Dictionary<string, Dictionary<string, bool>> StoredSlicerInfo { get; set; }
    }

    /// <summary>The "options" object of a pivot view config.</summary>
    internal class PivotOptions
    {
        public bool AllowMultipleFiltersPerField { get; set; }
        public bool BandColumns { get; set; }
        public bool BandRows { get; set; }
        public int DisplayFieldsInPageFilterArea { get; set; } = -1;
        public bool FillDownLabels { get; set; }
        public int GrandTotalPosition { get; set; } = -1;
        public bool DisplayInsertBlankLineAfterEachItem { get; set; }
        public bool isShowErrorValue;
        public bool ItemPrintTitles { get; set; }
        public bool MergeItem { get; set; }
        public int ReportFilterFieldsPerColumn { get; set; } = -1;
        public int RowLabelIndent { get; set; } = -1;
        public bool ShowColumnHeader { get; set; }
        public bool ShowDrill { get; set; }
        public bool ShowFilter { get; set; }
        public bool ShowMissing { get; set; }
        public bool ShowRowHeader { get; set; }
        public bool ShowToolTip { get; set; }
        public int SubTotalsPosition { get; set; } = -1;
        public string ErrorValueInfo { get; set; }
    }

    /// <summary>Where the values field sits ("valuePosition").</summary>
    internal class ValuePosition
    {
        public int PositionType { get; set; } = -1;
        public int PositionIndex { get; set; } = -1;
        public bool Display { get; set; }
    }

    /// <summary>
    /// The four field-info lists, stored as four nested arrays in this order: rows, columns, pages,
    /// values. The lists start empty (never null): the writer walks all four.
    /// </summary>
    internal class FieldsInfo
    {
        public List<FieldInfo2> RowFieldInfos { get; set; } = new List<FieldInfo2>();
        public List<FieldInfo2> ColumnFieldInfos { get; set; } = new List<FieldInfo2>();
        public List<FieldInfo2> PageFieldInfos { get; set; } = new List<FieldInfo2>();
        public List<FieldInfo2> ValueFieldInfos { get; set; } = new List<FieldInfo2>();
    }

    /// <summary>One field of a pivot view: names, subtotal, label/value filters and sort.</summary>
    internal class FieldInfo2
    {
        public int Index { get; set; } = -1;
        public int Subtotal { get; set; } = -1;
        public string SourceName { get; set; }
        public string DisplayName { get; set; }
        public FieldFilter LabelFilter { get; set; }
        public FieldFilter ValueFilter { get; set; }
        public SortInfo SortInfo { get; set; }
    }

    /// <summary>A label or value filter: a named condition, a text item list and/or a raw JSON condition.</summary>
    internal class FieldFilter
    {
        public string conditionByName;

        public TextItemFilter textItem;

        /// <summary>The condition object kept as raw JSON text (round-trips unchanged).</summary>
        public string condition;
    }

    /// <summary>The "textItem" part of a filter: the listed item texts, or all items.</summary>
    internal class TextItemFilter
    {
        public List<string> list;

        public bool isAll;
    }

    /// <summary>The "sortInfo" of a field; -1 means unset for sortType and autoSortField.</summary>
    internal class SortInfo
    {
        public int sortType = -1;
        public int autoSortField = -1;
        public string cacheName;
        public bool isDate;
        public bool isNumberGroup;
        public string sortValueFieldName;
        public string sortValueSubtotalText;
    }

    /// <summary>One "showDataAsList" entry: a value field and how its data is shown.</summary>
    internal class ShowDataAsEntry
    {
        public string ValueFieldName { get; set; }

        public ShowDataAsInfo ShowDataAsInfo { get; set; }
    }

    /// <summary>How a value field's data is shown (percent of, difference from, ...) and its base field/item.</summary>
    internal class ShowDataAsInfo
    {
        public int showDataAs = -1;
        public int baseFieldItemType = -1;
        public string baseFieldName;
        public string baseFieldItem;
    }
}
