/*
 * Answers rendering service requests by asking a base provider first and then using a table of
 * factory delegates keyed by service type. Configuration and text layout factories create their
 * object on first use and keep it in a field, and the formatting service key shares the text
 * layout instance. The image locator and expression evaluator factories build a new object on each
 * request. The evaluator draws report information, page information and parameters from expression
 * services for the report that the base provider supplies. When no paginator service is available,
 * it uses fixed page values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.ReportsCore.Tools;

using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Text;

namespace GrapeCity.QuaveRen.Rendering
{
    public sealed class RenderingServiceProvider : IServiceProvider
    {
        /// <summary>
        /// Never null: a missing base is replaced by an empty provider, so GetService can call it
        /// unconditionally.
        /// </summary>
        private readonly IServiceProvider _baseProvider;
        private readonly Dictionary<Type, Provider> _services = new Dictionary<Type, Provider>();
        /// <summary>
        /// Cached on the first request for either ITextLayoutService or IFormattingService, both of
        /// which are served by the same factory.
        /// </summary>
        private Text.ITextLayoutService _textLayoutService;
        private Configuration.IConfigurationManager _configManager;

        public RenderingServiceProvider(IServiceProvider baseProvider)
        {
            // The lambdas below read this field when they run, not when they are registered.
            _baseProvider = baseProvider ?? NullServiceProvider.Instance;

            _services.Add(typeof(Drawing.IGraphicsRenderer), () => GraphicalRenderer.Instance);

            _services.Add(typeof(Extensibility.Rendering.ITextRenderer), () => TextRenderer.Instance);

            // The resource locator comes from the base provider when it has one, otherwise a
            // default locator is made for this instance.
            _services.Add(typeof(Extensibility.Rendering.IImageLocatorService), 
                () => new Rendering.Image.ImageLocatorService(_baseProvider.GetService<ResourceLocator>() ?? new DefaultResourceLocator(), ImageConverterService.Instance, null)); 

            // Собственный источник для выбора конфигурации
            _services.Add(typeof(Configuration.IConfigurationManager), GetConfigurationManager);

            _services.Add(typeof(Rendering.Text.ITextLayoutService), GetTextLayoutService);

            _services.Add(typeof(Rendering.Components.Interfaces.IFormattingService), GetTextLayoutService);
            _services.Add(typeof(Expressions.IExpressionEvaluatorService), GetExpressionEvaluator);
        }

        /// <summary>
        /// The base provider is checked first. Otherwise each call invokes the registered factory,
        /// so whether the result is shared depends on that factory: configuration and text layout
        /// are cached, the locator and evaluator are rebuilt every time.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == null)
                throw new ArgumentNullException("serviceType");

            var baseService = _baseProvider.GetService(serviceType);
            if (baseService != null)
                return baseService;

            Provider serviceProvider;
            if (_services.TryGetValue(serviceType, out serviceProvider))
                return serviceProvider();

            return null;
        }

        private object GetConfigurationManager()
        {
            // Lazily created and cached. The provider lookup goes through this class, which passes
            // it to the base provider; the default provider is used when none is supplied.
            if (_configManager == null)
            {
                // The lookup goes through GetService; IConfigurationProvider is not in the table,
                // so only the base provider can supply one before the default is used.
                var configProvider = GetService(typeof (Configuration.IConfigurationProvider)) as Configuration.IConfigurationProvider ?? new Configuration.DefaultConfigurationProvider();

                _configManager = new Configuration.ReportingConfiguration(configProvider);
            }

            return _configManager;
        }

        private object GetTextLayoutService()
        {
            // The culture is fixed at first creation: the report's culture if the base provider
            // exposes a report, else the thread's current culture at that moment, e.g. a report
            // without a culture under fr-FR keeps fr-FR even if the thread culture later changes.
            if (_textLayoutService == null)
            {
                var report = _baseProvider.GetService(typeof (Extensibility.Rendering.Components.IReport)) as Extensibility.Rendering.Components.IReport;

                var defaultCulture = CultureInfo.CurrentCulture;
                var reportCulture = report?.Culture ?? defaultCulture;

                _textLayoutService = new Rendering.Text.TextLayoutService(reportCulture);
            }

            return _textLayoutService;
        }

        /// <summary>
        /// Built anew per request; report may be null when the base provider has no IReport, and
        /// null is passed on to the expression services.
        /// </summary>
        private Expressions.IExpressionEvaluatorService GetExpressionEvaluator()
        {
            var report = _baseProvider.GetService(typeof (Extensibility.Rendering.Components.IReport)) as Extensibility.Rendering.Components.IReport;
            var expressionServices = GetExpressionServices(report);
            
            var rir = expressionServices.GetService<Extensibility.Rendering.IReportInformationService>();
            var pis = expressionServices.GetService<QuaveRen.Layout.IPageInformationService>();
            var parameters = expressionServices.GetService<Expressions.Remote.GlobalDataTypes.Parameters>();
            // The parameters were already fetched above; the Lazy only returns that captured
            // value.
            return ReportEval.MakeEvaluator(ReportEval.MakeContext(rir, pis, null, 
                new Lazy<Expressions.Remote.GlobalDataTypes.Parameters>(() => parameters)));
        }

        private IServiceProvider GetExpressionServices(Extensibility.Rendering.Components.IReport report)
        {
            var expressionServices = new ExpressionServicesProvider();
            var ss = expressionServices.GetExpressionServices(report);
            // A page information service from the base provider wins; otherwise page functions get
            // the unpaginated fallback built from the report.
            var pageInfoService = _baseProvider.GetService(typeof (QuaveRen.Layout.IPageInformationService)) as QuaveRen.Layout.IPageInformationService ??
                                new UnpaginatedPageInformationService(report);
            // Added after the expression services are created, so the evaluator's lookup for
            // IPageInformationService sees this chosen instance.
            ss.AddService(typeof (QuaveRen.Layout.IPageInformationService), pageInfoService);
            
            return ss;
        }

        /// <summary>
        /// Обеспечивает стандартные возвращаемые значения функций, извлекающих информацию, связанную со страницами в предварительном просмотре.
        /// </summary>
        internal sealed class UnpaginatedPageInformationService : QuaveRen.Layout.IPageInformationService
        {
            private readonly int _startPageNumber;

            /// <summary>
            /// A null report, or one without a start page number, gives 1.
            /// </summary>
            public UnpaginatedPageInformationService(Extensibility.Rendering.Components.IReport report)
            {
                _startPageNumber = report?.StartPageNumber ?? 1;
            }

            /// <summary>
            /// Page number and page count both report the start page, e.g. StartPageNumber 5 gives
            /// page 5 of 5, and a missing report gives 1 of 1.
            /// </summary>
            public QuaveRen.Layout.PageInfoResult GetPageNumber()
            {
                return new QuaveRen.Layout.PageInfoResult(_startPageNumber, QuaveRen.Layout.PageInfoStatus.Valid, true);
            }

            public QuaveRen.Layout.PageInfoResult GetPageCount()
            {
                return new QuaveRen.Layout.PageInfoResult(_startPageNumber, QuaveRen.Layout.PageInfoStatus.Valid, true);
            }

            /// <summary>
            /// The item name is ignored; the result is invalid for every name.
            /// </summary>
            public QuaveRen.Layout.PageInfoResult GetReportItemsOnCurrentPage(string reportItemName)
            {
                return QuaveRen.Layout.PageInfoResult.Invalid;
            }

            /// <summary>
            /// The section and cumulative variants below reuse the plain page number or count, so
            /// all report the same single page.
            /// </summary>
            public QuaveRen.Layout.PageInfoResult GetPageNumberInSection()
            {
                return GetPageNumber();
            }

            public QuaveRen.Layout.PageInfoResult GetPageCountInSection()
            {
                return GetPageCount();
            }

            public QuaveRen.Layout.PageInfoResult GetCumulativePageNumber()
            {
                return GetPageNumber();
            }

            public QuaveRen.Layout.PageInfoResult GetCumulativePageCount()
            {
                return GetPageCount();
            }
        }

        /// <summary>
        /// The private constructor leaves Instance as the only object; it returns null for every
        /// type, so lookups fall through to the factory table.
        /// </summary>
        private sealed class NullServiceProvider : IServiceProvider
        {
            private NullServiceProvider() { }

            public object GetService(Type serviceType)
            {
                return null;
            }

            public static readonly IServiceProvider Instance = new NullServiceProvider();
        }

        /// <summary>
        /// Parameterless factory returning object; the method groups above with a more specific
        /// reference return type convert to it.
        /// </summary>
        private delegate object Provider();
    }
}
