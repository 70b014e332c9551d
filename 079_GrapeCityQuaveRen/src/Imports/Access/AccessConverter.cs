using System;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Imports.Access.AccessWrapper;
using GrapeCity.QuaveRen.Imports.Access.Section;

namespace GrapeCity.QuaveRen.Imports.Access
{
	/// <summary>
	/// Converts the reports of one desktop database, the way the import program calls it: the
	/// database is opened in the database application through COM automation on first use and
	/// closed on Dispose; each report goes to the page or the section converter.
	/// </summary>
	public class AccessConverter : IDisposable
	{
		private readonly FileInfo _databaseFile;
		private AccessApplication _application;

		public AccessConverter(FileInfo databaseFile)
		{
			_databaseFile = databaseFile;
		}

		public event Func<int, bool> Progress;
		/// <summary>With AllowCpl off, page reports are built as fixed page layouts.</summary>
		public bool AllowCpl = true;

		public static bool IsAccessInstalled => AccessApplication.IsAccessInstalled();

		private AccessApplication Application => _application ?? (_application = AccessApplication.OpenDatabase(_databaseFile));

		/// <summary>The names of all reports in the database.</summary>
		public string[] AllReports => Application.GetReportList();

		public PageReport[] ConvertToPage(string[] reportNames)
		{
			var converter = new AccessToPageConverter(Application, _databaseFile);
			if (Progress != null)
				converter.Progress += Progress;
			return reportNames.Select(name => converter.ConvertReport(name, !AllowCpl)).ToArray();
		}

		public SectionReport[] ConvertToSection(string[] reportNames)
		{
			var converter = new AccessToSectionConverter(Application, _databaseFile);
			if (Progress != null)
				converter.Progress += Progress;
			return converter.ConvertReports(reportNames).ToArray();
		}

		public void Dispose()
		{
			_application?.Dispose();
			_application = null;
		}
	}
}
