/*
 * Looks up localized text, icons and raw byte entries for license dialogs and messages, using a
 * ResourceManager built lazily over this type's embedded resources. Each key constant names one
 * resource entry. The public methods choose a key from the state of a PowerToolsLicense
 * (UsageMode, IsEmpty, Exist, Valid, FullFunction, IsPRO, Expired). They format that text with the
 * component type's name, a newline string and sometimes DaysLeft. Overloads without a newline
 * argument pass Environment.NewLine. The Culture property, null unless set, goes to every lookup,
 * so setting it before any call changes the language of all later results.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.ComponentModel;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// Licensing system resources.
	/// </summary>		
	[global::SmartAssembly.Attributes.DoNotObfuscate]
	static class LicenseResource
	{
		#region Const

		/// <summary>
		/// Each constant's value equals its name and is the key of a string entry in the resource
		/// file, so renaming an entry there means changing the matching value here.
		/// </summary>
		private const string DialogText = "DialogText";
		private const string PowerToolsPhoneUrl = "PowerToolsPhoneUrl";
		private const string OKButtonText = "OKButtonText";
		private const string AboutButtonText = "AboutButtonText";

		/// <summary>
		/// Design-time keys, chosen only when the license's UsageMode is Designtime.
		/// </summary>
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

		/// <summary>
		/// Run-time keys, used for every other usage mode.
		/// </summary>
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

		/// <summary>
		/// Line fragments for the detail block assembled by GetDialogDetailInfo.
		/// </summary>
		private const string RunBodyDetailHeader = "RunBodyDetailHeader";
		private const string RunBodyComponentHeader = "RunBodyComponentHeader";
		private const string RunBodyDetailLicenseLocation = "RunBodyDetailLicenseLocation";
		private const string RunBodyDetailAssembly = "RunBodyDetailAssembly";
		private const string RunBodyDetailAssemblyVersion = "RunBodyDetailAssemblyVersion";
		private const string RunBodyDetailInstallDate = "RunBodyDetailInstallDate";
		private const string RunBodyDetailBuildDate = "RunBodyDetailBuildDate";
		private const string RunBodyDetailBuildMachine = "RunBodyDetailBuildMachine";
		private const string RunBodyDetailProductKey = "RunBodyDetailProductKey";

		/// <summary>
		/// Keys for error-code messages and for messages returned when the application is to end.
		/// </summary>
		private const string ErrorCodeMessage = "ErrorCodeMessage";
		private const string Exception_NoLicense = "Exception_NoLicense";
		private const string Exception_LicenseNotExist = "Exception_LicenseNotExist";
		private const string Exception_LicenseInvalid = "Exception_LicenseInvalid";
		private const string Exception_LicenseExpired = "Exception_LicenseExpired";
		private const string Exception_WebLicenseMessage = "Exception_WebLicenseMessage";

		private const string TrialVersion = "TrialVersion";

		#endregion

		/// <summary>
		/// Null until Culture is set; a null culture makes ResourceManager fall back to the current
		/// UI culture.
		/// </summary>
		private static System.Globalization.CultureInfo resourceCulture;
		/// <summary>
		/// Created on the first access through ResourceManager and reused after that.
		/// </summary>
		private static System.Resources.ResourceManager resourceMan;

		private static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if ((resourceMan == null))
				{
					// Built from typeof(LicenseResource), so entries come from the embedded
					// resource named after this type's full name in its own assembly.
					System.Resources.ResourceManager temp = new System.Resources.ResourceManager(typeof(LicenseResource));
					resourceMan = temp;
				}

				return resourceMan;
			}
		}

		internal static System.Globalization.CultureInfo Culture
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

		// stream objects

		internal static System.IO.MemoryStream ErrorIcon
		{
			get
			{
				// GetObject returns null for a missing entry, and the cast throws
				// InvalidCastException if the entry is not a MemoryStream; the other stream
				// properties behave the same way.
				object obj = ResourceManager.GetObject("error", resourceCulture);
				return ((System.IO.MemoryStream)(obj));
			}
		}

		internal static System.IO.MemoryStream InfoIcon
		{
			get
			{
				object obj = ResourceManager.GetObject("info", resourceCulture);
				return ((System.IO.MemoryStream)(obj));
			}
		}

		internal static System.IO.MemoryStream WarningIcon
		{
			get
			{
				object obj = ResourceManager.GetObject("warning", resourceCulture);
				return ((System.IO.MemoryStream)(obj));
			}
		}

		internal static System.IO.MemoryStream GrapeCityIcon
		{
			get
			{
				object obj = ResourceManager.GetObject("GrapeCity", resourceCulture);
				return ((System.IO.MemoryStream)(obj));
			}
		}

		internal static System.IO.MemoryStream PDFExport
		{
			get
			{
				object obj = ResourceManager.GetObject("PDFExport", resourceCulture);
				return ((System.IO.MemoryStream)(obj));
			}
		}

		internal static System.IO.MemoryStream ReportDesigner
		{
			get
			{
				object obj = ResourceManager.GetObject("ReportDesigner", resourceCulture);
				return ((System.IO.MemoryStream)(obj));
			}
		}

		internal static System.IO.MemoryStream ReportSilverlightViewer
		{
			get
			{
				object obj = ResourceManager.GetObject("ReportSilverlightViewer", resourceCulture);
				return ((System.IO.MemoryStream)(obj));
			}
		}

		internal static System.IO.MemoryStream ReportWebViewer
		{
			get
			{
				object obj = ResourceManager.GetObject("ReportWebViewer", resourceCulture);
				return ((System.IO.MemoryStream)(obj));
			}
		}

		internal static byte[] gsac
		{
			get
			{
				// Returns the entry's bytes as stored, or null if the entry is absent.
				object obj = ResourceManager.GetObject("gsac", resourceCulture);
				return ((byte[])(obj));
			}
		}

		internal static byte[] gsac64
		{
			get
			{
				object obj = ResourceManager.GetObject("gsac64", resourceCulture);
				return ((byte[])(obj));
			}
		}

		// string

		private static string GetString(string name)
		{
			// Returns the text unformatted, so any braces in it stay literal; a missing key gives
			// null.
			return ResourceManager.GetString(name, Culture);
		}

		private static string GetString(string name, params object[] args)
		{
			// The resource text is a composite format string whose {0}, {1}, … placeholders
			// receive args in order. Numbers are formatted with the current culture, not with the
			// Culture property.
			string resource = ResourceManager.GetString(name, Culture);
			return string.Format(System.Globalization.CultureInfo.CurrentCulture, resource, args);
		}

		public static LicenseDialogKind GetDialogKind(PowerToolsLicense license)
		{
			// Error unless the license is non-empty, exists and is valid. Among those licenses, an
			// expired trial (not FullFunction) gives Warning and all others give Info.
			if (!license.IsEmpty && license.Exist && license.Valid) {
				if (!license.FullFunction && license.Expired) {
					return LicenseDialogKind.Warning;
				}
				return LicenseDialogKind.Info;
			}
			return LicenseDialogKind.Error;
		}

		public static string GetDialogTitle(PowerToolsLicense license)
		{
			// A full-function license gets the normal dialog caption, and every other license gets
			// the trial caption.
			if (license.FullFunction) {
				return GetString(DialogText);
			}
			return GetString(TrialVersion);
		}

		public static string GetDialogOKButtonText()
		{
			return GetString(OKButtonText);
		}

		public static string GetPowerToolsPhoneUrl()
		{
			return GetString(PowerToolsPhoneUrl);
		}

		public static string GetDialogAboutButtonText()
		{
			// Uses '&' as the access-key prefix for the {0} placeholder; a UI with a different
			// prefix should call the overload with its own character.
			return GetDialogAboutButtonText('&');
		}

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

		public static string GetDialogHeaderText(System.Type componentType, PowerToolsLicense license)
		{
			return GetDialogHeaderText(componentType, license, System.Environment.NewLine);
		}

		public static string GetDialogHeaderText(System.Type componentType, PowerToolsLicense license, string newLine)
		{
			string componentName = componentType.Name;
			// The first failing check decides the key. At design time the order is Exist, Valid,
			// then full function versus trial; at run time IsEmpty is tested first. A
			// full-function license with IsPRO set matches no return and reaches the
			// InvalidOperationException.
			if ((license.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime)) {
				if (!(license.Exist)) {
					return GetString(DesignNotExistHeader, componentName, newLine);
				} else if (!(license.Valid)) {
					return GetString(DesignInvalidHeader, componentName, newLine);
				} else if (license.FullFunction) {
					if (!(license.IsPRO)) {
						return GetString(DesignTrialNeverExpiredHeader, componentName, newLine);
					}
				} else if (!license.Expired) {
					// With DaysLeft 12, the format receives componentName, newLine and 12 as {0},
					// {1} and {2}.
					return GetString(DesignTrialNotExpiredHeader, componentName, newLine, license.DaysLeft);
				} else {
					return GetString(DesignTrialExpiredHeader, componentName, newLine);
				}
			} else if (license.IsEmpty) {
				// Takes the one-argument GetString, so this text is returned without formatting.
				return GetString(RunNoLicenseHeader);
			} else if (!(license.Exist)) {
				return GetString(RunNotExistHeader, componentName, newLine);
			} else if (!(license.Valid)) {
				return GetString(RunInvalidHeader, componentName, newLine);
			} else if (license.FullFunction) {
				if (!(license.IsPRO)) {
					// Run-time trial headers take no component name, so newLine is {0} and
					// DaysLeft, where passed, is {1}.
					return GetString(RunTrialNeverExpiredHeader, newLine);
				}
			} else if (!(license.Expired)) {
				return GetString(RunTrialNotExpiredHeader, newLine, license.DaysLeft);
			} else {
				return GetString(RunTrialExpiredHeader, newLine);
			}
			// Reached only for a full-function license with IsPRO set.
			throw new System.InvalidOperationException();
		}

		public static string GetDialogBodyText(System.Type componentType, PowerToolsLicense license, out LicenseDialogWebLinkTarget target)
		{
			return GetDialogBodyText(componentType, license, System.Environment.NewLine, out target);
		}

		public static string GetDialogBodyText(System.Type componentType, PowerToolsLicense license, string newLine, out LicenseDialogWebLinkTarget target)
		{
			// Starts as None. Only the design-time trial branches switch it to GotoWebShop, which
			// the caller can then pass to GetDialogWebLinkText.
			target = LicenseDialogWebLinkTarget.None;

			string componentName = componentType.Name;
			if ((license.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime)) {
				if (!(license.Exist)) {
					return GetString(DesignNotExistBody);
				} else if (!(license.Valid)) {
					return GetString(DesignInvalidBody);
				} else if (license.FullFunction) {
					if (!(license.IsPRO)) {
						target = LicenseDialogWebLinkTarget.GotoWebShop;
						return GetString(DesignTrialNeverExpiredBody);
					}
				} else if (!license.Expired) {
					target = LicenseDialogWebLinkTarget.GotoWebShop;
					return GetString(DesignTrialNotExpiredBodyShop, license.DaysLeft);
				} else {
					target = LicenseDialogWebLinkTarget.GotoWebShop;
					// Passes newLine three times so the text can break lines at {0}, {1} and {2}.
					return GetString(DesignTrialExpiredBody, newLine, newLine, newLine);
				}
			} else if (license.IsEmpty) {
				return GetString(RunNoLicenseBody, componentType.Name);
			} else if (!(license.Exist)) {
				return GetString(RunNotExistBody, componentName);
			} else if (!(license.Valid)) {
				return GetString(RunInvalidBody, componentName);
			} else if (license.FullFunction) {
				if (!(license.IsPRO)) {
					return GetString(RunTrialNeverExpiredBody, componentName);
				}
			} else if (!(license.Expired)) {
				return GetString(RunTrialNotExpiredBody, componentName);
			} else {
				return GetString(RunTrialExpiredBody, componentName);
			}
			// Same fall-through as in GetDialogHeaderText: a full-function license with IsPRO set
			// ends here.
			throw new System.InvalidOperationException();
		}

		public static string GetDialogActivateLinkText()
		{
			return GetString(DesignLinkRunActivateTool);
		}

		public static string GetDialogWebLinkText(LicenseDialogWebLinkTarget target)
		{
			// None, like any other unlisted value, throws, so callers should check the target from
			// GetDialogBodyText before asking for link text.
			switch (target) {
				case LicenseDialogWebLinkTarget.GotoWebFAQ:
					return GetString(DesignLinkFAQ);
				case LicenseDialogWebLinkTarget.GotoWebActivation:
					return GetString(DesignLinkActivation);
				case LicenseDialogWebLinkTarget.GotoWebShop:
					return GetString(DesignLinkShop);
				default:
					throw new System.InvalidOperationException();
			}
		}

		public static string GetDesignLinkFAQ()
		{
			return GetString(DesignLinkFAQ);
		}

		public static string GetDialogDetailInfo(System.Type componentType, PowerToolsLicense license, System.Reflection.Assembly licenseLocation, object instance)
		{
			return GetDialogDetailInfo(componentType, license, licenseLocation, System.Environment.NewLine, instance);
		}

		public static string GetDialogDetailInfo(System.Type componentType, PowerToolsLicense license, System.Reflection.Assembly licenseLocation, string newLine, object instance)
		{
			// Lines are appended in this order: license location (only when licenseLocation is not
			// null), assembly name, file version, and then build machine and build date for a
			// non-empty license. Each line ends with newLine, including the last one.
			System.Text.StringBuilder to = new System.Text.StringBuilder();
			if ((licenseLocation != null)) {
				to.Append(GetString(RunBodyDetailLicenseLocation, GetAssemblyName(licenseLocation)));
				to.Append(newLine);
			}
			// A live instance takes priority over componentType, so a subclass defined in another
			// assembly reports its own assembly.
			if ((instance != null)) {
				to.Append(GetString(RunBodyDetailAssembly, GetAssemblyName(instance.GetType().Assembly)));
			} else {
				to.Append(GetString(RunBodyDetailAssembly, GetAssemblyName(componentType.Assembly)));
			}
			to.Append(newLine);
			if ((instance != null)) {
				to.Append(GetString(RunBodyDetailAssemblyVersion, GetAssemblyFileVersion(instance.GetType().Assembly)));
			} else {
				to.Append(GetString(RunBodyDetailAssemblyVersion, GetAssemblyFileVersion(componentType.Assembly)));
			}
			to.Append(newLine);

			if (!license.IsEmpty) {
				to.Append(GetString(RunBodyDetailBuildMachine, license.ComputerName));
				to.Append(newLine);
				// A fixed yyyy-MM-dd pattern with the invariant culture makes the date read the
				// same in every locale.
				to.Append(GetString(RunBodyDetailBuildDate, license.CompiledDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)));
				to.Append(newLine);
			}

			return to.ToString();
		}

		private static string FormatProductKey(string key)
		{
			// Keeps the first and last four characters around a fixed masked middle, whatever the
			// key's length. A five-character key ABCDE becomes ABCD-****-****-****-****-BCDE, so
			// the two ends can overlap. Keys of four characters or fewer are returned unchanged,
			// and a null key throws.
			if ((key.Length > 4)) {
				return key.Substring(0, 4) + "-****-****-****-****-" + key.Substring(key.Length - 4, 4);
			} else {
				return key;
			}
		}

		internal static string GetAssemblyFileVersion(global::System.Reflection.Assembly assembly)
		{
			if ((assembly != null)) {
				// Prefers the AssemblyFileVersion attribute, searched with the inherit flag set,
				// and uses the first one found.
				object[] customAttributes = assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyFileVersionAttribute), true);
				if ((customAttributes.Length > 0)) {
					System.Reflection.AssemblyFileVersionAttribute attribute = customAttributes[0] as System.Reflection.AssemblyFileVersionAttribute;
					if ((attribute != null)) {
						return attribute.Version;
					}
				}
				// Falls back to the assembly version. A SecurityException from this call is
				// swallowed, and the method then returns an empty string.
				try {
					return assembly.GetName().Version.ToString();
				} catch (System.Security.SecurityException) {

				}
			}

			// Also the result for a null assembly.
			return string.Empty;
		}

		internal static string GetAssemblyName(global::System.Reflection.Assembly assembly)
		{
			// FullName has the form "Name, Version=…, Culture=…, PublicKeyToken=…", so the text
			// before the first comma is the simple name. Unlike GetAssemblyFileVersion, a null
			// assembly throws here.
			string fullName = assembly.FullName;
			string[] words = fullName.Split(',');
			return words[0];
		}

		internal static string GetMachineName()
		{
			// Starts empty so that a failed read of MachineName returns an empty string rather
			// than null.
			string returnString = "";
			try {
				returnString = Environment.MachineName;
			} catch {
				// Ignore exceptions in case caller doesn't have permission
			}
			return returnString;
		}

		public static string GetErrorCodeMessage(int errorCode)
		{
			// The code shown is a fixed prefix 01 and a zero-padded number. errorCode 7 gives
			// 01-007, while 1234 gives 01-1234, because D3 sets only a minimum width.
			return GetString(ErrorCodeMessage, string.Format(CultureInfo.InvariantCulture, "{0:D2}-{1:D3}", 1, errorCode));
		}

		public static string GetWebErrorCodeMessage(int errorCode)
		{
			string message = GetErrorCodeMessage(errorCode);
			// A null or empty message, such as one from a missing resource, is returned as is
			// instead of being wrapped.
			if (String.IsNullOrEmpty(message)) {
				return message;
			}
			// The web template receives the whole error message as {0}; this String.Format uses
			// the current culture implicitly.
			return String.Format(GetString(Exception_WebLicenseMessage), message);
		}

		public static string GetEndApplicationMessage(PowerToolsLicense license, Type componentType)
		{
			// Stays null when no check fails, so a null return means there is no message for a
			// license that is present, valid and unexpired.
			string errorMessage = null;
			string ownerName = componentType.Name;
			if (license.IsEmpty) {
				errorMessage = GetString(Exception_NoLicense, ownerName);
			} else if (!license.Exist) {
				errorMessage = GetString(Exception_LicenseNotExist, ownerName);
			} else if (!license.Valid) {
				errorMessage = GetString(Exception_LicenseInvalid, ownerName);
			} else if (license.Expired) {
				// The expired message takes no owner name.
				errorMessage = GetString(Exception_LicenseExpired);
			}
			return errorMessage;
		}

		public static string GetWebEndApplicationMessage(PowerToolsLicense license, Type componentType)
		{
			string message = GetEndApplicationMessage(license, componentType);
			// Passes a null message through unchanged so callers can still test for the absence of
			// a message.
			if (String.IsNullOrEmpty(message)) {
				return message;
			}
			return String.Format(GetString(Exception_WebLicenseMessage), message);
		}
	}
}
