/*
 * Supplies rendering services by asking the wrapped base provider first and falling back to
 * factories registered by type in the constructor. The graphics and text renderers are shared
 * instances. The configuration manager and text layout service are built once on first request and
 * cached, while the image locator and expression evaluator are built anew on each request. The
 * evaluator draws on the report the base provider holds: its information service and parameters
 * via ExpressionServicesProvider, plus the base provider's page information service or an
 * unpaginated one that reports the start page number.
 */
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.ReportsCore.Rendering;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.QuaveRen.Rendering
{
	public sealed class RenderingServiceProvider : IServiceProvider
	{
		private delegate object Provider();

		private readonly IServiceProvider _baseProvider;
		/// <summary>
		/// Filled on first request and then returned for both ITextLayoutService and
		/// IFormattingService, so both keys yield the same object.
		/// </summary>
		private ITextLayoutService _textLayoutService;
		private IConfigurationManager _configManager;
		/// <summary>
		/// Maps each supported service type to a factory; used when the base provider does not
		/// supply the requested service.
		/// </summary>
		private readonly Dictionary<Type, Provider> _services = new Dictionary<Type, Provider>();

		/// <summary>
		/// Public constructor
		/// </summary>
		/// <param name="baseProvider">Service provider that should be check before provider</param>
		public RenderingServiceProvider(IServiceProvider baseProvider)
		{
			// The null provider lets GetService call the base unconditionally, so every lookup
			// then falls through to the registered factories.
			_baseProvider = baseProvider ?? NullServiceProvider.Instance;
			_services.Add(typeof(Drawing.IGraphicsRenderer), () => GraphicalRenderer.Instance);
			_services.Add(typeof(ITextRenderer),() => TextRenderer.Instance);
			// Built anew on each request, using the base provider's ResourceLocator or a default
			// one.
			_services.Add(typeof(IImageLocatorService), () => new ImageLocatorService(_baseProvider.GetService<ResourceLocator>() ?? new DefaultResourceLocator(), ImageConverterService.Instance, null));
			_services.Add(typeof(IConfigurationManager), GetConfigurationManager);
			_services.Add(typeof(ITextLayoutService), GetTextLayoutService);
			_services.Add(typeof(IFormattingService), GetTextLayoutService);
			_services.Add(typeof(IExpressionEvaluatorService), GetExpressionEvaluator);
		}


		/// <summary>
		/// The base provider is checked first, then the services registered in the constructor.
		/// </summary>
		public object GetService(Type serviceType)
		{
			if (serviceType == null)
				throw new ArgumentNullException(nameof(serviceType));
			// A base service wins even for types registered here, so a caller can replace any of
			// them.
			var baseService = _baseProvider.GetService(serviceType);
			if (baseService != null)
				return baseService;
			if (_services.TryGetValue(serviceType, out var result))
				return result();
			return null;
		}

		private object GetConfigurationManager()
		{
			if (_configManager == null)
			{
				// Asks this provider, which passes the request to the base provider; the default
				// provider is used when none is supplied.
				var provider = GetService(typeof(IConfigurationProvider)) as IConfigurationProvider ?? new DefaultConfigurationProvider();
				_configManager = new ReportingConfiguration(provider);
			}
			return _configManager;
		}

		private object GetTextLayoutService()
		{
			if (_textLayoutService == null)
			{
				var report = _baseProvider.GetService(typeof(IReport)) as IReport;
				var culture = CultureInfo.CurrentCulture;
				// The culture is captured once: a report culture of ja-JP stays in effect for
				// layout even if the current culture changes later.
				var cultureInfo = report?.Culture ?? culture;
				_textLayoutService = new TextLayoutService(cultureInfo);
			}
			return _textLayoutService;
		}

		private IExpressionEvaluatorService GetExpressionEvaluator()
		{
			// No caching: each request makes a new evaluator from the report held at that time.
			var report = _baseProvider.GetService(typeof(IReport)) as IReport;
			var services = GetExpressionServices(report);
			var reportInformationService = services.GetService<IReportInformationService>();
			var pageInformationService = services.GetService<IPageInformationService>();
			var parameters = services.GetService<Parameters>();
			var context = ReportEval.MakeContext(reportInformationService, pageInformationService, null, new Lazy<Parameters>(() => parameters));
			return ReportEval.MakeEvaluator(context);
		}

		private IServiceProvider GetExpressionServices(IReport report)
		{
			var serviceProvider = new ExpressionServicesProvider();
			var services = serviceProvider.GetExpressionServices(report);

			// Page information service of the document is used by default expression evaluator in document based rendering scenarios
			var service = (_baseProvider.GetService(typeof(IPageInformationService)) as IPageInformationService) ?? new UnpaginatedPageInformationService(report);
			services.AddService(typeof(IPageInformationService), service);

			return services;
		}

		/// <summary>
		/// Answers page queries for output with no page breaks. Page number and page count both
		/// equal the report's start page number, so a report starting at page 5 reads as page 5 of
		/// 5, and the section and cumulative variants return the same values.
		/// </summary>
		internal sealed class UnpaginatedPageInformationService : IPageInformationService
		{

			private readonly int _startPageNumber;

			public UnpaginatedPageInformationService(IReport report)
			{
				// Without a report the single page is numbered 1.
				_startPageNumber = report == null ? 1 : report.StartPageNumber;
			}

			public PageInfoResult GetPageNumber()
			{
				return new PageInfoResult(_startPageNumber, PageInfoStatus.Valid, true);
			}

			public PageInfoResult GetPageCount()
			{
				return new PageInfoResult(_startPageNumber, PageInfoStatus.Valid, true);
			}

			public PageInfoResult GetReportItemsOnCurrentPage(string reportItemName)
			{
				return PageInfoResult.Invalid;
			}

			public PageInfoResult GetPageNumberInSection()
			{
				return GetPageNumber();
			}

			public PageInfoResult GetPageCountInSection()
			{
				return GetPageCount();
			}

			public PageInfoResult GetCumulativePageNumber()
			{
				return GetPageNumber();
			}

			public PageInfoResult GetCumulativePageCount()
			{
				return GetPageCount();
			}
		}

		private sealed class NullServiceProvider : IServiceProvider
		{
			public static readonly IServiceProvider Instance = new NullServiceProvider();

			private NullServiceProvider() { }

			public object GetService(Type serviceType)
			{
				return null;
			}
		}
	}
}
