/*
 * Converts Crystal Reports files into page or section reports and picks which of the two fits a
 * given report. The static constructor loads the Crystal shared, engine and report source
 * assemblies and log4net, trying the listed versions in order, then registers an AssemblyResolve
 * handler. That handler hands back the assemblies it loaded, so a request for any Crystal version
 * binds to them. Each instance lazily builds one page converter and one section converter from the
 * provider, connection string and query it was given. It attaches the Progress event to a
 * converter only for the span of a single conversion.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using GrapeCity.QuaveRen.Serializer.Internal;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using ReportObject = CrystalDecisions.CrystalReports.Engine.ReportObject;

namespace GrapeCity.QuaveRen.Imports.Crystal
{
  public class CrystalConverter
  {
    #region Static ctor to resolve Crystal assemblies by .NET

    private const string VS2019Version = "13.0.4000.0";
    private const string VS2017Version = "13.0.3500.0";
    private const string VS2015Version = "13.0.2000.0";
    private const string VS2008Version = "10.5.3700.0";

    private const string CrystalSharedName = "CrystalDecisions.Shared, Version={0}, Culture=neutral, PublicKeyToken=692fbea5521e1304";
    private const string CrystalSourceName = "CrystalDecisions.ReportSource, Version={0}, Culture=neutral, PublicKeyToken=692fbea5521e1304";
    private const string CrystalEngineName = "CrystalDecisions.CrystalReports.Engine, Version={0}, Culture=neutral, PublicKeyToken=692fbea5521e1304";

    private const string CrystalSharedPartialName = "CrystalDecisions.Shared";
    private const string CrystalSourcePartialName = "CrystalDecisions.ReportSource";
    private const string CrystalEnginePartialName = "CrystalDecisions.CrystalReports.Engine";

    /// <summary>
    /// Set only once the engine assembly has loaded; the resolve handler and
    /// IsCrystalInstalledAndSupported both depend on it.
    /// </summary>
    private static readonly bool _isCrystalResolved;
    private static readonly Version InstalledCrystalVersion;
    static CrystalConverter()
    {
      // Only traces which engine version got loaded; it has no effect on resolution.
      AppDomain.CurrentDomain.AssemblyLoad += (sender, args) =>
      {
        if (args.LoadedAssembly.FullName.Contains(CrystalEnginePartialName))
          Trace.WriteLine("Loaded Crystal Reports version: " + args.LoadedAssembly.GetName().Version);
      };

      var log4netAssembly = LoadAssembly("log4net, Version=1.2.10.0, Culture=neutral, PublicKeyToken=692fbea5521e1304", "log4net");

      // Each chain keeps the first non-null result, so the earlier version constants take
      // priority.
      var sharedAssembly = LoadAssembly(string.Format(CrystalSharedName, VS2019Version), CrystalSharedPartialName)
        ?? LoadAssembly(string.Format(CrystalSharedName, VS2017Version), CrystalSharedPartialName)
        ?? LoadAssembly(string.Format(CrystalSharedName, VS2015Version), CrystalSharedPartialName)
        ?? LoadAssembly(string.Format(CrystalSharedName, VS2008Version), CrystalSharedPartialName);

      var engineAssembly = LoadAssembly(string.Format(CrystalEngineName, VS2019Version), CrystalEnginePartialName)
        ?? LoadAssembly(string.Format(CrystalEngineName, VS2017Version), CrystalEnginePartialName)
        ?? LoadAssembly(string.Format(CrystalEngineName, VS2015Version), CrystalEnginePartialName)
        ?? LoadAssembly(string.Format(CrystalEngineName, VS2008Version), CrystalEnginePartialName);

      var sourceAssembly = LoadAssembly(string.Format(CrystalSourceName, VS2019Version), CrystalSourcePartialName)
        ?? LoadAssembly(string.Format(CrystalSourceName, VS2017Version), CrystalSourcePartialName)
        ?? LoadAssembly(string.Format(CrystalSourceName, VS2015Version), CrystalSourcePartialName)
        ?? LoadAssembly(string.Format(CrystalSourceName, VS2008Version), CrystalSourcePartialName);

      // Without the engine no resolve handler is registered, the flag stays false and
      // InstalledCrystalVersion stays null, so IsCrystalInstalledAndSupported returns false.
      if (engineAssembly == null)
      {
        return;
      }
      _isCrystalResolved = true;

      InstalledCrystalVersion = engineAssembly.GetName().Version;

      AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
      {
        // Returning null for satellite resource requests lets the runtime's normal culture
        // fallback handle them instead of mapping them to a code assembly.
        if (args.Name.Contains(".resources,"))
        {
          return null;
        }

        if (!_isCrystalResolved)
          return null;

        // Matching by prefix ignores the requested version, so a reference built against any
        // Crystal version binds to the assembly found at startup; sharedAssembly or sourceAssembly
        // may be null here.
        if (args.Name.StartsWith(CrystalSharedPartialName))
        {
          return sharedAssembly;
        }

        if (args.Name.StartsWith(CrystalEnginePartialName))
        {
          return engineAssembly;
        }

        if (args.Name.StartsWith(CrystalSourcePartialName))
        {
          return sourceAssembly;
        }

        // log4net is matched only on this exact full name, unlike the Crystal assemblies.
        if (args.Name.Equals("log4net, Version=1.2.10.0, Culture=neutral, PublicKeyToken=692fbea5521e1304"))
        {
          return log4netAssembly;
        }

        return null;
      };
    }

    /// <summary>
    /// Tries the strong full name first, then the bare name; returns null when both loads throw,
    /// which lets callers chain alternatives with ??.
    /// </summary>
    private static Assembly LoadAssembly(string fullName, string name)
    {
      try
      {
        try
        {
          return Assembly.Load(fullName);
        }
        catch (Exception)
        {
          return Assembly.Load(name);
        }
      }
      catch (Exception)
      {
        // ignored
      }

      return null;
    }
    #endregion

    private readonly string _provider;
    private readonly string _connectionString;
    private readonly string _sqlQuery;

    public CrystalConverter(string provider, string connectionString, string sqlQuery)
    {
      _provider = provider;
      _connectionString = connectionString;
      _sqlQuery = sqlQuery;
    }

    private CrystalToPageConverter _pageConverter;

    public PageReport ConvertToPage(FileInfo reportFile)
    {
      if (Progress != null)
        PageConverter.Progress += Progress;

      // Because of short-circuiting, IsFpl reloads the report only when AllowCpl is true. The
      // second argument is true when AllowCpl is false or the file passes IsFpl; with AllowCpl
      // true and a report that fails IsFpl, it is false.
      PageReport result = PageConverter.ConvertReport(reportFile, !AllowCpl || IsFpl(reportFile));

      // Detaching afterwards keeps a later conversion from raising callbacks on this handler
      // twice.
      if (Progress != null)
        PageConverter.Progress -= Progress;

      return result;
    }

    private CrystalToSectionConverter _sectionConverter;

    public SectionReport ConvertToSection(FileInfo reportFile)
    {
      if (Progress != null)
        SectionConverter.Progress += Progress;

      SectionReport report = SectionConverter.ConvertReport(reportFile);

      if (Progress != null)
        SectionConverter.Progress -= Progress;

      return report;
    }

    public enum ReportTypes
    {
      Page,
      Section
    }

    public event Func<int, bool> Progress;
    public bool AllowCpl = true;

    /// <summary>
    /// Page is chosen when the report has only a detail layout or contains any cross-tab object;
    /// otherwise Section.
    /// </summary>
    public ReportTypes GetAppropriateReportType(string crystalReportName)
    {
      var result = ReportTypes.Section;
      using (ReportDocument doc = new ReportDocument())
      {
        doc.Load(crystalReportName);
        if (HasSingleDetailSection(doc.ReportDefinition.Areas))
        {
          result = ReportTypes.Page;
        }
        else
        {
          Areas areas = doc.ReportDefinition.Areas;
          var hasCplElements =
            areas
              .Cast<Area>()
              .SelectMany(area => area.Sections.Cast<Section>())
              .SelectMany(section => section.ReportObjects.Cast<ReportObject>())
              .Any(item => item.Kind == ReportObjectKind.CrossTabObject);
          if (hasCplElements)
          {
            result = ReportTypes.Page;
          }
        }
      }

      // With AllowCpl false, a Page choice survives only if IsFpl also holds; for example, a
      // cross-tab report with a populated header falls back to Section.
      if (AllowCpl == false && result == ReportTypes.Page)
      {
        if (!IsFpl(new FileInfo(crystalReportName)))
          result = ReportTypes.Section;
      }

      return result;
    }

    /// <summary>
    /// True when at least one Detail area exists and no non-detail area has a section with report
    /// objects. A report header holding one text box makes it false; a report with no Detail area
    /// is always false.
    /// </summary>
    private static bool HasSingleDetailSection(Areas areas)
    {
      Area foundSectionArea = null;
      bool hasAtLeastOneSection = false;
      foreach (Area area in areas)
      {
        if (area.Kind == AreaSectionKind.Detail)
        {
          foundSectionArea = area;
        }
        else
        {
          // The Any scan is skipped once an object has been found, because the flag can only go
          // from false to true.
          if (!hasAtLeastOneSection && area.Sections.Cast<Section>().Any(section => section.ReportObjects.Count > 0))
          {
            hasAtLeastOneSection = true;
          }
        }
      }

      if (hasAtLeastOneSection)
      {
        return false;
      }

      return foundSectionArea != null;
    }

    /// <summary>
    /// True only for the detail-only layout that also contains no subreport object; a file that
    /// fails to load throws from ReportDocument.Load instead.
    /// </summary>
    internal static bool IsFpl(FileInfo reportFile)
    {
      using (ReportDocument doc = new ReportDocument())
      {
        doc.Load(reportFile.FullName);
        if (HasSingleDetailSection(doc.ReportDefinition.Areas))
        {
          Areas areas = doc.ReportDefinition.Areas;
          var hasCplElements =
            areas
              .Cast<Area>()
              .SelectMany(area => area.Sections.Cast<Section>())
              .SelectMany(section => section.ReportObjects.Cast<ReportObject>())
              .Any(item => item.Kind == ReportObjectKind.SubreportObject);
          if (hasCplElements)
          {
            return false;
          }

          return true;
        }
      }

      return false;
    }

    public static bool IsCrystalInstalledAndSupported
    {
      get
      {
        if (!_isCrystalResolved)
        {
          return false;
        }

        if (InstalledCrystalVersion == null)
        {
          return false;
        }

        if (IsCrystalInstalledInternal())
        {
          // Besides the loaded version, the engine must actually be usable, which
          // IsCrystalInstalledInternal probes.
          return InstalledCrystalVersion >= new Version(VS2008Version);
        }

        return false;
      }
    }

    /// <summary>
    /// Created on first use and reused by every later ConvertToPage call on this instance.
    /// </summary>
    private CrystalToPageConverter PageConverter
    {
      get
      {
        if (_pageConverter == null)
          _pageConverter = new CrystalToPageConverter(_provider, _connectionString, _sqlQuery);
        return _pageConverter;
      }
    }

    private CrystalToSectionConverter SectionConverter
    {
      get
      {
        // The section converter gets only the provider and connection string; the SQL query is
        // passed to the page converter alone.
        if (_sectionConverter == null)
          _sectionConverter = new CrystalToSectionConverter(_provider, _connectionString);
        return _sectionConverter;
      }
    }

    /// <summary>
    /// Reading a static engine property forces the engine type to initialize; any exception, such
    /// as a failed dependency load, is reported as false.
    /// </summary>
    private static bool IsCrystalInstalledInternal()
    {
      try
      {
        // This line doesn't affect anything, it is to ensure that Crystal.Report.Engine assembly is usable.
        var _ = ReportDocument.LogLicensingExceptions;
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }
  }
}
