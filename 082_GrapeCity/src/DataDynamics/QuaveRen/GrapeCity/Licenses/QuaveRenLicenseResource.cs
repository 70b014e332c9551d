/*
 * Supplies the texts and images for this product's license dialogs and about box, adding edition,
 * designer, web viewer and about-box strings to the shared texts of LicenseResource. Generic
 * dialog texts, icons, detail blocks and the Culture setting are forwarded to LicenseResource, so
 * texts from both classes follow one culture. The added texts come from this class's own lazily
 * created resource manager, and where one of their templates takes an argument, that argument is
 * Environment.NewLine.
 */
using System;
using System.Text;
using System.Reflection;
using System.Drawing;
using System.CodeDom.Compiler;
using System.Windows.Forms;

using GrapeCity.Licenses;

namespace DataDynamics.QuaveRen.GrapeCity.Licenses
{
	[SmartAssembly.Attributes.DoNotObfuscate]
	static class QuaveRenLicenseResource
	{
		#region Consts
		/// <summary>
		/// These keys are read from this class's own resources. The Exception_ names repeat keys of
		/// LicenseResource but resolve in a different resource set.
		/// </summary>
		const string WebViewerHeaderTextForStandardEdition = "WebViewerHeaderTextForStandardEdition";
		const string DesignerHeaderTextForStandardEdition = "DesignerHeaderTextForStandardEdition";
		const string DesignerHeaderTextForProfessionalEdition = "DesignerHeaderTextForProfessionalEdition";
		const string DesignerHeaderTextForNoRuntimeLicense = "DesignerHeaderTextForNoRuntimeLicense";
		const string WebViewerBodyTextForStandardEdition = "WebViewerBodyTextForStandardEdition";
		const string DesignerBodyTextForStandardEdition = "DesignerBodyTextForStandardEdition";
		const string DesignerBodyTextForProfessionalEdition = "DesignerBodyTextForProfessionalEdition";
		const string DesignerBodyTextForNoRuntimeLicense = "DesignerBodyTextForNoRuntimeLicense";
		const string RunBodyDetailEdition = "RunBodyDetailEdition";
		const string Exception_LicenseNotExist = "Exception_LicenseNotExist";
		const string Exception_LicenseInvalid = "Exception_LicenseInvalid";
		const string Exception_LicenseExpired = "Exception_LicenseExpired";
		const string Exception_NoLicense = "Exception_NoLicense";
		const string Edition_Standard = "Edition_Standard";
		const string Edition_Professional = "Edition_Professional";
		const string AboutBoxTitle = "AboutBoxTitle";
		const string AboutBoxTextHeader = "AboutBoxTextHeader";
		const string AboutBoxProductInformation = "AboutBoxProductInformation";
		const string AboutBoxAssemblyVersion = "AboutBoxAssemblyVersion";
		const string AboutBoxCopyRight = "AboutBoxCopyRight";
		const string AboutBoxGrapeCityInc = "AboutBoxGrapeCityInc";
		const string AboutBoxButtonOK = "AboutBoxButtonOK";
		const string AboutBoxCopyRightGC = "AboutBoxCopyRightGC";
		const string AboutBoxAdress = "AboutBoxAdress";
		const string AboutBoxFileVersion = "AboutBoxFileVersion";
		const string AboutBoxPowerSeries = "AboutBoxPowerSeries";
		const string AboutBoxLink = "AboutBoxLink";
		const string DesignerLinkRunRegistTool = "DesignerLinkRunRegistTool";
		const string AboutBoxBackgroundImage = "AboutBox_BackgroundImage";
		const string AboutBoxGrapeCityLogo = "AboutBox_GrapeCityLogo";
		#endregion

		#region Resource methods
		static System.Resources.ResourceManager resourceMan;

		/// <summary>
		/// Created on first access from the resources named after this type and kept for later
		/// calls; it is separate from LicenseResource's manager.
		/// </summary>
		static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new System.Resources.ResourceManager(typeof(QuaveRenLicenseResource));
				return resourceMan;
			}
		}

		internal static System.Globalization.CultureInfo Culture
		{
			get
			{
				return LicenseResource.Culture;
			}
			set
			{
				LicenseResource.Culture = value;
			}
		}

		/// <summary>
		/// The icons come from LicenseResource's resources and culture, not from this class's
		/// resources.
		/// </summary>
		internal static System.IO.MemoryStream ErrorIcon
		{
			get
			{
				return LicenseResource.ErrorIcon;
			}
		}

		internal static System.IO.MemoryStream InfoIcon
		{
			get
			{
				return LicenseResource.InfoIcon;
			}
		}

		internal static System.IO.MemoryStream WarningIcon
		{
			get
			{
				return LicenseResource.WarningIcon;
			}
		}

		internal static System.IO.MemoryStream GrapeCityIcon
		{
			get
			{
				return LicenseResource.GrapeCityIcon;
			}
		}
	
		/// <summary>
		/// Uses the shared Culture although the texts come from this class's resources; a missing
		/// key returns null.
		/// </summary>
		static string GetString(string name)
		{
			return ResourceManager.GetString(name, Culture);
		}

		/// <summary>
		/// As in LicenseResource, the template is chosen by Culture while its placeholders are
		/// filled with CurrentCulture formatting, and a missing key makes string.Format throw
		/// ArgumentNullException.
		/// </summary>
		static string GetString(string name, params object[] args)
		{
			string format = ResourceManager.GetString(name, Culture);
			return string.Format(System.Globalization.CultureInfo.CurrentCulture, format, args);
		}		
		#endregion

		#region Public methods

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

		public static string GetDialogHeaderText(Type componentType, PowerToolsLicense license)
		{
			// Goes through the three-argument overload, which forwards to LicenseResource, where a
			// null componentType falls back to the product name.
			return GetDialogHeaderText(componentType, license, System.Environment.NewLine);
		}

		public static string GetDialogHeaderText(Type componentType, PowerToolsLicense license, string newLine)
		{
			return LicenseResource.GetDialogHeaderText(componentType, license, newLine);
		}

		public static string GetDialogBodyText(Type componentType, PowerToolsLicense license, out LicenseDialogWebLinkTarget target)
		{
			return GetDialogBodyText(componentType, license, System.Environment.NewLine, out target);
		}
	
		public static string GetDialogBodyText(Type componentType, PowerToolsLicense license, string newLine, out LicenseDialogWebLinkTarget target)
		{
			return LicenseResource.GetDialogBodyText(componentType, license, newLine, out target);
		}

		/// <summary>
		/// Each edition header and body below fills its template with Environment.NewLine, and none
		/// of them has an overload that takes a custom line break.
		/// </summary>
		public static string GetDialogHeaderTextForWebViewerStandardEdition()
		{
			return GetString(WebViewerHeaderTextForStandardEdition,System.Environment.NewLine);
		}

		public static string GetDialogHeaderTextForDesignerStandardEdition()
		{
			return GetString(DesignerHeaderTextForStandardEdition, System.Environment.NewLine);
		}

		public static string GetDialogHeaderTextForDesignerProfessionalEdition()
		{
			return GetString(DesignerHeaderTextForProfessionalEdition, System.Environment.NewLine);
		}

		public static string GetDialogHeaderTextForNoDesignerRuntimeLicense()
		{
			return GetString(DesignerHeaderTextForNoRuntimeLicense, System.Environment.NewLine);
		}

		public static string GetDialogBodyTextForWebViewerStandardEdition()
		{
			return GetString(WebViewerBodyTextForStandardEdition, System.Environment.NewLine);
		}

		public static string GetDialogBodyTextForDesignerStandardEdition()
		{
			return GetString(DesignerBodyTextForStandardEdition, System.Environment.NewLine);
		}

		public static string GetDialogBodyTextForDesignerProfessionalEdition()
		{
			return GetString(DesignerBodyTextForProfessionalEdition, System.Environment.NewLine);
		}

		public static string GetDialogBodyTextForNoDesignerRuntimeLicense()
		{
			return GetString(DesignerBodyTextForNoRuntimeLicense, System.Environment.NewLine);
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

		public static string GetDialogDetailInfo(Type componentType, PowerToolsLicense license, bool? editionInfo, System.Reflection.Assembly licenseLocation)
		{
			return GetDialogDetailInfo(componentType, license, editionInfo, licenseLocation, System.Environment.NewLine);
		}

		public static string GetDialogDetailInfo(Type componentType, PowerToolsLicense license, bool? editionInfo, System.Reflection.Assembly licenseLocation,string newLine)
		{
			return LicenseResource.GetDialogDetailInfo(componentType, license, licenseLocation, newLine);
		}


		/// <summary>
		/// Always uses Environment.NewLine as the line separator for the forwarded detail block.
		/// </summary>
		public static string GetDialogDetailInfoForDesignerRuntimeLicense(Type componentType, PowerToolsLicense license, bool? editionInfo, System.Reflection.Assembly licenseLocation)
		{
			return LicenseResource.GetDialogDetailInfoForDesignerRuntimeLicense(componentType, license, licenseLocation, System.Environment.NewLine);
		}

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

		public static string GetDialogRegistLinkText()
		{
			return GetString(DesignerLinkRunRegistTool,System.Environment.NewLine);
		}

	
		/// <summary>
		/// GetObject without a culture reads the current UI culture rather than Culture. A missing
		/// resource gives null, and a resource of another type fails the cast; the same holds for
		/// the logo below.
		/// </summary>
		internal static Image GetAboutBoxBackgroundImage()
		{
			object obj = ResourceManager.GetObject(AboutBoxBackgroundImage);
			return ((System.Drawing.Image)(obj));
		}

		internal static Image GetAboutBoxGrapeCityLogo()
		{
			object obj = ResourceManager.GetObject(AboutBoxGrapeCityLogo);
			return ((System.Drawing.Image)(obj));
		}

		/// <summary>
		/// Uses the same order of checks as LicenseResource.GetEndApplicationMessage, but these
		/// texts come from this class's resources and take no component name. The final call is
		/// reached only when all four checks pass, and the shared method's same checks then match
		/// nothing, so the result there is null.
		/// </summary>
		public static string GetEndApplicationMessage(PowerToolsLicense license, Type componentType)
		{
			if(license.IsEmpty)
                return GetString(Exception_NoLicense);
			else if (!license.Exist)
                return  GetString(Exception_LicenseNotExist);
			else if (!license.Valid)
                return GetString(Exception_LicenseInvalid);
			else if (license.Expired)
                return GetString(Exception_LicenseExpired);

			return LicenseResource.GetEndApplicationMessage(license, componentType);
		}
		#endregion
	}
}
