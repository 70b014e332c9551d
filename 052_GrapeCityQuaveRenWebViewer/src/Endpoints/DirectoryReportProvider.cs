/*
 * Loads reports from files below a root folder and picks the loader from the kind that
 * ReportTypeResolver gives for the name. Page reports are parsed with their own folder as the base
 * for relative resources. Section layouts and section documents are read from their files, and
 * code-based reports are created from a type. Every path goes through GetFullPath, which refuses
 * paths that lead outside the root.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Aspnetcore.Viewer;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal class DirectoryReportProvider : IReportProvider
	{
		private readonly DirectoryInfo _rootFolder;
		public DirectoryReportProvider(DirectoryInfo rootFolder)
		{
			_rootFolder = rootFolder;
		}
		public object GetReport(string reportId)
		{
			var reportName = GetReportName(reportId);
			var resType = ReportTypeResolver.GetReportKind(reportName);
			switch (resType)
			{
				case ReportSourceType.Page:
					return GetPageReport(reportName);
				case ReportSourceType.Section:
					SectionReport rpx;
					using (var stream = OpenFile(GetFullPath(reportName)))
					{
						rpx = new SectionReport
						{
							Name = reportName
						};
						// Setting XmlResolver to null stops the layout reader from fetching
						// external XML resources.
						rpx.LoadLayout(new System.Xml.XmlTextReader(stream) { XmlResolver = null });

					}
					return rpx;
				case ReportSourceType.SectionDocument:
					GrapeCity.QuaveRen.Document.SectionDocument sectionDocument;
					using (var rptStream = OpenFile(GetFullPath(reportName)))
					{
						sectionDocument = new GrapeCity.QuaveRen.Document.SectionDocument();
						sectionDocument.Load(rptStream);
					}

					return sectionDocument;
				case ReportSourceType.CodeBased:
					// Activator.CreateInstance needs the resolved type to have a public
					// parameterless constructor.
					return Activator.CreateInstance(ReportTypeResolver.GetReportType(reportName));
				default:
					throw new Exception(ReportErrorMessages.UnsupportedReportType);

			}
		}

		private static Stream OpenFile(string fullPath)
		{
			try
			{
				return File.OpenRead(fullPath);
			}
			catch
			{
				// Any failure to open the file, such as a missing file or denied access, is
				// reported as ReportNotFoundException.
				throw new ReportNotFoundException();
			}
		}
		private static string GetReportName(string reportId)
		{
			// Only the upper-case escape is decoded: "sub%2FSales.rdlx" becomes "sub/Sales.rdlx",
			// but "%2f" stays as it is.
			return reportId.Replace("%2F", "/");
		}

		private string GetFullPath(string reportName)
		{
			var root = Path.GetFullPath(_rootFolder.FullName);
			// The trailing separator keeps the prefix check exact: with root "C:\Reports\", a
			// resolved path inside "C:\ReportsOld" does not match.
			if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				root += Path.DirectorySeparatorChar;
			string fullPath;
			try
			{
				fullPath = Path.GetFullPath(Path.Combine(root, reportName));
			}
			catch
			{
				throw new ReportNotFoundException();
			}
			// A name such as "../x.rdlx" resolves outside the root and fails this check, as does
			// any malformed path above.
			if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
				throw new ReportNotFoundException();
			return fullPath;
		}

		private Report GetPageReport(string reportName)
		{
			string reportPath = GetFullPath(reportName);
			var resourceLocator = new DefaultResourceLocator() { BaseUri = new Uri(Path.GetDirectoryName(reportPath) + "/") };
			// OpenFile runs before the try block, so a missing file surfaces as
			// ReportNotFoundException, while parse errors are wrapped with InvalidReportFormat.
			using (var stream = new StreamReader(OpenFile(reportPath)))
			{
				try
				{
					Report report = PersistenceFilter.Load(stream, resourceLocator, true);
					report.Site = new ReportServiceProvider(resourceLocator, new ReportInformation(Path.GetFileName(reportPath), Path.GetDirectoryName(reportPath)));
					if (string.IsNullOrEmpty(report.Name))
					{
						report.Name = reportName;
					}

					return report;
				}
				catch (Exception e)
				{
					throw new Exception(ReportErrorMessages.InvalidReportFormat, e);
				}
			}
		}
	}
}
