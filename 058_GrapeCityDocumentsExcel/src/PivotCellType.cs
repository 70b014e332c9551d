namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Kind of PivotTable cell. The valid PivotCell properties depend on this kind: Value and
    /// GrandTotal cells allow only the show-details properties, and PageFieldItem cells allow only
    /// the item, field and show-totals properties. BlankCell is last, so adding members before it
    /// renumbers it.
    /// </summary>
    public enum PivotCellType
    {
        /// <summary>
        /// The PivotCell is one of the regular values in the PivotTable. Only the RowShowDetails and the ColumnShowDetails properties are valid for such a cell.
        /// </summary>
        Value,
        /// <summary>
        /// The PivotCell is the header of a PivotItem in the PivotTable. For such a cell, you can access the PivotItem from the PivotCell and all the PivotCell properties are valid.
        /// </summary>
        PivotItem,
        /// <summary>
        /// The PivotCell is one of the cells that display the subtotal values for a PivotField in the PivotTable. For such a cell, you can access the PivotField from the PivotCell, all PivotCell properties are valid.
        /// </summary>
        Subtotal,
        /// <summary>
        /// The PivotCell is one of the cells that display the grand total values for the PivotTable. Only the RowShowDetails and the ColumnShowDetails properties are valid for such a cell.
        /// </summary>
        GrandTotal,
        /// <summary>
        /// The PivotCell is one of the cells that represent the header of a DataField in the PivotTable. For such a cell, you can access the DataField from the PivotCell and all the PivotCell properties are valid.
        /// </summary>
        DataField,
        /// <summary>
        /// The PivotCell is the header of a PivotField in the PivotTable. You can access the PivotField from the PivotCell and all the PivotCell properties are valid.
        /// </summary>
        PivotField,
        /// <summary>
        /// The PivotCell is one of the cells that represents a page field item for the PivotTable. Only the PivotItem, PivotField, RowShowTotals and ColumnShowTotals properties are valid.
        /// </summary>
        PageFieldItem,
        /// <summary>
        /// The PivotCell is one of the cells that display the subtotal values for a PivotField for a custom subtotal in the PivotTable. For such a cell, you can access the PivotField from the PivotCell, all PivotCell properties are valid.
        /// </summary>
        CustomSubtotal,
        /// <summary>
        /// Reserved for spreadsheetML internal use only.
        /// </summary>
        DataPivotField,
        /// <summary>
        /// 指示被查询的单元格范围为空白单元格。
        /// Indicates the range of cells queried is a blank cell.
        /// </summary>
        BlankCell
    }
}
