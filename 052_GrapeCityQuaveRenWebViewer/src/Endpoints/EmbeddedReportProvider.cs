using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.Aspnetcore.Viewer;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal sealed class EmbeddedReportProvider : IReportProvider
	{
		private readonly string _rootNameSpace;
		private readonly Assembly _reportAssembly;

		public EmbeddedReportProvider(string root, Assembly asm)
		{
			_rootNameSpace = root;
			_reportAssembly = asm;
		}

		/// <summary>
		/// With no root namespace the id is used as the resource name unchanged, and a null id
		/// becomes an empty name.
		/// </summary>
		private string ResourceName(string reportId) => string.IsNullOrEmpty(_rootNameSpace) ? reportId ?? "" : $"{_rootNameSpace}.{reportId}";
		
		public object GetReport(string reportId)
		{
			var reportName = GetReportName(reportId);
			var resName = ResourceName(reportId);
			// The kind comes from the name with "%2F" turned into '/', while the resource lookup
			// uses the id unchanged.
			var resType = ReportTypeResolver.GetReportKind(reportName);
			switch (resType)
			{
				case ReportSourceType.Page:
					return GetPageReport(reportId);
				case ReportSourceType.Section:
					SectionReport section = new SectionReport
					{
						ResourceLocator = new EmbeddedResourceLocator(resourceName: id => _reportAssembly.GetManifestResourceStreamIgnoreCase(ResourceName(id))),
					};
					var stream = _reportAssembly.GetManifestResourceStreamIgnoreCase(resName);
					if (stream == null)
						throw new ReportNotFoundException();
					// Setting XmlResolver to null stops the layout XML from fetching external
					// entities.
					section.LoadLayout(new System.Xml.XmlTextReader(stream) { XmlResolver = null });
					section.Name = reportName;
					section.ShowParameterUI = false;
					return section;
				case ReportSourceType.SectionDocument:
					var rptStream = _reportAssembly.GetManifestResourceStreamIgnoreCase(resName);
					if (rptStream == null)
						throw new ReportNotFoundException();
					var sectionDocument = new GrapeCity.QuaveRen.Document.SectionDocument();
					sectionDocument.Load(rptStream);
					return sectionDocument;
				case ReportSourceType.CodeBased:
					// Code-based reports are built by type name through reflection rather than
					// loaded from a resource.
					return Activator.CreateInstance(ReportTypeResolver.GetReportType(reportName));
				default:
					throw new Exception(ReportErrorMessages.UnsupportedReportType);

			}
		}

		private static string GetReportName(string reportId)
		{
			// Only the encoded form "%2F" is decoded; other escapes stay as they are.
			return reportId.Replace("%2F", "/");
		}

		private object GetPageReport(string reportId)
		{
			var resourceLocatorWrapper = new EmbeddedResourceLocator(resourceName: id => _reportAssembly.GetManifestResourceStreamIgnoreCase(ResourceName(id)));

			var resourceName = ResourceName(reportId);
			var stream = _reportAssembly.GetManifestResourceStreamIgnoreCase(resourceName);
			if (stream == null)
				throw new ReportNotFoundException();
			using (StreamReader sr = new StreamReader(stream))
			{
				try
				{
					Report report = PersistenceFilter.Load(sr, resourceLocatorWrapper, true);
					// The site carries the locator and report information so later resource
					// lookups find the same embedded resources.
					report.Site = new ReportServiceProvider(resourceLocatorWrapper, new ReportInformation(reportId, _rootNameSpace));
					if (string.IsNullOrEmpty(report.Name))
					{
						report.Name = reportId;
					}

					return report;
				}
				catch (Exception e)
				{
					// Any load failure surfaces as one invalid-format error, with the cause kept
					// as the inner exception.
					throw new Exception(ReportErrorMessages.InvalidReportFormat, e);
				}
			}
		}

		private class EmbeddedResourceLocator : ResourceLocator
		{
			private readonly Func<string, Stream> _resourceName;
			public EmbeddedResourceLocator(Func<string, Stream> resourceName)
			{
				_resourceName = resourceName;
			}
			public override Resource GetResource(ResourceInfo resourceInfo)
			{
				var resourceStream = _resourceName.Invoke(resourceInfo.Name);
				if (resourceStream != null)
					return new Resource(resourceStream, new Uri(resourceInfo.Name, UriKind.RelativeOrAbsolute));
				// Names that are not embedded fall back to the default locator.
				return new DefaultResourceLocator(new Uri($"file://", UriKind.RelativeOrAbsolute)).GetResource(resourceInfo);
			}
		}
	}
}
