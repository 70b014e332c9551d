/*
 * Turns an aggregate snapshot into a report value snapshot by generating a result tree from the
 * aggregate data.
 */
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	public static class SnapshotExtensions
	{
		public static DataTree<object>.Snapshot Transform(this DataTree<Aggregate>.Snapshot aggregateTree,
			Def.Report resultDef, InteractiveSortState interactiveSorts, IExpressionContext evaluationContext = null, ReportContextFn makeContext = null)
		{
			// The aggregate data is wrapped in a new list, and the optional contexts pass through
			// unchanged.
			var resultTree = DataTreeGenerator.Generate(
				resultDef,
				aggregateTree.Definition,
				new DataTree<Aggregate>.List(aggregateTree.Data),
				interactiveSorts,
                evaluationContext,
                makeContext
				);

			// Only the generated tree's scope is kept, paired with resultDef.
			return new DataTree<object>.Snapshot(resultDef, resultTree.Scope);
		}
	}
}
