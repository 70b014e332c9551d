/*
 * Wraps a tablix content definition and its data-tree scope as a data scope.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class TablixCellScope : DataScopeBase
	{
		/// <summary>
		/// Params lets a body cell take both row and column members as parents.
		/// </summary>
		public TablixCellScope(Content def, DataTree<object>.Scope scope, IEvaluationContext evaluationContext, params IDataScope[] parents)
			: base(def, scope, evaluationContext, parents, null)
		{
		}
	}
}
