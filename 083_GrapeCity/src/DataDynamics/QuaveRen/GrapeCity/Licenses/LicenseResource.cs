/*
 * Builds the localized text, icons and classification for a license dialog and for license error
 * messages, all drawn from one resource table. Each public text method reads a PowerToolsLicense's
 * state (usage mode, IsEmpty, Exist, Valid, FullFunction, Expired, term key) and runs a fixed
 * order of checks to pick one resource key. It then fills that key's placeholders with names, line
 * breaks or day counts. The design-time and runtime branches choose different keys, and each
 * rejects some states with InvalidOperationException. All lookups share one lazily created
 * ResourceManager and the optional Culture override, and helper methods format assembly names,
 * versions and product keys for the detail block.
 */
namespace DataDynamics.QuaveRen.GrapeCity.Licenses
{
    using System;
    using System.Text;
    using System.Globalization;
    using System.Data;
    using System.Resources;
    using System.Reflection;
    using System.ComponentModel;
    using System.IO;
    using System.Security;
    using global::GrapeCity.Licenses;

#region License dialog.
    [SmartAssembly.Attributes.DoNotObfuscate]
    internal static class LicenseResource
    {
        #region Constant.
        /// <summary>
        /// Each constant's value equals its name and is the key of a string in the resource table;
        /// changing a value without changing the matching resource entry makes GetString return
        /// null for it.
        /// </summary>
        private const string DialogText = "DialogText";
        private const string OKButtonText = "OKButtonText";
        private const string AboutButtonText = "AboutButtonText";
        private const string DesignNotExistHeader = "DesignNotExistHeader";
        private const string DesignNotExistBody = "DesignNotExistBody";
        private const string DesignInvalidHeader = "DesignInvalidHeader";
        private const string DesignInvalidBody = "DesignInvalidBody";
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
        private const string DesignLinkRuntimeLicense = "DesignLinkRuntimeLicense";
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
        private const string RunBodyDetailHeader = "RunBodyDetailHeader";
        private const string RunBodyDetailLicenseLocation = "RunBodyDetailLicenseLocation";
        private const string RunBodyDetailAssembly = "RunBodyDetailAssembly";
        private const string RunBodyDetailAssemblyVersion = "RunBodyDetailAssemblyVersion";
        private const string RunBodyDetailBuildDate = "RunBodyDetailBuildDate";
        private const string RunBodyDetailBuildMachine = "RunBodyDetailBuildMachine";
        private const string RunBodyDetailProductKey = "RunBodyDetailProductKey";
        private const string ErrorCodeMessage = "ErrorCodeMessage";
        private const string Exception_NoLicense = "Exception_NoLicense";
        private const string Exception_LicenseNotExist = "Exception_LicenseNotExist";
        private const string Exception_LicenseInvalid = "Exception_LicenseInvalid";
        private const string Exception_LicenseExpired = "Exception_LicenseExpired";

        /// <summary>
        /// Executable name in the license information for designer.
        /// </summary>
        private const string DesignerLicenseExecutableName = "DesignerLicenseExecutableName";

        /// <summary>
        /// Executable name in the license information for runtime.
        /// </summary>
        private const string CoreLicenseExecutableName = "CoreLicenseExecutableName";

        /// <summary>
        /// The Type-based header overload uses this as the licensee name when no component type is
        /// given.
        /// </summary>
        private const string ProductName = "ProductName";
        private const string DesignTermHeader = "DesignTermHeader";
        private const string DesignTermBody = "DesignTermBody";
        private const string RunLinkTermActive = "RunLinkTermActive";
        private const string TermExpiredMessage = "TermExpiredMessage";
        #endregion // Constant.

        #region Resource acceccor.
        /// <summary>
        /// Culture for resource lookups; while it is null, ResourceManager falls back to the
        /// current UI culture.
        /// </summary>
        private static System.Globalization.CultureInfo resourceCulture;
        private static System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Created on first access and reused afterwards; because it is built from this class's
        /// type, it looks for the resource set named after LicenseResource in this class's
        /// assembly.
        /// </summary>
        private static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager(typeof(LicenseResource));
                return resourceMan;
            }
        }
        /// <summary>
        /// Setting this changes every later lookup, icons included, but not how format arguments
        /// are rendered, which always uses the current culture.
        /// </summary>
        internal static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        /// <summary>
        /// Icons are stored as stream resources; a missing entry gives null, and an entry of
        /// another type makes the cast throw InvalidCastException.
        /// </summary>
        internal static MemoryStream ErrorIcon
        {
            get
            {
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
        #endregion // Resource acceccor.

        #region Method.
        /// <summary>
        /// Returns null when the key is absent from the whole culture fallback chain.
        /// </summary>
        private static string GetString(string name)
        {
            return ResourceManager.GetString(name, Culture);
        }

        private static string GetString(string name, params object[] args)
        {
            // The lookup uses Culture, but the arguments are formatted with the current culture,
            // so numbers such as DaysLeft follow the thread's settings. A missing key gives a null
            // format, and string.Format then throws ArgumentNullException.
            string format = ResourceManager.GetString(name, Culture);
            return string.Format(System.Globalization.CultureInfo.CurrentCulture, format, args);
        }
#endregion // Method.
        /// <summary>
        /// Get an executable name in the license information for designer.
        /// </summary>
        public static string GetDesignerLicenseExecutableName()
        {
            return GetString(DesignerLicenseExecutableName);
        }

        /// <summary>
        /// Get an executable name in the license information for runtime.
        /// </summary>
        public static string GetCoreLicenseExecutableName()
        {
            return GetString(CoreLicenseExecutableName);
        }
        /// <summary>
        /// The first match wins: a term serial key is an Error even on an otherwise valid license,
        /// and so is an empty, missing or invalid one. An expired trial (not FullFunction) is a
        /// Warning. Everything else, such as an unexpired trial or a full license, is Info.
        /// </summary>
        public static LicenseDialogKind GetDialogKind(PowerToolsLicense license)
        {
            if (PowerToolsLicenseProvider.IsTermSerialKey(license.LicenseKey)) return LicenseDialogKind.Error;
            if (license.IsEmpty || !license.Exist || !license.Valid) return LicenseDialogKind.Error;
            if (!license.FullFunction && license.Expired) return LicenseDialogKind.Warning;
            return LicenseDialogKind.Info;
        }
        #region Alias to public.

        public static string GetDialogTitle()
        {
            return GetString(DialogText);
        }

        public static string GetDialogOKButtonText()
        {
            return GetString(OKButtonText);
        }

        /// <summary>
        /// Passes '&amp;' as the format argument, so the resource's placeholder receives that
        /// access-key prefix character.
        /// </summary>
        public static string GetDialogAboutButtonText()
        {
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

        public static string GetDialogHeaderText(Type componentType, PowerToolsLicense license)
        {
            return GetDialogHeaderText(componentType, license, Environment.NewLine);
        }

        /// <summary>
        /// Picks a display name, using the ProductName resource when componentType is null, then
        /// hands off to the string overload.
        /// </summary>
        public static string GetDialogHeaderText(Type componentType, PowerToolsLicense license,
            string newLine)
        {
            return GetDialogHeaderText(componentType == null ? GetString(ProductName) : componentType.Name, license,
                newLine);
        }

        public static string GetDialogHeaderText(string licenseeName, PowerToolsLicense license,
            string newLine)
        {
            // At design time, existence and validity are checked before the term key. A
            // full-function license has no design-time header and throws. A trial then picks its
            // header by Expired, and the unexpired one gets DaysLeft as its third format argument.
            if (license.UsageMode == LicenseUsageMode.Designtime)
            {
                if (!license.Exist)
                    return GetString(DesignNotExistHeader, licenseeName, newLine);
                if (!license.Valid)
                    return GetString(DesignInvalidHeader, licenseeName, newLine);
                if (PowerToolsLicenseProvider.IsTermSerialKey(license.LicenseKey))
                    return GetString(DesignTermHeader, licenseeName, newLine);
                if (license.FullFunction)
                    throw new InvalidOperationException();
                if (!license.Expired)
                    return GetString(DesignTrialNotExpiredHeader, licenseeName, newLine, license.DaysLeft);
                else
                    return GetString(DesignTrialExpiredHeader, licenseeName, newLine);
            }
            else
            {
                // At runtime an empty license gets a header with no arguments, and a missing or
                // invalid license gets the licensee name. A term key on a non-full license reuses
                // the not-exist header, and the unexpired-trial header receives only the line
                // break and DaysLeft.
                if (license.IsEmpty)
                    return GetString(RunNoLicenseHeader);
                if (!license.Exist)
                    return GetString(RunNotExistHeader, licenseeName, newLine);
                if (!license.Valid)
                    return GetString(RunInvalidHeader, licenseeName, newLine);
                if (!license.FullFunction)
                {
                    if (PowerToolsLicenseProvider.IsTermSerialKey(license.LicenseKey))
                        return GetString(RunNotExistHeader, licenseeName, newLine);
                    if (!license.Expired)
                        return GetString(RunTrialNotExpiredHeader, newLine, license.DaysLeft);
                    else
                        return GetString(RunTrialExpiredHeader, newLine);
                }
            }
            // Reached for a runtime full-function license that is not empty, exists and is valid,
            // since no header is defined for that state.
            throw new InvalidOperationException();
        }

        public static string GetDialogBodyText(Type componentType, PowerToolsLicense license,
            out LicenseDialogWebLinkTarget target)
        {
            return GetDialogBodyText(componentType, license, Environment.NewLine, out target);
        }

        public static string GetDialogBodyText(Type componentType, PowerToolsLicense license,
            string newLine, out LicenseDialogWebLinkTarget target)
        {
            // Set before any branch, so every return path that picks no link, such as a missing or
            // invalid license or any runtime state, reports None.
            target = LicenseDialogWebLinkTarget.None;
            if (license.UsageMode == LicenseUsageMode.Designtime)
            {
                if (!license.Exist)
                    return GetString(DesignNotExistBody);
                if (!license.Valid)
                    return GetString(DesignInvalidBody);
                // At design time a term key points to the activation page, and its body has two
                // line-break placeholders.
                if (PowerToolsLicenseProvider.IsTermSerialKey(license.LicenseKey))
                {
                    target = LicenseDialogWebLinkTarget.GotoWebActivation;
                    return GetString(DesignTermBody, newLine, newLine);
                }
                if (license.FullFunction)
                    throw new InvalidOperationException();
                if (!license.Expired)
                {
                    // A trial with more than three days left gets either the FAQ or the activation
                    // message. With three or fewer days left (for example DaysLeft 3), it always
                    // gets the shop message and link.
                    if (license.DaysLeft > 3)
                    {
                        // The seed is the current second, so calls within the same second pick the
                        // same message; Next(0, 2) yields only 0 or 1.
                        Random rnd = new Random(DateTime.Now.Second);
                        switch (rnd.Next(0, 2))
                        {
                        case 0:
                            target = LicenseDialogWebLinkTarget.GotoWebFAQ;
                            return GetString(DesignTrialNotExpiredBodyFAQ);
                        case 1:
                            target = LicenseDialogWebLinkTarget.GotoWebActivation;
                            return GetString(DesignTrialNotExpiredBodyActivation);
                        default:
                            throw new InvalidOperationException();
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
                    // The expired-trial body has three line-break placeholders and always links to
                    // the shop.
                    return GetString(DesignTrialExpiredBody, newLine, newLine, newLine);
                }
            }
            else
            {
                // The runtime bodies read componentType.Name, so unlike the header overloads this
                // path needs a non-null componentType. Each runtime state here matches the header
                // chosen above, and a full license falls through to the throw.
                if (license.IsEmpty)
                    return GetString(RunNoLicenseBody, componentType.Name);
                if (!license.Exist)
                    return GetString(RunNotExistBody, componentType.Name);
                if (!license.Valid)
                    return GetString(RunInvalidBody, componentType.Name);
                if (!license.FullFunction) 
                {
                    if (PowerToolsLicenseProvider.IsTermSerialKey(license.LicenseKey))
                        return GetString(RunNotExistBody, componentType.Name);
                    if (!license.Expired)
                        return GetString(RunTrialNotExpiredBody, componentType.Name);
                    else
                        return GetString(RunTrialExpiredBody, componentType.Name);
                }
            }
            throw new InvalidOperationException();
        }

        public static string GetDialogActivateLinkText()
        {
            return GetString(DesignLinkRunActivateTool);
        }

        /// <summary>
        /// Get a web link text of the license dialog.
        /// </summary>
        public static string GetDialogTermActivateLinkText()
        {
            return GetString(RunLinkTermActive);
        }

        /// <summary>
        /// Get a web link text of the license dialog.
        /// </summary>
        public static string GetDialogWebLinkText(LicenseDialogWebLinkTarget target)
        {
            // Maps the target set by GetDialogBodyText to its link caption; None or any unlisted
            // value throws, so ask for a caption only when the body chose a target.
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
                    throw new InvalidOperationException();
            }
        }

        public static string GetDialogDetailInfo(Type componentType, PowerToolsLicense license,
            Assembly licenseLocation)
        {
            return GetDialogDetailInfo(componentType, license, licenseLocation, Environment.NewLine);
        }

        /// <summary>
        /// Builds the detail block one entry at a time, each followed by newLine. The license
        /// location comes first when an assembly is given, then the component's assembly name and
        /// file version. Machine name, compile date and product key are added only for a non-empty
        /// license.
        /// </summary>
        public static string GetDialogDetailInfo(Type componentType, PowerToolsLicense license,
            Assembly licenseLocation, string newLine)
        {
            StringBuilder builder = new StringBuilder();

            // License location.
            if (licenseLocation != null)
            {
                builder.Append(GetString(RunBodyDetailLicenseLocation, GetAssemblyName(licenseLocation)));
                builder.Append(newLine);
            }

            // Assembly.
            builder.Append(GetString(RunBodyDetailAssembly, GetAssemblyName(componentType.Assembly)));
            builder.Append(newLine);

            // Assembly version.
            builder.Append(GetString(RunBodyDetailAssemblyVersion, GetAssemblyFileVersion(componentType.Assembly)));
            builder.Append(newLine);

            if (!license.IsEmpty)
            {
                // Machine name.
                builder.Append(GetString(RunBodyDetailBuildMachine, license.ComputerName));
                builder.Append(newLine);

                // Datetime.
                builder.Append(GetString(RunBodyDetailBuildDate,
                    license.CompiledDate.ToString("yyyy-MM-dd")));
                builder.Append(newLine);

                // Product key.
                if (license.Exist && !license.FullFunction && !PowerToolsLicenseProvider.IsTermSerialKey(license.LicenseKey))
                {
                    // The full key is shown, grouped by FormatProductKey, only for an existing
                    // trial license whose key is not a term key.
                    builder.Append(GetString(RunBodyDetailProductKey,
                        FormatProductKey(license.LicenseKey)));
                    builder.Append(newLine);
                }
            }

            return builder.ToString();
        }

        public static string GetDialogDetailInfoForDesignerRuntimeLicense(Type componentType, PowerToolsLicense license, Assembly licenseLocation)
        {
            return GetDialogDetailInfoForDesignerRuntimeLicense(componentType, license, licenseLocation, Environment.NewLine);
        }

        /// <summary>
        /// Same layout as GetDialogDetailInfo, except for when the product key appears: here it is
        /// shown for an existing full-function license that has no runtime license, and it is
        /// masked.
        /// </summary>
        public static string GetDialogDetailInfoForDesignerRuntimeLicense(Type componentType, PowerToolsLicense license, Assembly licenseLocation, string newLine)
        {
            StringBuilder builder = new StringBuilder();

            // License location.
            if (licenseLocation != null)
            {
                builder.Append(GetString(RunBodyDetailLicenseLocation, GetAssemblyName(licenseLocation)));
                builder.Append(newLine);
            }

            // Assembly.
            builder.Append(GetString(RunBodyDetailAssembly, GetAssemblyName(componentType.Assembly)));
            builder.Append(newLine);

            // Assembly version.
            builder.Append(GetString(RunBodyDetailAssemblyVersion, GetAssemblyFileVersion(componentType.Assembly)));
            builder.Append(newLine);

            if (!license.IsEmpty)
            {
                // Machine name.
                builder.Append(GetString(RunBodyDetailBuildMachine, license.ComputerName));
                builder.Append(newLine);

                // Datetime.
                builder.Append(GetString(RunBodyDetailBuildDate,
                    license.CompiledDate.ToString("yyyy-MM-dd")));
                builder.Append(newLine);

                // Product key.
                if (license.Exist && license.FullFunction && !license.HasRunTimeLicense)
                {
                    // With a key of "111122223333444455556666" this line shows
                    // "1111-XXXX-XXXX-XXXX-XXXX-6666".
                    builder.Append(GetString(RunBodyDetailProductKey,
                        FormatAndMaskProductKey(license.LicenseKey)));
                    builder.Append(newLine);
                }
            }

            return builder.ToString();
        }

        #endregion // Alias to public.

        /// <summary>
        /// Prefers the AssemblyFileVersionAttribute value, then the version in the assembly's
        /// identity. It returns an empty string for a null assembly or when GetName throws
        /// SecurityException.
        /// </summary>
        internal static string GetAssemblyFileVersion(Assembly assembly)
        {
            if(assembly != null)
            {
                object[] obj = assembly.GetCustomAttributes(
                    typeof(AssemblyFileVersionAttribute), true);
                if (obj.Length > 0)
                {
                    // Only the first attribute found is read.
                    AssemblyFileVersionAttribute attribute = obj[0]
                        as AssemblyFileVersionAttribute;
                    if (attribute != null)
                        return attribute.Version;
                }
                try
                {
                    return assembly.GetName().Version.ToString();
                }
                catch (SecurityException)
                {
                    // Not caches GetName() exception.
                }
            }
            return string.Empty;
        }

        internal static string GetAssemblyName(Assembly assembly)
        {
            string value = assembly.FullName;
            return value.Split(',')[0];
        }

        /// <summary>
        /// Returns an empty string when reading the machine name throws.
        /// </summary>
        internal static string GetMachineName()
        {
            string value = "";
            try
            {
                value = Environment.MachineName;
            }
            catch
            {
                // ignore exception
            }
            return value;
        }

        /// <summary>
        /// Splits the first 24 characters into six groups of four joined by hyphens, so
        /// "111122223333444455556666" becomes "1111-2222-3333-4444-5555-6666". Characters after the
        /// 24th are dropped, and a shorter non-empty key makes Substring throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal static string FormatProductKey(string productKey)
        {
            if (string.IsNullOrEmpty(productKey))
                return string.Empty;
            string[] keys = new string[6];

            for (int i = 0; i < 6; i++)
                keys[i] = productKey.Substring(i * 4, 4);

            return string.Join("-", keys);
        }

        /// <summary>
        /// Uses the same grouping and the same 24-character minimum as FormatProductKey, but keeps
        /// only the first and last groups and writes "XXXX" for the four in between.
        /// </summary>
        internal static string FormatAndMaskProductKey(string productKey)
        {
            if (string.IsNullOrEmpty(productKey))
                return string.Empty;
            string[] keys = new string[6];

            for (int i = 0; i < 6; i++)
                if (i == 0 || i == 5)
                    keys[i] = productKey.Substring(i * 4, 4);
                else
                    keys[i] = "XXXX";

            return string.Join("-", keys);
        }
    
        /// <summary>
        /// Shows the code as a fixed group 1 and a three-digit number, so errorCode 7 becomes
        /// "01-007"; a value above 999 prints all its digits.
        /// </summary>
        public static string GetErrorCodeMessage(int errorCode)
        {
            return GetString(ErrorCodeMessage, string.Format("{0:D2}-{1:D3}", 1, errorCode));
        }

        public static string GetTermExpiredErrorMessage()
        {
            return GetString(TermExpiredMessage);
        }

        /// <summary>
        /// Checks run in order, so an empty license reports "no license" even though it would also
        /// fail the later checks. The expired message takes no name. A license that passes all four
        /// checks gets null, which callers must handle.
        /// </summary>
        public static string GetEndApplicationMessage(PowerToolsLicense license, Type componentType)
        {
            string text = null;

            if (license.IsEmpty)
            {
                text = GetString(Exception_NoLicense, componentType.Name);
            }
            else if (!license.Exist)
            {
                text = GetString(Exception_LicenseNotExist, componentType.Name);
            }
            else if (!license.Valid)
            {
                text = GetString(Exception_LicenseInvalid, componentType.Name);
            }
            else if (license.Expired)
                text = GetString(Exception_LicenseExpired);

            return text;
        }
    }
#endregion // License dialog.
}
