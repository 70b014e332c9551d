namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The order in which a pivot table style's elements are laid over each other (ECMA-376
    /// Part 1, 18.8.40: later elements win over earlier ones). TableStyleRenderer merges each
    /// element's format in this order.
    /// </summary>
    internal static partial class TableStyleElements
    {
        internal static readonly TableStyleElementType[] ElementOrder = new TableStyleElementType[]
        {
            TableStyleElementType.WholeTable,
            TableStyleElementType.PageFieldLabels,
            TableStyleElementType.PageFieldValues,
            TableStyleElementType.FirstColumnStripe,
            TableStyleElementType.SecondColumnStripe,
            TableStyleElementType.FirstRowStripe,
            TableStyleElementType.SecondRowStripe,
            TableStyleElementType.FirstColumn,
            TableStyleElementType.HeaderRow,
            TableStyleElementType.FirstHeaderCell,
            TableStyleElementType.FirstSubtotalColumn,
            TableStyleElementType.SecondSubtotalColumn,
            TableStyleElementType.ThirdSubtotalColumn,
            TableStyleElementType.BlankRow,
            TableStyleElementType.FirstSubtotalRow,
            TableStyleElementType.SecondSubtotalRow,
            TableStyleElementType.ThirdSubtotalRow,
            TableStyleElementType.FirstColumnSubheading,
            TableStyleElementType.SecondColumnSubheading,
            TableStyleElementType.ThirdColumnSubheading,
            TableStyleElementType.FirstRowSubheading,
            TableStyleElementType.SecondRowSubheading,
            TableStyleElementType.ThirdRowSubheading,
            TableStyleElementType.GrandTotalColumn,
            TableStyleElementType.GrandTotalRow,
        };
    }
}
