/*
 * Loads the Crystal Reports engine and shared assemblies once per process and picks between a
 * page-style and a section-style conversion of a report file, then hands the work to lazily
 * created converter objects. The static constructor binds the assemblies and sets a flag that
 * IsCrystalInstalled checks before touching any Crystal type. GetAppropriateReportType and IsFpl
 * both open the report and inspect its areas and objects, and AllowCpl narrows which reports may
 * take the page path. Progress subscribers are attached to the inner converter only for the length
 * of one conversion call.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using Section = CrystalDecisions.CrystalReports.Engine.Section;

namespace GrapeCity.QuaveRen.Imports.Crystal
{
	public class CrystalConverter
	{
		private const string CrystalSharedName = "CrystalDecisions.Shared, Version=10.5.3700.0, Culture=neutral, PublicKeyToken=692fbea5521e1304";
		private const string CrystalEngineName = "CrystalDecisions.CrystalReports.Engine, Version=10.5.3700.0, Culture=neutral, PublicKeyToken=692fbea5521e1304";
		private const string CrystalSharedPartialName = "CrystalDecisions.Shared";
		private const string CrystalEnginePartialName = "CrystalDecisions.CrystalReports.Engine";

		/// <summary>
		/// Set only by the static constructor, and only after both assemblies have loaded; while it
		/// is false, IsCrystalInstalled answers false without touching any Crystal type.
		/// </summary>
		private static readonly bool _isCrystalResolved;

		private readonly string _provider;
		private readonly string _connectionString;
		private readonly string _sqlQuery;
		private CrystalToPageConverter _pageConverter;
		private CrystalToSectionConverter _sectionConverter;

		static CrystalConverter()
		{
			// Registered before the loads below so that those loads are traced too; it matches any
			// assembly whose full name contains the engine name, whatever its version.
			AppDomain.CurrentDomain.AssemblyLoad += delegate(object sender, AssemblyLoadEventArgs args)
				{
					if (args.LoadedAssembly.FullName.Contains(CrystalEnginePartialName))
					{
						Trace.WriteLine("Loaded Crystal Reports version: " + args.LoadedAssembly.GetName().Version);
					}
				};

			Assembly engineAssembly = null;
			Assembly sharedAssembly = null;
			try
			{
				// The exact strong name is tried first. An IOException, which covers
				// file-not-found and file-load failures, falls back to loading by partial name,
				// and that may yield a different installed version.
				try
				{
					engineAssembly = Assembly.Load(CrystalEngineName);
					sharedAssembly = Assembly.Load(CrystalSharedName);
				}
				catch (IOException)
				{
					engineAssembly = Assembly.LoadWithPartialName(CrystalEnginePartialName);
					sharedAssembly = Assembly.LoadWithPartialName(CrystalSharedPartialName);
				}
			}
			catch (BadImageFormatException imageFormatException)
			{
				Trace.TraceError("Cannot load Crystal Report: " + imageFormatException.Message);
			}

			// If either assembly is missing, the flag stays false and no resolve handler is
			// installed.
			if (engineAssembly == null || sharedAssembly == null)
			{
				return;
			}

			_isCrystalResolved = true;
			// Answers requests for the exact strong names with the assemblies loaded above, so
			// references compiled against that version bind to whichever version was found. Any
			// other name returns null and is left to the normal resolution.
			AppDomain.CurrentDomain.AssemblyResolve += delegate(object sender, ResolveEventArgs args)
				{
					if (args.Name.Equals(CrystalEngineName))
					{
						return engineAssembly;
					}
					if (args.Name.Equals(CrystalSharedName))
					{
						return sharedAssembly;
					}
					return null;
				};
		}

		public CrystalConverter(string provider, string connectionString, string sqlQuery)
		{
			_provider = provider;
			_connectionString = connectionString;
			_sqlQuery = sqlQuery;
		}

		public PageReport ConvertToPage(FileInfo reportFile)
		{
			if (Progress != null)
				PageConverter.Progress += Progress;
			// When AllowCpl is false this argument is always true. Otherwise IsFpl opens the
			// report file once more to decide.
			PageReport result = PageConverter.ConvertReport(reportFile, !AllowCpl || IsFpl(reportFile));
			if (Progress != null)
				PageConverter.Progress -= Progress;
			return result;
		}

		public SectionReport ConvertToSection(FileInfo reportFile)
		{
			if (Progress != null)
				SectionConverter.Progress += Progress;
			SectionReport result = SectionConverter.ConvertReport(reportFile);
			if (Progress != null)
				SectionConverter.Progress -= Progress;
			return result;
		}
		
		public event Func<int, bool> Progress;

		public enum ReportTypes
		{
			Page, Section
		}
		/// <summary>
		/// Section is the default. Page is chosen when HasSingleDetailSection holds or when any
		/// section anywhere holds a cross-tab object. For example, a report whose only objects sit
		/// in Details is Page, and so is a report with a cross-tab in its report header.
		/// </summary>
		public ReportTypes GetAppropriateReportType(string crystalReportName)
		{
			ReportTypes reportType = ReportTypes.Section;
			using (ReportDocument reportDoc = new ReportDocument())
			{
				reportDoc.Load(crystalReportName);
				Areas areas = reportDoc.ReportDefinition.Areas;
				if (HasSingleDetailSection(areas))
				{
					reportType = ReportTypes.Page;
				}
				else
				{
					if (areas.Cast<Area>().SelectMany(area => area.Sections.Cast<Section>()).SelectMany(section => section.ReportObjects.Cast<ReportObject>()).Any(item => item.Kind == ReportObjectKind.CrossTabObject))
					{
						reportType = ReportTypes.Page;
					}
				}
			}
			// With AllowCpl off, a Page result is kept only when IsFpl also holds; otherwise it
			// falls back to Section.
			if (!AllowCpl && reportType == ReportTypes.Page)
			{
				FileInfo reportFile = new FileInfo(crystalReportName);
				if (!IsFpl(reportFile))
				{
					reportType = ReportTypes.Section;
				}
			}
			return reportType;
		}
		
		public bool AllowCpl = true;

		#region Crystal

		public static bool IsCrystalInstalled
		{
			get
			{
				if (!_isCrystalResolved)
				{
					return false;
				}
				return IsCrystalInstalledInternal();
			}
		}

		/// <summary>
		/// Created on first use and reused for every later conversion; the converter resets its own
		/// state at the start of each ConvertReport.
		/// </summary>
		private CrystalToPageConverter PageConverter
		{
			get
			{
				return _pageConverter ?? (_pageConverter = new CrystalToPageConverter(_provider, _connectionString, _sqlQuery));
			}
		}

		private CrystalToSectionConverter SectionConverter
		{
			get
			{
				return _sectionConverter ?? (_sectionConverter = new CrystalToSectionConverter(_provider, _connectionString));
			}
		}

		/// <summary>
		/// Reading a static property forces the Crystal types to load and initialize. Any exception
		/// thrown there is taken to mean Crystal cannot be used.
		/// </summary>
		private static bool IsCrystalInstalledInternal()
		{
			try
			{
// ReSharper disable UnusedVariable
				bool tmp = ReportDocument.LogLicensingExceptions;
// ReSharper restore UnusedVariable
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Returns true when at least one Detail area exists and no non-detail area has a section
		/// holding report objects; the number of Detail areas is not counted. A text object in the
		/// page header makes it false. Scanning of other areas stops once an object is found.
		/// </summary>
		private static bool HasSingleDetailSection(Areas areas)
		{
			Area detailsArea = null;
			bool hasReportObjects = false;
			foreach (Area area in areas)
			{
				if (area.Kind == AreaSectionKind.Detail)
				{
					detailsArea = area;
				}
				else if (!hasReportObjects)
				{
					if (area.Sections.Cast<Section>().Any(section => section.ReportObjects.Count > 0))
					{
						hasReportObjects = true;
					}
				}
			}
			return (!hasReportObjects) && detailsArea != null;
		}
		#endregion

		#region FPL

		/// <summary>
		/// True only when HasSingleDetailSection holds and no section anywhere contains a subreport
		/// object; the report is loaded afresh from the file's full path.
		/// </summary>
		internal static bool IsFpl(FileInfo reportFile)
		{
			using (ReportDocument reportDoc = new ReportDocument())
			{
				reportDoc.Load(reportFile.FullName);
				Areas areas = reportDoc.ReportDefinition.Areas;
				if (HasSingleDetailSection(areas))
				{
					if (areas.Cast<Area>().SelectMany(area => area.Sections.Cast<Section>()).SelectMany(section => section.ReportObjects.Cast<ReportObject>()).Any(item => item.Kind == ReportObjectKind.SubreportObject))
					{
						return false;
					}
					return true;
				}
			}
			return false;
		}
		#endregion
	}
}
