/*
 * Assembles the service container handed to expression evaluation for a report. It copies the
 * report's information service and Parameters from the report's own service provider. If the
 * report or its information service is missing, it substitutes an information service built from
 * empty strings.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Servicing;

namespace GrapeCity.QuaveRen.Rendering
{
    // deals with services accessible to expressions
    internal sealed class ExpressionServicesProvider
    {
        public IServiceContainer GetExpressionServices(IReport report)
        {
            ServiceContainer serviceContainer = new ServiceContainer();
            IReportInformationService reportInformationService = null;
            if (report != null)
            {
                reportInformationService = ((System.IServiceProvider) report).GetService(typeof(IReportInformationService)) as IReportInformationService;
            }

            if (reportInformationService == null)
            {
                // This fallback makes sure the container holds an IReportInformationService even
                // for a null report, so expression lookups of it find an instance.
                reportInformationService = new ReportInformationService("", "");
            }
            serviceContainer.AddService(typeof(IReportInformationService), reportInformationService);

            // Unlike the information service, Parameters has no fallback: it is registered only
            // when the report supplies one.
            Parameters parameters = report != null ? ((System.IServiceProvider) report).GetService(typeof(Parameters)) as Parameters : null;
            if (parameters != null)
            {
                serviceContainer.AddService(typeof(Parameters), parameters);
            }

            return serviceContainer;
        }
    }
}
