/*
 * Builds the service objects that rendering code looks up. RenderingServiceProvider maps each
 * supported service type to a factory delegate, runs that factory on every lookup, and returns
 * null for any type it does not map. The base provider is only read by those factories, for the
 * report, page information and resource locator they need. Expression evaluators get a container
 * that joins the report information and parameters from ExpressionServicesProvider with page
 * information, which falls back to UnpaginatedPageInformationService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using DrawingGraphicsRenderer = GrapeCity.QuaveRen.Drawing.IGraphicsRenderer;

namespace GrapeCity.QuaveRen.Rendering
{
  internal sealed class ExpressionServicesProvider
  {
    /// <summary>
    /// Report information falls back to an instance built from two empty strings when the report is
    /// null or has none. Parameters are added only when the report supplies them, so readers of
    /// this container must allow that entry to be missing.
    /// </summary>
    public IServiceContainer GetExpressionServices(IReport? report)
    {
      var services = new ServiceContainer();

      var info = report?.GetService(typeof(IReportInformationService)) as IReportInformationService;
      info ??= new ReportInformationService(string.Empty, string.Empty);
      services.AddService(typeof(IReportInformationService), info);

      var parameters = report?.GetService(typeof(Parameters)) as Parameters;
      if (parameters != null)
      {
        services.AddService(typeof(Parameters), parameters);
      }

      return services;
    }
  }

  internal sealed class RenderingServiceProvider : IServiceProvider
  {
    private readonly IServiceProvider _baseProvider;
    /// <summary>
    /// Each lookup runs its factory again, so the image locator and the expression evaluator are
    /// built anew per request, while the text layout entries return one cached object.
    /// </summary>
    private readonly Dictionary<Type, Provider> _services = new Dictionary<Type, Provider>();

    private Rendering.Text.ITextLayoutService? _textLayoutService;

    public RenderingServiceProvider(IServiceProvider baseProvider)
    {
      // A null base provider is swapped for one that answers null to every type, so the factories
      // can query it without checking for null.
      _baseProvider = baseProvider ?? NullServiceProvider.Instance;
      _services.Add(typeof(DrawingGraphicsRenderer), () => GraphicalRenderer.Instance);
      _services.Add(typeof(ITextRenderer), () => TextRenderer.Instance);
      _services.Add(typeof(IImageLocatorService), () => new Image.ImageLocatorService(
        _baseProvider.GetService<ResourceLocator>() ?? new DefaultResourceLocator(),
        GrapeCity.QuaveRen.ReportsCore.Tools.ImageConverterService.Instance,
        null));

      _services.Add(typeof(GrapeCity.QuaveRen.Configuration.IConfigurationManager),
        () => Design.GlobalServices.Instance.EnsureConfigurationManager(null));
      _services.Add(typeof(Rendering.Text.ITextLayoutService), GetTextLayoutService);
      // Both keys go through GetTextLayoutService, so they share one instance.
      _services.Add(typeof(GrapeCity.QuaveRen.Rendering.Components.Interfaces.IFormattingService), GetTextLayoutService);
      _services.Add(typeof(IExpressionEvaluatorService), GetExpressionEvaluator);
    }

    public object? GetService(Type serviceType)
    {
      if (serviceType == null)
        throw new ArgumentNullException(nameof(serviceType));
      // Types that are not registered here give null; the base provider is not asked for them.
      return _services.TryGetValue(serviceType, out var serviceProvider) ? serviceProvider() : null;
    }

    /// <summary>
    /// The service is created on first request and kept. Its culture is the report's culture, or
    /// the thread's current culture when there is no report, as seen at that first call; later
    /// changes are not picked up.
    /// </summary>
    private object GetTextLayoutService()
    {
      if (_textLayoutService == null)
      {
        var report = _baseProvider.GetService(typeof(IReport)) as IReport;
        var defaultCulture = System.Globalization.CultureInfo.CurrentCulture;
        var culture = report?.Culture ?? defaultCulture;
        _textLayoutService = new Rendering.Text.TextLayoutService(culture);
      }
      return _textLayoutService;
    }

    private IExpressionEvaluatorService GetExpressionEvaluator()
    {
      var report = _baseProvider.GetService(typeof(IReport)) as IReport;
      var serviceProvider = GetExpressionServices(report);

      var info = serviceProvider.GetService<IReportInformationService>();
      var pages = serviceProvider.GetService<IPageInformationService>();      
      var parameters = serviceProvider.GetService<Parameters>();

      // The Lazy only hands back the parameters already fetched above, which may be null when the
      // report has none.
      return ReportEval.MakeEvaluator(ReportEval.MakeContext(info, pages, parameters: new System.Lazy<Parameters>(() => parameters)));
    }

    private IServiceProvider GetExpressionServices(IReport? report)
    {
      var builder = new ExpressionServicesProvider();
      var services = builder.GetExpressionServices(report);

      // Page information from the base provider wins; the unpaginated fallback is used only when
      // the base provider has none.
      var pages = _baseProvider.GetService(typeof(IPageInformationService))
        as IPageInformationService ?? new UnpaginatedPageInformationService(report);
      services.AddService(typeof(IPageInformationService), pages);
      return services;
    }

    private sealed class NullServiceProvider : IServiceProvider
    {
      private NullServiceProvider() { }
      public object? GetService(Type serviceType) => null;
      public static readonly IServiceProvider Instance = new NullServiceProvider();
    }

    // This class provides IPageInformationService for the cases when report is rendered by something different from PaginationService
    internal sealed class UnpaginatedPageInformationService : IPageInformationService
    {
      private readonly int _startPageNumber;

      /// <summary>
      /// With no report, numbering starts at 1.
      /// </summary>
      public UnpaginatedPageInformationService(IReport? report) => _startPageNumber = report?.StartPageNumber ?? 1;

      /// <summary>
      /// Page number and page count both return the start page, so a report starting at 1 reads as
      /// page 1 of 1. The section and cumulative variants below return the same values.
      /// </summary>
      public PageInfoResult GetPageNumber() => new PageInfoResult(_startPageNumber, PageInfoStatus.MainStrategyCompleted, true);
      public PageInfoResult GetPageCount() => new PageInfoResult(_startPageNumber, PageInfoStatus.MainStrategyCompleted, true);
      /// <summary>
      /// Per-page item lookups are not answered without pagination.
      /// </summary>
      public PageInfoResult GetReportItemsOnCurrentPage(string reportItemName) => PageInfoResult.Invalid;
      public PageInfoResult GetPageNumberInSection() => GetPageNumber();
      public PageInfoResult GetPageCountInSection() => GetPageCount();
      public PageInfoResult GetCumulativePageNumber() => GetPageNumber();
      public PageInfoResult GetCumulativePageCount() => GetPageCount();
    }

    private delegate object Provider();
  }
}
