/*
 * Declares the public pivot table contract. Enums cover row and form layout, subtotal placement
 * and field data type. IPivotTable groups its fields by axis: row, column, data and page. It also
 * holds display options such as null and error strings, grand totals and table style flags, and
 * gives the ranges the table occupies. Through it callers add data fields, clear filters, and
 * defer or run layout updates.
 */
using GrapeCity.Spreadsheet.Printing;

namespace GrapeCity.Spreadsheet.PivotTables
{
    public enum LayoutRowType
    {
        Compact,
        Tabular,
        Outline
    }

    public enum LayoutFormType
    {
        /// <summary>
        /// 表格形式显示数据透视表
        /// </summary>
        Tabular,
        /// <summary>
        /// 提纲列表形式显示数据透视表
        /// </summary>
        Outline
    }

    public enum SubtotalLocationType
    {
        /// <summary>
        /// No member is zero, so default(SubtotalLocationType) is 0 and matches neither name; Top
        /// is 1 and Bottom is 2.
        /// </summary>
        Bottom=2,
        Top=1
    }

    public enum PivotFieldDataType
    {
        Text=0,
        Number=1,
        Date=2,
    }

    public interface IPivotTable
    {
        bool DataOnRows { get; }
        
        IPivotFields PivotFields { get; }

        IPivotFields RowFields { get; }

        bool ColumnGrand { get; set; }

        IPivotFields ColumnFields { get; }

        IPivotFields DataFields { get; }

        IPivotFields PageFields { get; }

        IPivotField DataPivotField { get; }

        int CompactRowIndent { get; set; }

        bool DisplayFieldCaptions { get; set; }

        bool RowGrand { get; set; }

        bool DisplayNullString { get; set; }

        string NullString { get; set; }

        bool DisplayErrorString { get; set; }

        string ErrorString { get; set; }

        bool FieldListSortAscending { get; set; }

        bool HasAutoFormat { get; set; }

        Order PageFieldOrder { get; set; }

        int PageFieldWrapCount { get; set; }

        bool PrintDrillIndicators { get; set; }

        string AlternativeText { get; set; }

        bool ShowDrillIndicators { get; set; }

        string Summary { get; set; }

        IRange TableRange1 { get; }

        IRange TableRange2 { get; }

        bool MergeLabels { get; set; }

        bool AllowMultipleFilters { get; set; }

        ITableStyle TableStyle { get; set; }

        void ClearAllFilters();

        ICalculatedFields CalculatedFields { get; }

        IPivotFormulas PivotFormulas { get; }

        string Name { get; set; }

        bool ShowTableStyleRowHeaders { get; set; }

        bool ShowTableStyleColumnHeaders { get; set; }

        bool ShowTableStyleRowStripes { get; set; }

        bool ShowTableStyleColumnStripes { get; set; }

        IRange DataBodyRange { get; }

        string CompactLayoutColumnHeader { get; set; }

        string CompactLayoutRowHeader { get; set; }

        string GrandTotalName { get; set; }

        WorksheetReference Location { get; }

        bool ShowValuesRow { get; set; }

        /// <summary>
        /// caption and function are optional; omitting them passes a null caption and
        /// ConsolidationFunction.Automatic, and the call returns an IPivotField.
        /// </summary>
        IPivotField AddDataField(IPivotField field, string caption = null, ConsolidationFunction function = ConsolidationFunction.Automatic);

        IPivotCache PivotCache { get; }

        LayoutRowType RowAxisLayout { get; set; }

        /// <summary>
        /// Set-only, so callers can choose the subtotal position but cannot read it back through
        /// this interface.
        /// </summary>
        SubtotalLocationType SubtotalLocation { set; }

        bool RepeatAllLabels { get; set; }

        /// <summary>
        /// A settable flag next to the parameterless Update method; the interface itself states no
        /// link between the two.
        /// </summary>
        bool DeferLayoutUpdate { get; set; }

        void Update();

    }
}
