/*
 * Builds a fresh service container for expression evaluation from what a report offers. It holds
 * the report's information service, or one built from two empty strings when the report is null or
 * has none, and the report's Parameters only when the report supplies them.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.Expressions.Utility;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Servicing;

namespace GrapeCity.QuaveRen.Rendering
{
	internal sealed class ExpressionServicesProvider
	{
		public IServiceContainer GetExpressionServices(IReport report)
		{
			var services = new ServiceContainer();
			var reportInfo = report?.GetService(typeof(Extensibility.Rendering.IReportInformationService)) as Extensibility.Rendering.IReportInformationService;
			if (reportInfo != null)
				services.AddService(typeof(Extensibility.Rendering.IReportInformationService), reportInfo);
			else
				services.AddService(typeof(Extensibility.Rendering.IReportInformationService), new ReportInformationService("", ""));
			// Unlike the information service, Parameters gets no default, so the container may
			// lack it.
			var parameters = report?.GetService(typeof(Parameters)) as Parameters;
			if (parameters != null)
				services.AddService(typeof(Parameters), parameters);
			return services;
		}
	}
}
