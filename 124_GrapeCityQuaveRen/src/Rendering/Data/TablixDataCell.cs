/*
 * Builds a data scope for a tablix cell by passing its content definition, data tree scope,
 * evaluation context and parent scopes straight to the base scope.
 */
using System.Diagnostics;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Data
{
	/// <summary>
	/// The debugger shows the result of DebuggerDisplayString() without surrounding quotes, because
	/// of the nq specifier.
	/// </summary>
	[DebuggerDisplay("{" + nameof(DebuggerDisplayString) + "(), nq}")]
	internal sealed class TablixDataCell : DataScopeBase
	{
		/// <summary>
		/// The constructor keeps no state of its own and passes null as the base constructor's last
		/// argument.
		/// </summary>
		public TablixDataCell(Content def, DataTree<object>.Scope scope, IEvaluationContext evaluationContext, IDataScope[] parents)
			: base(def, scope, evaluationContext, parents, null)
		{
		}
	}
}
