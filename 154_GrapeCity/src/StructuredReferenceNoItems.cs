/*
 * Structured reference whose unparsed form leaves out the item specifiers whenever a closed range
 * is set.
 */
using GrapeCity.CalcEngine;

internal class StructuredReferenceNoItems : StructuredReferenceExpression
{
    public StructuredReferenceNoItems(IStructuredObject structuredObject, StructuredItemSpecifiers itemSpecifiers, int start, int end) : base(structuredObject, itemSpecifiers, start, end)
    {
    }

    protected override StructuredItemSpecifiers GetUnparseItemSpecifiers()
    {
        // Any set ClosedRange bit drops all specifiers; otherwise the base choice stands.
        if ((_itemSpecifiers & StructuredItemSpecifiers.ClosedRange) != 0)
        {
            return StructuredItemSpecifiers.None;
        }
        else
        {
            return base.GetUnparseItemSpecifiers();
        }
    }
}
