/*
 * Converts an aggregate tree snapshot into an object tree snapshot shaped by a report definition,
 * leaving the tree building to DataTreeGenerator.Generate.
 */
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    public static class SnapshotExtensions
    {
        public static DataTree<object>.Snapshot Transform(
            this DataTree<Aggregate>.Snapshot aggregateTree, DataDefinitions.Report resultDef,
            InteractiveSortState interactiveSorts,
            ReportContextFn makeContext = null,
            DataParameter[] dataParameters = null)
        {
            // The aggregate data is wrapped in a list with null scopes. An expression context is
            // built only when makeContext is given, and it gets an empty parameter array when none
            // are passed.
            var transformed = DataTreeGenerator.Generate(
                resultDef, aggregateTree.Definition,
                new DataTree<Aggregate>.List(aggregateTree.Data, (DataTree<Aggregate>.Scope[])null, null),
                interactiveSorts, makeContext?.Invoke(resultDef, dataParameters ?? new DataParameter[0]).ExpressionContext, makeContext);

            // The result uses resultDef as its definition and keeps only the generated Scope.
            return new DataTree<object>.Snapshot(resultDef, transformed.Scope);
        }
    }
}
