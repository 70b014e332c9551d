/*
 * Resolves rendering services by first asking a wrapped provider and, only when it returns null,
 * falling back to a table of factory delegates keyed by service type. Graphics and text renderers
 * come from shared singletons, while the image locator and expression evaluator factories build a
 * new object on each request. The configuration manager and text layout service are created on
 * first request and cached in fields. Expression evaluation draws report information, page
 * information and parameters from a services container, with a fixed page-info stub when the base
 * provider has none.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using Core = GrapeCity.QuaveRen.Core.Rendering;

namespace GrapeCity.QuaveRen.Rendering
{
	/// <summary>
	/// Service provider that supplies the services needed for rendering: graphics and text renderers,
	/// image locator, configuration, text layout and expression evaluation.
	/// </summary>
	public sealed class RenderingServiceProvider : IServiceProvider
	{
		/// <summary>
		/// Null-object base provider, so lookups can call _baseProvider without checking it for
		/// null.
		/// </summary>
		private static class NullServiceProvider
		{
			public static readonly IServiceProvider Instance = new __Null();

			sealed class __Null : IServiceProvider
			{
				public object GetService(Type serviceType)
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Factory signature; a factory runs on every matching lookup, so any caching must happen
		/// inside the factory itself.
		/// </summary>
		private delegate object ServiceProviderDelegate();
		private readonly IServiceProvider _baseProvider;
		private ITextLayoutService _textLayoutService;
		private IConfigurationManager _configManager;
		/// <summary>
		/// Keys must equal the requested type exactly; a request for a base type or other interface
		/// of a registered service finds nothing here.
		/// </summary>
		private readonly Dictionary<Type, ServiceProviderDelegate> _services = new Dictionary<Type, ServiceProviderDelegate>();

		/// <summary>
		/// Initializes a new instance of the <see cref="RenderingServiceProvider"/> class.
		/// </summary>
		public RenderingServiceProvider(IServiceProvider baseProvider)
		{
			// With no base provider, only the entries registered below can answer.
			_baseProvider = baseProvider ?? NullServiceProvider.Instance;
			_services.Add(typeof(IGraphicsRenderer),
				delegate() { return GraphicalRenderer.Instance; });
			_services.Add(typeof(ITextRenderer),
				delegate() { return TextRenderer.Instance; });
			_services.Add(typeof(IImageLocatorService),
				delegate()
				{
					// Falls back to DefaultResourceLocator when the base provider supplies no
					// ResourceLocator.
					return new ImageLocatorService(
						_baseProvider.GetService<ResourceLocator>() ?? new DefaultResourceLocator(),
						ImageConverterService.Instance,
						default(Report));
				});
			_services.Add(typeof(IConfigurationManager), GetConfigurationManager);
			// This key and the next share one factory, so whichever is requested first creates the
			// instance and the other then receives that same cached object.
			_services.Add(typeof(ITextLayoutService), GetTextLayoutService);
			_services.Add(typeof(IFormattingService), GetTextLayoutService);
			_services.Add(typeof(Core.IExpressionEvaluatorService), GetExpressionEvaluator);
		}

		/// <summary>
		/// Gets the service object of the specified type. 
		/// </summary>
		public object GetService(Type serviceType)
		{
			if (serviceType == null)
				throw new ArgumentNullException("serviceType");
			// Base provider wins: a caller overrides any built-in entry simply by answering that
			// type.
			var baseService = _baseProvider.GetService(serviceType);
			if (baseService != null)
				return baseService;
			ServiceProviderDelegate spd;
			if (_services.TryGetValue(serviceType, out spd))
				return spd();
			return null;
		}

		private object GetConfigurationManager()
		{
			if (_configManager == null)
			{
				// This lookup goes through this provider, which passes it to the base provider;
				// the default provider is used when none is supplied.
				var provider = GetService(typeof(IConfigurationProvider)) as IConfigurationProvider ?? new DefaultConfigurationProvider();
				// Cached, so later requests reuse the first configuration provider found even if
				// the base provider changes what it returns.
				_configManager = new ReportingConfiguration(provider);
			}
			return _configManager;
		}

		private object GetTextLayoutService()
		{
			if (null == _textLayoutService)
			{
				var report = _baseProvider.GetService(typeof(IReport)) as IReport;
				var cult = CultureInfo.CurrentCulture;
				// Uses the report's culture, else the current culture; with no report this is the
				// thread culture at first request, kept afterwards.
				var culture = report != null ? (report.Culture ?? cult) : cult;
				// Gets the Text Layout Service, passes in the current Culture info from the report
				_textLayoutService = new TextLayoutService(culture);
			}
			return _textLayoutService;
		}

		private Core.IExpressionEvaluatorService GetExpressionEvaluator()
		{
			var report = _baseProvider.GetService(typeof(IReport)) as IReport;
			IServiceProvider services = GetExpressionServices(report);
			IReportInformationService ris = services.GetService<IReportInformationService>();
			IPageInformationService pis = services.GetService<IPageInformationService>();
			Parameters p = services.GetService<Parameters>();
			// The parameters are fetched now; the Lazy only hands back that already obtained
			// value.
			return Core.ReportEval.MakeEvaluator(Core.ReportEval.MakeContext(ris, pis, null, new Lazy<Parameters>(() => p)));
		}

		private IServiceProvider GetExpressionServices(IReport report)
		{
			var esb = new Internal.ExpressionServices();
			var services = esb.GetExpressionServices(report);
			
			// A page information service from the base provider replaces the stub in the returned
			// container.
			var pis = _baseProvider.GetService(typeof(IPageInformationService)) as IPageInformationService ??
				new SimplePageInformationService(report);
			
			services.AddService(typeof(IPageInformationService), pis);
			return services;
		}

		internal sealed class SimplePageInformationService : IPageInformationService
		{
			private readonly int _startPageNumber;

			public SimplePageInformationService(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReport report)
			{
				// No report means numbering starts at 1.
				_startPageNumber = (report != null ? report.StartPageNumber : 1);
			}

			public PageInfoResult GetPageNumber()
			{
				// Both number and count in this stub report the start page with Succeeded status;
				// for StartPageNumber 5 each returns 5.
				return new PageInfoResult(_startPageNumber, PageInfoStatus.Succeeded, true);
			}

			public PageInfoResult GetPageCount()
			{
				return new PageInfoResult(_startPageNumber, PageInfoStatus.Succeeded, true);
			}

			public PageInfoResult GetReportItemsOnCurrentPage(string reportItemName)
			{
				// Item lookups per page are not tracked here, so this reports Invalid.
				return PageInfoResult.Invalid;
			}

			public PageInfoResult GetPageNumberInSection()
			{
				// Section and cumulative queries delegate to the two methods above and give the
				// same values.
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
	}
}
