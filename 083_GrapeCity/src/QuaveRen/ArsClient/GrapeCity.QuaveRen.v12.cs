/*
 * Collects the fixed strings that identify this product's assemblies, namespaces and types, along
 * with the version and manifest text, as compile-time constants, plus a small null-guard extension
 * method. The version flows down one chain: BuildVersion.Version feeds VersionInfo.Version, which
 * is spliced into every full assembly name, so editing BuildVersion alone updates them all after
 * recompilation. Two helper methods build the same two string shapes at run time for any name.
 * Warnings for unused locals and fields are switched off for the rest of the file.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Globalization;
using System.Linq.Expressions;
using System.Security.Permissions;
using System.Resources;
using System.Xml;
using System.Xml.Xsl;
using System.Security.Cryptography;

using System.Windows.Forms;

using GrapeCity.QuaveRen.ArsClient;
using _stylesheets = global::MivoVia;

#pragma warning disable 0168
#pragma warning disable 0219
#pragma warning disable 0169

namespace GrapeCity.QuaveRen.ArsClient
{
    /// <summary>
    /// Extension helpers that apply to any reference type, because of the class constraint on
    /// IfNotNull.
    /// </summary>
    internal static class ObjectExtensions
    {
        /// <summary>
        /// Lets a chain of member reads stop at a null instead of throwing. For example,
        /// form.IfNotNull(f =&gt; f.Text) returns the text for a live form and null for a null one.
        /// </summary>
        internal static TR IfNotNull<T, TR>(this T obj, Func<T, TR> getter) where T : class
        {
            // A null receiver never reaches the getter, so the getter needs no null check of its
            // own. When TR is a value type, the result is that type's default, such as 0 or false,
            // which callers cannot tell apart from a real zero.
            if (obj == null)
                return default(TR);
            // Only reached for a non-null object, so the getter always gets a real instance.
            return getter(obj);
        }
    }
}

/// <summary>
/// Holds assembly, namespace and type names as constants. The concatenated constants are folded at
/// compile time, so callers compiled against them carry the values inline and must be rebuilt when
/// a value here changes.
/// </summary>
internal static class AssemblyNames
{
    /// <summary>
    /// This is the short token form, which goes after "PublicKeyToken=" in full assembly names.
    /// PublicKey holds the long key form.
    /// </summary>
    public const string PublicKeyToken = "cc4967777c49a3ff";
    public const string BlendAssemblyName = "Blend";
    public const string BlendAssemblyPublicToken = "31bf3856ad364e35";
    /// <summary>
    /// This is a fully qualified name with a fixed version, so it only matches that exact build of
    /// the library unless binding is redirected.
    /// </summary>
    public const string DocumentFormatOpenXml25 = "DocumentFormat.OpenXml, Version=2.5.5631.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35";
    /// <summary>
    /// This is the "Name, PublicKey=…" shape that InternalsVisibleTo accepts for strong-named
    /// assemblies. PublicKey is declared further down, which is fine because constant order does
    /// not matter in C#.
    /// </summary>
    public const string StrykerCoreAssemblyInfo = "DataDynamics.Reports, PublicKey=" + PublicKey;
    public const string Ar6CoreAssemblyInfo = "QuaveRen6, PublicKey=" + PublicKey;
    public const string StrykerDocumentTestsAssemblyInfo = "GrapeCity.QuaveRen.Export.Document.Tests, PublicKey=" + PublicKey;
    public const string WebDesignAssemblyInfo = "GrapeCity.QuaveRen.Web.Design.v12, PublicKey=" + PublicKey;
    public const string ViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Win.v12, PublicKey=" + PublicKey;
    public const string ViewerExeAssemblyInfo = "GrapeCity.QuaveRen.Viewer, PublicKey=" + PublicKey;
    public const string DesignAssemblyInfo = "GrapeCity.QuaveRen.Design.Win.v12, PublicKey=" + PublicKey;
    public const string DesignerExeAssemblyInfo = "GrapeCity.QuaveRen.Designer, PublicKey=" + PublicKey;
    public const string WpfViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Wpf.v12, PublicKey=" + PublicKey;
    public const string WpfViewerExeAssemblyInfo = "GrapeCity.QuaveRen.WpfViewer, PublicKey=" + PublicKey;
    public const string PdfAssemblyInfo = "GrapeCity.QuaveRen.Export.Pdf.v12, PublicKey=" + PublicKey;
    public const string WebAssemblyInfo = "GrapeCity.QuaveRen.Web.v12, PublicKey=" + PublicKey;
    public const string VSPackageAssemblyInfo = "GrapeCity.QuaveRen.VisualStudio.v12, PublicKey=" + PublicKey;
    public const string VSPackageAssemblyInfo2017 = "GrapeCity.QuaveRen.VisualStudio2017.v12, PublicKey=" + PublicKey;
    public const string VSIXPackageAssemblyInfo = "GrapeCity.QuaveRen.VisualStudio.VSIX.v12, PublicKey=" + PublicKey;
    /// <summary>
    /// The value equals GetAssemblyInfo(CodeDomSerializerAssemblyName), which produces the same
    /// shape at run time.
    /// </summary>
    public const string CodeDomSerializerAssemblyInfo = "GrapeCity.QuaveRen.Serializer.v12, PublicKey=" + PublicKey;

    /// <summary>
    /// The full display name is built from the simple name, the shared version, neutral culture and
    /// the token. For example, it equals GetAssemblyFullName(WebAssemblyName) character for
    /// character.
    /// </summary>
    public const string WebAssembly = "GrapeCity.QuaveRen.Web.v12, Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    public const string WebDesignAssembly = "GrapeCity.QuaveRen.Web.Design.v12, Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    public const string ViewerAssembly = "GrapeCity.QuaveRen.Viewer.Win.v12, Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    public const string WpfViewerAssembly = "GrapeCity.QuaveRen.Viewer.Wpf.v12, Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    public const string DesignAssembly = "GrapeCity.QuaveRen.Design.Win.v12, Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    public const string CodeDomSerializerAssembly = "GrapeCity.QuaveRen.Serializer.v12, Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    public const string CalendarAssembly = "GrapeCity.QuaveRen.Calendar.v12, Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    public const string DashboardAssembly = "GrapeCity.QuaveRen.Dashboard.v12, Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    public const string OracleClientAssembly = "GrapeCity.QuaveRen.OracleClient.v12, Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    /// <summary>
    /// From here on, the values are simple names with no version, culture or token. They suit
    /// comparison against AssemblyName.Name.
    /// </summary>
    public const string DiagnosticsAssemblyName = "GrapeCity.QuaveRen.Diagnostics.v12";
    public const string VSPackageAssemblyName = "GrapeCity.QuaveRen.VisualStudio.v12";
    public const string VSPackageAssemblyName2017 = "GrapeCity.QuaveRen.VisualStudio2017.v12";
    public const string VSIXPackageAssemblyName = "GrapeCity.QuaveRen.VisualStudio.VSIX.v12";
    public const string CodeDomSerializerAssemblyName = "GrapeCity.QuaveRen.Serializer.v12";
    public const string ExtensibilityAssemblyName = "GrapeCity.QuaveRen.Extensibility.v12";
    public const string WebAssemblyName = "GrapeCity.QuaveRen.Web.v12";
    public const string WebDesignAssemblyName = "GrapeCity.QuaveRen.Web.Design.v12";
    public const string DesignAssemblyName = "GrapeCity.QuaveRen.Design.Win.v12";
    public const string WpfViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Wpf.v12";
    public const string ViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Win.v12";
    public const string ChartAssemblyName = "GrapeCity.QuaveRen.Chart.v12";
    public const string InteropAssemblyName = "GrapeCity.QuaveRen.Interop.v12";
    public const string Interop64AssemblyName = "GrapeCity.QuaveRen.Interop64.v12";
    public const string CoreAssemblyName = "GrapeCity.QuaveRen.v12";
    public const string SilverlightAssemblyName = "GrapeCity.QuaveRen.Viewer.Silverlight.v12";
    public const string DashboardAssemblyName = "GrapeCity.QuaveRen.Dashboard.v12";
    public const string CalendarAssemblyName = "GrapeCity.QuaveRen.Calendar.v12";
    public const string DocumentAssemblyName = "GrapeCity.QuaveRen.Document.v12";
    public const string OracleClientAssemblyName = "GrapeCity.QuaveRen.OracleClient.v12";
    public const string ArsClientAssemblyName = "GrapeCity.QuaveRen.ArsClient.v12";
    public const string ExcelAssemblyName = "GrapeCity.QuaveRen.Export.Excel.v12";
    public const string WordAssemblyName = "GrapeCity.QuaveRen.Export.Word.v12";
    public const string HtmlAssemblyName = "GrapeCity.QuaveRen.Export.Html.v12";
    public const string XmlAssemblyName = "GrapeCity.QuaveRen.Export.Xml.v12";
    /// <summary>
    /// The value is identical to XmlAssemblyName, so any check by simple name treats the two as the
    /// same assembly.
    /// </summary>
    public const string CsvAssemblyName = "GrapeCity.QuaveRen.Export.Xml.v12"; //They are in same AssemblyName, but in different namespaces.
    public const string JsonAssemblyName = "GrapeCity.QuaveRen.Export.Xml.v12"; //They are in same AssemblyName, but in different namespaces.
    public const string PdfAssemblyName = "GrapeCity.QuaveRen.Export.Pdf.v12";
    public const string DdfAssemblyName = "GrapeCity.QuaveRen.Export.Document.v12";
    public const string ImageAssemblyName = "GrapeCity.QuaveRen.Export.Image.v12";
    public const string ImageUnsafeAssemblyName = "GrapeCity.QuaveRen.Export.Image.Unsafe.v12";
    public const string RdfAssemblyName = "GrapeCity.QuaveRen.Export.Rdf.v12";
    public const string SvgAssemblyName = "GrapeCity.QuaveRen.Export.Svg.v12";
    public const string XamlAssemblyName = "GrapeCity.QuaveRen.Export.Xaml.v12";
    /// <summary>
    /// This has the same value as DdfAssemblyName, so either constant can be used.
    /// </summary>
    public const string ExportDocumentAssemblyName = "GrapeCity.QuaveRen.Export.Document.v12";
    /// <summary>
    /// Despite the suffix, this and the next two constants hold full names with version and token,
    /// unlike the other *AssemblyName constants.
    /// </summary>
    public const string WpfViewerExeAssemblyName = "GrapeCity.QuaveRen.WpfViewer, Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    public const string ViewerExeAssemblyName = "GrapeCity.QuaveRen.Viewer, Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    public const string DesignerExeAssemblyName = "GrapeCity.QuaveRen.Designer, Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    /// <summary>
    /// Namespaces and type names kept as strings. Joining one of them with a full assembly name,
    /// for example HtmlREClass + ", " + GetAssemblyFullName(HtmlAssemblyName), gives an
    /// assembly-qualified type name.
    /// </summary>
    public const string DdrSortedEnumConverterNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Tools";
    public const string DdrColorEditorsNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor";
    public const string ArDesignersNs = "GrapeCity.QuaveRen.Design.ArDesigner.Designers";
    public const string ArTypeEditorsNs = "GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors";
    public const string ArReportDesignerNs = "GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner";
    public const string WebViewerNs = "GrapeCity.QuaveRen.Web";
    public const string WebViewerDesignNs = "GrapeCity.QuaveRen.Web.Design";
    public const string WebHandlersNs = "GrapeCity.QuaveRen.Web.Handlers";
    public const string SilverlightControlsNs = "GrapeCity.QuaveRen.Controls";
    /// <summary>
    /// The value is the same as SilverlightControlsNs, so both control sets map to one namespace
    /// string.
    /// </summary>
    public const string WpfControlsNs = "GrapeCity.QuaveRen.Controls";
    public const string SectionControlsNs = "GrapeCity.QuaveRen.SectionReportModel";
    public const string ActiveReportClass = "GrapeCity.QuaveRen.SectionReport";
    public const string PageReportClass = "GrapeCity.QuaveRen.PageReport";
    public const string DesignSiteClass = "GrapeCity.QuaveRen.Design.DesignerHost.DesignSite";
    public const string UOleObjectClass = "GrapeCity.QuaveRen.Interop.UOleObject";
    public const string ARControlClass = "GrapeCity.QuaveRen.SectionReportModel.ARControl";
    public const string DdrControlClass = "GrapeCity.QuaveRen.PageReportModel.ReportComponent";
    public const string ReportServiceClass = "GrapeCity.QuaveRen.Web.ReportService";
    public const string QuaveRenSettingsSectionClass = "GrapeCity.QuaveRen.Web.QuaveRenSettingsSection";
    public const string WebViewerHandlerClass = "GrapeCity.QuaveRen.Web.Handlers.ReportBinariesStreamer";
    public const string WebViewerControlClass = "GrapeCity.QuaveRen.Web.WebViewer";
    public const string EditorPaneClass = "GrapeCity.QuaveRen.VisualStudio.Editor.EditorPane";
    public const string WpfViewerClass = "GrapeCity.QuaveRen.Viewer.Wpf.Viewer";
    public const string ExcelExportClass = "GrapeCity.QuaveRen.Export.Excel.Section.XlsExport";
    public const string WordExportClass = "GrapeCity.QuaveRen.Export.Word.Section.RtfExport";
    public const string HtmlExportClass = "GrapeCity.QuaveRen.Export.Html.Section.HtmlExport";
    public const string XmlExportClass = "GrapeCity.QuaveRen.Export.Xml.Section.TextExport";
    /// <summary>
    /// The value is the same as XmlExportClass, so both map to one type name.
    /// </summary>
    public const string CsvExportClass = "GrapeCity.QuaveRen.Export.Xml.Section.TextExport";
    public const string PdfExportClass = "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport";
    public const string ExcelTDClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelTransformationDevice";
    public const string ExcelREClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelRenderingExtension";
    public const string WordREClass = "GrapeCity.QuaveRen.Export.Word.Page.WordRenderingExtension";
    public const string HtmlREClass = "GrapeCity.QuaveRen.Export.Html.Page.HtmlRenderingExtension";
    public const string XmlREClass = "GrapeCity.QuaveRen.Export.Xml.Page.XmlRenderingExtension";
    public const string CsvREClass = "GrapeCity.QuaveRen.Export.Text.Page.CsvRenderingExtension";
    public const string JsonREClass = "GrapeCity.QuaveRen.Export.Text.Page.JsonRenderingExtension";
    public const string PdfREClass = "GrapeCity.QuaveRen.Export.Pdf.Page.PdfRenderingExtension";
    public const string DdfREClass = "GrapeCity.QuaveRen.Export.Document.DocumentRenderingExtension";
    public const string ImageREClass = "GrapeCity.QuaveRen.Export.Image.Page.ImageRenderingExtension";
    public const string SvgREClass = "GrapeCity.QuaveRen.Export.Svg.Page.SvgRenderingExtension";

    /// <summary>
    /// This is the full public key written as hex, which goes after "PublicKey=". The *AssemblyInfo
    /// constants and GetAssemblyInfo both splice it in, so changing it here changes all of them.
    /// </summary>
    public const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// Builds the same "Name, PublicKey=…" shape as the *AssemblyInfo constants, but for a name
    /// known only at run time. A null name concatenates as empty, so the result then starts with
    /// the comma.
    /// </summary>
    public static string GetAssemblyInfo(string name)
    {
        // Refers to AssemblyNames explicitly, although the unqualified member would resolve to the
        // same constant inside this class.
        return name + ", PublicKey=" + AssemblyNames.PublicKey;
    }

    /// <summary>
    /// Builds at run time the same shape as the full-name constants. For example, passing "X" gives
    /// "X, Version=" followed by VersionInfo.Version, then ", Culture=neutral, PublicKeyToken=" and
    /// the token.
    /// </summary>
    public static string GetAssemblyFullName(string name)
    {
        // The culture is always neutral, so the string only matches assemblies built without a
        // culture.
        return name + ", Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + AssemblyNames.PublicKeyToken;
    }
}

///
/// Holds the build version of the assembly.
///
internal static class BuildVersion
{
    ///
    /// The assembly version.
    ///
    public const string Version = "12.5.18851.1";
}

///
/// A class describing version related information.
///
internal static class AssemblyInfo
{
    ///
    /// MajorVersion described as an integer.
    ///
    public const int MajorVersionInt = 12;
    ///
    /// MajorVersion described as a string.
    ///
    public const string MajorVersion = "12";
    ///
    /// The assembly suffix.
    ///
    public const string AssemblySuffix = ".v" + MajorVersion;
    ///
    /// Product name as found in assembly manifest.
    ///
    public const string ProductName = "QuaveRen";
    ///
    /// Company name as found in assembly manifest.
    ///
    public const string CompanyName = "GrapeCity";
    ///
    /// Manufacturer name as found is assembly manifest.
    ///
    public const string Manufacturer = "GrapeCity, Inc.";
    ///
    /// Copyright statement as found in assembly manifest.
    ///
    public const string Copyright = "Copyright © 2019 GrapeCity, Inc. All rights reserved.";
    ///
    /// Trademark statement as found i assembly manifest.
    ///
    public const string Trademark = "QuaveRen and QuaveRen logo are registered trademarks of GrapeCity, Inc. All other trademarks are property of their respective owners.";
    /// <summary>
    /// This is a registry subkey path, built from the major version, so each major release reads
    /// its own key.
    /// </summary>
    public const string QuaveRenKey = "GrapeCity\\QuaveRen\\v" + MajorVersion;
    /// <summary>
    /// Joining this prefix with QuaveRenKey gives a path under SOFTWARE. The verbatim string keeps
    /// the single trailing backslash.
    /// </summary>
    public const string SoftwareKeyPrefix = @"SOFTWARE\";
    /// <summary>
    /// Wow6432Node is the node where Windows keeps the 32-bit registry view on 64-bit systems.
    /// Joining this prefix with QuaveRenKey addresses that view.
    /// </summary>
    public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";
}

///
/// Contains information about the GrapeCity.QuaveRen version
/// </summary>
///
internal static class VersionInfo
{
    ///
    /// Defines the accurate GrapeCity.QuaveRen version.
    /// </summary>
    ///
    public const string Version = BuildVersion.Version;
}
