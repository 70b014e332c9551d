/*
 * Builds a service container for expression evaluation from a report's services. An
 * IReportInformationService is always registered. It is taken from the report when available,
 * otherwise it is an empty ReportInformationService.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Servicing;

namespace GrapeCity.QuaveRen.Rendering
{
    internal sealed class ExpressionServicesProvider
    {
        public IServiceContainer GetExpressionServices(IReport report)
        {
            ServiceContainer serviceContainer = new ServiceContainer();
            IReportInformationService reportInformationService = null;
            if (report != null)
                reportInformationService = report.GetService(typeof(IReportInformationService)) as IReportInformationService;
            if (reportInformationService == null)
                reportInformationService = (IReportInformationService) new ReportInformationService("", "");
            serviceContainer.AddService(typeof (IReportInformationService), (object) reportInformationService);
            // Parameters is registered only when the report is non-null and supplies it, so
            // consumers must allow it to be absent.
            Parameters service = report == null ? null : report.GetService(typeof(Parameters)) as Parameters;
            if (service != null)
                serviceContainer.AddService(typeof(Parameters), (object)service);
            return (IServiceContainer) serviceContainer;
        }
    }
}
