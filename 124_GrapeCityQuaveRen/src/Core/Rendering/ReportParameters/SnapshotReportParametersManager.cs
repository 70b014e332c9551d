/*
 * Builds the parameter set for a report without running queries. Each report parameter is wrapped
 * in a Parameter sharing one SnapshotReportParameterInfo. That object evaluates the literal
 * valid-value expressions through a function made from the expression context. The validation and
 * refresh members do nothing.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.ReportParameters
{
	internal sealed class SnapshotReportParametersManager : IReportParametersManager
	{
		public ParameterCollection Parameters { get; }

		public SnapshotReportParametersManager(Report report, IExpressionContext exprCtx)
		{
			var proxy = new SnapshotReportParameterInfo(
				ReportEval.MakeEvalFunc(exprCtx));

			Parameters = new ParameterCollection();
			foreach (ReportParameter rp in report.ReportParameters)
			{
				var pr = new Parameter(report, rp, proxy);
				// Each parameter's valid values are resolved before the parameter is added to the
				// collection.
				proxy.ResolveParameterValues(pr);
				Parameters.Add(pr);
			}
		}

		#region IReportParametersManager Members

		public void ValidateQueryParameters()
		{
		}

		public void RefreshParameterData()
		{
		}

		#endregion

		private sealed class SnapshotReportParameterInfo : IParameterInfo
		{
			private readonly Func<ExpressionInfo, object> _evalExpr;

			public SnapshotReportParameterInfo(Func<ExpressionInfo, object> evalExpr)
			{
				_evalExpr = evalExpr;
			}

			public void ResolveParameterValues(Parameter parameter)
			{
				if (parameter.RdlParameter?.ValidValues?.ParameterValues != null &&
				    parameter.RdlParameter.ValidValues.ParameterValues.Count > 0)
				{
					// Select is deferred, so label and value expressions are evaluated only when
					// SetValidValues or later code enumerates the sequence, not at this point.
					var parameterValues = parameter.RdlParameter.ValidValues.ParameterValues.Select(
						pvRdl => new ParameterValue(parameter)
						{
							Label = ParameterTools.ConvertLabel(_evalExpr(pvRdl.Label), parameter.DisplayFormat),
							Value = _evalExpr(pvRdl.Value)
						});
					// Multi-value parameters drop entries whose evaluated value is null.
					if (parameter.MultiValue)
						parameterValues = parameterValues.Where(p => p.Value != null);
					if (parameterValues != null)
						parameter.SetValidValues(parameterValues);
				}
			}
		}
	}
}
