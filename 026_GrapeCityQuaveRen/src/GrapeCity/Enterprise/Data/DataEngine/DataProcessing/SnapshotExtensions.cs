/*
 * Converts an aggregate snapshot into an object snapshot for a result report by generating a data
 * region from the aggregate data.
 */
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.Rdl;
using GrapeCity.Enterprise.Data.SelectStatements;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	public static class SnapshotExtensions
	{
		public static DataTree<object>.Snapshot Transform(
			this DataTree<Aggregate>.Snapshot aggregateTree,
			Definitions.Report resultDef,
			InteractiveSortState interactiveSorts,
			ReportContextFn makeContext = null,
			DataParameter[] dataParameters = null)
		{
			// An expression context is built only when makeContext is supplied, with a null
			// parameter array replaced by an empty one; otherwise null is passed.
			var dataRegion =
				DataTreeGenerator
				.Generate(
					resultDef,
					aggregateTree.Definition,
					new DataTree<Aggregate>.List(aggregateTree.Data, null, null),
					interactiveSorts,
					makeContext?.Invoke(resultDef, dataParameters ?? new DataParameter[0]).ExpressionContext,
					makeContext);

			// The new snapshot pairs the report definition with the generated region's scope.
			return new DataTree<object>.Snapshot(resultDef, dataRegion.Scope);
		}
	}
}
