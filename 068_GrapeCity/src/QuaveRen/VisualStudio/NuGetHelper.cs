/*
 * Helpers for package tooling that derive prerelease suffixes and package version strings from
 * assembly versions. They also look up a package folder path in the machine registry and choose
 * the feed URL from user settings, falling back to a constant default. A second namespace adds
 * ProductEx, whose extra URL properties stay null unless overridden, and SplashForm, which fills
 * AboutBoxForm's abstract texts from resource strings and the running assembly's version.
 */
using System;
using System.Reflection;
using Microsoft.Win32;
using GrapeCity.QuaveRen.Design;

namespace GrapeCity.QuaveRen.VisualStudio
{
    internal static class NuGetHelper
    {
        /// <summary>
        /// Concatenates to the fixed string "QuaveRen14"; the number is not read from the assembly.
        /// </summary>
        internal static readonly string RegistryKey = "QuaveRen" + 14; // assembly version
        internal const string NuGetDefaultFeedURL = "https://www.nuget.org/api/v2/";

        internal static string GetArSuffix()
        {
            Version version = typeof(NuGetHelper).Assembly.GetName().Version;
            return version.Minor == 99 || version.Build == 1 ? "-alpha" : "-beta";
        }

        internal static string GetPackageVersion(Version version)
        {
            return version.Major + "." + version.Minor + "." + version.Build;
        }

        internal static string GetPackageVersion(Assembly assembly)
        {
            return assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
        }

        internal static bool IsNugetRegistryExists(string nugetKey, out string pathToPackages)
        {
            try
            {
                // Tries the 32-bit view under WOW6432Node first and falls back to the plain path;
                // OpenSubKey yields null for a missing key, so when both are missing registry is
                // null and the method returns false.
                using (RegistryKey registry = Registry.LocalMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\NuGet\\Repository") ?? Registry.LocalMachine.OpenSubKey("SOFTWARE\\NuGet\\Repository"))
                {
                    if (registry != null)
                    {
                        // A missing value yields null through the ?. operator, so the method
                        // returns true only when the value exists.
                        pathToPackages = registry.GetValue(nugetKey)?.ToString();
                        return pathToPackages != null;
                    }
                }
            }
            catch
            {
                // Unexpected exception or versions above 2019 doesn't have key in ragistry
            }

            pathToPackages = null;
            return false;
        }

        internal static string NuGetFeedURL()
        {
            string url = GlobalUserSettings.GetString("NuGetFeedURL", NuGetDefaultFeedURL);
            // Takes the value from GlobalUserSettings, passing the default, and falls back to the
            // default when the result is not a well-formed absolute URI, such as a bare host name
            // without a scheme.
            return Uri.IsWellFormedUriString(url, UriKind.Absolute) ? url : NuGetDefaultFeedURL;
        }
    }
}

namespace GrapeCity.Licenses
{
    internal abstract class ProductEx : GrapeCity.Common.Product
    {
        /// <summary>
        /// Get-only auto-property that ProductEx never assigns, so it returns null unless a derived
        /// type overrides it.
        /// </summary>
        public virtual string WebFAQUrl { get; }

        public virtual string WebActivationUrl { get; }

        public virtual string WebShopUrl { get; }
    }

    internal class SplashForm : AboutBoxForm
    {
        /// <summary>
        /// Shows the dialog modally without an owner and disposes it once ShowDialog returns;
        /// exceptions are swallowed, so a failure to show never propagates to the caller.
        /// </summary>
        public static void Show()
        {
            SplashForm form = new SplashForm();
            try
            {
                form.ShowDialog();
                form.Dispose();
            }
            catch (Exception)
            {
            }
        }

        public SplashForm()
        {
        }

        protected internal override string CopyrightYear
        {
            get
            {
                string str = "2019";
                return str;
            }
        }

        protected internal override string Title
        {
            get
            {
                string str = string.Format(Strings.About_DialogTitle, (object)ProductName);
                return str;
            }
        }

        protected internal override string ProductSeries
        {
            get
            {
                string str = Strings.About_ProductSeries;
                return str;
            }
        }

        protected internal override string ProductName
        {
            get
            {
                // Only the Major value, 14, is formatted into the product-name resource.
                var version = new Version(14, 0, 0, 0);
                string str = string.Format(Strings.About_ProductName, version.Major);
                return str;
            }
        }

        protected internal override string Copyright
        {
            get
            {
                string str = string.Format(Strings.About_CopyRight, ((object)CopyrightYear));
                return str;
            }
        }

        protected internal override string WebURL
        {
            get
            {
                string str = Strings.About_WebURL;
                return str;
            }
        }

        protected internal override string VersionPrompt
        {
            get
            {
                string str = Strings.About_VersionPrompt;
                return str;
            }
        }

        protected internal override string FileVersionPrompt
        {
            get
            {
                string str = Strings.About_FileVersionPrompt;
                return str;
            }
        }

        protected internal override string FileVersion
        {
            get
            {
                string str = GetVersion();
                return str;
            }
        }

        protected internal override string AssemblyVersionPrompt
        {
            get
            {
                string str = Strings.About_AssemblyVersionPrompt;
                return str;
            }
        }

        protected internal override string AssemblyVersion
        {
            get
            {
                string str = GetVersion();
                return str;
            }
        }

        protected internal override string ManufacturerName
        {
            get
            {
                string str = Strings.About_ManufacturerName;
                return str;
            }
        }

        protected internal override string CompanyAddress
        {
            get
            {
                string str = Strings.About_CompanyAddress;
                return str;
            }
        }

        protected internal override string LawInformation
        {
            get
            {
                string str = Strings.About_LawInformation;
                return str;
            }
        }

        protected internal override string OKButtonCaption
        {
            get
            {
                string str = Strings.About_OKButtonCaption;
                return str;
            }
        }

        private string GetVersion()
        {
            string str = GetType().Assembly.GetName().Version.ToString();
            return str;
        }
    }
}
