/*
 * Turns a RuntimeLicenseInformation value into the localized text, icon streams and link choices
 * that a license dialog or a license exception message needs, reading all of it from embedded
 * resources. Most LicenseResource methods check the license flags in a fixed order: usage mode,
 * then IsEmpty, Exist, Valid, IsTrial, IsPRO and Expired. From that they pick a resource key and
 * fill its template with the component type name, a line break and the days left. Every lookup
 * goes through a lazily created ResourceManager and the settable Culture. Strings is a separate
 * accessor over the about-box resource set, and the two enums carry dialog severity and link
 * choice back to callers.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Resources;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// Static lookup layer. The property getters return embedded image streams, and the GetXxx
	/// methods return strings keyed by the private names below. Each key's value is the resource
	/// name itself, so it must match the resource file exactly.
	/// </summary>
	internal static class LicenseResource
	{
		private static global::System.Globalization.CultureInfo resourceCulture;
		/// <summary>
		/// Shared by every getter in this class. It is built on first use by the ResourceManager
		/// property and never replaced afterwards.
		/// </summary>
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				// new ResourceManager(typeof(LicenseResource)) takes the base name from the type's
				// full name and searches that type's assembly, so moving or renaming the class
				// changes which resource set is found.
				if (resourceMan == null)
				{
					resourceMan = new global::System.Resources.ResourceManager(typeof(LicenseResource));
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// A null Culture makes ResourceManager fall back to the current UI culture. Setting it
		/// affects every later lookup in this class but not Strings, which keeps its own culture
		/// field.
		/// </summary>
		internal static global::System.Globalization.CultureInfo Culture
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
				// GetObject returns null for a missing key, and the cast then yields null. A
				// stored object that is not a MemoryStream makes the cast throw
				// InvalidCastException; the other image getters below behave the same way.
				object obj = ResourceManager.GetObject("error", resourceCulture);
				return ((MemoryStream)(obj));
			}
		}


		internal static MemoryStream InfoIcon
		{
			get
			{
				object obj = ResourceManager.GetObject("info", resourceCulture);
				return ((MemoryStream)(obj));
			}
		}

		internal static MemoryStream WarningIcon
		{
			get
			{
				object obj = ResourceManager.GetObject("warning", resourceCulture);
				return ((MemoryStream)(obj));
			}
		}

		internal static MemoryStream GrapeCityIcon
		{
			get
			{
				object obj = ResourceManager.GetObject("GrapeCity", resourceCulture);
				return ((MemoryStream)(obj));
			}
		}
		internal static MemoryStream PDFExport
		{
			get
			{
				object obj = ResourceManager.GetObject("PDFExport", resourceCulture);
				return ((MemoryStream)(obj));
			}
		}
		internal static MemoryStream DocxExport
		{
			get
			{
				object obj = ResourceManager.GetObject("DocxExport", resourceCulture);
				return ((MemoryStream)(obj));
			}
		}
		internal static MemoryStream ReportDesigner
		{
			get
			{
				object obj = ResourceManager.GetObject("ReportDesigner", resourceCulture);
				return ((MemoryStream)(obj));
			}
		}
		internal static MemoryStream ReportWebViewer
		{
			get
			{
				object obj = ResourceManager.GetObject("ReportWebViewer", resourceCulture);
				return ((MemoryStream)(obj));
			}
		}
		internal static MemoryStream ReportWebDesigner
		{
			get
			{
				object obj = ResourceManager.GetObject("ReportWebDesigner", resourceCulture);
				return ((MemoryStream)(obj));
			}
		}
		internal static MemoryStream ReportJSViewer
		{
			get
			{
				object obj = ResourceManager.GetObject("ReportJSViewer", resourceCulture);
				return ((MemoryStream)(obj));
			}
		}
		/// <summary>
		/// Each constant's value equals its resource key. The Design* keys feed design-time
		/// dialogs, the Run* keys feed runtime dialogs, and the Exception_* keys feed
		/// end-application messages.
		/// </summary>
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

		/// <summary>
		/// These key fields are static but not const. They are read exactly like the constants and
		/// are never reassigned in this class.
		/// </summary>
		static string PDFExportComponent = "PDFExportComponent";
		static string ReportDesignerComponent = "ReportDesignerComponent";
		static string ReportWebViewerComponent = "ReportWebViewerComponent";
		static string DocxExportComponent = "DocxExportComponent";
		static string ReportWebDesignerComponent = "ReportWebDesignerComponent";
		static string ReportJSViewerComponent = "ReportJSViewerComponent";
		private const string QuaveRenProfessionalComponnetsMessage = "QuaveRenProfessionalComponnetsMessage";

		static string QuaveRenSalesEmail = "QuaveRenSalesEmail";
		static string QuaveRenOrderUrl = "QuaveRenOrderUrl";
		static string OrText = "OrText";
		static string OrderOnlineText = "OrderOnlineText";
		static string QuaveRenSupportEmail = "QuaveRenSupportEmail";

		static string QuaveRenFAQUrl = "QuaveRenFAQUrl";
		static string QuaveRenActivationUrl = "QuaveRenActivationUrl";
		static string QuaveRenShopUrl = "QuaveRenShopUrl";

		/// <summary>
		/// Returns the raw template for the current Culture, or null when the key is missing.
		/// </summary>
		private static string GetString(string name)
		{
			return ResourceManager.GetString(name, Culture);
		}
		/// <summary>
		/// The template is looked up in Culture but formatted with CurrentCulture, so numbers such
		/// as DaysLeft follow the thread culture. A missing key yields a null format string, which
		/// makes string.Format throw ArgumentNullException.
		/// </summary>
		private static string GetString(string name, params object[] args)
		{
			string resource = ResourceManager.GetString(name, Culture);
			return string.Format(CultureInfo.CurrentCulture, resource, args);
		}
		/// <summary>
		/// Severity mapping. A missing, invalid or empty license gives Error even when it is a
		/// trial, and an expired trial gives Warning. Everything else gives Info, including a trial
		/// with Expired false and a non-trial license whose Expired is true.
		/// </summary>
		public static LicenseDialogKind GetDialogKind(RuntimeLicenseInformation licenseInfo)
		{
			if (licenseInfo.IsEmpty || licenseInfo.Exist == false || licenseInfo.Valid == false)
			{
				// 如果没有License信息，或者License不存在，或者License非法，返回Error
				return LicenseDialogKind.Error;
			}
			if (licenseInfo.IsTrial && licenseInfo.Expired)
			{
				return LicenseDialogKind.Warning;
			}
			return LicenseDialogKind.Info;
		}
		public static string GetQuaveRenFAQUrl()
		{
			return GetString(QuaveRenFAQUrl);
		}
		public static string GetQuaveRenActivationUrl()
		{
			return GetString(QuaveRenActivationUrl);
		}
		public static string GetQuaveRenShopUrl()
		{
			return GetString(QuaveRenShopUrl);
		}
		public static string GetQuaveRenProfessionalComponnetsMessage()
		{
			return GetString(QuaveRenProfessionalComponnetsMessage);
		}
		public static string GetQuaveRenSalesEmail()
		{
			return GetString(QuaveRenSalesEmail);
		}

		public static string GetQuaveRenOrderUrl()
		{
			return GetString(QuaveRenOrderUrl);
		}

		public static string GetOrText()
		{
			return GetString(OrText);
		}
		public static string GetOrderOnlineText()
		{
			return GetString(OrderOnlineText);
		}

		public static string GetQuaveRenSupportEmail()
		{
			return GetString(QuaveRenSupportEmail);
		}

		public static string GetPDFExportComponentName()
		{
			return GetString(PDFExportComponent);
		}
		public static string GetReportDesignerComponentName()
		{
			return GetString(ReportDesignerComponent);
		}
		public static string GetReportWebViewerComponentName()
		{
			return GetString(ReportWebViewerComponent);
		}
		public static string GetDocxExportComponentName()
		{
			return GetString(DocxExportComponent);
		}
		public static string GetReportWebDesignerComponentName()
		{
			return GetString(ReportWebDesignerComponent);
		}
		public static string GetReportJSViewerComponentName()
		{
			return GetString(ReportJSViewerComponent);
		}

		/// <summary>
		/// A trial license always gets the trial title; any other license gets the generic dialog
		/// title.
		/// </summary>
		public static string GetDialogTitle(RuntimeLicenseInformation licenseInfo)
		{
			return (licenseInfo.IsTrial) ? GetString(TrialVersion):GetString(DialogText);
		}
		public static string GetDialogOKButtonText()
		{
			return GetString(OKButtonText);
		}
		public static string GetDialogAboutButtonText()
		{
			return GetDialogAboutButtonText('&');
		}
		/// <summary>
		/// The prefix is the only format argument of the AboutButtonText template; the
		/// parameterless overload passes '&amp;'.
		/// </summary>
		public static string GetDialogAboutButtonText(char accessKeyPrefix)
		{
			return GetString(AboutButtonText, accessKeyPrefix);
		}
		public static string GetDialogDetailHeaderText()
		{
			return GetString(RunBodyDetailHeader);
		}
		public static string GetDialogComponentListHeaderText()
		{
			return GetString(RunBodyComponentHeader);
		}
		/// <summary>
		/// Uses Environment.NewLine; the overload that takes newLine lets the caller supply a line
		/// break its UI understands.
		/// </summary>
		public static string GetDialogHeaderText(Type componentType, RuntimeLicenseInformation licenseInfo)
		{
            return GetDialogHeaderText(componentType, licenseInfo, Environment.NewLine);
        }
		/// <summary>
		/// Design-time templates get (name, newLine) plus DaysLeft for an unexpired trial. Runtime
		/// templates get (name, newLine) for not-exist and invalid, only (newLine[, DaysLeft]) for
		/// trial states, and no arguments for RunNoLicenseHeader. For example, a runtime trial with
		/// Expired false and DaysLeft 12 formats RunTrialNotExpiredHeader with newLine and 12.
		/// </summary>
		public static string GetDialogHeaderText(Type componentType, RuntimeLicenseInformation licenseInfo, string newLine)
		{
			string name = componentType.Name;
			// The design-time branch never tests IsEmpty; only the runtime branch has a separate
			// no-license header.
			if (licenseInfo.UsageMode == LicenseUsageMode.Designtime)
			{
				if (licenseInfo.Exist == false)
				{
					return string.Format(GetString(DesignNotExistHeader), name, newLine);
				}
				if (licenseInfo.Valid == false)
				{
					return string.Format(GetString(DesignInvalidHeader), name, newLine);
				}
				if (licenseInfo.IsTrial == false)
				{
					// Only a non-trial license without IsPRO has a header here. A non-trial PRO
					// license leaves this if and falls through to the throw.
					if (licenseInfo.IsPRO == false)
					{
						return string.Format(GetString(DesignTrialNeverExpiredHeader), name, newLine);
					}
				}
				else
				{
					if (licenseInfo.Expired == false)
					{
						return string.Format(GetString(DesignTrialNotExpiredHeader), name, newLine, licenseInfo.DaysLeft);
					}
					return string.Format(GetString(DesignTrialExpiredHeader), name, newLine);
				}
			}
			else
			{
				if (licenseInfo.IsEmpty)
				{
					return GetString(RunNoLicenseHeader);
				}
				if (licenseInfo.Exist == false)
				{
					return string.Format(GetString(RunNotExistHeader), name, newLine);
				}
				if (licenseInfo.Valid == false)
				{
					return string.Format(GetString(RunInvalidHeader), name, newLine);
				}
				if (licenseInfo.IsTrial == false)
				{
					if (licenseInfo.IsPRO == false)
					{
						return string.Format(
							GetString(RunTrialNeverExpiredHeader), newLine);
					}
				}
				else
				{
					if (licenseInfo.Expired == false)
					{
						return string.Format(
						GetString(RunTrialNotExpiredHeader), newLine, licenseInfo.DaysLeft);
					}
					return string.Format(
						GetString(RunTrialExpiredHeader), newLine);
				}
			}
			// Reached only for an existing, valid, non-trial PRO license, in either usage mode, so
			// callers must not request a header for that case.
			throw new InvalidOperationException();
		}
		public static string GetDialogBodyText(Type componentType, RuntimeLicenseInformation licenseInfo, out LicenseDialogWebLinkTarget target)
		{
            return GetDialogBodyText(componentType, licenseInfo, Environment.NewLine, out target);

        }
		/// <summary>
		/// target starts as None and is changed only in the design-time branch. Runtime bodies
		/// never carry a web link.
		/// </summary>
		public static string GetDialogBodyText(Type componentType, RuntimeLicenseInformation licenseInfo, string newLine, out LicenseDialogWebLinkTarget target)
		{
			target = LicenseDialogWebLinkTarget.None;
			string name = componentType.Name;
			if (licenseInfo.UsageMode == LicenseUsageMode.Designtime)
			{
				if (licenseInfo.Exist == false)
				{
					// The design-time not-exist and invalid bodies are returned unformatted,
					// without the component name.
					return GetString(DesignNotExistBody);
				}
				else if (licenseInfo.Valid == false)
				{
					return GetString(DesignInvalidBody);
				}
				else if (licenseInfo.IsTrial == false)
				{
					if (licenseInfo.IsPRO == false)
					{
						target = LicenseDialogWebLinkTarget.GotoWebShop;
						return GetString(DesignTrialNeverExpiredBody);
					}
				}
				else
				{
					if (licenseInfo.Expired == false)
					{
						target = LicenseDialogWebLinkTarget.GotoWebShop;
						// DaysLeft goes through the formatting overload, so it is rendered with
						// CurrentCulture.
						return GetString(DesignTrialNotExpiredBodyShop,
							licenseInfo.DaysLeft);
					}
					target = LicenseDialogWebLinkTarget.GotoWebShop;
					// The expired template receives newLine as arguments 0, 1 and 2, so it can
					// place up to three line breaks.
					return string.Format(GetString(DesignTrialExpiredBody), newLine,newLine, newLine);
				}
			}
			else
			{
				// Each runtime body receives the component type name as its only format argument.
				if (licenseInfo.IsEmpty)
				{
					return string.Format(GetString(RunNoLicenseBody), componentType.Name);
				}
				else if (licenseInfo.Exist == false)
				{
					return string.Format(GetString(RunNotExistBody), name);
				}
				else if (licenseInfo.Valid == false)
				{
					return string.Format(GetString(RunInvalidBody), name);
				}
				else if (licenseInfo.IsTrial == false)
				{
					if (licenseInfo.IsPRO == false)
					{
						return string.Format(GetString(RunTrialNeverExpiredBody), name);
					}
				}
				else
				{
					if (licenseInfo.Expired == false)
					{
						return string.Format(
							GetString(RunTrialNotExpiredBody), name);
					}
					return string.Format(
						GetString(RunTrialExpiredBody), name);

				}
			}
			// Same rule as the header: an existing, valid, non-trial PRO license has no body text.
			throw new InvalidOperationException();
		}
		public static string GetDialogActivateLinkText()
		{
			return GetString(DesignLinkRunActivateTool);
		}
		/// <summary>
		/// None, or any other unlisted value, throws InvalidOperationException, so callers must
		/// compare the target returned by GetDialogBodyText with None before asking for link text.
		/// </summary>
		public static string GetDialogWebLinkText(LicenseDialogWebLinkTarget target)
		{
			switch (target)
			{
				case LicenseDialogWebLinkTarget.GotoWebFAQ:
					return GetString(DesignLinkFAQ);

				case LicenseDialogWebLinkTarget.GotoWebActivation:
					return GetString(DesignLinkActivation);

				case LicenseDialogWebLinkTarget.GotoWebShop:
					return GetString(DesignLinkShop);
			}
			throw new InvalidOperationException();
		}
		public static string GetDesignLinkFAQ()
		{
			return GetString(DesignLinkFAQ);
		}
		public static string GetDialogDetailInfo(Type componentType, RuntimeLicenseInformation licenseInfo, Assembly licenseLocation, object instance)
		{
            return GetDialogDetailInfo(componentType, licenseInfo, licenseLocation, System.Environment.NewLine, instance);

        }
		/// <summary>
		/// Builds lines in a fixed order: an optional license-location line, then assembly name,
		/// assembly version and, for a non-empty license, build machine and build date. Each line
		/// is followed by newLine, so the result always ends with one.
		/// </summary>
		public static string GetDialogDetailInfo(Type componentType, RuntimeLicenseInformation licenseInfo, Assembly licenseLocation, string newLine, object instance)
		{
			StringBuilder sb = new StringBuilder();
			if (licenseLocation != null)
			{
				// GetAssemblyName needs a non-null assembly, which is why this line sits inside
				// the null check.
				sb.Append(GetString(RunBodyDetailLicenseLocation, GetAssemblyName(licenseLocation as Assembly)));
				sb.Append(newLine);
			}
			if (instance != null)
			{
				// The instance's runtime type is preferred because it may be a subclass declared
				// in a different assembly than componentType.
				sb.Append(GetString(RunBodyDetailAssembly, GetAssemblyName(instance.GetType().Assembly)));
			}
			else
			{
				sb.Append(GetString(RunBodyDetailAssembly, GetAssemblyName(componentType.Assembly)));
			}
			sb.Append(newLine);
			if (instance != null)
			{
				sb.Append(GetString(RunBodyDetailAssemblyVersion, GetAssemblyFileVersion(instance.GetType().Assembly)));
			}
			else
			{
				sb.Append(GetString(RunBodyDetailAssemblyVersion, GetAssemblyFileVersion(componentType.Assembly)));
			}
			sb.Append(newLine);
			if (licenseInfo.IsEmpty == false)
			{
				sb.Append(GetString(RunBodyDetailBuildMachine, licenseInfo.ComputerName));
				sb.Append(newLine);
				// The invariant culture and the fixed year-month-day pattern keep the build date
				// identical whatever the current culture is.
				sb.Append(GetString(RunBodyDetailBuildDate, (licenseInfo.CompiledDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture))));
				sb.Append(newLine);
			}
			return sb.ToString();
		}
		private static string FormatProductKey(string key)
		{
			return (key.Length > 4) ? key.Substring(0, 4) + "-****-****-****-****-" + key.Substring(key.Length - 4, 4) : key;
		}

		/// <summary>
		/// Returns the AssemblyFileVersionAttribute value when present. Otherwise it returns the
		/// assembly version from GetName, and it returns the empty string for a null assembly or
		/// when reading the name raises SecurityException.
		/// </summary>
		internal static string GetAssemblyFileVersion(Assembly assembly)
		{
			if (assembly != null)
			{
				object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
				if (attributes.Length != 0)
				{
					AssemblyFileVersionAttribute attribute = attributes[0] as AssemblyFileVersionAttribute;
					if (attribute != null)
					{
						return attribute.Version;
					}
				}
				try
				{
					// The SecurityException is swallowed here, so execution falls through to the
					// empty-string return.
					return assembly.GetName().Version.ToString();
				}
				catch (System.Security.SecurityException)
				{
				}
			}
			return string.Empty;
		}
		internal static string GetAssemblyName(Assembly assembly)
		{
			string fullName = assembly.FullName;
			string result = fullName.Split(',')[0];
			return result;
		}
		// 取机器名称
		internal static string GetMachineName()
		{

			// Any exception thrown while reading Environment.MachineName is caught, and this empty
			// initial value is returned.
			string strMachineName = "";
			try
			{
				strMachineName = Environment.MachineName;
			}
			catch
			{
				// 无法获取机器名直接返回空字符串
			}
			return strMachineName;
		}
		public static string GetErrorCodeMessage()
		{
			return GetString(ErrorCodeMessage);
		}
		/// <summary>
		/// A null or empty error-code message is returned unchanged; otherwise it is wrapped as the
		/// single argument of the web template.
		/// </summary>
		public static string GetWebErrorCodeMessage()
		{
			string message = GetErrorCodeMessage();
			return (string.IsNullOrEmpty(message)) ? message : string.Format(GetString(Exception_WebLicenseMessage), message);
		}

		/// <summary>
		/// Checks IsEmpty, Exist, Valid and Expired in that order, and the first match picks the
		/// message. It returns null when none of them apply, such as for an existing, valid,
		/// unexpired license.
		/// </summary>
		public static string GetEndApplicationMessage(RuntimeLicenseInformation licenseInfo, Type componentType)
		{
			string message = null;
			string name = componentType.Name;
			if (licenseInfo.IsEmpty)
			{
				message = GetString(Exception_NoLicense, name);
			}
			else if (licenseInfo.Exist == false)
			{
				message = GetString(Exception_LicenseNotExist, name);
			}
			else if (licenseInfo.Valid == false)
			{
				message = GetString(Exception_LicenseInvalid, name);
			}
			else if (licenseInfo.Expired)
			{
				// Unlike GetDialogKind, Expired is tested here without IsTrial, and this template
				// receives no component name.
				message = GetString(Exception_LicenseExpired);
			}
			return message;
		}
		/// <summary>
		/// A null result from GetEndApplicationMessage passes through as null; only non-empty
		/// messages are wrapped in the web template.
		/// </summary>
		public static string GetWebEndApplicationMessage(RuntimeLicenseInformation licenseInfo, Type componentType)
		{
			string message = GetEndApplicationMessage(licenseInfo, componentType);
			return (string.IsNullOrEmpty(message)) ? message : string.Format(GetString(Exception_WebLicenseMessage), message);
		}
	}
	/// <summary>
	/// Resource accessor for the about box, with its own manager and culture independent of
	/// LicenseResource. It returns strings via GetString and images via GetStream.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Strings
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		/// <summary>
		/// The constructor does nothing; every member is static.
		/// </summary>
		internal Strings()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if ((resourceMan == null))
				{
					// Uses an explicit base name with the class's own assembly, unlike
					// LicenseResource, which derives its base name from its type.
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.Licenses.Strings", typeof(Strings).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// A null value makes lookups use the current UI culture. This setting is separate from
		/// LicenseResource.Culture.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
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

		internal static string About_AssemblyVersionPrompt
		{
			get
			{
				return ResourceManager.GetString("About_AssemblyVersionPrompt", resourceCulture);
			}
		}

		internal static string About_CompanyAddress
		{
			get
			{
				return ResourceManager.GetString("About_CompanyAddress", resourceCulture);
			}
		}

		internal static string About_CopyRight
		{
			get
			{
				return ResourceManager.GetString("About_CopyRight", resourceCulture);
			}
		}

		internal static string About_DialogTitle
		{
			get
			{
				return ResourceManager.GetString("About_DialogTitle", resourceCulture);
			}
		}

		internal static string About_FileVersionPrompt
		{
			get
			{
				return ResourceManager.GetString("About_FileVersionPrompt", resourceCulture);
			}
		}

		internal static string About_LawInformation
		{
			get
			{
				return ResourceManager.GetString("About_LawInformation", resourceCulture);
			}
		}

		internal static string About_LicenseToPrompt
		{
			get
			{
				return ResourceManager.GetString("About_LicenseToPrompt", resourceCulture);
			}
		}

		internal static string About_ManufacturerName
		{
			get
			{
				return ResourceManager.GetString("About_ManufacturerName", resourceCulture);
			}
		}

		internal static string About_OKButtonCaption
		{
			get
			{
				return ResourceManager.GetString("About_OKButtonCaption", resourceCulture);
			}
		}

		internal static string About_ProductKeyPrompt
		{
			get
			{
				return ResourceManager.GetString("About_ProductKeyPrompt", resourceCulture);
			}
		}

		internal static string About_ProductName
		{
			get
			{
				return ResourceManager.GetString("About_ProductName", resourceCulture);
			}
		}

		internal static string About_ProductSeries
		{
			get
			{
				return ResourceManager.GetString("About_ProductSeries", resourceCulture);
			}
		}

		internal static string About_VersionPrompt
		{
			get
			{
				return ResourceManager.GetString("About_VersionPrompt", resourceCulture);
			}
		}

		internal static string About_WebURL
		{
			get
			{
				return ResourceManager.GetString("About_WebURL", resourceCulture);
			}
		}

		/// <summary>
		/// GetStream returns null for a missing key and throws InvalidOperationException when the
		/// stored resource is not a stream.
		/// </summary>
		internal static System.IO.UnmanagedMemoryStream AboutBoxBackground
		{
			get
			{
				return ResourceManager.GetStream("AboutBoxBackground", resourceCulture);
			}
		}

		internal static string LicenseManagerNotFound
		{
			get
			{
				return ResourceManager.GetString("LicenseManagerNotFound", resourceCulture);
			}
		}

		internal static System.IO.UnmanagedMemoryStream OneGrapeIcon
		{
			get
			{
				return ResourceManager.GetStream("OneGrapeIcon", resourceCulture);
			}
		}
	}
	/// <summary>
	/// Severity chosen by GetDialogKind: Info for usable licenses, Warning for an expired trial,
	/// Error for a missing, invalid or empty license.
	/// </summary>
	enum LicenseDialogKind
	{
		Info,
		Warning,
		Error
	}
	/// <summary>
	/// Link choice returned through GetDialogBodyText's out parameter. None means no link, and
	/// GetDialogWebLinkText throws for it.
	/// </summary>
	internal enum LicenseDialogWebLinkTarget
	{
		None,
		GotoWebFAQ,
		GotoWebActivation,
		GotoWebShop
	}
}
