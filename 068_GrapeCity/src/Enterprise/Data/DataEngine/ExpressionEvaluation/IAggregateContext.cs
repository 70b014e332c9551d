/*
 * An evaluation context that returns aggregates, running values and levels by index, and links to
 * its Parent and Previous contexts; FindPrevious looks up an earlier context by a path.
 */
using static GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
    internal interface IAggregateContext : IContext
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
