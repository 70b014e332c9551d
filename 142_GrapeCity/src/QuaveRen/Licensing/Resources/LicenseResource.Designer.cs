using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Resources;

namespace GrapeCity.QuaveRen.Licensing.Resources
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[DebuggerNonUserCode]
	internal class LicenseResource
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		internal LicenseResource()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new ResourceManager("GrapeCity.QuaveRen.Licensing.Resources.LicenseResource", typeof(LicenseResource).Assembly);
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static string About_AssemblyVersionPrompt => ResourceManager.GetString("About_AssemblyVersionPrompt", resourceCulture);
		internal static string About_CompanyAddress => ResourceManager.GetString("About_CompanyAddress", resourceCulture);
		internal static string About_CopyRight => ResourceManager.GetString("About_CopyRight", resourceCulture);
		internal static string About_DialogTitle => ResourceManager.GetString("About_DialogTitle", resourceCulture);
		internal static string About_FileVersionPrompt => ResourceManager.GetString("About_FileVersionPrompt", resourceCulture);
		internal static string About_LawInformation => ResourceManager.GetString("About_LawInformation", resourceCulture);
		internal static string About_LicenseToPrompt => ResourceManager.GetString("About_LicenseToPrompt", resourceCulture);
		internal static string About_ManufacturerName => ResourceManager.GetString("About_ManufacturerName", resourceCulture);
		internal static string About_OKButtonCaption => ResourceManager.GetString("About_OKButtonCaption", resourceCulture);
		internal static string About_ProductKeyPrompt => ResourceManager.GetString("About_ProductKeyPrompt", resourceCulture);
		internal static string About_ProductName => ResourceManager.GetString("About_ProductName", resourceCulture);
		internal static string About_ProductSeries => ResourceManager.GetString("About_ProductSeries", resourceCulture);
		internal static string About_VersionPrompt => ResourceManager.GetString("About_VersionPrompt", resourceCulture);
		internal static string About_WebURL => ResourceManager.GetString("About_WebURL", resourceCulture);
		internal static UnmanagedMemoryStream AboutBoxBackground => ResourceManager.GetStream("AboutBoxBackground", resourceCulture);
		internal static string AboutButtonText => ResourceManager.GetString("AboutButtonText", resourceCulture);
		internal static string QuaveRenActivationUrl => ResourceManager.GetString("QuaveRenActivationUrl", resourceCulture);
		internal static string QuaveRenFAQUrl => ResourceManager.GetString("QuaveRenFAQUrl", resourceCulture);
		internal static string QuaveRenOrderUrl => ResourceManager.GetString("QuaveRenOrderUrl", resourceCulture);
		internal static string QuaveRenProfessionalComponnetsMessage => ResourceManager.GetString("QuaveRenProfessionalComponnetsMessage", resourceCulture);
		internal static string QuaveRenSalesEmail => ResourceManager.GetString("QuaveRenSalesEmail", resourceCulture);
		internal static string QuaveRenShopUrl => ResourceManager.GetString("QuaveRenShopUrl", resourceCulture);
		internal static string QuaveRenSupportEmail => ResourceManager.GetString("QuaveRenSupportEmail", resourceCulture);
		internal static string BlazorComponent => ResourceManager.GetString("BlazorComponent", resourceCulture);
		internal static string DesignInvalidBody => ResourceManager.GetString("DesignInvalidBody", resourceCulture);
		internal static string DesignInvalidHeader => ResourceManager.GetString("DesignInvalidHeader", resourceCulture);
		internal static string DesignLinkActivation => ResourceManager.GetString("DesignLinkActivation", resourceCulture);
		internal static string DesignLinkFAQ => ResourceManager.GetString("DesignLinkFAQ", resourceCulture);
		internal static string DesignLinkRunActivateTool => ResourceManager.GetString("DesignLinkRunActivateTool", resourceCulture);
		internal static string DesignLinkShop => ResourceManager.GetString("DesignLinkShop", resourceCulture);
		internal static string DesignNotExistBody => ResourceManager.GetString("DesignNotExistBody", resourceCulture);
		internal static string DesignNotExistHeader => ResourceManager.GetString("DesignNotExistHeader", resourceCulture);
		internal static string DesignTrialExpiredBody => ResourceManager.GetString("DesignTrialExpiredBody", resourceCulture);
		internal static string DesignTrialExpiredHeader => ResourceManager.GetString("DesignTrialExpiredHeader", resourceCulture);
		internal static string DesignTrialNeverExpiredBody => ResourceManager.GetString("DesignTrialNeverExpiredBody", resourceCulture);
		internal static string DesignTrialNeverExpiredHeader => ResourceManager.GetString("DesignTrialNeverExpiredHeader", resourceCulture);
		internal static string DesignTrialNotExpiredBodyActivation => ResourceManager.GetString("DesignTrialNotExpiredBodyActivation", resourceCulture);
		internal static string DesignTrialNotExpiredBodyFAQ => ResourceManager.GetString("DesignTrialNotExpiredBodyFAQ", resourceCulture);
		internal static string DesignTrialNotExpiredBodyShop => ResourceManager.GetString("DesignTrialNotExpiredBodyShop", resourceCulture);
		internal static string DesignTrialNotExpiredHeader => ResourceManager.GetString("DesignTrialNotExpiredHeader", resourceCulture);
		internal static string DialogText => ResourceManager.GetString("DialogText", resourceCulture);
		internal static UnmanagedMemoryStream DocxExport => ResourceManager.GetStream("DocxExport", resourceCulture);
		internal static string DocxExportComponent => ResourceManager.GetString("DocxExportComponent", resourceCulture);
		internal static UnmanagedMemoryStream error => ResourceManager.GetStream("error", resourceCulture);
		internal static UnmanagedMemoryStream GrapeCity => ResourceManager.GetStream("GrapeCity", resourceCulture);
		internal static UnmanagedMemoryStream info => ResourceManager.GetStream("info", resourceCulture);
		internal static string LicenseManagerNotFound => ResourceManager.GetString("LicenseManagerNotFound", resourceCulture);
		internal static string OKButtonText => ResourceManager.GetString("OKButtonText", resourceCulture);
		internal static UnmanagedMemoryStream OneGrapeIcon => ResourceManager.GetStream("OneGrapeIcon", resourceCulture);
		internal static string OrderOnlineText => ResourceManager.GetString("OrderOnlineText", resourceCulture);
		internal static string OrText => ResourceManager.GetString("OrText", resourceCulture);
		internal static UnmanagedMemoryStream PDFExport => ResourceManager.GetStream("PDFExport", resourceCulture);
		internal static string PDFExportComponent => ResourceManager.GetString("PDFExportComponent", resourceCulture);
		internal static UnmanagedMemoryStream ReportDesigner => ResourceManager.GetStream("ReportDesigner", resourceCulture);
		internal static string ReportDesignerComponent => ResourceManager.GetString("ReportDesignerComponent", resourceCulture);
		internal static UnmanagedMemoryStream ReportJSViewer => ResourceManager.GetStream("ReportJSViewer", resourceCulture);
		internal static string ReportJSViewerComponent => ResourceManager.GetString("ReportJSViewerComponent", resourceCulture);
		internal static UnmanagedMemoryStream ReportWebDesigner => ResourceManager.GetStream("ReportWebDesigner", resourceCulture);
		internal static string ReportWebDesignerComponent => ResourceManager.GetString("ReportWebDesignerComponent", resourceCulture);
		internal static UnmanagedMemoryStream ReportWebViewer => ResourceManager.GetStream("ReportWebViewer", resourceCulture);
		internal static string ReportWebViewerComponent => ResourceManager.GetString("ReportWebViewerComponent", resourceCulture);
		internal static string RunBodyDetailAssembly => ResourceManager.GetString("RunBodyDetailAssembly", resourceCulture);
		internal static string RunBodyDetailAssemblyVersion => ResourceManager.GetString("RunBodyDetailAssemblyVersion", resourceCulture);
		internal static string RunBodyDetailBuildDate => ResourceManager.GetString("RunBodyDetailBuildDate", resourceCulture);
		internal static string RunBodyDetailBuildMachine => ResourceManager.GetString("RunBodyDetailBuildMachine", resourceCulture);
		internal static string RunBodyDetailHeader => ResourceManager.GetString("RunBodyDetailHeader", resourceCulture);
		internal static string RunBodyDetailInstallDate => ResourceManager.GetString("RunBodyDetailInstallDate", resourceCulture);
		internal static string RunBodyDetailLicenseLocation => ResourceManager.GetString("RunBodyDetailLicenseLocation", resourceCulture);
		internal static string RunBodyDetailProductKey => ResourceManager.GetString("RunBodyDetailProductKey", resourceCulture);
		internal static string RunInvalidBody => ResourceManager.GetString("RunInvalidBody", resourceCulture);
		internal static string RunInvalidHeader => ResourceManager.GetString("RunInvalidHeader", resourceCulture);
		internal static string RunNoLicenseBody => ResourceManager.GetString("RunNoLicenseBody", resourceCulture);
		internal static string RunNoLicenseHeader => ResourceManager.GetString("RunNoLicenseHeader", resourceCulture);
		internal static string RunNotExistBody => ResourceManager.GetString("RunNotExistBody", resourceCulture);
		internal static string RunNotExistHeader => ResourceManager.GetString("RunNotExistHeader", resourceCulture);
		internal static string RunTrialExpiredBody => ResourceManager.GetString("RunTrialExpiredBody", resourceCulture);
		internal static string RunTrialExpiredHeader => ResourceManager.GetString("RunTrialExpiredHeader", resourceCulture);
		internal static string RunTrialNeverExpiredBody => ResourceManager.GetString("RunTrialNeverExpiredBody", resourceCulture);
		internal static string RunTrialNeverExpiredHeader => ResourceManager.GetString("RunTrialNeverExpiredHeader", resourceCulture);
		internal static string RunTrialNotExpiredBody => ResourceManager.GetString("RunTrialNotExpiredBody", resourceCulture);
		internal static string RunTrialNotExpiredHeader => ResourceManager.GetString("RunTrialNotExpiredHeader", resourceCulture);
		internal static string TrialVersion => ResourceManager.GetString("TrialVersion", resourceCulture);
		internal static UnmanagedMemoryStream warning => ResourceManager.GetStream("warning", resourceCulture);
	}
}
