using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using GrapeCity.QuaveRen.Extensibility.Definition;
using GrapeCity.QuaveRen.Imports.Crystal.CustomControls;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Imports.Crystal
{
  /// <summary>
  /// Converter from Crystal report file to a page or section report.
  /// </summary>
  public class CrystalConverter
  {
    #region Constants and Static Fields

    /// <summary>
    /// Current version of Crystal Report for .NET, supported by converter.
    /// </summary>
    private const string CurrentVersion = "13.0.2000.0";

    /// <summary>
    /// Minimal version of Crystal Report for .NET.
    /// </summary>
    private const string MinVersion = "10.5.3700.0";

    private const string CrystalSharedName = "CrystalDecisions.Shared, Version={0}, Culture=neutral, PublicKeyToken=692fbea5521e1304";
    private const string CrystalSourceName = "CrystalDecisions.ReportSource, Version={0}, Culture=neutral, PublicKeyToken=692fbea5521e1304";
    private const string CrystalEngineName = "CrystalDecisions.CrystalReports.Engine, Version={0}, Culture=neutral, PublicKeyToken=692fbea5521e1304";
    private const string CrystalSharedPartialName = "CrystalDecisions.Shared";
    private const string CrystalSourcePartialName = "CrystalDecisions.ReportSource";
    private const string CrystalEnginePartialName = "CrystalDecisions.CrystalReports.Engine";

    private static readonly bool _isCrystalResolved;
    private static readonly Version InstalledCrystalVersion;

    #endregion Constants and Static Fields

    #region Fields (2)

    /// <summary>
    /// Occurs when Progress is update.
    /// </summary>
    public event Func<int, bool> Progress;
    
    /// <summary>
    /// True if cpl files can be imported, otherwise false.
    /// </summary>
    public bool AllowCpl = true;

    #endregion Fields

    #region Static constructor (1)

    /// <summary>
    /// Runs once per AppDomain before first use. It probes for the Crystal assemblies in order: the
    /// current version, then the minimal version, then any installed version by partial name. If
    /// any of the three stays null, the converter is left unresolved and no resolve handler is
    /// installed.
    /// </summary>
    static CrystalConverter()
    {
      // Traces whichever engine version actually gets loaded, which shows what the fallback chain
      // picked.
      AppDomain.CurrentDomain.AssemblyLoad += (sender, args) =>
      {
        if (args.LoadedAssembly.FullName.Contains(CrystalEnginePartialName))
          Trace.WriteLine("Loaded Crystal Reports version: " + args.LoadedAssembly.GetName().Version);
      };
      Assembly engineAssembly = null;
      Assembly sourceAssembly = null;
      Assembly sharedAssembly = null;
      try
      {
        try
        {
          // All three assemblies are loaded at the same version. If a later load fails, the whole
          // step falls through to the next tier.
          engineAssembly = Assembly.Load(string.Format(CrystalEngineName, CurrentVersion));
          sourceAssembly = Assembly.Load(string.Format(CrystalSourceName, CurrentVersion));
          sharedAssembly = Assembly.Load(string.Format(CrystalSharedName, CurrentVersion));
        }
        catch (IOException)
        {
          try
          {
            engineAssembly = Assembly.Load(string.Format(CrystalEngineName, MinVersion));
            sourceAssembly = Assembly.Load(string.Format(CrystalSourceName, MinVersion));
            sharedAssembly = Assembly.Load(string.Format(CrystalSharedName, MinVersion));
          }
          catch (IOException)
          {
            // last exception is supposed to be thrown
            #pragma warning disable 618
            engineAssembly = Assembly.LoadWithPartialName(CrystalEnginePartialName);
            sourceAssembly = Assembly.LoadWithPartialName(CrystalSourcePartialName);
            sharedAssembly = Assembly.LoadWithPartialName(CrystalSharedPartialName);
            #pragma warning restore 618
          }
        }
      }
      catch (BadImageFormatException bex)
      {
        Trace.TraceError("Cannot load Crystal Report: " + bex.Message);
      }
      if (engineAssembly == null || sourceAssembly == null || sharedAssembly == null)
        return;
      _isCrystalResolved = true;
      // This records the version that actually loaded, which may be older than CurrentVersion
      // after a fallback.
      InstalledCrystalVersion = engineAssembly.GetName().Version;

      // The code is compiled against CurrentVersion, so requests for those exact full names are
      // redirected to whatever was loaded. Any other name returns null and is left to the default
      // probing.
      AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
      {
        if (args.Name.Equals(string.Format(CrystalEngineName, CurrentVersion)))
          return engineAssembly;
        if (args.Name.Equals(string.Format(CrystalSourceName, CurrentVersion)))
          return sourceAssembly;
        if (args.Name.Equals(string.Format(CrystalSharedName, CurrentVersion)))
          return sharedAssembly;
        return null;
      };
    }

    #endregion Static constructor

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="CrystalConverter"/> class.
    /// </summary>
    /// <param name="provider">The type of provider.</param>
    /// <param name="connectionString">The connection string.</param>
    /// <param name="sqlQuery">The SQL query string.</param>
    public CrystalConverter(string provider, string connectionString, string sqlQuery)
    {
      _provider = provider;
      _connectionString = connectionString;
      _sqlQuery = sqlQuery;
    }

    #endregion Constructors

    #region Public methods

    /// <summary>
    /// Converts a Crystal report to GrapeCity.QuaveRen.PageReportModel.PageReport.
    /// </summary>
    /// <param name="reportFile">The Crystal report file.</param>
    /// <returns>An PageReport object.</returns>
    public PageReport ConvertToPage(FileInfo reportFile)
    {
      // The caller's handler is attached only for the duration of the call and detached
      // afterwards, so repeated calls do not stack handlers. If ConvertReport throws, the handler
      // is never detached.
      if (Progress != null)
        PageConverter.Progress += Progress;
      // A file is converted as fixed-page layout when it is an FpL file or when cpl import is
      // disallowed. IsFpl loads the report a second time just to decide this.
      PageReport result = PageConverter.ConvertReport(reportFile, !AllowCpl || IsFpl(reportFile));
      if (Progress != null)
        PageConverter.Progress -= Progress;
      return result;
    }
    
    /// <summary>
    /// Converts a Crystal report to GrapeCity.QuaveRen.SectionReport.
    /// </summary>
    /// <param name="reportFile">The Crystal report file.</param>
    /// <returns>An SectionReport object.</returns>
    public SectionReport ConvertToSection(FileInfo reportFile)
    {
      if (Progress != null)
        SectionConverter.Progress += Progress;
      SectionReport result = SectionConverter.ConvertReport(reportFile);
      if (Progress != null)
        SectionConverter.Progress -= Progress;
      return result;
    }

    /// <summary>
    /// Gets a type of target report (Page or Section) that should be created when import crystal report.
    /// </summary>
    /// <param name="crystalReportName">Crystal report.</param>
    /// <returns>Type of target report.</returns>
    public ReportTypes GetAppropriateReportType(string crystalReportName)
    {
      ReportTypes result = ReportTypes.Section;
      using (var report = new ReportDocument())
      {
        report.Load(crystalReportName);
        Areas areas = report.ReportDefinition.Areas;
        //If report has only details section it should be imported in PageReport.
        if (HasSingleDetailSection(areas))
          result = ReportTypes.Page;
        //Check existence of cross-tabs.
        else
        {
          // Any cross-tab object anywhere in the report forces a page report. The loop body only
          // sets the flag, so the number of cross-tabs does not matter.
          foreach (ReportObject item in areas.Cast<Area>().SelectMany(area => area.Sections.Cast<Section>()).SelectMany(section => section.ReportObjects.Cast<ReportObject>())
            .Where(item => item.Kind == ReportObjectKind.CrossTabObject))
          {
            result = ReportTypes.Page;
          }
        }
      }
      //FpL files are always imported to page reports. So if cpl importing not allowed
      //FpL files will be converted to page, and all other - to section.
      if (!AllowCpl && result == ReportTypes.Page)
      {
        var file = new FileInfo(crystalReportName);
        if (!IsFpl(file))
          result = ReportTypes.Section;
      }
      return result;
    }

    /// <summary>
    /// Types of report, which can be imported.
    /// </summary>
    public enum ReportTypes
    {
      /// <summary>
      /// Page report.
      /// </summary>
      Page,
      /// <summary>
      /// Section report.
      /// </summary>
      Section,
    }

    /// <summary>
    /// Gets a value indicating whether Crystal engine installed on the current machine
    /// and it's version >= 10.5.3700.
    /// </summary>
    public static bool IsCrystalInstalledAndSupported
    {
      get
      {
        // This returns false when the static constructor could not load all three assemblies.
        if (!_isCrystalResolved || InstalledCrystalVersion == null)
          return false;
        // The property asks the engine itself and also checks the version floor. For example, 10.2
        // would fail the >= 10.5.3700.0 test even though it loaded.
        return IsCrystalInstalledInternal() &&
          InstalledCrystalVersion >= new Version(MinVersion);
      }
    }

    #endregion Public methods

    #region Fields

    private readonly string _provider;
    private readonly string _connectionString;
    private readonly string _sqlQuery;
    private CrystalToPageConverter _pageConverter;
    private CrystalToSectionConverter _sectionConverter;

    #endregion Fields

    #region Properties

    private CrystalToPageConverter PageConverter
    {
      get
      {
        // The converter is created lazily and reused across calls, so the provider, connection and
        // query given to the constructor apply to every conversion.
        return _pageConverter ?? (_pageConverter = new CrystalToPageConverter(_provider, _connectionString, _sqlQuery));
      }
    }

    private CrystalToSectionConverter SectionConverter
    {
      get
      {
        // The section converter takes no query; it receives only the provider and connection
        // string.
        return _sectionConverter ?? (_sectionConverter = new CrystalToSectionConverter(_provider, _connectionString));
      }
    }
    
    #endregion Properties

    #region Methods

    /// <summary>
    /// The engine counts as usable if reading a static property on ReportDocument succeeds. Any
    /// exception, such as a load or licensing failure, means it is not usable.
    /// </summary>
    private static bool IsCrystalInstalledInternal()
    {
      try
      {
        // ReSharper disable once UnusedVariable
        bool logsLicensingExceptions = ReportDocument.LogLicensingExceptions;
        return true;
      }
      catch(Exception)
      {
        return false;
      }
    }
    
    /// <summary>
    /// Returns true when a Detail area exists and no other area has any report objects. Empty
    /// headers and footers do not count against it. The "isDetailsWithData" flag actually tracks
    /// objects outside the Detail area.
    /// </summary>
    private static bool HasSingleDetailSection(Areas areas)
    {
      Area detailArea = null;
      var isDetailsWithData = false;
      foreach (Area area in areas)
      {
        if (area.Kind == AreaSectionKind.Detail)
          detailArea = area;
        else if (!isDetailsWithData && area.Sections.Cast<Section>().Any(section => section.ReportObjects.Count > 0))
          isDetailsWithData = true;
      }
      return (!isDetailsWithData && detailArea != null);
    }

    /// <summary>
    /// FpL means a detail-only layout as defined by HasSingleDetailSection with no subreport
    /// objects. The file is loaded here, so a bad path throws from Load.
    /// </summary>
    internal static bool IsFpl(FileInfo reportFile)
    {
      using (var report = new ReportDocument())
      {
        report.Load(reportFile.FullName);
        Areas areas = report.ReportDefinition.Areas;
        //If report has only details section and no subreports it is FpL.
        if (HasSingleDetailSection(areas))
        {
          // Subreport objects can only be in the Detail area at this point, because every other
          // area was verified to be empty.
          if (
            !areas.Cast<Area>().SelectMany(area => area.Sections.Cast<Section>()).SelectMany(
              section => section.ReportObjects.Cast<ReportObject>())
              .Any(item => item.Kind == ReportObjectKind.SubreportObject))
          {
            return true;
          }
        }
      }
      return false;
    }

    #endregion Methods
  }
}
