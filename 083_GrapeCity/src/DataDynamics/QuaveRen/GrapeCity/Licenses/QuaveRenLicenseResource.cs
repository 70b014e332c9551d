/*
 * Supplies the localized text and images used by license dialogs, the about box and the
 * end-of-application message. Most members forward directly to LicenseResource; the rest read keys
 * from a ResourceManager created lazily over this type's own resources, looked up in the Culture
 * that LicenseResource holds. Header, body and registration-link strings are format strings that
 * receive Environment.NewLine as argument {0}, while edition names and about-box texts are
 * returned unformatted. GetEndApplicationMessage checks the license state itself and defers to
 * LicenseResource only when none of its four cases applies.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using GrapeCity.Licenses;
using SmartAssembly.Attributes;

namespace DataDynamics.QuaveRen.GrapeCity.Licenses
{
	[DoNotObfuscate]
	static class QuaveRenLicenseResource
	{
		#region resources names

		/// <summary>
		/// Keys for header texts read from this type's resources; each stored string is formatted
		/// with Environment.NewLine as argument {0} by its matching getter.
		/// </summary>
		private const string WebViewerHeaderTextForStandardEdition = "WebViewerHeaderTextForStandardEdition";
		private const string DesignerHeaderTextForStandardEdition = "DesignerHeaderTextForStandardEdition";
		private const string DesignerHeaderTextForProfessionalEdition = "DesignerHeaderTextForProfessionalEdition";
		private const string DesignerHeaderTextForNoRuntimeLicense = "DesignerHeaderTextForNoRuntimeLicense";

		/// <summary>
		/// Body text keys, formatted the same way as the header keys.
		/// </summary>
		private const string WebViewerBodyTextForStandardEdition = "WebViewerBodyTextForStandardEdition";
		private const string DesignerBodyTextForStandardEdition = "DesignerBodyTextForStandardEdition";
		private const string DesignerBodyTextForProfessionalEdition = "DesignerBodyTextForProfessionalEdition";
		private const string DesignerBodyTextForNoRuntimeLicense = "DesignerBodyTextForNoRuntimeLicense";

		private const string RunBodyDetailEdition = "RunBodyDetailEdition";

		/// <summary>
		/// Keys picked by GetEndApplicationMessage, one for each failing license state it checks.
		/// </summary>
		private const string Exception_LicenseNotExist = "Exception_LicenseNotExist";
		private const string Exception_LicenseInvalid = "Exception_LicenseInvalid";
		private const string Exception_LicenseExpired = "Exception_LicenseExpired";
		private const string Exception_NoLicense = "Exception_NoLicense";

		private const string Edition_Standard = "Edition_Standard";
		private const string Edition_Professional = "Edition_Professional";

		/// <summary>
		/// About-box keys, read without format arguments, so any braces in their text are returned
		/// exactly as stored.
		/// </summary>
		private const string AboutBoxTitle = "AboutBoxTitle";
		private const string AboutBoxTextHeader = "AboutBoxTextHeader";
		private const string AboutBoxProductInformation = "AboutBoxProductInformation";
		private const string AboutBoxAssemblyVersion = "AboutBoxAssemblyVersion";
		private const string AboutBoxCopyRight = "AboutBoxCopyRight";
		private const string AboutBoxGrapeCityInc = "AboutBoxGrapeCityInc";
		private const string AboutBoxButtonOK = "AboutBoxButtonOK";
		private const string AboutBoxCopyRightGC = "AboutBoxCopyRightGC";
		private const string AboutBoxAdress = "AboutBoxAdress";
		private const string AboutBoxFileVersion = "AboutBoxFileVersion";
		private const string AboutBoxPowerSeries = "AboutBoxPowerSeries";
		private const string AboutBoxLink = "AboutBoxLink";
		/// <summary>
		/// Read by GetDialogRegistLinkText with a newline argument, like the header and body keys.
		/// </summary>
		private const string DesignerLinkRunRegistTool = "DesignerLinkRunRegistTool";

		/// <summary>
		/// The stored names contain an underscore that the constant names lack; both entries are
		/// read with GetObject and cast to Image.
		/// </summary>
		private const string AboutBoxBackgroundImage = "AboutBox_BackgroundImage";
		private const string AboutBoxGrapeCityLogo = "AboutBox_GrapeCityLogo";
		#endregion

		/// <summary>
		/// Cached manager; it stays null until the ResourceManager property is first read.
		/// </summary>
		private static ResourceManager resourceMan;

		/// <summary>
		/// Creates the manager on first use from this type, which supplies the type's full name as
		/// the resource base name and its assembly as the source. There is no lock, so concurrent
		/// first reads may each build a manager, and the last assignment is kept.
		/// </summary>
		private static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new ResourceManager(typeof(QuaveRenLicenseResource));
				return resourceMan;
			}
		}

		/// <summary>
		/// Shared with LicenseResource: setting it here also changes the culture that class uses,
		/// and both GetString overloads pass it for lookup.
		/// </summary>
		internal static System.Globalization.CultureInfo Culture
		{
			get { return LicenseResource.Culture; }
			set { LicenseResource.Culture = value; }
		}

		/// <summary>
		/// Provide Error.
		/// </summary>
		internal static MemoryStream ErrorIcon { get { return LicenseResource.ErrorIcon; } }

		/// <summary>
		/// Provide Info.
		/// </summary>
		internal static MemoryStream InfoIcon { get { return LicenseResource.InfoIcon; } }

		/// <summary>
		/// Provide Warning.
		/// </summary>
		internal static MemoryStream WarningIcon { get { return LicenseResource.WarningIcon; } }

		/// <summary>
		/// Provide company icon.
		/// </summary>
		internal static MemoryStream GrapeCityIcon { get { return LicenseResource.GrapeCityIcon; } }

		/// <summary>
		/// Returns null when no resource exists under the name for this culture or its fallbacks.
		/// </summary>
		private static string GetString(string name)
		{
			return ResourceManager.GetString(name, Culture);
		}

		/// <summary>
		/// The template is looked up in Culture but formatted with CurrentCulture, which governs
		/// how the arguments are formatted. For example, a template of "First{0}Second" with
		/// Environment.NewLine yields two lines. A missing key gives a null template, and
		/// string.Format then throws ArgumentNullException.
		/// </summary>
		private static string GetString(string name, params object[] args)
		{
			string format = ResourceManager.GetString(name, Culture);
			return string.Format(System.Globalization.CultureInfo.CurrentCulture, format, args);
		}

		/// <summary>
		/// Forwards; the dialog kind is decided entirely by LicenseResource.
		/// </summary>
		public static LicenseDialogKind GetDialogKind(PowerToolsLicense license)
		{
			return LicenseResource.GetDialogKind(license);
		}

		public static string GetDialogTitle()
		{
			return LicenseResource.GetDialogTitle();
		}

		public static string GetDialogOKButtonText()
		{
			return LicenseResource.GetDialogOKButtonText();
		}

		public static string GetDialogAboutButtonText()
		{
			return LicenseResource.GetDialogAboutButtonText();
		}

		public static string GetDialogAboutButtonText(char accessKeyPrefix)
		{
			return LicenseResource.GetDialogAboutButtonText(accessKeyPrefix);
		}

		public static string GetDialogDetailHeaderText()
		{
			return LicenseResource.GetDialogDetailHeaderText();
		}

		/// <summary>
		/// Uses Environment.NewLine as the line break; the overload below lets callers choose
		/// another separator.
		/// </summary>
		public static string GetDialogHeaderText(Type componentType, PowerToolsLicense license)
		{
			return GetDialogHeaderText(componentType, license, Environment.NewLine);
		}

		public static string GetDialogHeaderText(Type componentType, PowerToolsLicense license, string newLine)
		{
			return LicenseResource.GetDialogHeaderText(componentType, license, newLine);
		}

		/// <summary>
		/// The target is set by LicenseResource.GetDialogBodyText; this overload only supplies
		/// Environment.NewLine.
		/// </summary>
		public static string GetDialogBodyText(Type componentType, PowerToolsLicense license, out LicenseDialogWebLinkTarget target)
		{
			return GetDialogBodyText(componentType, license, Environment.NewLine, out target);
		}

		public static string GetDialogBodyText(Type componentType, PowerToolsLicense license, string newLine, out LicenseDialogWebLinkTarget target)
		{
			return LicenseResource.GetDialogBodyText(componentType, license, newLine, out target);
		}

		/// <summary>
		/// Edition-specific headers and bodies come from this type's own resources rather than from
		/// LicenseResource, and each receives Environment.NewLine as {0}.
		/// </summary>
		public static string GetDialogHeaderTextForWebViewerStandardEdition()
		{
			return GetString(WebViewerHeaderTextForStandardEdition, Environment.NewLine);
		}

		public static string GetDialogHeaderTextForDesignerStandardEdition()
		{
			return GetString(DesignerHeaderTextForStandardEdition, Environment.NewLine);
		}

		public static string GetDialogHeaderTextForDesignerProfessionalEdition()
		{
			return GetString(DesignerHeaderTextForProfessionalEdition, Environment.NewLine);
		}

		public static string GetDialogHeaderTextForNoDesignerRuntimeLicense()
		{
			return GetString(DesignerHeaderTextForNoRuntimeLicense, Environment.NewLine);
		}

		public static string GetDialogBodyTextForWebViewerStandardEdition()
		{
			return GetString(WebViewerBodyTextForStandardEdition, Environment.NewLine);
		}

		public static string GetDialogBodyTextForDesignerStandardEdition()
		{
			return GetString(DesignerBodyTextForStandardEdition, Environment.NewLine);
		}

		public static string GetDialogBodyTextForDesignerProfessionalEdition()
		{
			return GetString(DesignerBodyTextForProfessionalEdition, Environment.NewLine);
		}

		public static string GetDialogBodyTextForNoDesignerRuntimeLicense()
		{
			return GetString(DesignerBodyTextForNoRuntimeLicense, Environment.NewLine);
		}

		public static string GetDialogActivateLinkText()
		{
			return LicenseResource.GetDialogActivateLinkText();
		}

		public static string GetDialogTermActivateLinkText()
		{
			return LicenseResource.GetDialogTermActivateLinkText();
		}

		public static string GetDialogWebLinkText(LicenseDialogWebLinkTarget target)
		{
			return LicenseResource.GetDialogWebLinkText(target);
		}


		/// <summary>
		/// Supplies Environment.NewLine and forwards to the overload below.
		/// </summary>
		public static string GetDialogDetailInfo(Type componentType, PowerToolsLicense license, bool? editionInfo, Assembly licenseLocation)
		{
			return GetDialogDetailInfo(componentType, license, editionInfo, licenseLocation, Environment.NewLine);
		}

		/// <summary>
		/// Forwards the type, license, assembly and separator to LicenseResource.
		/// </summary>
		public static string GetDialogDetailInfo(Type componentType, PowerToolsLicense license, bool? editionInfo, Assembly licenseLocation, string newLine)
		{
			return LicenseResource.GetDialogDetailInfo(componentType, license, licenseLocation, newLine);
		}


		/// <summary>
		/// Forwards with Environment.NewLine as the separator; no overload here takes a custom
		/// separator.
		/// </summary>
		public static string GetDialogDetailInfoForDesignerRuntimeLicense(Type componentType, PowerToolsLicense license, bool? editionInfo, Assembly licenseLocation)
		{
			return LicenseResource.GetDialogDetailInfoForDesignerRuntimeLicense(componentType, license, licenseLocation, Environment.NewLine);
		}

		/// <summary>
		/// Edition names are returned unformatted from this type's resources.
		/// </summary>
		public static string GetStandardEditionName()
		{
			return GetString(Edition_Standard);
		}

		public static string GetProfessionalEditionName()
		{
			return GetString(Edition_Professional);
		}

		public static string GetAboutBoxTitle()
		{
			return GetString(AboutBoxTitle);
		}

		public static string GetAboutBoxTextHeader()
		{
			return GetString(AboutBoxTextHeader);
		}

		public static string GetAboutBoxProductInformation()
		{
			return GetString(AboutBoxProductInformation);
		}

		public static string GetAboutBoxAssemblyVersion()
		{
			return GetString(AboutBoxAssemblyVersion);
		}

		public static string GetAboutBoxCopyRight()
		{
			return GetString(AboutBoxCopyRight);
		}

		public static string GetAboutBoxGrapeCityInc()
		{
			return GetString(AboutBoxGrapeCityInc);
		}

		public static string GetAboutBoxButtonOK()
		{
			return GetString(AboutBoxButtonOK);
		}

		public static string GetAboutBoxCopyRightGC()
		{
			return GetString(AboutBoxCopyRightGC);
		}

		public static string GetAboutBoxAdress()
		{
			return GetString(AboutBoxAdress);
		}

		public static string GetAboutBoxFileVersion()
		{
			return GetString(AboutBoxFileVersion);
		}

		public static string GetAboutBoxLink()
		{
			return GetString(AboutBoxLink);
		}

		public static string GetAboutBoxPowerSeries()
		{
			return GetString(AboutBoxPowerSeries);
		}

		/// <summary>
		/// Formats the registration-link text with Environment.NewLine as {0}, like the header and
		/// body texts.
		/// </summary>
		public static string GetDialogRegistLinkText()
		{
			return GetString(DesignerLinkRunRegistTool, Environment.NewLine);
		}

		/// <summary>
		/// Unlike GetString, this lookup passes no culture, so ResourceManager uses the current UI
		/// culture. GetObject returns null for a missing key and the cast passes that null through;
		/// a stored object that is not an Image throws InvalidCastException.
		/// </summary>
		internal static Image GetAboutBoxBackgroundImage()
		{
			object obj = ResourceManager.GetObject(AboutBoxBackgroundImage);
			return (Image)obj;
		}

		/// <summary>
		/// Follows the same lookup and cast rules as the background image.
		/// </summary>
		internal static Image GetAboutBoxGrapeCityLogo()
		{
			object obj = ResourceManager.GetObject(AboutBoxGrapeCityLogo);
			return (Image)obj;
		}

		/// <summary>
		/// The checks run in a fixed order and the first match wins: an empty license is reported
		/// first, then a missing one, then an invalid one, then an expired one. A license that is
		/// both invalid and expired therefore gets the invalid message. Only when all four checks
		/// pass is the message built by LicenseResource. A null license throws
		/// NullReferenceException at the first check.
		/// </summary>
		public static string GetEndApplicationMessage(PowerToolsLicense license, Type componentType)
		{
			if (license.IsEmpty)
				return GetString(Exception_NoLicense);

			if (!license.Exist)
				return GetString(Exception_LicenseNotExist);

			if (!license.Valid)
				return GetString(Exception_LicenseInvalid);

			if (license.Expired)
				return GetString(Exception_LicenseExpired);

			return LicenseResource.GetEndApplicationMessage(license, componentType);
		}
	}
}
