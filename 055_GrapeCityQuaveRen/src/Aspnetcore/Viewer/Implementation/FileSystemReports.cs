/*
 * Loads reports from files under one root folder. Ids are %2F-decoded and resolved to a full path
 * that must stay inside the root, then loaded as a page report when they end in .rdlx, .rdl or
 * .rdlx-master, or as a section report layout otherwise.
 */
using System;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
    internal class FileSystemReports : IReportsService
    {
        private readonly DirectoryInfo _rootFolder;
        public FileSystemReports(DirectoryInfo rootFolder)
        {
            _rootFolder = rootFolder;
        }

        public object GetReport(string reportId)
        {
            var id = reportId.Replace("%2F", "/");

            if (id.EndsWith(".rdlx", StringComparison.InvariantCultureIgnoreCase) 
                || id.EndsWith(".rdl", StringComparison.InvariantCultureIgnoreCase)
                || id.EndsWith(".rdlx-master", StringComparison.InvariantCultureIgnoreCase))
            {
                return LoadPageReport(id);
            }

            var report = new SectionReport();
            var path = ResolvePath(id);
            Stream rd;
            // Any failure opening the file, not only a missing one, is reported as
            // ReportNotFoundException.
            try
            {
                rd = File.OpenRead(path);
            }
            catch
            {
                throw new ReportNotFoundException();
            }

            using (rd)
            {
                report.Name = id;
                report.LoadLayout(new XmlTextReader(rd));

                return report;
            }
        }

        private Report LoadPageReport(string reportName)
        {
            var resourceLocator = GetResourceLocator(reportName);

            var path = ResolvePath(reportName);
            using (var reader = File.OpenText(path))
            {
                var report = Rdl.Persistence.PersistenceFilter.Load(reader, resourceLocator ,true);
                // The site records the report's file name and directory and uses a locator whose
                // base is the report file's path.
                report.Site = new ReportSite(resourceLocator, new ReportInformation(Path.GetFileName(path), Path.GetDirectoryName(path)));

                if (string.IsNullOrEmpty(report.Name))
                {
                    report.Name = reportName;
                }
                return report;
            }
        }

		public ResourceLocator GetResourceLocator(string reportId)
		{
			// Decodes %2F itself, so it accepts raw ids as well as decoded ones.
			var id = reportId.Replace("%2F", "/");
			var path = ResolvePath(id);

			return new DefaultResourceLocator()
			{
				BaseUri = new Uri(path)
			};
		}

		private string ResolvePath(string id)
		{
			var root = Path.GetFullPath(_rootFolder.FullName);
			var rootWithSeparator = root.EndsWith(Path.DirectorySeparatorChar.ToString())
				? root
				: root + Path.DirectorySeparatorChar;
			// GetFullPath collapses ".." segments, e.g. root /reports with id "../x.rdlx" gives
			// /x.rdlx, which fails the check; the added separator keeps /reports2/x.rdlx from
			// passing as inside /reports. Case is ignored.
			var path = Path.GetFullPath(Path.Combine(root, id));
			if (!path.StartsWith(rootWithSeparator, StringComparison.OrdinalIgnoreCase))
				throw new ReportNotFoundException();
			return path;
		}
	}
}
