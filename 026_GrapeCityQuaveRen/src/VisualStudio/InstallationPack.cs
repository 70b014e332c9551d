/*
 * Works out which NuGet packages, and which versions, a project needs based on its report
 * references. GetRequiredPackages turns reference names into References flags through
 * GetReferencesForInstall, checks for code-based reports, and picks the legacy or SDK-style
 * resolver by project type. Both resolvers add at most one web viewer set and one web designer, in
 * priority order. They add the desktop report packages only when neither core MVC flag is set.
 * Versions come from static fields; the static constructor also settles the document library
 * version, based on whether a local NuGet source is registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EnvDTE;
using GrapeCity.QuaveRen.Web.Design;
using GrapeCity.QuaveRen.VisualStudio.Converter;

namespace GrapeCity.QuaveRen.VisualStudio
{
  internal static class InstallationPack
  {
    /// <summary>
    /// Bit flags, so one value can record every component a project uses. Flags are combined with
    /// |= and tested with &amp;.
    /// </summary>
    [Flags]
    internal enum References
    {
      None = 0,
      WebFormsViewer = 1 << 0,
      MVC5Viewer = 1 << 1,
      CoreMVCViewer = 1 << 2,
      MVC5Designer = 1 << 3,
      CoreMVCDesigner = 1 << 4,
      WinFormsViewer = 1 << 5,
      WpfViewer = 1 << 6,
      Designer = 1 << 7,
      Serializer = 1 << 8,
      Interop = 1 << 9,
    }

    /// <summary>
    /// Maps assembly names, without the package suffix, to their flags. Serializer has no entry
    /// here and is flagged separately in GetReferencesForInstall.
    /// </summary>
    private static readonly Dictionary<string, References> mapReferences = new Dictionary<string, References>
    {
      ["GrapeCity.QuaveRen.Design.Win"] = References.Designer,
      ["GrapeCity.QuaveRen.Viewer.Win"] = References.WinFormsViewer,
      ["GrapeCity.QuaveRen.Viewer.Wpf"] = References.WpfViewer,
      ["GrapeCity.QuaveRen.Web"] = References.WebFormsViewer,
      ["GrapeCity.QuaveRen.Aspnet.Viewer"] = References.MVC5Viewer,
      ["GrapeCity.QuaveRen.Aspnetcore.Viewer"] = References.CoreMVCViewer,
      ["GrapeCity.QuaveRen.Aspnet.Designer"] = References.MVC5Designer,
      ["GrapeCity.QuaveRen.Aspnetcore.Designer"] = References.CoreMVCDesigner,
      ["GrapeCity.QuaveRen.Interop"] = References.Interop
    };

    /// <summary>
    /// A property rather than a field, so the dictionary is built anew on each access. It therefore
    /// reads PackageSuffix and ArVersion after they have been initialized.
    /// </summary>
    private static Dictionary<string, string> arPackages => new Dictionary<string, string>
    {
      [$"GrapeCity.QuaveRen{PackageSuffix}"] = ArVersion,
      [$"GrapeCity.QuaveRen.Document{PackageSuffix}"] = ArVersion,
      [$"GrapeCity.QuaveRen.Chart{PackageSuffix}"] = ArVersion,
      [$"GrapeCity.QuaveRen.Export.Rdf{PackageSuffix}"] = ArVersion,
      [$"GrapeCity.QuaveRen.Export.Image{PackageSuffix}"] = ArVersion,
      [$"GrapeCity.QuaveRen.Export.Excel{PackageSuffix}"] = ArVersion,
      [$"GrapeCity.QuaveRen.Export.Word{PackageSuffix}"] = ArVersion,
      [$"GrapeCity.QuaveRen.Export.Html{PackageSuffix}"] = ArVersion,
      [$"GrapeCity.QuaveRen.Export.Xml{PackageSuffix}"] = ArVersion,
      [$"GrapeCity.QuaveRen.Export.Pdf{PackageSuffix}"] = ArVersion,
    };

    /// <summary>
    /// Appended to every package id built here, and stripped from reference names before lookup.
    /// </summary>
    private static readonly string PackageSuffix = NuGetHelper.PackageSuffix;

    public static readonly string DataEngineVersion = Packages.DataEngine.Version;
    public static readonly string RenriNoVersion = Packages.RenriNo.Version;
    public static readonly string DvChartVersion = Packages.DvChart.Version;
    public static readonly string ArCoreVersion = Packages.CoreRdl.Version;
    public static readonly string DataProvidersVersion = Packages.CoreDataProviders.Version;
    /// <summary>
    /// Falls back to a fixed version when the package table has none.
    /// </summary>
    public static readonly string ArVersion = Packages.QuaveRen.Version ?? "14.2.20743";
    public static readonly string JsViewerVersion =  Packages.WebViewer.Version;
    public static readonly string WebDesignerVersion = Packages.WebDesigner.Version;
    /// <summary>
    /// Set in the static constructor; true when a registered NuGet folder was found, whose path
    /// goes into NugetFolder.
    /// </summary>
    public static bool HasLocalSource { get; }
    public static readonly string NugetFolder;

    public static readonly Dictionary<string, string> CorePackages;

    public static TCollection AddRange<TCollection, TItem>(this TCollection collection, IEnumerable<TItem> items) where TCollection : ICollection<TItem>
    {
      if (items == null)
      {
        return collection;
      }

      foreach (TItem item in items)
      {
        collection.Add(item);
      }
      return collection;
    }

    /// <summary>
    /// Without a local source, the document library version always comes from the assembly of the
    /// Font type. With a local source, that assembly version is used only when the package version
    /// is null or empty.
    /// </summary>
    static InstallationPack()
    {
      HasLocalSource = NuGetHelper.IsNugetRegistryExists(out var registryNuGetFolder);
      NugetFolder = registryNuGetFolder;
      var clientRdfVersion = typeof(GrapeCity.Documents.Text.Font).Assembly.GetName().Version.ToString();

      if (!HasLocalSource)
      {
        RenriNoVersion = clientRdfVersion;
      }
      else if (string.IsNullOrEmpty(RenriNoVersion))
      {
        RenriNoVersion = clientRdfVersion;
      }

      // Built after RenriNoVersion is settled, so the document entries get its final value.
      CorePackages = new Dictionary<string, string>
      {
        ["Fennetix.Data.VBFunctionLib"] = DataEngineVersion,
        ["Fennetix.Data.ExpressionInfo"] = DataEngineVersion,
        ["Fennetix.Data.DataEngine"] = DataEngineVersion,
        ["GrapeCity.Documents.Common"] = RenriNoVersion,
        ["GrapeCity.Documents.Common.Windows"] = RenriNoVersion,
        ["GrapeCity.Documents.DX.Windows"] = RenriNoVersion,
        ["GrapeCity.Documents.Imaging"] = RenriNoVersion,
        ["GrapeCity.Documents.Pdf"] = RenriNoVersion,
        ["GrapeCity.QuaveRen.Core.Rdl"] = ArCoreVersion,
        ["GrapeCity.QuaveRen.Core.Rendering"] = ArCoreVersion,
        ["GrapeCity.QuaveRen.Core.Drawing.Gdi"] = ArCoreVersion,
        ["GrapeCity.QuaveRen.Core.Drawing.Gc"] = ArCoreVersion,
        ["GrapeCity.QuaveRen.Core.Export.Image.Page"] = ArCoreVersion,
        ["GrapeCity.QuaveRen.Core.Export.Pdf.Page"] = ArCoreVersion,
        ["GrapeCity.QuaveRen.Core.Export.Svg.Page"] = ArCoreVersion,
        ["GrapeCity.QuaveRen.Core.Export.Html.Page"] = ArCoreVersion,
        ["GrapeCity.QuaveRen.Core.Export.Text.Page"] = ArCoreVersion,
        ["GrapeCity.QuaveRen.Core.Export.Excel.Page"] = ArCoreVersion,
        ["GrapeCity.QuaveRen.Core.Export.Word.Page"] = ArCoreVersion,
        ["GrapeCity.QuaveRen.Core.Scripting"] = ArCoreVersion,
        ["GrapeCity.QuaveRen.Core.DataProviders"] = DataProvidersVersion,
        ["Grapecity.DataVisualization"] = DvChartVersion
      };
    }

    private static string To3DigitVersion(Version version)
    {
      return version.Major + "." + version.Minor + "." + version.Build;
    }

    /// <summary>
    /// Returns a map from package id to version. hasCodeBasedRpt is true when any top-level project
    /// item is a code-based report, and false when ProjectItems is null. Projects that are neither
    /// .NET Core nor new SDK style get the legacy list.
    /// </summary>
    public static Dictionary<string, string> GetRequiredPackages(Project project, IEnumerable<string> refs)
    {
      var references = GetReferencesForInstall(refs, project.IsNetcoreApp());
        bool hasCodeBasedRpt = project.ProjectItems?.Cast<ProjectItem>()
          .Any(item => Report.IsCodeBased(item)) ?? false;
      if (!project.IsNetcoreApp() && !project.IsNewSdkStyle())
      {
        return ResolveLegacyPackagesList(references, hasCodeBasedRpt);
      }

      return ResolveNewStyleSdkPackagesList(project, references, hasCodeBasedRpt);
    }

    /// <summary>
    /// Legacy projects get the core dependencies listed explicitly, skipping any with a null or
    /// empty version. Only one web viewer branch runs, in order: core MVC, then MVC5, then Web
    /// Forms. A branch is skipped when the viewer version is null, so MVC5Viewer together with
    /// WebFormsViewer yields only the MVC5 packages.
    /// </summary>
    private static Dictionary<string, string> ResolveLegacyPackagesList(References references,
      bool hasCodeBasedRpt)
    {
      var ret = new Dictionary<string, string>();

      // Add core dependencies of the report, they always must be in the project
      ret.AddRange(CorePackages.Where(cp => !string.IsNullOrEmpty(cp.Value)));

      if ((references & References.CoreMVCViewer) != 0 && JsViewerVersion != null)
      {
        // Legacy projects also get the shared Web.Viewer package next to the framework-specific
        // viewer.
        ret.Add($"GrapeCity.QuaveRen.Web.Viewer{PackageSuffix}", JsViewerVersion);
        ret.Add($"GrapeCity.QuaveRen.Aspnetcore.Viewer{PackageSuffix}",
          JsViewerVersion);
      }
      else if ((references & References.MVC5Viewer) != 0 && JsViewerVersion != null)
      {
        ret.Add($"GrapeCity.QuaveRen.Web.Viewer{PackageSuffix}", JsViewerVersion);
        ret.Add($"GrapeCity.QuaveRen.Aspnet.Viewer{PackageSuffix}", JsViewerVersion);

      }
      else if ((references & References.WebFormsViewer) != 0 && JsViewerVersion != null)
      {
        ret.Add($"GrapeCity.QuaveRen.Web.Viewer{PackageSuffix}", JsViewerVersion);
        ret.Add($"GrapeCity.QuaveRen.Web{PackageSuffix}", JsViewerVersion);
        ret.Add($"GrapeCity.QuaveRen.Web.Design{PackageSuffix}", ArVersion);
      }

      if ((references & References.CoreMVCDesigner) != 0 && WebDesignerVersion != null)
      {
        ret.Add($"GrapeCity.QuaveRen.Aspnetcore.Designer{PackageSuffix}", WebDesignerVersion);
      }
      else if ((references & References.MVC5Designer) != 0 && WebDesignerVersion != null)
      {
        ret.Add($"GrapeCity.QuaveRen.Aspnet.Designer{PackageSuffix}", WebDesignerVersion);
      }


      // Any core MVC viewer or designer flag excludes every desktop package. For example,
      // CoreMVCViewer together with WinFormsViewer yields no Win viewer.
      if ((references & References.CoreMVCViewer) == 0 &&
          (references & References.CoreMVCDesigner) == 0)
      {
        ret.AddRange(arPackages);
        // Win Forms Viewer and Serializer are obsolete components.
        // If designer references presented in the project or found in Rpx, replace obsolete components with Win Designer (new full version of Designer)
        if ((references & References.Designer) != 0 | hasCodeBasedRpt)
        {
          ret.Add($"GrapeCity.QuaveRen.Viewer.Win{PackageSuffix}", ArVersion);
          ret.Add($"GrapeCity.QuaveRen.Design.Win{PackageSuffix}", ArVersion);
        }
        else
          if ((references & References.WinFormsViewer) != 0)
        {
          ret.Add($"GrapeCity.QuaveRen.Viewer.Win{PackageSuffix}", ArVersion);
        }
        if ((references & References.WpfViewer) != 0)
        {
          ret.Add($"GrapeCity.QuaveRen.Viewer.Wpf{PackageSuffix}", ArVersion);
        }
        // If serializer references presented in the project or found in Rpx, replace obsolete components with Win Designer (new full version of Designer)
        if ((references & References.Serializer) != 0 | hasCodeBasedRpt)
        {
          ret.Add($"GrapeCity.QuaveRen.Serializer{PackageSuffix}", ArVersion);
          ret.Add("Microsoft.VisualStudio.DpiAwareness", "6.1.28916");
        }
        if ((references & References.Interop) != 0)
        {
          ret.Add($"GrapeCity.QuaveRen.Interop{PackageSuffix}", ArVersion);
        }
      }

      return ret;
    }

    /// <summary>
    /// Unlike the legacy list, no core dependencies or Web.Viewer package are added. Design.Win and
    /// Viewer.Win are checked independently, since the designer branch no longer adds the viewer.
    /// </summary>
    private static Dictionary<string, string> ResolveNewStyleSdkPackagesList(Project project,
      References references,
      bool hasCodeBasedRpt)
    {
      var ret = new Dictionary<string, string>();

      // .Net Core MVC
      if ((references & References.CoreMVCViewer) != 0 && JsViewerVersion != null)
      {
        ret.Add($"GrapeCity.QuaveRen.Aspnetcore.Viewer{PackageSuffix}",
          JsViewerVersion);
      }
      else if ((references & References.MVC5Viewer) != 0 && JsViewerVersion != null)
      {
        ret.Add($"GrapeCity.QuaveRen.Aspnet.Viewer{PackageSuffix}", JsViewerVersion);
      }
      else if ((references & References.WebFormsViewer) != 0 && JsViewerVersion != null)
      {
        ret.Add($"GrapeCity.QuaveRen.Web{PackageSuffix}", JsViewerVersion);
        ret.Add($"GrapeCity.QuaveRen.Web.Design{PackageSuffix}", ArVersion);
      }

      if ((references & References.CoreMVCDesigner) != 0 && WebDesignerVersion != null)
      {
        ret.Add($"GrapeCity.QuaveRen.Aspnetcore.Designer{PackageSuffix}", WebDesignerVersion);
      }
      else if ((references & References.MVC5Designer) != 0 && WebDesignerVersion != null)
      {
        ret.Add($"GrapeCity.QuaveRen.Aspnet.Designer{PackageSuffix}", WebDesignerVersion);
      }

      if ((references & References.CoreMVCViewer) == 0 &&
          (references & References.CoreMVCDesigner) == 0)
      {
        ret.AddRange(arPackages);
        // If designer references presented in the project or found in Rpx, replace obsolete components with Win Designer (new full version of Designer)
        if ((references & References.Designer) != 0 | hasCodeBasedRpt)
        {
          ret.Add($"GrapeCity.QuaveRen.Design.Win{PackageSuffix}", ArVersion);
        }
        if ((references & References.WinFormsViewer) != 0)
        {
          ret.Add($"GrapeCity.QuaveRen.Viewer.Win{PackageSuffix}", ArVersion);
        }
        if ((references & References.WpfViewer) != 0)
        {
          ret.Add($"GrapeCity.QuaveRen.Viewer.Wpf{PackageSuffix}", ArVersion);
        }
        // If serializer references presented in the project or found in Rpx, replace obsolete components with Win Designer (new full version of Designer)
        if ((references & References.Serializer) != 0 ||
            hasCodeBasedRpt && !project.IsNetcoreApp())
        {
          ret.Add($"GrapeCity.QuaveRen.Serializer{PackageSuffix}", ArVersion);
        }
        if ((references & References.Interop) != 0)
        {
          ret.Add($"GrapeCity.QuaveRen.Interop{PackageSuffix}", ArVersion);
        }
      }

      return ret;
    }

    /// <summary>
    /// Strips a trailing PackageSuffix from each name (case-insensitive), maps the result to an
    /// assembly name, and ORs in its flag if the name is known; unknown names are ignored. Each
    /// name must be at least as long as PackageSuffix, or Substring throws.
    /// </summary>
    private static References GetReferencesForInstall(IEnumerable<string> refs, bool isNetCoreApp)
    {
      var ret = References.None;
      foreach (var r in refs)
      {
        var refToAssembly = r;
        if (string.Equals(refToAssembly.Substring(r.Length - PackageSuffix.Length), PackageSuffix,
          StringComparison.InvariantCultureIgnoreCase))
        {
          refToAssembly = r.Substring(0, r.Length - PackageSuffix.Length);
        }
        var assemblyName = ConvertProjectTask.MapAssembly(refToAssembly);
        if (mapReferences.TryGetValue(assemblyName, out var value))
        {
          ret |= value;
        }
        // Serializer is matched by exact name because it has no mapReferences entry, and it is
        // flagged only outside .NET Core.
        if (!isNetCoreApp && assemblyName == "GrapeCity.QuaveRen.Serializer")
        {
          ret |= References.Serializer;
        }
      }
      return ret;
    }
  }
}
