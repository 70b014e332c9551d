/*
 * Aggregate context for expression evaluation, linked to a Parent and Previous context, answering
 * aggregate, region, running-value and level queries by integer index.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
    internal interface IAggregateContext : Eval.IContext
    {
        IAggregateContext Parent { get; }
        IAggregateContext Previous { get; }
        Variant GetAggregate(int index, int parent, int axis, bool recursive);
        Variant GetRegionAggregate(int index, int parent, int region);
        IAggregateContext FindPrevious(PathItem[] path);
        Variant GetRunningValue(int[] aggregates);
        Variant GetCellRunningValue(int[] data);
        Variant GetLevel(int parent, int axis);
    }
}
