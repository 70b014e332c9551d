namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// RowOrder is 0 and the default. The other values follow declaration order.
    /// </summary>
    internal enum AnnotationsTabsOrder
    {
        RowOrder,
        ColumnOrder,
        StructureOrder,
        AnnotationsArrayOrder,
        WidgetOrder,
    }
}
