/*
 * Produces a ReportContextFn that, for each report definition and parameter set, builds the
 * expression context first. When a record set provider factory is supplied, it then builds a
 * provider from that context.
 */
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using System;

namespace GrapeCity.QuaveRen.Rendering
{
	internal class ReportContextBuilder
	{
		internal static ReportContextFn MakeReportContextFn(
			Func<Report, DataParameter[], IExpressionContext> makeExprContext,
			Func<Report, IExpressionContext, RecordSetProvider> recordSetProviderFn)
		{
			return (def, parameters) =>
			{
				var exprContext = makeExprContext(def, parameters);
				// Without a provider factory, the context carries no record set provider.
				if (recordSetProviderFn == null)
				{
					return new ReportContext(null, exprContext);
				}

				var recordSetProvider = recordSetProviderFn(def, exprContext);
				return new ReportContext(recordSetProvider, exprContext);
			};
		}
	}
}
