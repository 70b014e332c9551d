/*
 * Turns a license's state into the localized text, icons and link choices that a license dialog
 * shows. Every string comes from one lazily created ResourceManager, keyed by the private name
 * constants and looked up in Culture; a null Culture means the thread's UI culture. When arguments
 * are given, the text is filled in with string.Format. The header and body methods walk the same
 * ladder of checks: usage mode, then emptiness (at runtime), existence, validity, full function
 * and expiry. The body method also reports which web link to offer, and GetDialogWebLinkText turns
 * that into link text. Detail and end-of-application messages add assembly names, file versions
 * and build data.
 */
namespace GrapeCity.Licenses {
    using System;
    using SmartAssembly.Attributes;
    using System.Reflection;
    using System.IO;
    using System.Text;
    using System.ComponentModel;
    using System.Globalization;

    [DoNotObfuscate]
    internal static class LicenseResource {
        public static LicenseDialogKind GetDialogKind(PowerToolsLicense license) {
            // Error takes priority, so an empty, missing or invalid license is Error even if it is
            // also an expired trial.
            if (license.IsEmpty || !license.Exist || !license.Valid) return LicenseDialogKind.Error;
            // Only a license that is not full-function and has expired is a Warning; a
            // full-function or unexpired license falls to Info.
            if (!license.FullFunction && license.Expired) return LicenseDialogKind.Warning;
            return LicenseDialogKind.Info;
        }

        /// <summary>
        /// Created on first use by the ResourceManager property and then reused for every lookup.
        /// </summary>
        private static System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// Stays null until Culture is set, and a null culture makes ResourceManager use the
        /// current thread's UI culture.
        /// </summary>
        private static System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Resource key names; each value equals the constant's name, so the resource entry and the
        /// constant must be renamed together, and a key absent from the resources makes GetString
        /// return null.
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
        private const string QuaveRenProfessionalComponnetsMessage = "QuaveRenProfessionalComponnetsMessage";

        /// <summary>
        /// These keys are mutable static fields rather than constants, but they are used the same
        /// way, as resource names passed to GetString.
        /// </summary>
        private static string PDFExportComponent = "PDFExportComponent";
        private static string ReportDesignerComponent = "ReportDesignerComponent";
        private static string ReportSilverlightViewerComponent = "ReportSilverlightViewerComponent";
        private static string ReportWebViewerComponent = "ReportWebViewerComponent";
        private static string QuaveRenSalesEmail = "QuaveRenSalesEmail";
        private static string QuaveRenOrderUrl = "QuaveRenOrderUrl";
        private static string OrText = "OrText";
        private static string OrderOnlineText = "OrderOnlineText";
        private static string QuaveRenSupportEmail = "QuaveRenSupportEmail";
        private static string QuaveRenFAQUrl = "QuaveRenFAQUrl";
        private static string QuaveRenActivationUrl = "QuaveRenActivationUrl";
        private static string QuaveRenShopUrl = "QuaveRenShopUrl";

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        private static System.Resources.ResourceManager ResourceManager {
            // The resource base name comes from typeof(LicenseResource), that is, the class's full
            // name within its own assembly.
            get {
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager(typeof(LicenseResource));
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Looks up a localized resource of type System.IO.MemoryStream.
        /// </summary>
        internal static System.IO.MemoryStream ErrorIcon {
            // GetObject returns null for a missing name and the cast lets null through, so callers
            // must handle a null stream; a resource of another type would throw
            // InvalidCastException.
            get {
                object obj = ResourceManager.GetObject("error", resourceCulture);
                return ((System.IO.MemoryStream)(obj));
            }
        }

        /// <summary>
        /// Looks up a localized resource of type System.IO.MemoryStream.
        /// </summary>
        internal static System.IO.MemoryStream InfoIcon {
            get {
                object obj = ResourceManager.GetObject("info", resourceCulture);
                return ((System.IO.MemoryStream)(obj));
            }
        }

        /// <summary>
        /// Looks up a localized resource of type System.IO.MemoryStream.
        /// </summary>
        internal static System.IO.MemoryStream WarningIcon {
            get {
                object obj = ResourceManager.GetObject("warning", resourceCulture);
                return ((System.IO.MemoryStream)(obj));
            }
        }

        /// <summary>
        /// Looks up a localized resource of type System.IO.MemoryStream.
        /// </summary>
        internal static System.IO.MemoryStream GrapeCityIcon {
            get {
                object obj = ResourceManager.GetObject("GrapeCity", resourceCulture);
                return ((System.IO.MemoryStream)(obj));
            }
        }

        /// <summary>
        /// Looks up a localized resource of type System.IO.MemoryStream.
        /// </summary>
        internal static System.IO.MemoryStream PDFExport {
            // The component images follow the same pattern as the dialog icons and share the same
            // null behaviour.
            get {
                object obj = ResourceManager.GetObject("PDFExport", resourceCulture);
                return ((System.IO.MemoryStream)(obj));
            }
        }

        /// <summary>
        /// Looks up a localized resource of type System.IO.MemoryStream.
        /// </summary>
        internal static System.IO.MemoryStream ReportDesigner {
            get {
                object obj = ResourceManager.GetObject("ReportDesigner", resourceCulture);
                return ((System.IO.MemoryStream)(obj));
            }
        }

        /// <summary>
        /// Looks up a localized resource of type System.IO.MemoryStream.
        /// </summary>
        internal static System.IO.MemoryStream ReportSilverlightViewer {
            get {
                object obj = ResourceManager.GetObject("ReportSilverlightViewer", resourceCulture);
                return ((System.IO.MemoryStream)(obj));
            }
        }

        /// <summary>
        /// Looks up a localized resource of type System.IO.MemoryStream.
        /// </summary>
        internal static System.IO.MemoryStream ReportWebViewer {
            get {
                object obj = ResourceManager.GetObject("ReportWebViewer", resourceCulture);
                return ((System.IO.MemoryStream)(obj));
            }
        }

        /// <summary>
        /// Calls that pass only a name bind to this overload, so their text is returned unformatted
        /// and braces in it stay literal; a missing key yields null.
        /// </summary>
        private static string GetString(string name) {
            return ResourceManager.GetString(name, Culture);
        }

        /// <summary>
        /// The template is filled with args using the current culture, so numbers such as DaysLeft
        /// format per the thread's culture; a missing template makes string.Format throw
        /// ArgumentNullException.
        /// </summary>
        private static string GetString(string name, params object[] args) {
            string text = ResourceManager.GetString(name, Culture);
            return string.Format(System.Globalization.CultureInfo.CurrentCulture, text, args);
        }

        /// <summary>
        /// Each of these wrappers returns one unformatted string, or null if its key is absent.
        /// </summary>
        public static string GetQuaveRenFAQUrl() {
            return GetString(QuaveRenFAQUrl);
        }

        public static string GetQuaveRenActivationUrl() {
            return GetString(QuaveRenActivationUrl);
        }

        public static string GetQuaveRenShopUrl() {
            return GetString(QuaveRenShopUrl);
        }

        public static string GetQuaveRenProfessionalComponnetsMessage() {
            return GetString(QuaveRenProfessionalComponnetsMessage);
        }

        public static string GetQuaveRenSalesEmail() {
            return GetString(QuaveRenSalesEmail);
        }

        public static string GetQuaveRenOrderUrl() {
            return GetString(QuaveRenOrderUrl);
        }

        public static string GetOrText() {
            return GetString(OrText);
        }
        public static string GetOrderOnlineText() {
            return GetString(OrderOnlineText);
        }

        public static string GetQuaveRenSupportEmail() {
            return GetString(QuaveRenSupportEmail);
        }

        public static string GetPDFExportComponentName() {
            return GetString(PDFExportComponent);
        }

        public static string GetReportDesignerComponentName() {
            return GetString(ReportDesignerComponent);
        }

        public static string GetReportSilverlightViewerComponentName() {
            return GetString(ReportSilverlightViewerComponent);
        }

        public static string GetReportWebViewerComponentName() {
            return GetString(ReportWebViewerComponent);
        }

        /// <summary>
        /// Full function alone decides the title: any license that is not full-function gets the
        /// trial title, whether or not it exists, is valid or has expired.
        /// </summary>
        public static string GetDialogTitle(PowerToolsLicense license) {
            if (!license.FullFunction) return GetString(TrialVersion);
            return GetString(DialogText);
        }
        public static string GetDialogOKButtonText() {
            return GetString(OKButtonText);
        }
        public static string GetDialogAboutButtonText() {
            // Supplies '&', the Windows Forms access-key marker, as format argument 0 of the
            // about-button template.
            return GetDialogAboutButtonText('&');
        }
        public static string GetDialogAboutButtonText(char accessKeyPrefix) {
            return GetString(AboutButtonText, accessKeyPrefix);
        }

        public static string GetDialogDetailHeaderText() {
            return GetString(RunBodyDetailHeader);
        }
        public static string GetDialogComponentListHeaderText() {
            return GetString(RunBodyComponentHeader);
        }

        public static string GetDialogHeaderText(Type componentType, PowerToolsLicense license) {
            // Uses Environment.NewLine as the line separator that the templates receive as an
            // argument.
            return GetDialogHeaderText(componentType, license, Environment.NewLine);
        }

        /// <summary>
        /// The first matching check wins, so a license that is both missing and invalid gets the
        /// missing text. Example: at design time, an existing, valid, limited, unexpired license
        /// with DaysLeft 12 yields DesignTrialNotExpiredHeader formatted with (name, newLine, 12).
        /// </summary>
        public static string GetDialogHeaderText(Type componentType, PowerToolsLicense license, string newLine) {
            string componentName = componentType.Name;
            // Any usage mode other than Designtime, that is Runtime, takes the else branch.
            if (license.UsageMode == LicenseUsageMode.Designtime) {
                // At design time there is no IsEmpty check, so an empty license goes through the
                // Exist and Valid checks instead.
                if (!license.Exist) return GetString(DesignNotExistHeader, componentName, newLine);
                if (!license.Valid) return GetString(DesignInvalidHeader, componentName, newLine);
                if (license.FullFunction) {
                    // A valid full-function PRO license has no header text here and throws
                    // InvalidOperationException, so callers must keep that case away.
                    if (license.IsPRO) throw new System.InvalidOperationException();
                    return GetString(DesignTrialNeverExpiredHeader, componentName, newLine);
                } else {
                    if (!license.Expired)
                        return GetString(DesignTrialNotExpiredHeader, componentName, newLine, license.DaysLeft);
                    return GetString(DesignTrialExpiredHeader, componentName, newLine);
                }
            } else {
                // The runtime no-license header is the only one formatted without any arguments.
                if (license.IsEmpty) return GetString(RunNoLicenseHeader);
                if (!license.Exist) return GetString(RunNotExistHeader, componentName, newLine);
                if (!license.Valid) return GetString(RunInvalidHeader, componentName, newLine);
                if (license.FullFunction) {
                    if (license.IsPRO) throw new System.InvalidOperationException();
                    // Runtime trial headers omit the component name, so newLine becomes argument
                    // 0.
                    return GetString(RunTrialNeverExpiredHeader, newLine);
                } else {
                    if (!license.Expired)
                        return GetString(RunTrialNotExpiredHeader, newLine, license.DaysLeft);
                    return GetString(RunTrialExpiredHeader, newLine);
                }
            }
        }


        public static string GetDialogBodyText(Type componentType, PowerToolsLicense license, out LicenseDialogWebLinkTarget target) {
            // Passes Environment.NewLine through; the out target is set exactly as in the full
            // overload.
            return GetDialogBodyText(componentType, license, Environment.NewLine, out target);
        }

        /// <summary>
        /// Assigning None first meets the out contract on every path. Only the three design-time
        /// trial branches change target, and each sets GotoWebShop; runtime and the design-time
        /// missing or invalid branches leave None.
        /// </summary>
        public static string GetDialogBodyText(Type componentType, PowerToolsLicense license, string newLine, out LicenseDialogWebLinkTarget target) {
            target = LicenseDialogWebLinkTarget.None;
            string componentName = componentType.Name;
            if (license.UsageMode == LicenseUsageMode.Designtime) {
                if (!license.Exist) return GetString(DesignNotExistBody);
                if (!license.Valid) return GetString(DesignInvalidBody);
                if (license.FullFunction) {
                    // This is the same PRO restriction as in the header method, so header and body
                    // throw for the same license.
                    if (license.IsPRO) throw new System.InvalidOperationException();
                    target = LicenseDialogWebLinkTarget.GotoWebShop;
                    return GetString(DesignTrialNeverExpiredBody);
                } else {
                    if (!license.Expired) {
                        target = LicenseDialogWebLinkTarget.GotoWebShop;
                        // For an unexpired design-time trial, the shop body receives DaysLeft as
                        // argument 0.
                        return GetString(DesignTrialNotExpiredBodyShop, license.DaysLeft);
                    }
                    target = LicenseDialogWebLinkTarget.GotoWebShop;
                    // The expired design-time body receives newLine three times, as arguments 0 to
                    // 2, so the template can place line breaks without hard-coding them.
                    return GetString(DesignTrialExpiredBody, newLine, newLine, newLine);
                }
            } else {
                // Runtime bodies take only the component name, as argument 0, and leave target as
                // None, so no web link is offered.
                if (license.IsEmpty) return GetString(RunNoLicenseBody, componentType.Name);
                if (!license.Exist) return GetString(RunNotExistBody, componentName);
                if (!license.Valid) return GetString(RunInvalidBody, componentName);
                if (license.FullFunction) {
                    if (license.IsPRO) throw new System.InvalidOperationException();
                    return GetString(RunTrialNeverExpiredBody, componentName);
                } else {
                    // Runtime trial bodies do not receive DaysLeft, unlike the design-time shop
                    // body.
                    if (!license.Expired) return GetString(RunTrialNotExpiredBody, componentName);
                    return GetString(RunTrialExpiredBody, componentName);
                }
            }
        }

        public static string GetDialogActivateLinkText() {
            return GetString(DesignLinkRunActivateTool);
        }


        /// <summary>
        /// Maps a target from GetDialogBodyText to link text. None, or any other value, throws
        /// InvalidOperationException, so callers should ask only when the target is not None.
        /// </summary>
        public static string GetDialogWebLinkText(LicenseDialogWebLinkTarget target) {
            switch (target) {
                case LicenseDialogWebLinkTarget.GotoWebFAQ:
                    return GetString(DesignLinkFAQ);
                case LicenseDialogWebLinkTarget.GotoWebActivation:
                    return GetString(DesignLinkActivation);
                case LicenseDialogWebLinkTarget.GotoWebShop:
                    return GetString(DesignLinkShop);
            }
            throw new System.InvalidOperationException();
        }

        public static string GetDesignLinkFAQ() {
            return GetString(DesignLinkFAQ);
        }

        public static string GetDialogDetailInfo(Type componentType, PowerToolsLicense license, Assembly licenseLocation, object instance) {
            // Passes Environment.NewLine as the line separator.
            return GetDialogDetailInfo(componentType, license, licenseLocation, Environment.NewLine, instance);
        }

        /// <summary>
        /// Builds up to four lines, each ending with newLine, including the last. Example: with no
        /// location, a null instance and an empty license, the result is exactly two lines, the
        /// assembly name and the version.
        /// </summary>
        public static string GetDialogDetailInfo(Type componentType, PowerToolsLicense license, Assembly licenseLocation, string newLine, object instance) {
            System.Text.StringBuilder info = new System.Text.StringBuilder();
            // The license-location line appears only when an assembly is given.
            if (licenseLocation != null) {
                info.Append(GetString(RunBodyDetailLicenseLocation, GetAssemblyName(licenseLocation)));
                info.Append(newLine);
            }
            // instance.GetType() is the runtime type, which may be a subclass declared in another
            // assembly, so it is preferred over componentType.
            if (instance != null) {
                info.Append(GetString(RunBodyDetailAssembly, GetAssemblyName(instance.GetType().Assembly)));
            } else {
                info.Append(GetString(RunBodyDetailAssembly, GetAssemblyName(componentType.Assembly)));
            }
            info.Append(newLine);
            if (instance != null) {
                info.Append(GetString(RunBodyDetailAssemblyVersion, GetAssemblyFileVersion(instance.GetType().Assembly)));
            } else {
                info.Append(GetString(RunBodyDetailAssemblyVersion, GetAssemblyFileVersion(componentType.Assembly)));
            }
            info.Append(newLine);
            // ComputerName and CompiledDate are read only for a non-empty license.
            if (!license.IsEmpty) {
                info.Append(GetString(RunBodyDetailBuildMachine, license.ComputerName));
                info.Append(newLine);
                // The fixed invariant-culture pattern keeps the build date independent of the
                // user's culture and calendar.
                info.Append(GetString(RunBodyDetailBuildDate, license.CompiledDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
                info.Append(newLine);
            }
            return info.ToString();
        }

        /// <summary>
        /// Keeps the first and last four characters and masks the middle with a fixed pattern of
        /// any length. Example: 'ABCDEFGHIJ' becomes 'ABCD-****-****-****-****-GHIJ', and five
        /// characters overlap, giving 'ABCD-…-BCDE'. Keys of four characters or fewer come back
        /// unmasked, and a null key throws NullReferenceException.
        /// </summary>
        private static string FormatProductKey(string key) {
            if (key.Length > 4)
                return key.Substring(0, 4) + "-****-****-****-****-" + key.Substring(key.Length - 4, 4);
            else return key;
        }

        /// <summary>
        /// Prefers the AssemblyFileVersionAttribute value, then the assembly's identity version; a
        /// null assembly, or a SecurityException from GetName, yields an empty string.
        /// </summary>
        internal static string GetAssemblyFileVersion(Assembly assembly) {
            if (assembly != null) {
                object[] attributes = assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyFileVersionAttribute), true);
                // If the first attribute found is not of the expected type, the as-cast gives null
                // and the identity version is used.
                if (attributes.Length > 0) {
                    System.Reflection.AssemblyFileVersionAttribute attribute = attributes[0] as System.Reflection.AssemblyFileVersionAttribute;
                    if (attribute != null) return attribute.Version;
                }
                try {
                    return assembly.GetName().Version.ToString();
                } catch (System.Security.SecurityException) {
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// FullName has the form 'Name, Version=…, Culture=…, PublicKeyToken=…', so the text before
        /// the first comma is the simple name, for example 'MyLib'. A null assembly throws
        /// NullReferenceException.
        /// </summary>
        internal static string GetAssemblyName(Assembly assembly) {
            string a = assembly.FullName;
            return a.Split(new char[]{','})[0];
        }

        internal static string GetMachineName() {
            string name = "";
            // Any exception while reading MachineName is swallowed, leaving the empty string.
            try {
                name = System.Environment.MachineName;
            } catch {
            }
            return name;
        }

        public static string GetErrorCodeMessage(int errorCode) {
            // The code is a fixed 01 prefix plus errorCode padded to at least three digits: 7
            // gives '01-007', and 1234 gives '01-1234' because D3 is only a minimum width. The
            // explicit object[] is passed straight through as args.
            return GetString(ErrorCodeMessage, new object[] { string.Format(CultureInfo.InvariantCulture, "{0:D2}-{1:D3}", 1, errorCode) });
        }

        public static string GetWebErrorCodeMessage(int errorCode) {
            string message = GetErrorCodeMessage(errorCode);
            // A null or empty lookup is returned unchanged instead of being wrapped.
            if (string.IsNullOrEmpty(message)) return message;
            // The code message fills argument 0 of the web template; this outer Format uses the
            // current culture, and a missing template makes it throw.
            return string.Format(GetString(Exception_WebLicenseMessage), message);
        }

        /// <summary>
        /// Checks run empty, missing, invalid, then expired, and the first match wins. A present,
        /// valid, unexpired license yields null. Unlike GetDialogKind, expiry here counts even for
        /// a full-function license, and the expired message receives no component name.
        /// </summary>
        public static string GetEndApplicationMessage(PowerToolsLicense license, Type componentType) {
            string message = null;
            string componentName = componentType.Name;
            if (license.IsEmpty) {
                message = GetString(Exception_NoLicense, componentName);
            } else if (!license.Exist) {
                message = GetString(Exception_LicenseNotExist, componentName);
            } else if (!license.Valid) {
                message = GetString(Exception_LicenseInvalid, componentName);
            } else if (license.Expired) message = GetString(Exception_LicenseExpired);
            return message;
        }

        public static string GetWebEndApplicationMessage(PowerToolsLicense license, Type componentType) {
            string message = GetEndApplicationMessage(license, componentType);
            // Null or empty is passed straight through, so callers test the result the same way as
            // GetEndApplicationMessage's.
            if (string.IsNullOrEmpty(message)) return message;
            return string.Format(GetString(Exception_WebLicenseMessage), message);
        }
    }
}
