/*
 * Converts Crystal Reports files into QuaveRen page or section reports and decides which of the
 * two a file suits. The static constructor finds the Crystal runtime assemblies once per
 * application domain and redirects later binding requests to them, and
 * IsCrystalInstalledAndSupported reports the outcome. Each instance holds the provider, connection
 * string and query, lazily creates one page converter and one section converter with them, and
 * forwards its own Progress subscribers to the inner converter only during a single conversion
 * call. GetAppropriateReportType and IsFpl inspect the report areas to choose between page, fixed
 * page and section output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace GrapeCity.QuaveRen.Imports.Crystal
{
	/// <summary>
	/// This class allows to convert Crystal Reports files to QuaveRen
	/// </summary>
	public class CrystalConverter
	{
		/// <summary>
		/// Instructs the converter to select appropriate template, page or section.
		/// </summary>
		public bool AllowCpl = true;

		#region Crystal loading

		/// <summary>
		/// Tried first as an exact assembly version. MinVersion is the fallback and also the lowest
		/// version IsCrystalInstalledAndSupported accepts.
		/// </summary>
		private const string CurrentVersion = "13.0.2000.0";
		private const string MinVersion = "10.5.3700.0";
		/// <summary>
		/// The {0} placeholder takes a version string, so these build the full names used both for
		/// loading and for matching in the AssemblyResolve handler.
		/// </summary>
		private const string CrystalSharedName = "CrystalDecisions.Shared, Version={0}, Culture=neutral, PublicKeyToken=692fbea5521e1304";
		private const string CrystalSourceName = "CrystalDecisions.ReportSource, Version={0}, Culture=neutral, PublicKeyToken=692fbea5521e1304";
		private const string CrystalEngineName = "CrystalDecisions.CrystalReports.Engine, Version={0}, Culture=neutral, PublicKeyToken=692fbea5521e1304";

		private const string CrystalSharedPartialName = "CrystalDecisions.Shared";
		private const string CrystalSourcePartialName = "CrystalDecisions.ReportSource";
		private const string CrystalEnginePartialName = "CrystalDecisions.CrystalReports.Engine";

		/// <summary>
		/// Set only when all three assemblies were found. Otherwise it stays false, which makes
		/// IsCrystalInstalledAndSupported return false.
		/// </summary>
		private static readonly bool _isCrystalResolved;
		private static readonly Version InstalledCrystalVersion;

		static CrystalConverter()
		{
			// Subscribed before any load attempt, so the engine version that actually gets loaded,
			// including through the fallbacks below, is written to the trace.
			AppDomain.CurrentDomain.AssemblyLoad += (sender, args) =>
			{
				if (args.LoadedAssembly.FullName.Contains(CrystalEnginePartialName))
					Trace.WriteLine("Loaded Crystal Reports version: " + args.LoadedAssembly.GetName().Version);
			};
			Assembly engineAssembly = null;
			Assembly reportSourceAssembly = null;
			Assembly sharedAssembly = null;
			// Loading runs in three tiers: the exact current version, then the exact minimum
			// version, then any version found by partial name. An IOException from any of the
			// three loads in a tier abandons that tier and retries all three at the next one.
			try
			{
				// find the current latest version.
				engineAssembly = Assembly.Load(string.Format(CrystalEngineName, CurrentVersion));
				reportSourceAssembly = Assembly.Load(string.Format(CrystalSourceName, CurrentVersion));
				sharedAssembly = Assembly.Load(string.Format(CrystalSharedName, CurrentVersion));
			}
			catch (IOException)
			{
				try
				{
					// find the min version.
					engineAssembly = Assembly.Load(string.Format(CrystalEngineName, MinVersion));
					reportSourceAssembly = Assembly.Load(string.Format(CrystalSourceName, MinVersion));
					sharedAssembly = Assembly.Load(string.Format(CrystalSharedName, MinVersion));
				}
				catch (IOException)
				{
					//find any version.
					engineAssembly = Assembly.LoadWithPartialName(CrystalEnginePartialName);
					reportSourceAssembly = Assembly.LoadWithPartialName(CrystalSourcePartialName);
					sharedAssembly = Assembly.LoadWithPartialName(CrystalSharedPartialName);
				}
			}
			catch (BadImageFormatException ex)
			{
				// This handler catches a BadImageFormatException only from the first tier. The
				// assemblies then stay null and the early return below applies.
				Trace.TraceError("Cannot load Crystal Report: " + ex.Message);
			}
			// Partial-name loading can return null instead of throwing, so a missing assembly ends
			// up here and leaves the class unresolved.
			if (engineAssembly == null || reportSourceAssembly == null || sharedAssembly == null)
			{
				return;
			}
			_isCrystalResolved = true;
			InstalledCrystalVersion = engineAssembly.GetName().Version;
			// Requests for the current-version full names are answered with the assemblies found
			// above. References bound to the current version therefore still resolve when an older
			// installed version was loaded. Any other name returns null and falls through to
			// normal failure.
			AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
			{
				if (args.Name.Equals(string.Format(CrystalEngineName, CurrentVersion)))
					return engineAssembly;
				if (args.Name.Equals(string.Format(CrystalSourceName, CurrentVersion)))
					return engineAssembly;
				if (args.Name.Equals(string.Format(CrystalSharedName, CurrentVersion)))
					return sharedAssembly;
				return null;
			};
		}

		/// <summary>
		/// Return true if Crystal installed and runtime version is supported.
		/// </summary>
		public static bool IsCrystalInstalledAndSupported
		{
			get
			{
				if (!_isCrystalResolved || InstalledCrystalVersion == null)
					return false;
				// The engine's ReportDocument type must also be usable, and the loaded version
				// must be at least MinVersion. For example, a found version 10.2 would fail this
				// comparison.
				return IsCrystalInstalledInternal() && InstalledCrystalVersion >= new Version(MinVersion);
			}
		}

		#endregion

		private readonly string _provider;
		private readonly string _connectionString;
		private readonly string _sqlQuery;
		private CrystalToPageConverter _pageConverter;
		private CrystalToSectionConverter _sectionConverter;

		public CrystalConverter(string provider, string connectionString, string sqlQuery)
		{
			_provider = provider;
			_connectionString = connectionString;
			_sqlQuery = sqlQuery;
		}

		/// <summary>
		/// This instance's Progress subscribers are attached to the shared page converter only
		/// around this call, then removed. The fixed-page flag is true whenever AllowCpl is false,
		/// and otherwise only when IsFpl finds the layout suitable.
		/// </summary>
		public PageReport ConvertToPage(FileInfo reportFile)
		{
			if (_propgress != null)
				PageConverter.Progress += _propgress;
			PageReport result = PageConverter.ConvertReport(reportFile, !AllowCpl || IsFpl(reportFile));
			if (_propgress != null)
				PageConverter.Progress -= _propgress;
			return result;
		}

		/// <summary>
		/// Uses the same subscribe, convert, unsubscribe pattern as ConvertToPage, on the section
		/// converter, which takes no SQL query.
		/// </summary>
		public SectionReport ConvertToSection(FileInfo reportFile)
		{
			if (_propgress != null)
				SectionConverter.Progress += _propgress;
			SectionReport result = SectionConverter.ConvertReport(reportFile);
			if (_propgress != null)
				SectionConverter.Progress -= _propgress;
			return result;
		}

		private CrystalToPageConverter PageConverter
		{
			get
			{
				// Created on first use and reused for later conversions. It resets its own message
				// list and group counter on each call.
				return _pageConverter ??
					   (_pageConverter = new CrystalToPageConverter(_provider, _connectionString, _sqlQuery));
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
		/// If this report is compatible with the section report
		/// </summary>
		/// <param name="crystalReportName">Name of the report</param>
		/// <returns></returns>
		public ReportTypes GetAppropriateReportType(string crystalReportName)
		{
			// Starts as Section and becomes Page when only the detail area holds report objects,
			// or when any section anywhere contains a cross-tab.
			ReportTypes result = ReportTypes.Section;
			using (var reportDocument = new ReportDocument())
			{
				reportDocument.Load(crystalReportName);
				Areas areas = reportDocument.ReportDefinition.Areas;
				if (HasSingleDetailSection(areas) || areas.Cast<Area>().SelectMany(area => area.Sections.Cast<Section>()).SelectMany(section => section.ReportObjects.Cast<ReportObject>()).Any(item => item.Kind == ReportObjectKind.CrossTabObject))
				{
					result = ReportTypes.Page;
				}
			}
			// With AllowCpl off, Page is kept only if the file qualifies for a fixed page, and
			// otherwise falls back to Section. The report is loaded a second time inside IsFpl.
			if (!AllowCpl && result == ReportTypes.Page)
			{
				var reportFile = new FileInfo(crystalReportName);
				if (!IsFpl(reportFile))
				{
					result = ReportTypes.Section;
				}
			}
			return result;
		}

		private static bool IsCrystalInstalledInternal()
		{
			try
			{
				// Reading a static property of ReportDocument forces the engine type to load and
				// initialize. Any exception on that access is taken to mean Crystal is not usable.
				var logLicensingExceptions = ReportDocument.LogLicensingExceptions;
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Returns true when the report has a detail area and no other area has a section with
		/// report objects. The flag turns true at the first non-detail area with content, and later
		/// non-detail areas are not inspected. For example, an empty page header plus a populated
		/// detail gives true, while a report header holding one text object gives false.
		/// </summary>
		private static bool HasSingleDetailSection(Areas areas)
		{
			Area detailArea = null;
			bool isReportHeaderEmpty = false;
			foreach (Area area in areas)
			{
				if (area.Kind == AreaSectionKind.Detail)
				{
					detailArea = area;
				}
				else if (!isReportHeaderEmpty)
				{
					bool isEmpty = !area.Sections.Cast<Section>().Any(section => section.ReportObjects.Count > 0);
					if (!isEmpty)
						isReportHeaderEmpty = true;
				}
			}
			return !isReportHeaderEmpty && detailArea != null;
		}

		/// <summary>
		/// If only the detail area contains report objects and none of them is a subreport
		/// it is possible to create a fixed layout report
		/// </summary>
		/// <param name="reportFile">Crystal report file name</param>
		/// <returns></returns>
		internal static bool IsFpl(FileInfo reportFile)
		{
			// Loads the report on its own, independent of any converter, and disposes it before
			// returning.
			using (var reportDocument = new ReportDocument())
			{
				reportDocument.Load(reportFile.FullName);
				Areas areas = reportDocument.ReportDefinition.Areas;
				// only the detail area has content.
				if (HasSingleDetailSection(areas))
				{
					//don't create fixed page, if there are subreports
					if (areas.Cast<Area>().SelectMany(area => area.Sections.Cast<Section>()).SelectMany(section => section.ReportObjects.Cast<ReportObject>()).Any(item => item.Kind == ReportObjectKind.SubreportObject))
					{
						return false;
					}
					return true;
				}
			}
			// Reached when some non-detail area has content or when the report has no detail area.
			return false;
		}

		/// <summary>
		/// Represents the type of reports (page or section)
		/// </summary>
		public enum ReportTypes
		{
			/// <summary>
			/// The page report
			/// </summary>
			Page,
			/// <summary>
			/// The section report
			/// </summary>
			Section
		}

		/// <summary>
		/// Progress event. Allows monitoring of Crystal Reports conversion progress.
		/// </summary>
		public event Func<int, bool> Progress
		{
			// Lock-free subscription: the combined delegate is stored only if the field still
			// holds the value just read. If another thread changed it in between, the loop rereads
			// and retries.
			add
			{
				Func<int, bool> handler;
				do
				{
					handler = _propgress;
					Func<int, bool> combination = (Func<int, bool>)Delegate.Combine(handler, value);
					if (Interlocked.CompareExchange(ref _propgress, combination, handler) == handler)
						return;
				}
				while (true);
			}
			remove
			{
				Func<int, bool> handler;
				do
				{
					handler = _propgress;
					Func<int, bool> combination = (Func<int, bool>)Delegate.Remove(handler, value);
					if (Interlocked.CompareExchange(ref _propgress, combination, handler) == handler)
						return;
				}
				while (true);
			}
		}

		/// <summary>
		/// Null when nobody is subscribed. ConvertToPage and ConvertToSection check for null before
		/// forwarding.
		/// </summary>
		private Func<int, bool> _propgress;
	}
}
