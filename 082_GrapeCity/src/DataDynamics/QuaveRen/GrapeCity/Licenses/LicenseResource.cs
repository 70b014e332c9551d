/*
 * Turns a license's state into the localized texts of a license dialog: its kind, title, header,
 * body, web link label, detail block and end-of-application message. Every text is read by key
 * from one lazily created resource manager, in the culture held by Culture, and keys with
 * placeholders are filled through string.Format. The kind, header and body methods walk the same
 * chain of checks on the license (empty, exists, valid, term key, full function, expired) in a
 * fixed order, split into design-time and run-time use. GetDialogBodyText also reports which web
 * link the dialog should offer, and GetDialogWebLinkText turns that target into a link label.
 */
using System;
using System.Text;
using System.Reflection;
using System.ComponentModel;

using GrapeCity.Licenses;

namespace DataDynamics.QuaveRen.GrapeCity.Licenses
{
	[SmartAssembly.Attributes.DoNotObfuscate]
	static class LicenseResource
	{
		#region Const

		/// <summary>
		/// Each constant is a resource key looked up by GetString, and its value must match a name
		/// in the resources bound to this type, or the lookup returns null.
		/// </summary>
		const string DialogText = "DialogText";
		const string OKButtonText = "OKButtonText";
		const string AboutButtonText = "AboutButtonText";
		const string DesignNotExistHeader = "DesignNotExistHeader";

		const string DesignNotExistBody = "DesignNotExistBody";
		const string DesignInvalidHeader = "DesignInvalidHeader";
		const string DesignInvalidBody = "DesignInvalidBody";
		const string DesignTrialNotExpiredHeader = "DesignTrialNotExpiredHeader";
		const string DesignTrialNotExpiredBodyFAQ = "DesignTrialNotExpiredBodyFAQ";
		const string DesignTrialNotExpiredBodyActivation = "DesignTrialNotExpiredBodyActivation";
		const string DesignTrialNotExpiredBodyShop = "DesignTrialNotExpiredBodyShop";
		const string DesignTrialExpiredHeader = "DesignTrialExpiredHeader";
		const string DesignTrialExpiredBody = "DesignTrialExpiredBody";
		const string DesignLinkRunActivateTool = "DesignLinkRunActivateTool";
		const string DesignLinkFAQ = "DesignLinkFAQ";
		const string DesignLinkActivation = "DesignLinkActivation";
		const string DesignLinkShop = "DesignLinkShop";
		const string DesignLinkRuntimeLicense = "DesignLinkRuntimeLicense";
		const string RunNoLicenseHeader = "RunNoLicenseHeader";
		const string RunNoLicenseBody = "RunNoLicenseBody";
		const string RunNotExistHeader = "RunNotExistHeader";
		const string RunNotExistBody = "RunNotExistBody";
		const string RunInvalidHeader = "RunInvalidHeader";
		const string RunInvalidBody = "RunInvalidBody";
		const string RunTrialNotExpiredHeader = "RunTrialNotExpiredHeader";
		const string RunTrialNotExpiredBody = "RunTrialNotExpiredBody";
		const string RunTrialExpiredHeader = "RunTrialExpiredHeader";
		const string RunTrialExpiredBody = "RunTrialExpiredBody";
		const string RunBodyDetailHeader = "RunBodyDetailHeader";
		const string RunBodyDetailLicenseLocation = "RunBodyDetailLicenseLocation";
		const string RunBodyDetailAssembly = "RunBodyDetailAssembly";
		const string RunBodyDetailAssemblyVersion = "RunBodyDetailAssemblyVersion";
		const string RunBodyDetailBuildDate = "RunBodyDetailBuildDate";
		const string RunBodyDetailBuildMachine = "RunBodyDetailBuildMachine";
		const string RunBodyDetailProductKey = "RunBodyDetailProductKey";
		const string ErrorCodeMessage = "ErrorCodeMessage";
		const string Exception_NoLicense = "Exception_NoLicense";
		const string Exception_LicenseNotExist = "Exception_LicenseNotExist";
		const string Exception_LicenseInvalid = "Exception_LicenseInvalid";
		const string Exception_LicenseExpired = "Exception_LicenseExpired";
		const string DesignerLicenseExecutableName = "DesignerLicenseExecutableName";
		const string CoreLicenseExecutableName = "CoreLicenseExecutableName";
		const string ProductName = "ProductName";
		const string DesignTermHeader = "DesignTermHeader";
		const string DesignTermBody = "DesignTermBody";
		const string RunLinkTermActive = "RunLinkTermActive";
		const string TermExpiredMessage = "TermExpiredMessage";

		#endregion

		#region Resource Methods

		/// <summary>
		/// Shared with QuaveRenLicenseResource, whose Culture property forwards here, so
		/// setting either one changes the texts of both classes.
		/// </summary>
		static System.Globalization.CultureInfo resourceCulture;
		/// <summary>
		/// A null value leaves the choice to the resource manager, which then uses the current UI
		/// culture; this value only picks which resource texts are used, not number formatting,
		/// which GetString does with CurrentCulture.
		/// </summary>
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

		static System.Resources.ResourceManager resourceMan;

		/// <summary>
		/// Created on first access from the resources whose base name follows this type's full
		/// name, then reused by every later lookup.
		/// </summary>
		static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new System.Resources.ResourceManager(typeof(LicenseResource));
				return resourceMan;
			}
		}

		/// <summary>
		/// This and the three icon properties below return null when the named resource is missing,
		/// and a resource stored under that name as another type fails the cast with
		/// InvalidCastException.
		/// </summary>
		internal static System.IO.MemoryStream ErrorIcon
		{
			get
			{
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
	
		/// <summary>
		/// Returns null when the key is missing, and callers pass that null on unchanged.
		/// </summary>
		static string GetString(string name)
		{
			return ResourceManager.GetString(name, Culture);
		}

		/// <summary>
		/// The template is chosen by Culture but its placeholders are filled with CurrentCulture
		/// formatting, so a number such as DaysLeft follows the thread's culture. A missing key
		/// leaves format null and string.Format then throws ArgumentNullException, and a template
		/// with more placeholders than args throws FormatException.
		/// </summary>
		static string GetString(string name,params object[] args)
		{
			string format = ResourceManager.GetString(name,Culture);
			return string.Format(System.Globalization.CultureInfo.CurrentCulture, format,args);
		}
		#endregion

		#region Public Methods
		public static string GetDesignerLicenseExecutableName()
		{
			return GetString(DesignerLicenseExecutableName);
		}

		public static string GetCoreLicenseExecutableName()
		{
			return GetString(CoreLicenseExecutableName);
		}

		/// <summary>
		/// Checks run in order and the first match wins: a term serial key is Error even when the
		/// license is otherwise valid; an empty, missing or invalid license is Error; an expired
		/// trial (not full function) is Warning; anything else, including a full license or a trial
		/// with days left, is Info.
		/// </summary>
		public static LicenseDialogKind GetDialogKind(PowerToolsLicense license)
		{
			if (PowerToolsLicenseProvider.IsTermSerialKey(license.LicenseKey))
				return LicenseDialogKind.Error;

			if ((license.IsEmpty || !license.Exist) || !license.Valid)
				return LicenseDialogKind.Error;
			else if (!license.FullFunction && license.Expired)
				return LicenseDialogKind.Warning;

			return LicenseDialogKind.Info;
		}

		public static string GetDialogTitle()
		{
			return GetString(DialogText);
		}

		public static string GetDialogOKButtonText()
		{
			return GetString(OKButtonText);
		}

		public static string GetDialogAboutButtonText()
		{
			// Uses '&' as the access-key prefix, the marker Windows Forms controls read to
			// underline the following letter.
			return GetDialogAboutButtonText('&');
		}

		public static string GetDialogAboutButtonText(char accessKeyPrefix)
		{
			// The prefix character fills placeholder {0} of the resource template, so a UI that
			// reads a different marker can pass its own.
			return GetString(AboutButtonText, accessKeyPrefix);
		}
	
		public static string GetDialogDetailHeaderText()
		{
			return GetString(RunBodyDetailHeader);
		}

		public static string GetDialogHeaderText(Type componentType, PowerToolsLicense license)
		{
			return GetDialogHeaderText(componentType, license, System.Environment.NewLine);
		}

		public static string GetDialogHeaderText(Type componentType, PowerToolsLicense license, string newLine)
		{
			// A null componentType falls back to the ProductName resource as the licensee name.
			return GetDialogHeaderText(componentType == null ? GetString(ProductName) : componentType.Name, license, newLine);
		}

		/// <summary>
		/// Only valid for a license that needs a dialog: design time checks not-exist, invalid,
		/// term key, then trial; run time checks empty, not-exist, invalid, then trial. A valid
		/// full-function license without a term key matches no branch and reaches the throw. For
		/// example, a design-time trial with DaysLeft 12 gives DesignTrialNotExpiredHeader filled
		/// with the licensee name, the newline and 12.
		/// </summary>
		public static string GetDialogHeaderText(string licenseeName, PowerToolsLicense license, string newLine)
		{
			if (license.UsageMode == LicenseUsageMode.Designtime)
			{
				if (!license.Exist)
					return GetString(DesignNotExistHeader, licenseeName, newLine);
				else if (!license.Valid)
					return GetString(DesignInvalidHeader, licenseeName, newLine);
				else if (PowerToolsLicenseProvider.IsTermSerialKey(license.LicenseKey))
					return GetString(DesignTermHeader, licenseeName, newLine);
				else if (!license.FullFunction)
				{
					if (!license.Expired)
						return GetString(DesignTrialNotExpiredHeader, licenseeName, newLine, license.DaysLeft);
					else
						return GetString(DesignTrialExpiredHeader, licenseeName, newLine);
				}
			}
			else
			{
				// An empty license at run time gets a fixed header with no placeholders, unlike
				// every other header here.
				if (license.IsEmpty)
					return GetString(RunNoLicenseHeader);
				else if (!license.Exist)
					return GetString(RunNotExistHeader, licenseeName, newLine);
				else if (!license.Valid)
					return GetString(RunInvalidHeader, licenseeName, newLine);
				else if (!license.FullFunction)
				{
					// At run time a term key is checked only inside the trial branch and reuses
					// the not-exist header. The run-time trial headers take no licensee name, so
					// their templates begin at the newline placeholder.
					if (PowerToolsLicenseProvider.IsTermSerialKey(license.LicenseKey))
						return GetString(RunNotExistHeader, licenseeName, newLine);
					else if (!license.Expired)
						return GetString(RunTrialNotExpiredHeader, newLine, license.DaysLeft);
					else
						return GetString(RunTrialExpiredHeader, newLine);
				}
			}

			// InvalidOperationException signals that the license matched none of the dialog cases.
			throw new System.InvalidOperationException();
		}

		public static string GetDialogBodyText(Type componentType, PowerToolsLicense license, out LicenseDialogWebLinkTarget target)
		{
			return GetDialogBodyText(componentType, license, System.Environment.NewLine, out target);
		}
	
		/// <summary>
		/// target starts as None and changes only in the design-time branches, so a run-time body
		/// never carries a web link.
		/// </summary>
		public static string GetDialogBodyText(Type componentType, PowerToolsLicense license, string newLine, out LicenseDialogWebLinkTarget target)
		{
			target = LicenseDialogWebLinkTarget.None;

			if (license.UsageMode == LicenseUsageMode.Designtime)
			{
				if (!license.Exist)
					return GetString(DesignNotExistBody);
				else if(!license.Valid)
				{
					return GetString(DesignInvalidBody);
				}
				else if (PowerToolsLicenseProvider.IsTermSerialKey(license.LicenseKey))
				{
					target = LicenseDialogWebLinkTarget.GotoWebActivation;
					// The term body template takes the newline twice, as placeholders {0} and {1}.
					return GetString(DesignTermBody, newLine, newLine);
				}
				else if (!license.FullFunction)
				{
					if (!license.Expired)
					{
                        // With more than three days left the body picks either the FAQ or the
                        // activation text. With three or fewer days, or once the trial has
                        // expired, it points to the shop.
                        if (license.DaysLeft > 3)
                        {
                            // Seeded with the current second, so calls within the same second make
                            // the same choice; Next(0, 2) returns only 0 or 1, the two cases
                            // below.
                            Random r = new Random(System.DateTime.Now.Second);
                            switch (r.Next(0, 2))
                            {
                                case 0: target = LicenseDialogWebLinkTarget.GotoWebFAQ;
                                    return GetString(DesignTrialNotExpiredBodyFAQ);
                                case 1: target = LicenseDialogWebLinkTarget.GotoWebActivation;
                                    return GetString(DesignTrialNotExpiredBodyActivation);
                            }
                        }
                        else
                        {
                            target = LicenseDialogWebLinkTarget.GotoWebShop;
                            return GetString(DesignTrialNotExpiredBodyShop);
                        }
                    }
                    else
                    {
                        target = LicenseDialogWebLinkTarget.GotoWebShop;
                        // The expired-trial body template takes three newline placeholders.
                        return GetString(DesignTrialExpiredBody, newLine, newLine, newLine);
                    }
                }
			}
			else
			{
				// Run-time bodies read componentType.Name, so componentType must not be null here,
				// unlike the header overload, which falls back to ProductName.
				if (license.IsEmpty)
					return GetString(RunNoLicenseBody,componentType.Name);
				else if (!license.Exist)
					return GetString(RunNotExistBody, componentType.Name);
				else if (!license.Valid)
					return GetString(RunInvalidBody, componentType.Name);
				else if (!license.FullFunction)
				{
					if (PowerToolsLicenseProvider.IsTermSerialKey(license.LicenseKey))
						return GetString(RunNotExistBody, componentType.Name);
					else if (!license.Expired)
						return GetString(RunTrialNotExpiredBody, componentType.Name);
					else
						return GetString(RunTrialExpiredBody, componentType.Name);
				}
			}

			// As with the header, a valid full-function license falls through to this exception.
			throw new System.InvalidOperationException();
		}

		public static string GetDialogActivateLinkText()
		{
			return GetString(DesignLinkRunActivateTool);
		}
	
		public static string GetDialogTermActivateLinkText()
		{
			return GetString(RunLinkTermActive);
		}
		
		/// <summary>
		/// Maps the target reported by GetDialogBodyText to its link label. None, and any value not
		/// listed, throws, so callers should ask only when the body set a target.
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

                case LicenseDialogWebLinkTarget.GoForRuntimeLicense:
                    return GetString(DesignLinkRuntimeLicense);

                default:
					throw new System.InvalidOperationException();
			}
		}

		public static string GetDialogDetailInfo(Type componentType, PowerToolsLicense license, System.Reflection.Assembly licenseLocation)
		{
			return GetDialogDetailInfo(componentType, license, licenseLocation,System.Environment.NewLine);
		}

		/// <summary>
		/// Builds one line per fact, each ended with newLine: the license location (only when
		/// given), then the component assembly's name and file version. For a non-empty license it
		/// then adds the build machine, the compile date as yyyy-MM-dd and, for an existing trial
		/// that is not a term key, the product key.
		/// </summary>
		public static string GetDialogDetailInfo(Type componentType, PowerToolsLicense license, System.Reflection.Assembly licenseLocation,string newLine)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			if(licenseLocation != null)
			{
                sb.Append(GetString(RunBodyDetailLicenseLocation, GetAssemblyName(licenseLocation)));
				sb.Append(newLine);
			}

            // componentType must not be null, because its assembly supplies the name and version
            // lines.
            sb.Append(GetString(RunBodyDetailAssembly, GetAssemblyName(componentType.Assembly)));
            sb.Append(newLine);
            
            sb.Append(GetString(RunBodyDetailAssemblyVersion, GetAssemblyFileVersion(componentType.Assembly)));
            sb.Append(newLine);

            if (!license.IsEmpty)
            {
                sb.Append(GetString(RunBodyDetailBuildMachine, license.ComputerName));
                sb.Append(newLine);

                sb.Append(GetString(RunBodyDetailBuildDate, license.CompiledDate.ToString("yyyy-MM-dd")));
                sb.Append(newLine);

                // The key is shown in full here, whereas the designer runtime variant masks it.
                if (license.Exist && !license.FullFunction && !PowerToolsLicenseProvider.IsTermSerialKey(license.LicenseKey))
                {
                    sb.Append(GetString(RunBodyDetailProductKey, FormatProductKey(license.LicenseKey)));
                    sb.Append(newLine);
                }
            }

			return sb.ToString();
		}

        public static string GetDialogDetailInfoForDesignerRuntimeLicense(Type componentType, PowerToolsLicense license, System.Reflection.Assembly licenseLocation)
        {
            return GetDialogDetailInfoForDesignerRuntimeLicense(componentType, license, licenseLocation, System.Environment.NewLine);
        }

        /// <summary>
        /// Same layout as GetDialogDetailInfo, except that the product key line appears for an
        /// existing full-function license with no run-time license, with its middle segments
        /// masked.
        /// </summary>
        public static string GetDialogDetailInfoForDesignerRuntimeLicense(Type componentType, PowerToolsLicense license, System.Reflection.Assembly licenseLocation, string newLine)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            if (licenseLocation != null)
            {
                sb.Append(GetString(RunBodyDetailLicenseLocation, GetAssemblyName(licenseLocation)));
                sb.Append(newLine);
            }

            sb.Append(GetString(RunBodyDetailAssembly, GetAssemblyName(componentType.Assembly)));
            sb.Append(newLine);

            sb.Append(GetString(RunBodyDetailAssemblyVersion, GetAssemblyFileVersion(componentType.Assembly)));
            sb.Append(newLine);

            if (!license.IsEmpty)
            {
                sb.Append(GetString(RunBodyDetailBuildMachine, license.ComputerName));
                sb.Append(newLine);

                sb.Append(GetString(RunBodyDetailBuildDate, license.CompiledDate.ToString("yyyy-MM-dd")));
                sb.Append(newLine);

                if (license.Exist && license.FullFunction && !license.HasRunTimeLicense)
                {
                    sb.Append(GetString(RunBodyDetailProductKey, FormatAndMaskProductKey(license.LicenseKey)));
                    sb.Append(newLine);
                }
            }

            return sb.ToString();
        }

		/// <summary>
		/// Prefers the AssemblyFileVersion attribute and, without one, falls back to the version in
		/// the assembly name. A null assembly, or a SecurityException while reading the name, gives
		/// an empty string.
		/// </summary>
		internal static string GetAssemblyFileVersion(Assembly assembly)
		{
			if (assembly != null)
			{
				System.Object[] attributes = assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyFileVersionAttribute), true);
				if (attributes.Length > 0)
				{
					System.Reflection.AssemblyFileVersionAttribute attrib = (System.Reflection.AssemblyFileVersionAttribute)attributes[0];
					return attrib.Version;
				}
				else
				{
					try
					{
						return assembly.GetName().Version.ToString();
					}
					catch (System.Security.SecurityException)
					{
					}
				}
			}

			return System.String.Empty;
		}

		/// <summary>
		/// Keeps the simple name before the first comma of the full name, so "Foo, Version=…,
		/// Culture=neutral" gives "Foo"; the assembly must not be null.
		/// </summary>
		internal static string GetAssemblyName(Assembly assembly)
		{
			string fullName = assembly.FullName;
			return fullName.Split(',')[0];
		}

		/// <summary>
		/// Any exception while reading Environment.MachineName yields an empty string instead.
		/// </summary>
		internal static string GetMachineName()
		{
			string machineName = "";
			try
			{
				machineName = System.Environment.MachineName;
			}
			catch{}

			return machineName;
		}

		/// <summary>
		/// Splits the first 24 characters into six groups of four joined by hyphens, so
		/// "AAAABBBBCCCCDDDDEEEEFFFF" becomes "AAAA-BBBB-CCCC-DDDD-EEEE-FFFF". Null or empty gives
		/// an empty string. A non-empty key shorter than 24 characters makes Substring throw
		/// ArgumentOutOfRangeException, and any characters past the 24th are dropped.
		/// </summary>
		internal static string FormatProductKey(string productKey)
		{
			if (string.IsNullOrEmpty(productKey))
				return string.Empty;
			string[] segments = new string[6];
			for (int i = 0; i < 6; i++)
			{
				segments[i] = productKey.Substring(i * 4, 4);
			}
			return string.Join("-", segments);
		}
        /// <summary>
        /// Same 24-character layout and length rule as FormatProductKey, so the example key becomes
        /// "AAAA-XXXX-XXXX-XXXX-XXXX-FFFF".
        /// </summary>
        internal static string FormatAndMaskProductKey(string productKey)
        {
            if (string.IsNullOrEmpty(productKey))
                return string.Empty;
            string[] segments = new string[6];
            for (int i = 0; i < 6; i++)
            {
                if (i == 0 || i == 5) //Mask all secment except the first segment and the last one to keep the most of information human-readable
                    segments[i] = productKey.Substring(i * 4, 4);
                else
                    segments[i] = "XXXX";
            }
            return string.Join("-", segments);
        }

		public static string GetErrorCodeMessage(int errorCode)
		{
			// The code is prefixed with 1 and padded to two and three digits, so error code 7
			// becomes "01-007". D3 only sets a minimum width, so 1234 becomes "01-1234".
			return GetString(ErrorCodeMessage, string.Format("{0:D2}-{1:D3}", 1, errorCode));
		}

		public static string GetTermExpiredErrorMessage()
		{
			return GetString(TermExpiredMessage);
		}

        /// <summary>
        /// Returns null when the license is non-empty, exists, is valid and has not expired; the
        /// expired message is the only one that takes no component name.
        /// </summary>
        public static string GetEndApplicationMessage(PowerToolsLicense license, Type componentType)
		{
			string message = null;

			if(license.IsEmpty)
                message = GetString(Exception_NoLicense, componentType.Name);
			else if (!license.Exist)
				message = GetString(Exception_LicenseNotExist, componentType.Name);
			else if (!license.Valid)
                message = GetString(Exception_LicenseInvalid, componentType.Name);
			else if (license.Expired)
                message = GetString(Exception_LicenseExpired);
			
			return message;
		}
		#endregion
	}
}
