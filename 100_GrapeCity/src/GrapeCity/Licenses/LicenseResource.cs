/*
 * Maps license state and component types to localized dialog titles, headers, bodies, link
 * captions, detail lines and end-of-application messages, and serves image streams, all read from
 * one lazily created ResourceManager. Every text lookup goes through one of the two GetString
 * overloads, which use the shared Culture override for the lookup but the current culture for
 * number formatting. The header and body builders branch first on design time versus any other
 * usage mode. They then test emptiness, existence, validity, full function and expiry in that
 * fixed order, so each test runs only after the earlier ones have passed. GetDialogBodyText also
 * reports through its out parameter which web link goes with the text, and GetDialogWebLinkText
 * turns that target into a caption.
 */
namespace GrapeCity.Licenses {
    using System;
    using System.IO;
    using System.Globalization;
    using System.Reflection;    
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Resources;
    using System.Security.Policy;
    using System.Diagnostics.CodeAnalysis;
	using System.Text;

    /// <summary>
    ///   Provides strongly typed string for license related resources.
    /// </summary>
    internal static class LicenseResource {
        
        /// <summary>
        /// Culture override for every lookup in this class; while it is null, ResourceManager falls
        /// back to the calling thread's CurrentUICulture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Created on first access by the ResourceManager property and reused for all later
        /// lookups.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Each constant's value equals its own name and is the resource key passed to GetString,
        /// so changing a value breaks the lookup unless the resource entry is renamed to match.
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
        /// These keys are static fields filled by the static constructor rather than constants, but
        /// the getters use them exactly like the constant keys.
        /// </summary>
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
        /// Runs once before the class is first used and gives each non-constant key its own name,
        /// so no getter ever sees these fields as null.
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

        private static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(resourceMan, null))) {
                    // The base name comes from the type's full name, and resources are searched in
                    // the assembly that holds this type and in its satellite assemblies.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(typeof(LicenseResource));
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   覆寫目前執行緒的 CurrentUICulture 屬性，對象為
        ///   使用這個強式型別資源類別的所有資源查閱。
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   尋詢類似 {氣球圖示} 的類型 系統.IO.MemoryStream 的當地語系化資源。
        /// </summary>
        internal static global::System.IO.MemoryStream ErrorIcon {
            get {
                // GetObject returns null for a missing key, and the cast passes that null through;
                // a resource of another type makes the cast throw InvalidCastException. Every
                // stream getter below follows this same pattern.
                object obj = ResourceManager.GetObject("error", resourceCulture);
                return ((global::System.IO.MemoryStream)(obj));
            }
        }
        
        /// <summary>
        ///   尋詢類似 {氣球圖示} 的類型 系統.IO.MemoryStream 的當地語系化資源。
        /// </summary>
        internal static global::System.IO.MemoryStream InfoIcon {
            get {
                object obj = ResourceManager.GetObject("info", resourceCulture);
                return ((global::System.IO.MemoryStream)(obj));
            }
        }
        
        /// <summary>
        ///   尋詢類似 {氣球圖示} 的類型 系統.IO.MemoryStream 的當地語系化資源。
        /// </summary>
        internal static global::System.IO.MemoryStream WarningIcon {
            get {
                object obj = ResourceManager.GetObject("warning", resourceCulture);
                return ((global::System.IO.MemoryStream)(obj));
            }
        }

        internal static global::System.IO.MemoryStream GrapeCityIcon {
            get {
                object obj = ResourceManager.GetObject("GrapeCity", resourceCulture);
                return ((global::System.IO.MemoryStream)(obj));
            }
        }

        internal static global::System.IO.MemoryStream PDFExport {
            get {
                object obj = ResourceManager.GetObject("PDFExport", resourceCulture);
                return ((global::System.IO.MemoryStream)(obj));
            }
        }

        internal static global::System.IO.MemoryStream DocxExport {
            get {
                object obj = ResourceManager.GetObject("DocxExport", resourceCulture);
                return ((global::System.IO.MemoryStream)(obj));
            }
        }

        internal static global::System.IO.MemoryStream ReportDesigner {
            get {
                object obj = ResourceManager.GetObject("ReportDesigner", resourceCulture);
                return ((global::System.IO.MemoryStream)(obj));
            }
        }

        internal static global::System.IO.MemoryStream ReportWebViewer {
            get {
                object obj = ResourceManager.GetObject("ReportWebViewer", resourceCulture);
                return ((global::System.IO.MemoryStream)(obj));
            }
        }

        internal static global::System.IO.MemoryStream ReportWebDesigner {
            get {
                object obj = ResourceManager.GetObject("ReportWebDesigner", resourceCulture);
                return ((global::System.IO.MemoryStream)(obj));
            }
        }

        internal static global::System.IO.MemoryStream ReportJSViewer {
            get {
                object obj = ResourceManager.GetObject("ReportJSViewer", resourceCulture);
                return ((global::System.IO.MemoryStream)(obj));
            }
        }

        /// <summary>
        /// Returns the raw resource text with no formatting, so any braces in it stay literal; the
        /// result is null if the key is missing.
        /// </summary>
        private static string GetString(string name)
        {
            return ResourceManager.GetString(name, Culture);
        }

        /// <summary>
        /// Looks the text up under Culture but formats it with CurrentCulture, so a number such as
        /// DaysLeft follows the thread's formatting culture even when Culture is overridden. A
        /// missing key leaves txt null and makes string.Format throw ArgumentNullException; a
        /// placeholder index beyond the args throws FormatException.
        /// </summary>
        private static string GetString(string name, params object[] args)
        {
            string txt = ResourceManager.GetString(name, Culture);
            return string.Format(System.Globalization.CultureInfo.CurrentCulture, txt, args);
        }
        
        /// <summary>
        /// The order of the checks decides severity. An empty, missing or invalid license is Error,
        /// and a license without full function that has expired is Warning. Everything else is
        /// Info, including a full-function license flagged Expired. Example: Exist true, Valid
        /// true, FullFunction false and Expired true gives Warning.
        /// </summary>
        public static LicenseDialogKind GetDialogKind(PowerToolsLicense license)
        {
            if (license.IsEmpty)
                return LicenseDialogKind.Error;
            if ((!license.Exist) || (!license.Valid))
                return LicenseDialogKind.Error;

            if(!license.FullFunction && license.Expired)
                return LicenseDialogKind.Warning;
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
        /// Any license without FullFunction gets the trial title; only full-function licenses use
        /// the normal dialog text.
        /// </summary>
        public static string GetDialogTitle(PowerToolsLicense license)
        {
            if (!license.FullFunction)
                return GetString(TrialVersion);
            return GetString(DialogText);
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
        /// The prefix character is substituted as {0} into the about-button text; the parameterless
        /// overload passes '&amp;'.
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

        public static string GetDialogHeaderText(Type componentType, PowerToolsLicense license)
        {
            return GetDialogHeaderText(componentType, license, Environment.NewLine);
        }

        /// <summary>
        /// Design time never checks IsEmpty, while every other usage mode, including runtime, takes
        /// the default branch, which does. Design-time texts get componentName as {0} and newLine
        /// as {1}. A full-function license that is also IsPRO throws InvalidOperationException in
        /// both branches, so callers must not ask for a header in that state.
        /// </summary>
        public static string GetDialogHeaderText(Type componentType, PowerToolsLicense license, string newLine)
        {
            string componentName = componentType.Name;
            switch (license.UsageMode)
            {
                case System.ComponentModel.LicenseUsageMode.Designtime:
                    if (!license.Exist)
                        return GetString(DesignNotExistHeader, componentName, newLine);
                    if (!license.Valid)
                        return GetString(DesignInvalidHeader, componentName, newLine);

                    if (license.FullFunction)
                    {
                        if (license.IsPRO)
                            throw new InvalidOperationException();
                        return GetString(DesignTrialNeverExpiredHeader, componentName, newLine);
                    }
                    if (!license.Expired)
                        return GetString(DesignTrialNotExpiredHeader, componentName, newLine, license.DaysLeft);
                    return GetString(DesignTrialExpiredHeader, componentName, newLine);
                default:
                    if (license.IsEmpty)
                        return GetString(RunNoLicenseHeader);
                    if (!license.Exist)
                        return GetString(RunNotExistHeader, componentName, newLine);
                    if (!license.Valid)
                        return GetString(RunInvalidHeader, componentName, newLine);

                    if (license.FullFunction)
                    {
                        if (license.IsPRO)
                            throw new InvalidOperationException();
                        // Runtime trial headers take no component name, so newLine is {0} here
                        // and, in the not-expired case below, DaysLeft is {1}.
                        return GetString(RunTrialNeverExpiredHeader, newLine);
                    }
                    if (!license.Expired)
                        return GetString(RunTrialNotExpiredHeader, newLine, license.DaysLeft);
                    return GetString(RunTrialExpiredHeader, newLine);
            }
        }

        public static string GetDialogBodyText(Type componentType, PowerToolsLicense license, out LicenseDialogWebLinkTarget target)
        {
            return GetDialogBodyText(componentType, license, Environment.NewLine, out target);
        }

        public static string GetDialogBodyText(Type componentType, PowerToolsLicense license, string newLine, out LicenseDialogWebLinkTarget target)
        {
            // Defaults to None; only the design-time trial branches below change it, so runtime
            // bodies never carry a link target.
            target = LicenseDialogWebLinkTarget.None;
            string componentName = componentType.Name;
            switch (license.UsageMode)
            {
                case LicenseUsageMode.Designtime:
                    if (!license.Exist)
                        return GetString(DesignNotExistBody);
                    if (!license.Valid)
                        return GetString(DesignInvalidBody);

                    if (license.FullFunction)
                    {
                        if (license.IsPRO)
                            throw new InvalidOperationException();
                        target = LicenseDialogWebLinkTarget.GotoWebShop;
                        return GetString(DesignTrialNeverExpiredBody);
                    }
                    if (!license.Expired)
                    {
                        target = LicenseDialogWebLinkTarget.GotoWebShop;
                        // DaysLeft is the only argument, {0}, of the shop-link body.
                        return GetString(DesignTrialNotExpiredBodyShop, license.DaysLeft);
                    }
                    target = LicenseDialogWebLinkTarget.GotoWebShop;
                // The same line break fills placeholders {0}, {1} and {2} of the expired-trial
                // body.
                return GetString(DesignTrialExpiredBody, newLine, newLine, newLine);
                default:
                    if (license.IsEmpty)
                        return GetString(RunNoLicenseBody, componentType.Name);
                    if (!license.Exist)
                        return GetString(RunNotExistBody, componentName);
                    if (!license.Valid)
                        return GetString(RunInvalidBody, componentName);

                    if (license.FullFunction)
                    {
                        if (license.IsPRO)
                            throw new InvalidOperationException();
                        return GetString(RunTrialNeverExpiredBody, componentName);
                    }
                    if (!license.Expired)
                        return GetString(RunTrialNotExpiredBody, componentName);

                    return GetString(RunTrialExpiredBody, componentName);
            }
            
        }

        public static string GetDialogActivateLinkText()
        {
            return GetString(DesignLinkRunActivateTool);
        }

        /// <summary>
        /// None, and any other value outside the three web targets, throws
        /// InvalidOperationException. A target left at None by GetDialogBodyText must therefore be
        /// filtered out before calling this.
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
                default:
                    throw new InvalidOperationException();
            }
        }

        public static string GetDesignLinkFAQ()
        {
            return GetString(DesignLinkFAQ);
        }

        public static string GetDialogDetailInfo(Type componentType, PowerToolsLicense license, Assembly licenseLocation, object instance)
        {
            return GetDialogDetailInfo(componentType, license, licenseLocation, Environment.NewLine, instance);
        }

        /// <summary>
        /// Builds one line per fact, each followed by newLine. It starts with the license assembly
        /// name if one is given, then the assembly name and file version of the instance's runtime
        /// type, falling back to componentType when instance is null. Build machine and build date
        /// come last, unless the license is empty. Using the instance's own type matters when it is
        /// a subclass defined in a different assembly from componentType. With a null
        /// licenseLocation, a null instance and an empty license, exactly two lines result.
        /// </summary>
        public static string GetDialogDetailInfo(Type componentType, PowerToolsLicense license, Assembly licenseLocation, string newLine, object instance)
        {
            StringBuilder txt = new StringBuilder();
            if (licenseLocation != null)
            {
                txt.Append(GetString(RunBodyDetailLicenseLocation, 
                    GetAssemblyName(licenseLocation)));
                txt.Append(newLine);
            }
            if (instance != null)
            {
                txt.Append(GetString(RunBodyDetailAssembly,
                    GetAssemblyName(instance.GetType().Assembly)));
            }
            else
            {
                txt.Append(GetString(RunBodyDetailAssembly,
                    GetAssemblyName(componentType.Assembly)));
            }
            txt.Append(newLine);
            if (instance != null)
            {
                txt.Append(GetString(RunBodyDetailAssemblyVersion,
                    GetAssemblyFileVersion(instance.GetType().Assembly)));
            }
            else
            {
                txt.Append(GetString(RunBodyDetailAssemblyVersion,
                    GetAssemblyFileVersion(componentType.Assembly)));
            }
            txt.Append(newLine);
            if (!license.IsEmpty)
            {
                txt.Append(GetString(RunBodyDetailBuildMachine,
                    license.ComputerName));
                txt.Append(newLine);
                txt.Append(GetString(RunBodyDetailBuildDate,
                    license.CompiledDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
                txt.Append(newLine);
            }
            return txt.ToString();
        }

        /// <summary>
        /// Keeps the first and last four characters around a fixed masked middle: the ten-character
        /// key ABCDEFGHIJ becomes ABCD-****-****-****-****-GHIJ. With five to seven characters the
        /// two ends overlap, and keys of four characters or fewer come back unchanged; a null key
        /// throws NullReferenceException.
        /// </summary>
        private static string FormatProductKey(string key)
        {
            if (key.Length > 4)
            {
                return key.Substring(0, 4) + "-****-****-****-****-" + key.Substring(key.Length - 4, 4);
            }
            return key;
        }

        /// <summary>
        /// Prefers the AssemblyFileVersionAttribute text, searching inherited attributes as well,
        /// and falls back to the version in the assembly's name. A null assembly, or a
        /// SecurityException while reading the name, yields an empty string.
        /// </summary>
        internal static string GetAssemblyFileVersion(Assembly assembly)
        {
            if (assembly != null)
            {
                object[] customAttributes =
                    assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
                if (customAttributes.Length != 0)
                {
                    AssemblyFileVersionAttribute attribute = customAttributes[0] as AssemblyFileVersionAttribute;
                    if (attribute != null)
                    {
                        return attribute.Version;
                    }
                }
                try
                {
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
            // Keeps the simple name before the first comma of the display name; for example, Foo,
            // Culture=neutral, PublicKeyToken=null gives Foo. A null assembly throws
            // NullReferenceException.
            return assembly.FullName.Split(',')[0];
        }

        internal static string GetMachineName()
        {
            string mc = "";
            // Any exception while reading the machine name is swallowed, which leaves the empty
            // string as the result.
            try
            {
                mc = Environment.MachineName;
            }
            catch
            {
            }
            return mc;
        }
        public static string GetErrorCodeMessage(int errorCode)
        {
            // Builds the code as a two-digit 1, a hyphen, and errorCode padded to at least three
            // digits: 7 gives 01-007, 42 gives 01-042 and 1234 gives 01-1234. The result becomes
            // {0} of the error-code text.
            return GetString(ErrorCodeMessage, string.Format(CultureInfo.InvariantCulture, "{0:D2}-{1:D3}", 1, errorCode));
        }

        public static string GetWebErrorCodeMessage(int errorCode)
        {
            var msg = GetErrorCodeMessage(errorCode);
            // An empty or missing error text is returned as is instead of being wrapped.
            if (string.IsNullOrEmpty(msg))
            {
                return msg;
            }
            // Wraps the message as {0} of the web text; this overload of string.Format formats
            // with the current culture.
            return string.Format(GetString(Exception_WebLicenseMessage), msg);
        }

        /// <summary>
        /// Returns the first matching problem message in the order empty, not existing, invalid,
        /// expired, and returns null when none applies. Unlike GetDialogKind, an expired
        /// full-function license still yields the expired message here. Only the expired message
        /// takes no component name.
        /// </summary>
        public static string GetEndApplicationMessage(PowerToolsLicense license, Type componentType)
        {
            string msg = null;
            if (license.IsEmpty)
                msg = GetString(Exception_NoLicense, componentType.Name);
            else if(!license.Exist)
                msg = GetString(Exception_LicenseNotExist, componentType.Name);
            else if(!license.Valid)
                msg = GetString(Exception_LicenseInvalid, componentType.Name);
            else if(license.Expired)
                msg = GetString(Exception_LicenseExpired);
	        return msg;
    	}

        public static string GetWebEndApplicationMessage(PowerToolsLicense license, Type componentType)
        {
            var msg = GetEndApplicationMessage(license, componentType);
            // A null result means no problem message applies, so it passes through without being
            // wrapped.
            if (string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            return string.Format(GetString(Exception_WebLicenseMessage), msg);
        }
    }
}
