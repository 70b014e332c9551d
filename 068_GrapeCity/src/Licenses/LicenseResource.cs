/*
 * Supplies the localized text and images for the license dialogs and license error messages by
 * looking up keys in one lazily created ResourceManager. Callers pass a license description and a
 * component type. The dialog methods test its flags in a fixed order (design-time or run-time,
 * then empty, missing, invalid, trial, expired) to pick one resource key. They format that key
 * with the component's simple type name, a line-break string and the days left. GetDialogBodyText
 * also reports which web link, if any, belongs under the body, and GetDialogWebLinkText turns that
 * choice into link text; one shared culture setting governs every lookup.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Security;
using System.Text;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// Severity chosen by GetDialogKind from the license flags, so a dialog can pick a matching
	/// icon such as ErrorIcon, WarningIcon or InfoIcon.
	/// </summary>
	internal enum LicenseDialogKind
	{
		Info,
		Warning,
		Error
	}

	/// <summary>
	/// Link choice that GetDialogBodyText returns through its out parameter and
	/// GetDialogWebLinkText turns into text; in the body method only None and GotoWebShop are ever
	/// produced.
	/// </summary>
	internal enum LicenseDialogWebLinkTarget
	{
		None,
		GotoWebFAQ,
		GotoWebActivation,
		GotoWebShop
	}

	internal static class LicenseResource
	{
		private const string DialogText = "DialogText";
		private const string OKButtonText = "OKButtonText";
		private const string AboutButtonText = "AboutButtonText";
		private const string DesignNotExistHeader = "DesignNotExistHeader";
		private const string DesignNotExistBody = "DesignNotExistBody";
		private const string DesignInvalidHeader = "DesignInvalidHeader";
		private const string DesignInvalidBody = "DesignInvalidBody";
		private const string DesignTrialNeverExpiredHeader = "DesignTrialNeverExpiredHeader";
		private const string DesignTrialNeverExpiredBody = "DesignTrialNeverExpiredBody";
		private const string DesignTrialNotExpiredHeader = "DesignTrialNotExpiredHeader";
		private const string DesignTrialNotExpiredBodyFAQ = "DesignTrialNotExpiredBodyFAQ";
		private const string DesignTrialNotExpiredBodyActivation = "DesignTrialNotExpiredBodyActivation";
		private const string DesignTrialNotExpiredBodyShop = "DesignTrialNotExpiredBodyShop";
		private const string DesignTrialExpiredHeader = "DesignTrialExpiredHeader";
		private const string DesignTrialExpiredBody = "DesignTrialExpiredBody";
		private const string DesignLinkRunActivateTool = "DesignLinkRunActivateTool";
		private const string DesignLinkFAQ = "DesignLinkFAQ";
		private const string DesignLinkActivation = "DesignLinkActivation";
		private const string DesignLinkShop = "DesignLinkShop";
		private const string RunNoLicenseHeader = "RunNoLicenseHeader";
		private const string RunNoLicenseBody = "RunNoLicenseBody";
		private const string RunNotExistHeader = "RunNotExistHeader";
		private const string RunNotExistBody = "RunNotExistBody";
		private const string RunInvalidHeader = "RunInvalidHeader";
		private const string RunInvalidBody = "RunInvalidBody";
		private const string RunTrialNotExpiredHeader = "RunTrialNotExpiredHeader";
		private const string RunTrialNotExpiredBody = "RunTrialNotExpiredBody";
		private const string RunTrialExpiredHeader = "RunTrialExpiredHeader";
		private const string RunTrialExpiredBody = "RunTrialExpiredBody";
		private const string RunTrialNeverExpiredHeader = "RunTrialNeverExpiredHeader";
		private const string RunTrialNeverExpiredBody = "RunTrialNeverExpiredBody";
		private const string RunBodyDetailHeader = "RunBodyDetailHeader";
		private const string RunBodyComponentHeader = "RunBodyComponentHeader";
		private const string RunBodyDetailLicenseLocation = "RunBodyDetailLicenseLocation";
		private const string RunBodyDetailAssembly = "RunBodyDetailAssembly";
		private const string RunBodyDetailAssemblyVersion = "RunBodyDetailAssemblyVersion";
		private const string RunBodyDetailInstallDate = "RunBodyDetailInstallDate";
		private const string RunBodyDetailBuildDate = "RunBodyDetailBuildDate";
		private const string RunBodyDetailBuildMachine = "RunBodyDetailBuildMachine";
		private const string RunBodyDetailProductKey = "RunBodyDetailProductKey";
		private const string ErrorCodeMessage = "ErrorCodeMessage";
		private const string Exception_NoLicense = "Exception_NoLicense";
		private const string Exception_LicenseNotExist = "Exception_LicenseNotExist";
		private const string Exception_LicenseInvalid = "Exception_LicenseInvalid";
		private const string Exception_LicenseExpired = "Exception_LicenseExpired";
		private const string Exception_WebLicenseMessage = "Exception_WebLicenseMessage";
		private const string TrialVersion = "TrialVersion";
		private static string PDFExportComponent;
		private static string ReportDesignerComponent;
		private static string ReportWebViewerComponent;
		private static string DocxExportComponent;
		private static string ReportWebDesignerComponent;
		private static string ReportJSViewerComponent;
		private const string QuaveRenProfessionalComponnetsMessage = "QuaveRenProfessionalComponnetsMessage";
		private static string QuaveRenSalesEmail;
		private static string QuaveRenOrderUrl;
		private static string OrText;
		private static string OrderOnlineText;
		private static string QuaveRenSupportEmail;
		private static string QuaveRenFAQUrl;
		private static string QuaveRenActivationUrl;
		private static string QuaveRenShopUrl;
		/// <summary>
		/// Starts as null, and a null culture makes ResourceManager resolve each lookup against the
		/// current UI culture of the calling thread.
		/// </summary>
		private static CultureInfo resourceCulture;
		private static ResourceManager resourceMan;

		/// <summary>
		/// Setting this changes every later string and image lookup in the class at once, because
		/// GetString and the icon getters all read the same field.
		/// </summary>
		internal static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static MemoryStream ErrorIcon
		{
			get
			{
				// GetObject returns null for a missing resource, so the cast yields null; a
				// resource stored as another type would throw InvalidCastException here.
				return (MemoryStream)ResourceManager.GetObject("error", resourceCulture);
			}
		}

		internal static MemoryStream InfoIcon
		{
			get
			{
				return (MemoryStream)ResourceManager.GetObject("info", resourceCulture);
			}
		}

		internal static MemoryStream WarningIcon
		{
			get
			{
				return (MemoryStream)ResourceManager.GetObject("warning", resourceCulture);
			}
		}

		internal static MemoryStream GrapeCityIcon
		{
			get
			{
				return (MemoryStream)ResourceManager.GetObject("GrapeCity", resourceCulture);
			}
		}

		internal static MemoryStream PDFExport
		{
			get
			{
				return (MemoryStream)ResourceManager.GetObject("PDFExport", resourceCulture);
			}
		}

		internal static MemoryStream DocxExport
		{
			get
			{
				return (MemoryStream)ResourceManager.GetObject("DocxExport", resourceCulture);
			}
		}

		internal static MemoryStream ReportDesigner
		{
			get
			{
				return (MemoryStream)ResourceManager.GetObject("ReportDesigner", resourceCulture);
			}
		}

		internal static MemoryStream ReportWebViewer
		{
			get
			{
				return (MemoryStream)ResourceManager.GetObject("ReportWebViewer", resourceCulture);
			}
		}

		internal static MemoryStream ReportWebDesigner
		{
			get
			{
				return (MemoryStream)ResourceManager.GetObject("ReportWebDesigner", resourceCulture);
			}
		}

		internal static MemoryStream ReportJSViewer
		{
			get
			{
				return (MemoryStream)ResourceManager.GetObject("ReportJSViewer", resourceCulture);
			}
		}

		private static ResourceManager ResourceManager
		{
			get
			{
				// Created on first access and then reused; the type-based constructor finds
				// resources named after this class's full name in its own assembly.
				if (resourceMan == null)
					resourceMan = new ResourceManager(typeof(LicenseResource));
				return resourceMan;
			}
		}

		private static string GetString(string name)
		{
			return ResourceManager.GetString(name, Culture);
		}

		/// <summary>
		/// The template is fetched in Culture but its placeholders are filled using CurrentCulture,
		/// so a number such as DaysLeft is formatted by the thread's culture even when Culture is
		/// set to something else.
		/// </summary>
		private static string GetString(string name, params object[] args)
		{
			return string.Format(CultureInfo.CurrentCulture, ResourceManager.GetString(name, Culture), args);
		}

		public static LicenseDialogKind GetDialogKind(bh licenseInfo)
		{
			// Missing, empty or invalid licenses give Error, and only an expired trial gives
			// Warning. A trial with DaysLeft 10 and Expired false, or any valid non-trial license,
			// falls through to Info.
			if (licenseInfo.IsEmpty || !licenseInfo.Exist || !licenseInfo.Valid)
				return LicenseDialogKind.Error;
			if (licenseInfo.IsTrial && licenseInfo.Expired)
				return LicenseDialogKind.Warning;
			return LicenseDialogKind.Info;
		}

		public static string GetQuaveRenFAQUrl()
		{
			return GetString("QuaveRenFAQUrl");
		}

		public static string GetQuaveRenActivationUrl()
		{
			return GetString("QuaveRenActivationUrl");
		}

		public static string GetQuaveRenShopUrl()
		{
			return GetString("QuaveRenShopUrl");
		}

		public static string GetQuaveRenProfessionalComponnetsMessage()
		{
			return GetString("QuaveRenProfessionalComponnetsMessage");
		}

		public static string GetQuaveRenSalesEmail()
		{
			return GetString("QuaveRenSalesEmail");
		}

		public static string GetQuaveRenOrderUrl()
		{
			return GetString("QuaveRenOrderUrl");
		}

		public static string GetOrText()
		{
			return GetString("OrText");
		}

		public static string GetOrderOnlineText()
		{
			return GetString("OrderOnlineText");
		}

		public static string GetQuaveRenSupportEmail()
		{
			return GetString("QuaveRenSupportEmail");
		}

		public static string GetPDFExportComponentName()
		{
			return GetString("PDFExportComponent");
		}

		public static string GetReportDesignerComponentName()
		{
			return GetString("ReportDesignerComponent");
		}

		public static string GetReportWebViewerComponentName()
		{
			return GetString("ReportWebViewerComponent");
		}

		public static string GetDocxExportComponentName()
		{
			return GetString("DocxExportComponent");
		}

		public static string GetReportWebDesignerComponentName()
		{
			return GetString("ReportWebDesignerComponent");
		}

		public static string GetReportJSViewerComponentName()
		{
			return GetString("ReportJSViewerComponent");
		}

		public static string GetDialogTitle(bh licenseInfo)
		{
			// Trial licenses get the trial title and all others the general dialog title, whatever
			// their validity.
			if (!licenseInfo.IsTrial)
				return GetString("DialogText");
			return GetString("TrialVersion");
		}

		public static string GetDialogOKButtonText()
		{
			return GetString("OKButtonText");
		}

		public static string GetDialogAboutButtonText()
		{
			return GetDialogAboutButtonText('&');
		}

		/// <summary>
		/// The prefix is passed as format argument {0}, so the resource text decides where the
		/// access-key marker lands; the parameterless overload uses '&amp;'.
		/// </summary>
		public static string GetDialogAboutButtonText(char accessKeyPrefix)
		{
			return GetString("AboutButtonText", accessKeyPrefix);
		}

		public static string GetDialogDetailHeaderText()
		{
			return GetString("RunBodyDetailHeader");
		}

		public static string GetDialogComponentListHeaderText()
		{
			return GetString("RunBodyComponentHeader");
		}

		public static string GetDialogHeaderText(Type componentType, bh licenseInfo)
		{
			// Uses the platform line break; web callers can use the other overload to pass markup
			// such as a break tag instead.
			return GetDialogHeaderText(componentType, licenseInfo, Environment.NewLine);
		}

		public static string GetDialogHeaderText(Type componentType, bh licenseInfo, string newLine)
		{
			string name = componentType.Name;
			// Design-time checks never look at IsEmpty, so an empty design-time license is
			// reported through the Exist and Valid checks instead.
			if (licenseInfo.UsageMode == LicenseUsageMode.Designtime)
			{
				if (!licenseInfo.Exist)
					return GetString("DesignNotExistHeader", name, newLine);
				if (!licenseInfo.Valid)
					return GetString("DesignInvalidHeader", name, newLine);
				if (!licenseInfo.IsTrial)
				{
					if (!licenseInfo.IsPRO)
						return GetString("DesignTrialNeverExpiredHeader", name, newLine);
				}
				else
				{
					if (!licenseInfo.Expired)
						return GetString("DesignTrialNotExpiredHeader", name, newLine, licenseInfo.DaysLeft);
					return GetString("DesignTrialExpiredHeader", name, newLine);
				}
				// Reached only for a valid, existing non-trial license with IsPRO set: such a
				// license has no header text, so callers must not ask for one.
				throw new InvalidOperationException();
			}
			else if (licenseInfo.IsEmpty)
				return GetString("RunNoLicenseHeader");
			if (!licenseInfo.Exist)
				return GetString("RunNotExistHeader", name, newLine);
			if (!licenseInfo.Valid)
				return GetString("RunInvalidHeader", name, newLine);
			if (!licenseInfo.IsTrial)
			{
				// Unlike the design-time counterpart, this run-time header is formatted with the
				// line break alone, not the component name.
				if (!licenseInfo.IsPRO)
					return GetString("RunTrialNeverExpiredHeader", newLine);
			}
			else
			{
				if (!licenseInfo.Expired)
					return GetString("RunTrialNotExpiredHeader", newLine, licenseInfo.DaysLeft);
				return GetString("RunTrialExpiredHeader", newLine);
			}
			throw new InvalidOperationException();
		}

		public static string GetDialogBodyText(Type componentType, bh licenseInfo, out LicenseDialogWebLinkTarget target)
		{
			return GetDialogBodyText(componentType, licenseInfo, Environment.NewLine, out target);
		}

		public static string GetDialogBodyText(Type componentType, bh licenseInfo, string newLine, out LicenseDialogWebLinkTarget target)
		{
			// Set first so that every branch that does not choose a link leaves None, including
			// all run-time branches.
			target = LicenseDialogWebLinkTarget.None;
			string name = componentType.Name;
			if (licenseInfo.UsageMode == LicenseUsageMode.Designtime)
			{
				if (!licenseInfo.Exist)
					return GetString("DesignNotExistBody");
				if (!licenseInfo.Valid)
					return GetString("DesignInvalidBody");
				if (!licenseInfo.IsTrial)
				{
					if (!licenseInfo.IsPRO)
					{
						target = LicenseDialogWebLinkTarget.GotoWebShop;
						return GetString("DesignTrialNeverExpiredBody");
					}
				}
				else
				{
					if (!licenseInfo.Expired)
					{
						target = LicenseDialogWebLinkTarget.GotoWebShop;
						return GetString("DesignTrialNotExpiredBodyShop", licenseInfo.DaysLeft);
					}
					target = LicenseDialogWebLinkTarget.GotoWebShop;
					// The template receives the same line break three times as arguments {0}, {1}
					// and {2}.
					return GetString("DesignTrialExpiredBody", newLine, newLine, newLine);
				}
				// Like the header method, a valid non-trial PRO license has no body text and
				// throws here.
				throw new InvalidOperationException();
			}
			else if (licenseInfo.IsEmpty)
				return GetString("RunNoLicenseBody", componentType.Name);
			// Run-time bodies carry only the component name and never choose a web link, so target
			// stays None on this path.
			if (!licenseInfo.Exist)
				return GetString("RunNotExistBody", name);
			if (!licenseInfo.Valid)
				return GetString("RunInvalidBody", name);
			if (!licenseInfo.IsTrial)
			{
				if (!licenseInfo.IsPRO)
					return GetString("RunTrialNeverExpiredBody", name);
			}
			else
			{
				if (!licenseInfo.Expired)
					return GetString("RunTrialNotExpiredBody", name);
				return GetString("RunTrialExpiredBody", name);
			}
			throw new InvalidOperationException();
		}

		public static string GetDialogActivateLinkText()
		{
			return GetString("DesignLinkRunActivateTool");
		}

		public static string GetDialogWebLinkText(LicenseDialogWebLinkTarget target)
		{
			// None, the value most body paths return, throws here, so callers should test the
			// target before asking for link text.
			switch (target)
			{
				case LicenseDialogWebLinkTarget.GotoWebFAQ:
					return GetString("DesignLinkFAQ");
				case LicenseDialogWebLinkTarget.GotoWebActivation:
					return GetString("DesignLinkActivation");
				case LicenseDialogWebLinkTarget.GotoWebShop:
					return GetString("DesignLinkShop");
				default:
					throw new InvalidOperationException();
			}
		}

		public static string GetDesignLinkFAQ()
		{
			return GetString("DesignLinkFAQ");
		}

		public static string GetDialogDetailInfo(Type componentType, bh licenseInfo, Assembly licenseLocation, object instance)
		{
			return GetDialogDetailInfo(componentType, licenseInfo, licenseLocation, Environment.NewLine, instance);
		}

		/// <summary>
		/// Keeps the first and last four characters and masks the rest: "ABCD1234WXYZ" becomes
		/// "ABCD-****-****-****-****-WXYZ", while keys of four characters or fewer come back
		/// unchanged. A null key throws on Length.
		/// </summary>
		private static string FormatProductKey(string key)
		{
			if (key.Length > 4)
				return key.Substring(0, 4) + "-****-****-****-****-" + key.Substring(key.Length - 4, 4);
			return key;
		}

		public static string GetDialogDetailInfo(Type componentType, bh licenseInfo, Assembly licenseLocation, string newLine, object instance)
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Every appended line, including the last one, ends with newLine, so the result always
			// ends in a line break.
			if (licenseLocation != null)
			{
				stringBuilder.Append(GetString("RunBodyDetailLicenseLocation", GetAssemblyName(licenseLocation)));
				stringBuilder.Append(newLine);
			}
			// The running instance's type can live in a different assembly from componentType (for
			// example a derived class), and when an instance is given its assembly is reported
			// instead.
			if (instance != null)
				stringBuilder.Append(GetString("RunBodyDetailAssembly", GetAssemblyName(instance.GetType().Assembly)));
			else
				stringBuilder.Append(GetString("RunBodyDetailAssembly", GetAssemblyName(componentType.Assembly)));
			stringBuilder.Append(newLine);
			if (instance != null)
				stringBuilder.Append(GetString("RunBodyDetailAssemblyVersion", GetAssemblyFileVersion(instance.GetType().Assembly)));
			else
				stringBuilder.Append(GetString("RunBodyDetailAssemblyVersion", GetAssemblyFileVersion(componentType.Assembly)));
			stringBuilder.Append(newLine);
			// Build machine and build date come from the license only when it is not empty, so an
			// empty license yields just the assembly lines.
			if (!licenseInfo.IsEmpty)
			{
				stringBuilder.Append(GetString("RunBodyDetailBuildMachine", licenseInfo.ComputerName));
				stringBuilder.Append(newLine);
				// Invariant culture and a fixed pattern keep the date as four-digit year, month
				// and day with hyphens, whatever the user's culture.
				stringBuilder.Append(GetString("RunBodyDetailBuildDate", licenseInfo.CompiledDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
				stringBuilder.Append(newLine);
			}
			return stringBuilder.ToString();
		}

		internal static string GetAssemblyFileVersion(Assembly assembly)
		{
			if (assembly != null)
			{
				// Inherited attributes are included, and only the first match is used.
				object[] customAttributes = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
				if (customAttributes.Length != 0)
				{
					AssemblyFileVersionAttribute fileVersionAttribute = customAttributes[0] as AssemblyFileVersionAttribute;
					if (fileVersionAttribute != null)
						return fileVersionAttribute.Version;
				}
				// Without a file-version attribute, the assembly version is used; if reading the
				// name is denied with SecurityException, the method returns an empty string, as it
				// does for a null assembly.
				try
				{
					return assembly.GetName().Version.ToString();
				}
				catch (SecurityException)
				{
				}
			}
			return string.Empty;
		}

		internal static string GetAssemblyName(Assembly assembly)
		{
			// FullName has the form "Name, Version=..., Culture=..., PublicKeyToken=...", so the
			// part before the first comma is the simple name, for example "Foo.Bar".
			return assembly.FullName.Split(',')[0];
		}

		internal static string GetMachineName()
		{
			string empty = "";
			// Any exception while reading the machine name is swallowed and the empty string is
			// returned.
			try
			{
				empty = Environment.MachineName;
			}
			catch
			{
			}
			return empty;
		}

		public static string GetErrorCodeMessage()
		{
			return GetString("ErrorCodeMessage");
		}

		public static string GetWebErrorCodeMessage()
		{
			// A null or empty message is passed back unchanged, and any other is placed into the
			// web message template as {0}, formatted with the current culture.
			string errorCodeMessage = GetErrorCodeMessage();
			if (!string.IsNullOrEmpty(errorCodeMessage))
				return string.Format(GetString("Exception_WebLicenseMessage"), errorCodeMessage);
			return errorCodeMessage;
		}

		/// <summary>
		/// Checks run from most to least severe. A license that is present, existing, valid and not
		/// expired gets null, meaning no end-of-application message; the expired message takes no
		/// component name.
		/// </summary>
		public static string GetEndApplicationMessage(bh licenseInfo, Type componentType)
		{
			string str = null;
			string name = componentType.Name;
			if (licenseInfo.IsEmpty)
				str = GetString("Exception_NoLicense", name);
			else if (!licenseInfo.Exist)
				str = GetString("Exception_LicenseNotExist", name);
			else if (!licenseInfo.Valid)
				str = GetString("Exception_LicenseInvalid", name);
			else if (licenseInfo.Expired)
				str = GetString("Exception_LicenseExpired");
			return str;
		}

		public static string GetWebEndApplicationMessage(bh licenseInfo, Type componentType)
		{
			// Same wrapping as GetWebErrorCodeMessage, so a null result from
			// GetEndApplicationMessage comes back as null.
			string applicationMessage = GetEndApplicationMessage(licenseInfo, componentType);
			if (!string.IsNullOrEmpty(applicationMessage))
				return string.Format(GetString("Exception_WebLicenseMessage"), applicationMessage);
			return applicationMessage;
		}

		/// <summary>
		/// Runs once before the class is first used, filling each static key field with the
		/// resource key of the same name.
		/// </summary>
		static LicenseResource()
		{
			PDFExportComponent = "PDFExportComponent";
			ReportDesignerComponent = "ReportDesignerComponent";
			ReportWebViewerComponent = "ReportWebViewerComponent";
			DocxExportComponent = "DocxExportComponent";
			ReportWebDesignerComponent = "ReportWebDesignerComponent";
			ReportJSViewerComponent = "ReportJSViewerComponent";
			QuaveRenSalesEmail = "QuaveRenSalesEmail";
			QuaveRenOrderUrl = "QuaveRenOrderUrl";
			OrText = "OrText";
			OrderOnlineText = "OrderOnlineText";
			QuaveRenSupportEmail = "QuaveRenSupportEmail";
			QuaveRenFAQUrl = "QuaveRenFAQUrl";
			QuaveRenActivationUrl = "QuaveRenActivationUrl";
			QuaveRenShopUrl = "QuaveRenShopUrl";
		}
	}
}
