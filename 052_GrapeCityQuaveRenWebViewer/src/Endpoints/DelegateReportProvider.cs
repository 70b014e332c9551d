/*
 * Gets reports from a function the caller supplies. For Report and PageReport results, it attaches
 * a ReportResourceLocator, so a resource that names another report is answered by calling the same
 * function. A Report receives the locator through a LocatorSite, which answers ResourceLocator
 * requests itself and forwards every other service request to the report's previous site. A
 * PageReport receives it through its ResourceLocator property. The previous locator is kept inside
 * the new one and still serves images, stylesheets, data sources and any name the function cannot
 * resolve.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal class DelegateReportProvider : IReportProvider
	{
		private readonly Func<string, object> _getReport;
		public DelegateReportProvider(Func<string, object> getReportFn)
		{
			_getReport = getReportFn ?? throw new ArgumentNullException(nameof(getReportFn));
		}
		public object GetReport(string reportId)
		{
			var report = _getReport(reportId);
			switch (report)
			{
				case Report rep:
					{
						Report reportModel = rep;
						var resourceLocator = reportModel.Site?.GetService<ResourceLocator>();
						// The type check stops a report that already carries this locator, such as
						// one the function returns a second time, from being wrapped again.
						if (!(resourceLocator is ReportResourceLocator))
						{
							var replacementLocator = new ReportResourceLocator(_getReport, resourceLocator ?? new DefaultResourceLocator());
							reportModel.Site = new LocatorSite(reportModel.Site, replacementLocator);
						}
						break;
					}
				case PageReport repPg:
					{
						PageReport reportDef = repPg;
						// When a new locator is needed, the inner locator is the page report's own
						// locator if one is set. Otherwise it is the one offered by its Report's
						// site, and failing that, a new DefaultResourceLocator.
						if (!(reportDef.ResourceLocator is ReportResourceLocator))
							reportDef.ResourceLocator = new ReportResourceLocator(_getReport, reportDef.ResourceLocator ?? reportDef.Report.Site?.GetService<ResourceLocator>() ?? new DefaultResourceLocator());
						break;
					}
			}
			return report;
		}

		private sealed class LocatorSite : ISite
		{
			public LocatorSite(ISite site, ResourceLocator resourceLocator)
			{
				_site = site;
				_resourceLocator = resourceLocator;
			}

			public object GetService(Type serviceType)
			{
				if (serviceType == typeof(ResourceLocator))
					return _resourceLocator;
				return _site?.GetService(serviceType);
			}
			/// <summary>
			/// With no underlying site, Component and Container are null, DesignMode is false, Name
			/// reads as an empty string, and setting Name has no effect.
			/// </summary>
			public IComponent Component => _site?.Component;

			public IContainer Container => _site?.Container;

			public bool DesignMode => _site?.DesignMode ?? false;

			public string Name
			{
				get => _site?.Name ?? string.Empty;
				set
				{
					if (_site != null)
						_site.Name = value;
				}
			}

			private readonly ISite _site;
			private readonly ResourceLocator _resourceLocator;
		}
	
		private sealed class ReportResourceLocator : ResourceLocator
		{
			private readonly Func<string, object> _getReport;
			private readonly ResourceLocator _resourceLocator;

			public ReportResourceLocator(Func<string, object> getReportFn, ResourceLocator resourceLocator)
			{
				_getReport = getReportFn;
				_resourceLocator = resourceLocator;
			}

			public override Resource GetResource(ResourceInfo resourceInfo)
			{
				// Extensions are compared in lower case, so "Logo.PNG" matches ".png". A name with
				// no extension gives an empty string and goes on to the report lookup.
				string extension = Path.GetExtension(resourceInfo.Name)?.ToLowerInvariant() ?? string.Empty;

				switch (extension)
				{
					case ".css":
					case ".rds":
					case ".rdsx":
					case ".png":
					case ".bmp":
					case ".jpg":
					case ".jpeg":
					case ".gif":
					case ".tif":
					case ".tiff":
					case ".emf":
					case ".wmf":
						return _resourceLocator.GetResource(resourceInfo);
				}

				object report = null;
				try
				{
					// A failing lookup is swallowed and report stays null, so the request falls
					// through to the inner locator.
					report = _getReport(resourceInfo.Name);
				}
				catch (Exception)
				{
					// ignore, additional action not available or required
				}

				switch (report)
				{
					case Report rep:
						// A matched report is serialized to RDL and served from memory as UTF-8
						// bytes, under a URI built from the requested name.
						string rdlContent = rep.ToRdlString(_resourceLocator, ReportComponentFactory.Instance, false);
						return new Resource(new MemoryStream(Encoding.UTF8.GetBytes(rdlContent)), new Uri(resourceInfo.Name, UriKind.RelativeOrAbsolute));
					case PageReport repPg:
						string rdl = repPg.ToRdlString();
						return new Resource(new MemoryStream(Encoding.UTF8.GetBytes(rdl)), new Uri(resourceInfo.Name, UriKind.RelativeOrAbsolute));
				}
				return _resourceLocator.GetResource(resourceInfo);
			}
		}
		
	}
}
