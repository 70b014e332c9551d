namespace GrapeCity.QuaveRen.Licensing.Resources;

using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[DebuggerNonUserCode]
internal class LicenseResource {

    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    internal LicenseResource() {
    }

            [EditorBrowsable(EditorBrowsableState.Advanced)]
            internal static ResourceManager ResourceManager {
            get {
                if (ReferenceEquals(resourceMan, null)) {
                    ResourceManager temp = new ResourceManager("GrapeCity.QuaveRen.Licensing.Resources.LicenseResource", typeof(LicenseResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture {
        get => resourceCulture;
        set => resourceCulture = value;
    }

    internal static string About_AssemblyVersionPrompt {
        get {
            return ResourceManager.GetString("About_AssemblyVersionPrompt", resourceCulture);
        }
    }

    internal static string About_CompanyAddress {
        get {
            return ResourceManager.GetString("About_CompanyAddress", resourceCulture);
        }
    }

    internal static string About_CopyRight {
        get {
            return ResourceManager.GetString("About_CopyRight", resourceCulture);
        }
    }

    internal static string About_DialogTitle {
        get {
            return ResourceManager.GetString("About_DialogTitle", resourceCulture);
        }
    }

    internal static string About_FileVersionPrompt {
        get {
            return ResourceManager.GetString("About_FileVersionPrompt", resourceCulture);
        }
    }

    internal static string About_LawInformation {
        get {
            return ResourceManager.GetString("About_LawInformation", resourceCulture);
        }
    }

    internal static string About_LicenseToPrompt {
        get {
            return ResourceManager.GetString("About_LicenseToPrompt", resourceCulture);
        }
    }

    internal static string About_ManufacturerName {
        get {
            return ResourceManager.GetString("About_ManufacturerName", resourceCulture);
        }
    }

    internal static string About_OKButtonCaption {
        get {
            return ResourceManager.GetString("About_OKButtonCaption", resourceCulture);
        }
    }

    internal static string About_ProductKeyPrompt {
        get {
            return ResourceManager.GetString("About_ProductKeyPrompt", resourceCulture);
        }
    }

    internal static string About_ProductName {
        get {
            return ResourceManager.GetString("About_ProductName", resourceCulture);
        }
    }

    internal static string About_ProductSeries {
        get {
            return ResourceManager.GetString("About_ProductSeries", resourceCulture);
        }
    }

    internal static string About_VersionPrompt {
        get {
            return ResourceManager.GetString("About_VersionPrompt", resourceCulture);
        }
    }

    internal static string About_WebURL {
        get {
            return ResourceManager.GetString("About_WebURL", resourceCulture);
        }
    }

    internal static UnmanagedMemoryStream AboutBoxBackground {
        get {
            return ResourceManager.GetStream("AboutBoxBackground", resourceCulture);
        }
    }

    internal static string AboutButtonText {
        get {
            return ResourceManager.GetString("AboutButtonText", resourceCulture);
        }
    }

    internal static string QuaveRenActivationUrl {
        get {
            return ResourceManager.GetString("QuaveRenActivationUrl", resourceCulture);
        }
    }

    internal static string QuaveRenFAQUrl {
        get {
            return ResourceManager.GetString("QuaveRenFAQUrl", resourceCulture);
        }
    }

    internal static string QuaveRenOrderUrl {
        get {
            return ResourceManager.GetString("QuaveRenOrderUrl", resourceCulture);
        }
    }


    internal static string QuaveRenProfessionalComponnetsMessage {
        get {
            return ResourceManager.GetString("QuaveRenProfessionalComponnetsMessage", resourceCulture);
        }
    }

    internal static string QuaveRenSalesEmail {
        get {
            return ResourceManager.GetString("QuaveRenSalesEmail", resourceCulture);
        }
    }

    internal static string QuaveRenShopUrl {
        get {
            return ResourceManager.GetString("QuaveRenShopUrl", resourceCulture);
        }
    }

    internal static string QuaveRenSupportEmail {
        get {
            return ResourceManager.GetString("QuaveRenSupportEmail", resourceCulture);
        }
    }

    internal static string DesignInvalidBody {
        get {
            return ResourceManager.GetString("DesignInvalidBody", resourceCulture);
        }
    }

    internal static string DesignInvalidHeader {
        get {
            return ResourceManager.GetString("DesignInvalidHeader", resourceCulture);
        }
    }

    internal static string DesignLinkActivation {
        get {
            return ResourceManager.GetString("DesignLinkActivation", resourceCulture);
        }
    }

    internal static string DesignLinkFAQ {
        get {
            return ResourceManager.GetString("DesignLinkFAQ", resourceCulture);
        }
    }


    internal static string DesignLinkRunActivateTool {
        get {
            return ResourceManager.GetString("DesignLinkRunActivateTool", resourceCulture);
        }
    }

    internal static string DesignLinkShop {
        get {
            return ResourceManager.GetString("DesignLinkShop", resourceCulture);
        }
    }

    internal static string DesignNotExistBody {
        get {
            return ResourceManager.GetString("DesignNotExistBody", resourceCulture);
        }
    }

    internal static string DesignNotExistHeader {
        get {
            return ResourceManager.GetString("DesignNotExistHeader", resourceCulture);
        }
    }

    internal static string DesignTrialExpiredBody {
        get {
            return ResourceManager.GetString("DesignTrialExpiredBody", resourceCulture);
        }
    }

    internal static string DesignTrialExpiredHeader {
        get {
            return ResourceManager.GetString("DesignTrialExpiredHeader", resourceCulture);
        }
    }

    internal static string DesignTrialNeverExpiredBody {
        get {
            return ResourceManager.GetString("DesignTrialNeverExpiredBody", resourceCulture);
        }
    }

    internal static string DesignTrialNeverExpiredHeader {
        get {
            return ResourceManager.GetString("DesignTrialNeverExpiredHeader", resourceCulture);
        }
    }

    internal static string DesignTrialNotExpiredBodyActivation {
        get {
            return ResourceManager.GetString("DesignTrialNotExpiredBodyActivation", resourceCulture);
        }
    }

    internal static string DesignTrialNotExpiredBodyFAQ {
        get {
            return ResourceManager.GetString("DesignTrialNotExpiredBodyFAQ", resourceCulture);
        }
    }

    internal static string DesignTrialNotExpiredBodyShop {
        get {
            return ResourceManager.GetString("DesignTrialNotExpiredBodyShop", resourceCulture);
        }
    }

    internal static string DesignTrialNotExpiredHeader {
        get {
            return ResourceManager.GetString("DesignTrialNotExpiredHeader", resourceCulture);
        }
    }

    internal static string DialogText {
        get {
            return ResourceManager.GetString("DialogText", resourceCulture);
        }
    }

    internal static UnmanagedMemoryStream DocxExport {
        get {
            return ResourceManager.GetStream("DocxExport", resourceCulture);
        }
    }

    internal static string DocxExportComponent {
        get {
            return ResourceManager.GetString("DocxExportComponent", resourceCulture);
        }
    }

    internal static UnmanagedMemoryStream error {
        get {
            return ResourceManager.GetStream("error", resourceCulture);
        }
    }

    internal static UnmanagedMemoryStream GrapeCity {
        get {
            return ResourceManager.GetStream("GrapeCity", resourceCulture);
        }
    }

    internal static UnmanagedMemoryStream info {
        get {
            return ResourceManager.GetStream("info", resourceCulture);
        }
    }

    internal static string LicenseManagerNotFound {
        get {
            return ResourceManager.GetString("LicenseManagerNotFound", resourceCulture);
        }
    }

    internal static string OKButtonText {
        get {
            return ResourceManager.GetString("OKButtonText", resourceCulture);
        }
    }

    internal static UnmanagedMemoryStream OneGrapeIcon {
        get {
            return ResourceManager.GetStream("OneGrapeIcon", resourceCulture);
        }
    }

    internal static string OrderOnlineText {
        get {
            return ResourceManager.GetString("OrderOnlineText", resourceCulture);
        }
    }

    internal static string OrText {
        get {
            return ResourceManager.GetString("OrText", resourceCulture);
        }
    }

    internal static UnmanagedMemoryStream PDFExport {
        get {
            return ResourceManager.GetStream("PDFExport", resourceCulture);
        }
    }

    internal static string PDFExportComponent {
        get {
            return ResourceManager.GetString("PDFExportComponent", resourceCulture);
        }
    }

    internal static UnmanagedMemoryStream ReportDesigner {
        get {
            return ResourceManager.GetStream("ReportDesigner", resourceCulture);
        }
    }

    internal static string ReportDesignerComponent {
        get {
            return ResourceManager.GetString("ReportDesignerComponent", resourceCulture);
        }
    }


    internal static UnmanagedMemoryStream ReportJSViewer {
        get {
            return ResourceManager.GetStream("ReportJSViewer", resourceCulture);
        }
    }

    internal static string ReportJSViewerComponent {
        get {
            return ResourceManager.GetString("ReportJSViewerComponent", resourceCulture);
        }
    }

    internal static UnmanagedMemoryStream ReportWebDesigner {
        get {
            return ResourceManager.GetStream("ReportWebDesigner", resourceCulture);
        }
    }

    internal static string ReportWebDesignerComponent {
        get {
            return ResourceManager.GetString("ReportWebDesignerComponent", resourceCulture);
        }
    }

    internal static UnmanagedMemoryStream ReportWebViewer {
        get {
            return ResourceManager.GetStream("ReportWebViewer", resourceCulture);
        }
    }

    internal static string ReportWebViewerComponent {
        get {
            return ResourceManager.GetString("ReportWebViewerComponent", resourceCulture);
        }
    }

    internal static string RunBodyDetailAssembly {
        get {
            return ResourceManager.GetString("RunBodyDetailAssembly", resourceCulture);
        }
    }

    internal static string RunBodyDetailAssemblyVersion {
        get {
            return ResourceManager.GetString("RunBodyDetailAssemblyVersion", resourceCulture);
        }
    }

    internal static string RunBodyDetailBuildDate {
        get {
            return ResourceManager.GetString("RunBodyDetailBuildDate", resourceCulture);
        }
    }

    internal static string RunBodyDetailBuildMachine {
        get {
            return ResourceManager.GetString("RunBodyDetailBuildMachine", resourceCulture);
        }
    }

    internal static string RunBodyDetailHeader {
        get {
            return ResourceManager.GetString("RunBodyDetailHeader", resourceCulture);
        }
    }

    internal static string RunBodyDetailInstallDate {
        get {
            return ResourceManager.GetString("RunBodyDetailInstallDate", resourceCulture);
        }
    }

    internal static string RunBodyDetailLicenseLocation {
        get {
            return ResourceManager.GetString("RunBodyDetailLicenseLocation", resourceCulture);
        }
    }

    internal static string RunBodyDetailProductKey {
        get {
            return ResourceManager.GetString("RunBodyDetailProductKey", resourceCulture);
        }
    }

    internal static string RunInvalidBody {
        get {
            return ResourceManager.GetString("RunInvalidBody", resourceCulture);
        }
    }

    internal static string RunInvalidHeader {
        get {
            return ResourceManager.GetString("RunInvalidHeader", resourceCulture);
        }
    }

    internal static string RunNoLicenseBody {
        get {
            return ResourceManager.GetString("RunNoLicenseBody", resourceCulture);
        }
    }

    internal static string RunNoLicenseHeader {
        get {
            return ResourceManager.GetString("RunNoLicenseHeader", resourceCulture);
        }
    }

    internal static string RunNotExistBody {
        get {
            return ResourceManager.GetString("RunNotExistBody", resourceCulture);
        }
    }

    internal static string RunNotExistHeader {
        get {
            return ResourceManager.GetString("RunNotExistHeader", resourceCulture);
        }
    }

    internal static string RunTrialExpiredBody {
        get {
            return ResourceManager.GetString("RunTrialExpiredBody", resourceCulture);
        }
    }

    internal static string RunTrialExpiredHeader {
        get {
            return ResourceManager.GetString("RunTrialExpiredHeader", resourceCulture);
        }
    }

    internal static string RunTrialNeverExpiredBody {
        get {
            return ResourceManager.GetString("RunTrialNeverExpiredBody", resourceCulture);
        }
    }

    internal static string RunTrialNeverExpiredHeader {
        get {
            return ResourceManager.GetString("RunTrialNeverExpiredHeader", resourceCulture);
        }
    }

    internal static string RunTrialNotExpiredBody {
        get {
            return ResourceManager.GetString("RunTrialNotExpiredBody", resourceCulture);
        }
    }

    internal static string RunTrialNotExpiredHeader {
        get {
            return ResourceManager.GetString("RunTrialNotExpiredHeader", resourceCulture);
        }
    }

    internal static string TrialVersion {
        get {
            return ResourceManager.GetString("TrialVersion", resourceCulture);
        }
    }

    internal static UnmanagedMemoryStream warning {
        get {
            return ResourceManager.GetStream("warning", resourceCulture);
        }
    }
}
