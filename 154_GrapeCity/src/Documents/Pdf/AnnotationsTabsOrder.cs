/*
 * Tab order through page annotations; RowOrder is value 0 and the default.
 */
namespace GrapeCity.Documents.Pdf
{
    public enum AnnotationsTabsOrder
    {
        RowOrder,
        ColumnOrder,
        StructureOrder,
        AnnotationsArrayOrder,
        WidgetOrder,
    }
}
