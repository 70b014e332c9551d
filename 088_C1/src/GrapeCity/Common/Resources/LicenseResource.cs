/*
 * Supplies the localized strings, images and severity choice shown by the license dialog, reading
 * them all through one lazily created ResourceManager and an optional culture. Callers pass the
 * activation state, a bool that chooses between the Design-prefixed and Run-prefixed resource
 * keys, and a remaining-day count. The header and body methods turn these into formatted text, and
 * the body method also reports through an out value which web link should go with it. GetLinkText
 * turns that value back into link text, and BuildDetailText assembles a multi-line summary from
 * assembly, version and license fields. The Get* wrappers fix the line break to
 * Environment.NewLine, while the Format* and Build* variants take it as a parameter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Security;
using System.Text;

namespace GrapeCity.Common.Resources
{
    internal static class LicenseResource
    {
        /// <summary>
        /// Culture used for every lookup; when it is null, ResourceManager falls back to the
        /// current UI culture.
        /// </summary>
        private static CultureInfo _culture;
        /// <summary>
        /// Backing field for ResourceManager, created on first read of the property.
        /// </summary>
        private static ResourceManager _resourceMan;

        /// <summary>
        /// Resource key names. Several methods below pass the same key as an inline string literal
        /// rather than the constant, so a renamed resource must be updated in both places.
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
        private const string DesignProductExpiredHeader = "DesignProductExpiredHeader";
        private const string DesignProductExpiredBody = "DesignProductExpiredBody";
        private const string DesignProductActivatedHeader = "DesignProductActivatedHeader";
        private const string DesignProductActivatedBody = "DesignProductActivatedBody";
        private const string DesignLinkRunActivateTool = "DesignLinkRunActivateTool";
        private const string DesignLinkFAQ = "DesignLinkFAQ";
        private const string DesignLinkActivation = "DesignLinkActivation";
        private const string DesignLinkShop = "DesignLinkShop";
        private const string DesignLinkHowToActivate = "DesignLinkHowToActivate";
        private const string DesignLinkLicenseRenewal = "DesignLinkLicenseRenewal";
        private const string RunNotExistHeader = "RunNotExistHeader";
        private const string RunNotExistBody = "RunNotExistBody";
        private const string RunInvalidHeader = "RunInvalidHeader";
        private const string RunInvalidBody = "RunInvalidBody";
        private const string RunTrialNotExpiredHeader = "RunTrialNotExpiredHeader";
        private const string RunTrialNotExpiredBody = "RunTrialNotExpiredBody";
        private const string RunTrialExpiredHeader = "RunTrialExpiredHeader";
        private const string RunTrialExpiredBody = "RunTrialExpiredBody";
        private const string RunProductExpiredHeader = "RunProductExpiredHeader";
        private const string RunProductExpiredBody = "RunProductExpiredBody";
        private const string RunProductActivatedHeader = "RunProductActivatedHeader";
        private const string RunProductActivatedBody = "RunProductActivatedBody";
        private const string RunBodyDetailHeader = "RunBodyDetailHeader";
        private const string RunBodyDetailAssembly = "RunBodyDetailAssembly";
        private const string RunBodyDetailAssemblyVersion = "RunBodyDetailAssemblyVersion";
        private const string RunBodyDetailBuildDate = "RunBodyDetailBuildDate";
        private const string RunBodyDetailBuildMachine = "RunBodyDetailBuildMachine";
        private const string RunBodyDetailProductKey = "RunBodyDetailProductKey";
        private const string RunErrorCodeMessage = "ErrorCodeMessage";
        private const string ExceptionNoLicense = "Exception_NoLicense";
        private const string ExceptionLicenseNotExist = "Exception_LicenseNotExist";
        private const string ExceptionLicenseInvalid = "Exception_LicenseInvalid";
        private const string ExceptionLicenseExpired = "Exception_LicenseExpired";

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is built from this type, so its base name is this class's full name
                // and resources are looked up in this class's assembly.
                if (object.ReferenceEquals(_resourceMan, null))
                {
                    _resourceMan = new ResourceManager(typeof(LicenseResource));
                }
                return _resourceMan;
            }
            set
            {
                // Replaces the manager only when none exists yet or the new BaseName differs
                // ignoring case, so assigning one with the same base name keeps the existing
                // instance. Once a manager exists, a null value throws when its BaseName is read.
                if (_resourceMan == null || string.Compare(_resourceMan.BaseName, value.BaseName, true) != 0)
                {
                    _resourceMan = value;
                }
            }
        }

        internal static CultureInfo Culture { get => _culture; set => _culture = value; }
        /// <summary>
        /// Each image property looks up a named object in _culture and casts it to MemoryStream,
        /// which the dialog wraps in a Bitmap or Icon; the cast throws unless the resource yields a
        /// MemoryStream.
        /// </summary>
        internal static MemoryStream InfoImage => ((MemoryStream)(ResourceManager.GetObject("info", _culture)));
        internal static MemoryStream WarningImage => ((MemoryStream)(ResourceManager.GetObject("warning", _culture)));
        internal static MemoryStream ErrorImage => ((MemoryStream)(ResourceManager.GetObject("error", _culture)));
        internal static MemoryStream LicenseDialogLauncher => ((MemoryStream)(ResourceManager.GetObject("C1_Logomark", _culture)));

        private static string GetString(string name)
        {
            // Plain lookup with no formatting; a key absent from the resources gives null.
            return LicenseResource.ResourceManager.GetString(name, Culture);
        }

        private static string GetString(string name, params object[] args)
        {
            // The format text comes from Culture, but the arguments are formatted with
            // CurrentCulture, so numbers such as the remaining days follow the thread culture. A
            // missing key gives a null format, and string.Format then throws
            // ArgumentNullException.
            string format = LicenseResource.ResourceManager.GetString(name, Culture);
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }

        /// <summary>
        /// Both activated states map to Normal and both expired states to Compact; every other
        /// state, including NoLicense and InvalidLicense, falls to Hidden.
        /// </summary>
        public static ColorMode GetSeverity(ActivationState cond)
        {
            switch (cond)
            {
                case ActivationState.ProductActivated:
                case ActivationState.TrialActivated:
                    return ColorMode.Normal;
                case ActivationState.ProductExpired:
                case ActivationState.TrialExpired:
                    return ColorMode.Compact;
                default:
                    return ColorMode.Hidden;
            }
        }

        public static string GetDialogTitle()
        {
            return GetString("DialogText");
        }

        public static string GetOkButtonText()
        {
            return GetString("OKButtonText");
        }

        public static string GetAboutButtonText()
        {
            // Supplies '&', which WinForms button text treats as a mnemonic marker, as the single
            // format argument.
            return FormatAboutButtonText('&');
        }

        public static string FormatAboutButtonText(char ch)
        {
            return GetString("AboutButtonText", ch);
        }

        public static string GetRunDetailHeader()
        {
            return GetString(RunBodyDetailHeader);
        }

        public static string GetHeaderText(ProductInfo2 notifier, bool isTrial, ActivationState cond, int remainingDays)
        {
            return FormatHeaderText(notifier, isTrial, cond, remainingDays, Environment.NewLine);
        }

        public static string FormatHeaderText(ProductInfo2 notifier, bool isTrial, ActivationState cond, int remainingDays, string newLine)
        {
            // isTrial false selects the Design keys and true selects the Run keys. In each set the
            // default branch handles any state not listed, such as InvalidLicense. newLine and
            // remainingDays are format arguments, so the resource text decides where the break and
            // the day count appear.
            if (!isTrial)
            {
                switch (cond)
                {
                    case ActivationState.NoLicense:
                        return GetString("DesignNotExistHeader", notifier.ProductName, newLine);
                    default:
                        return GetString("DesignInvalidHeader", notifier.ProductName, newLine);
                    case ActivationState.TrialExpired:
                        return GetString("DesignTrialExpiredHeader", notifier.ProductName, newLine);
                    case ActivationState.TrialActivated:
                        // Arguments are product name, newLine and remainingDays in that order; for
                        // example, 12 remaining days fills the third placeholder with 12.
                        return GetString("DesignTrialNotExpiredHeader", notifier.ProductName, newLine, remainingDays);
                    case ActivationState.ProductExpired:
                        // The product expired and activated headers receive only the product name,
                        // with no break.
                        return GetString("DesignProductExpiredHeader", notifier.ProductName);
                    case ActivationState.ProductActivated:
                        return GetString("DesignProductActivatedHeader", notifier.ProductName);
                }
            }
            else
            {
                switch (cond)
                {
                    case ActivationState.NoLicense:
                        return GetString(RunNotExistHeader, notifier.ProductName, newLine);
                    default:
                        return GetString(RunInvalidHeader, notifier.ProductName, newLine);
                    case ActivationState.TrialExpired:
                        // Unlike the Design set, the run-time trial headers get no product name:
                        // the break is the first argument, and for TrialActivated the day count is
                        // the second.
                        return GetString(RunTrialExpiredHeader, newLine);
                    case ActivationState.TrialActivated:
                        return GetString(RunTrialNotExpiredHeader, newLine, remainingDays);
                    case ActivationState.ProductExpired:
                        return GetString(RunProductExpiredHeader, notifier.ProductName);
                    case ActivationState.ProductActivated:
                        return GetString(RunProductActivatedHeader, notifier.ProductName);
                }
            }
        }

        public static string GetBodyText(ProductInfo2 notifier, bool isTrial, ActivationState cond,
            int remainingDays, out ToolState linkKind)
        {
            return FormatBodyText(notifier, isTrial, cond, remainingDays, Environment.NewLine, out linkKind);
        }

        public static string FormatBodyText(ProductInfo2 notifier, bool isTrial, ActivationState cond,
            int remainingDays, string newLine, out ToolState linkKind)
        {
            // None is the starting value. It stays None for every Run state and for a Design
            // ProductActivated. The dialog shows its web link only when the value is not None, and
            // GetLinkText throws for None.
            linkKind = ToolState.None;
            if (!isTrial)
            {
                switch (cond)
                {
                    case ActivationState.NoLicense:
                        linkKind = ToolState.Disabled;
                        return GetString("DesignNotExistBody");
                    default:
                        linkKind = ToolState.Disabled;
                        return GetString("DesignInvalidBody");
                    case ActivationState.TrialExpired:
                        linkKind = ToolState.Focused;
                        // The resource receives three copies of newLine, one for each break
                        // placeholder it may use.
                        return GetString("DesignTrialExpiredBody", newLine, newLine, newLine);
                    case ActivationState.TrialActivated:
                        // With more than three days left the text is one of two variants chosen at
                        // random; at three days or fewer, including zero or negative counts, the
                        // shop text is used. For example, 4 goes to the random choice and 3 goes
                        // to the shop text.
                        if (remainingDays > 3)
                        {
                            var now = DateTime.Now;
                            // Seeding with the current second ties the choice to the clock.
                            // Next(0, 2) returns 0 or 1, and two calls made within the same second
                            // get the same variant.
                            var random = new Random(now.Second);
                            switch (random.Next(0, 2))
                            {
                                case 0:
                                    linkKind = ToolState.Hover;
                                    return GetString("DesignTrialNotExpiredBodyFAQ");
                                case 1:
                                default:
                                    linkKind = ToolState.Pressed;
                                    return GetString("DesignTrialNotExpiredBodyActivation");
                            }
                        }
                        else
                        {
                            linkKind = ToolState.Focused;
                            return GetString("DesignTrialNotExpiredBodyShop");
                        }
                    case ActivationState.ProductExpired:
                        linkKind = ToolState.Selected;
                        return GetString("DesignProductExpiredBody");
                    case ActivationState.ProductActivated:
                        return GetString(DesignProductActivatedBody, notifier.ProductName);
                }
            }
            else
            {
                // The Run set never changes linkKind. Most entries take the product name;
                // ProductExpired takes no argument.
                switch (cond)
                {
                    case ActivationState.NoLicense:
                        return GetString(RunNotExistBody, notifier.ProductName);
                    default:
                        return GetString(RunInvalidBody, notifier.ProductName);
                    case ActivationState.TrialExpired:
                        return GetString(RunTrialExpiredBody, notifier.ProductName);
                    case ActivationState.TrialActivated:
                        return GetString(RunTrialNotExpiredBody, notifier.ProductName);
                    case ActivationState.ProductExpired:
                        return GetString(RunProductExpiredBody);
                    case ActivationState.ProductActivated:
                        return GetString(RunProductActivatedBody, notifier.ProductName);
                }
            }
        }

        public static string GetActivateToolLinkText()
        {
            return GetString(DesignLinkRunActivateTool);
        }

        /// <summary>
        /// Turns the link kind chosen in FormatBodyText into its label: Hover gives FAQ, Pressed
        /// activation, Focused shop, Disabled how-to-activate and Selected renewal. None or any
        /// other value throws InvalidOperationException, so callers must check for None first.
        /// </summary>
        public static string GetLinkText(ToolState linkKind)
        {
            switch (linkKind)
            {
                case ToolState.Hover:
                    return GetString(DesignLinkFAQ);
                case ToolState.Pressed:
                    return GetString(DesignLinkActivation);
                case ToolState.Focused:
                    return GetString(DesignLinkShop);
                case ToolState.Disabled:
                    return GetString(DesignLinkHowToActivate);
                case ToolState.Selected:
                    return GetString(DesignLinkLicenseRenewal);
                default:
                    throw new InvalidOperationException();
            }
        }

        public static string GetDetailText(ProductInfo2 notifier, bool isTrial, ActivationState cond, DateTime? baseTime, string digitString, string productKey)
        {
            return BuildDetailText(notifier, isTrial, cond, baseTime, digitString, productKey, Environment.NewLine);
        }

        public static string BuildDetailText(ProductInfo2 notifier, bool isTrial, ActivationState cond, DateTime? baseTime, string digitString, string productKey, string newLine)
        {
            // Lines are separated by newLine; the product key line, when present, is last and has
            // no trailing break.
            var ret = new StringBuilder();

            // The assembly name comes from the notifier's runtime type, so a subclass defined in
            // another assembly reports that assembly.
            ret.Append(GetString(RunBodyDetailAssembly, GetAssemblyName(notifier.GetType().Assembly)));
            ret.Append(newLine);
            ret.Append(GetString(RunBodyDetailAssemblyVersion, notifier.ProductVersion));
            ret.Append(newLine);

            // NoLicense and InvalidLicense stop after the two assembly lines; every other state
            // adds the optional lines below.
            if (cond != ActivationState.NoLicense && cond != ActivationState.InvalidLicense)
            {
                if (!string.IsNullOrEmpty(digitString))
                {
                    // digitString fills the RunBodyDetailBuildMachine line and is skipped when it
                    // is null or empty.
                    ret.Append(GetString(RunBodyDetailBuildMachine, digitString));
                    ret.Append(newLine);
                }

                // Skipped when baseTime is null or DateTime.MinValue; otherwise the date is
                // written as yyyy-MM-dd in the invariant culture, so the layout does not change
                // with the user's locale.
                if (baseTime.HasValue && baseTime != DateTime.MinValue)
                {
                    ret.Append(GetString(RunBodyDetailBuildDate, baseTime.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
                    ret.Append(newLine);
                }

                // The key appears only for the two trial states and ProductActivated, never for
                // ProductExpired, and is grouped by FormatProductKey.
                if (cond == ActivationState.TrialActivated || cond == ActivationState.TrialExpired || cond == ActivationState.ProductActivated)
                {
                    if (!string.IsNullOrEmpty(productKey))
                    {
                        ret.Append(GetString(RunBodyDetailProductKey, FormatProductKey(productKey)));
                    }
                }
            }

            return ret.ToString();
        }

        /// <summary>
        /// Prefers the AssemblyFileVersionAttribute text and otherwise falls back to the assembly's
        /// Version. It returns an empty string for a null assembly or when reading the name raises
        /// SecurityException.
        /// </summary>
        internal static string GetAssemblyFileVersion(Assembly typeAssembly)
        {
            if (typeAssembly != null)
            {
                var an = typeAssembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
                if (an.Length > 0)
                {
                    if (an[0] is AssemblyFileVersionAttribute fileVersionAttribute)
                    {
                        return fileVersionAttribute.Version;
                    }
                }

                try
                {
                    return typeAssembly.GetName().Version.ToString();
                }
                catch (SecurityException)
                {
                }
            }

            return string.Empty;
        }

        internal static string GetAssemblyName(Assembly typeAssembly)
        {
            // FullName starts with the simple name and then comma-separated Version, Culture and
            // PublicKeyToken parts, so the first piece is the simple name, for example MyLib from
            // "MyLib, Version=..., Culture=neutral".
            return typeAssembly.FullName.Split(',')[0];
        }

        /// <summary>
        /// This machine's name, or an empty string when it cannot be read.
        /// </summary>
        internal static string GetMachineName()
        {
            try
            {
                return Environment.MachineName;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Splits the key into groups of four characters joined by hyphens, with a shorter last
        /// group. A 10-character key 1234567890 is read at offsets 0, 4 and 8, the last taking
        /// Math.Min(4, 2) = 2 characters, giving 1234-5678-90. Null or empty input gives an empty
        /// string.
        /// </summary>
        internal static string FormatProductKey(string productKey)
        {
            if (string.IsNullOrEmpty(productKey))
            {
                return string.Empty;
            }

            var ret = new List<string>();
            for (int i = 0; i < productKey.Length; i += 4)
            {
                ret.Add(productKey.Substring(i, Math.Min(4, productKey.Length - i)));
            }

            return string.Join("-", ret);
        }

        /// <summary>
        /// Builds a code from a fixed 1 padded to two digits and dateValue padded to at least
        /// three, using the invariant culture, then places it in the ErrorCodeMessage resource. For
        /// example, dateValue 7 gives 01-007 and 1234 gives 01-1234.
        /// </summary>
        public static string GetErrorCodeMessage(int dateValue)
        {
            return GetString(RunErrorCodeMessage,
                string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:D2}-{1:D3}", 1, dateValue));
        }
    }
}
