/*
 * Builds the report's parameter collection from its parameter definitions and fills in each
 * parameter's valid values as it is created. Label and value expressions are evaluated through a
 * compiled evaluator bound to an empty record set. The nested resolver is handed to each Parameter
 * as its parameter info and is then called right away for that same parameter, before it joins the
 * collection.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using ParameterCollection = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterCollection;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Implements report parameters manager.
	/// </summary>
	internal sealed class ReportParametersManager2 : IReportParametersManager
	{
		private readonly GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterCollection _parameters;

		/// <summary>
		/// Gets a parameter collection.
		/// </summary>
		public GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterCollection Parameters
		{
			get { return _parameters; }
		}

		public ReportParametersManager2(Report report, Func<IExpressionContext> getExprCtx)
		{
			// Each call compiles the expression anew and runs it over an empty record set, so
			// field references have no rows. The expression context is fetched from getExprCtx on
			// every evaluation, not captured once.
			Func<ExpressionInfo, object> evalExpr = exprInfo =>
				Eval.Compile(exprInfo, null).Invoke(new Eval.Context(GrapeCity.Enterprise.Data.DataEngine.DataProcessing.RecordSet.Empty,
					getExprCtx())).ToObject();

			var parameterInfo = new ParameterValueResolver(evalExpr);

			_parameters = new ParameterCollection();

			foreach (ReportParameter rdlParameter in report.ReportParameters)
			{
				var p = new GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.Parameter(rdlParameter, parameterInfo);

				// Valid values are resolved for each parameter before it is added to the
				// collection.
				parameterInfo.ResolveParameterValues(p);

				Parameters.Add(p);
			}
		}

		public void ValidateQueryParameters()
		{
			//do nothing
		}

		public void RefreshParameterData()
		{
			//do nothing
		}

		private sealed class ParameterValueResolver : ReportsCore.Rendering.ReportParameters.IParameterInfo
		{
			private readonly Func<ExpressionInfo, object> _evalExpr;

			public ParameterValueResolver(Func<ExpressionInfo, object> evalExpr)
			{
				_evalExpr = evalExpr;
			}

			public void ResolveParameterValues(Expressions.ExpressionObjectModel.Parameter parameter)
			{
				var validValues = parameter.RdlParameter?.ValidValues?.ParameterValues;

				if (validValues != null && parameter.RdlParameter.ValidValues.ParameterValues.Count > 0)
				{
					// OfType skips null entries and entries of other types. Select is deferred, so
					// the label and value expressions run only when SetValidValues enumerates the
					// sequence.
					System.Collections.Generic.IEnumerable<Expressions.ExpressionObjectModel.ParameterValue> vv =
						parameter.RdlParameter.ValidValues.ParameterValues.OfType<PageReportModel.ParameterValue>()
							.Select(pvRdl => new Expressions.ExpressionObjectModel.ParameterValue(parameter)
							{
								Label = Convert.ToString(_evalExpr(pvRdl.Label)),
								Value = _evalExpr(pvRdl.Value)
							});

					// Multi-value parameters drop entries whose evaluated value is null.
					if (parameter.MultiValue)
						vv = vv.Where(p => p.Value != null);
					if (vv != null)
						parameter.SetValidValues(vv);
				}
			}
		}
	}
}
