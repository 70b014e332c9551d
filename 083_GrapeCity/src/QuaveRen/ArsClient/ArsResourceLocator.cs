/*
 * Resolves report resources (images, style sheets, data sources and master reports) by parsing
 * their names as resource links and fetching the content over the current server connection. It
 * wraps the report's previous locator, which handles every name that is not a valid link. Set
 * installs it on a page report, and the constructor copies the inner locator's service provider
 * and base URI. Each server fetch first goes through EnsureConnected, which matches the connection
 * against the report's ReportServerUri custom property. Images that came back empty are remembered
 * per instance so later requests skip the server.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Internal.ArsClient;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ArsClient.Services;
using GrapeCity.QuaveRen.ArsClient.DataSources;
using GrapeCity.Enterprise.Core.RenderingImpl.Util;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.ArsClient
{
	/// <summary>
	/// Provides adhoc implementation of <see cref="ResourceLocator" />
	/// </summary>
	public class ArsResourceLocator : ResourceLocator
	{
		/// <summary>
		/// Custom property name for ARS Server Uri.
		/// </summary>
		public const string ReportServerUri = "ReportServerUri";

		private readonly PageReport _pageReport;
		private readonly ResourceLocator _locator;

		/// <summary>
		/// Sets ARS ResourceLocator to <see cref="PageReport" />
		/// </summary>
		/// <param name="pageReport">Page Report to set Resource Locator</param>
		public static void Set(PageReport pageReport)
		{
			// The type check keeps repeated calls from wrapping an ARS locator inside another one.
			if (!(pageReport.ResourceLocator is ArsResourceLocator))
				pageReport.ResourceLocator = new ArsResourceLocator(pageReport, pageReport.ResourceLocator);
		}

		/// <summary>
		/// Holds links whose image fetch produced no stream, so GetResource returns an empty
		/// resource for them without contacting the server again. Entries are never removed.
		/// </summary>
		List<ResourceLink> _inaccessibleImages = new List<ResourceLink>();

		private ArsResourceLocator(PageReport pageReport, ResourceLocator locator)
		{
			_pageReport = pageReport;
			_locator = locator;

			// With no inner locator, the service provider and base URI keep their defaults, and
			// every fallback lookup returns an empty resource.
			if (locator == null) return;
            ServiceProvider = locator.ServiceProvider;
            if (locator.BaseUri != null) BaseUri = locator.BaseUri;
		}

		/// <summary>
		/// Page Report Model
		/// </summary>
		public Report Report => _pageReport.Report;

		/// <summary>
		/// Internal or fallback locator
		/// </summary>
		public ResourceLocator Locator => _locator;

		/// <inheritdoc />
		public override Resource GetResource(ResourceInfo resourceInfo) => GetResource(resourceInfo, ServiceProvider);

		/// <inheritdoc />
		public override Resource GetResource(ResourceInfo resourceInfo, IServiceProvider serviceProvider)
		{
			var resourceName = resourceInfo.Name;
			var resourceLink = ResourceLink.Resolve(resourceName);

			// Names that don't parse as a resource link go to the wrapped locator.
			if (!resourceLink.IsValid)
				return FallbackGetResource(Locator, resourceInfo, serviceProvider);

			if (_inaccessibleImages.Contains(resourceLink)) return default(Resource);

			// The connection is checked before the type switch, so even a link type that reaches
			// the default branch throws NotConnectedException when not connected.
			var arsClient = EnsureConnected(serviceProvider);
			switch (resourceLink.Type)
			{
				case ResourceLinkType.Images:
					Func<Stream> getImageStream = () => arsClient.GetDocumentContentStream<ArsImage>(resourceLink.Id);
					var imageResource = CreateResource(getImageStream, resourceLink);
					// Only images are cached as inaccessible; a failed style sheet or data source
					// fetch returns an empty resource every time it is requested.
					if (imageResource.Value == null)
						_inaccessibleImages.Add(resourceLink);
					return imageResource;
				case ResourceLinkType.StyleSheets:
					Func<Stream> getStyleSheetStream = () => arsClient.GetDocumentContentStream<ArsStyleSheet>(resourceLink.Id);
					return CreateResource(getStyleSheetStream, resourceLink);
				case ResourceLinkType.DataSources:
					// Admin users get the stored data source content, while others get content
					// generated from the document and encoded as UTF-8. The choice is made inside
					// the delegate, so CreateResource's catch also covers it.
					Func<Stream> getDataSourceStream = () => arsClient.IsAdmin() ? arsClient.GetDocumentContentStream<ArsDataSource>(resourceLink.Id) : GetEnctyptedDataSourceContentStream(resourceLink, serviceProvider);
					return CreateResource(getDataSourceStream, resourceLink);
				case ResourceLinkType.Reports:
					Func<Stream> getReportStream = () => arsClient.GetDocumentContentStream<ArsReport>(resourceLink.Id);
					var reportResource = CreateResource(getReportStream, resourceLink);
					// Unlike an image, a missing master report is an error rather than an empty
					// resource.
					if (reportResource.Value == null)
						throw new MasterReportNotFoundException();
					return reportResource;

				default:
					return FallbackGetResource(Locator, resourceInfo, serviceProvider);
			}
		}

		/// <summary>
		/// Any exception from the fetch becomes an empty resource. A successful resource is tagged
		/// with the link's string form as its URI.
		/// </summary>
		private Resource CreateResource(Func<Stream> getStream, ResourceLink resourceLink)
		{
			try
			{
				var stream = getStream();
				return stream == null
					? default(Resource)
					: new Resource(stream, new Uri(resourceLink.ToString()));
			}
			catch (Exception)
			{
				return default(Resource);
			}
		}

		private Stream GetEnctyptedDataSourceContentStream(ResourceLink resourceLink, IServiceProvider serviceProvider = null)
		{
			var client = EnsureConnected(serviceProvider);

			var dataSourceForNonAdmin = client.GetDocument<ArsDataSource>(resourceLink.Id);
			string content = dataSourceForNonAdmin.GenerateContent();

			return new MemoryStream(System.Text.Encoding.UTF8.GetBytes(content));
		}

		private Resource FallbackGetResource(ResourceLocator locator, ResourceInfo resourceInfo, IServiceProvider serviceProvider)
		{
			if (locator == null) return default(Resource);

			// override base uri & service provider
			var baseUri = locator.BaseUri;
			var serviceProvider_ = locator.ServiceProvider;
			// Lends this locator's settings to the inner locator for one call and restores them
			// afterward. A saved base URI that was null is not restored, so the inner locator
			// keeps this one's.
			if (BaseUri != null) locator.BaseUri = BaseUri;
			locator.ServiceProvider = ServiceProvider;

			var resource = locator.GetResource(resourceInfo, serviceProvider);

			// restore base uri & service provider
			if (baseUri != null) locator.BaseUri = baseUri;
			locator.ServiceProvider = serviceProvider_;

			return resource;
		}

		private ArsRestClient EnsureConnected(IServiceProvider serviceProvider)
		{
			var connection = ArsConnection.Current;
			var urlDefinition = Report.CustomProperties[ReportServerUri];
			if (connection == null
				|| connection.ServerUri == null
				|| urlDefinition == null
				|| !urlDefinition.Value.IsConstant
				|| !string.Equals(urlDefinition.Value.EvalConstString().TrimEnd('/'), connection.ServerUri.TrimEnd('/')))
			{
				throw new NotConnectedException();
			}

			// With an auth token and a service provider, IArsService must be available and is
			// asked to ensure the connection before a client is created.
			if (!string.IsNullOrEmpty(connection.AuthToken) && serviceProvider != null)
			{
				var arsService = serviceProvider.GetService(typeof(IArsService)) as IArsService;
				if (arsService == null) throw new NotConnectedException();
				arsService.EnsureConnection(connection.ServerUri, true);
			}

			return connection.CreateClient();
		}
	}
}
