using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Resources;

namespace GrapeCity.Licenses
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class Strings
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Strings()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals((object)Strings.resourceMan, (object)null))
                {
                    ResourceManager manager = new ResourceManager("GrapeCity.Licenses.Strings", typeof(Strings).Assembly);
                    Strings.resourceMan = manager;
                }
                return Strings.resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get => Strings.resourceCulture;
            set => Strings.resourceCulture = value;
        }

        internal static string About_AssemblyVersionPrompt => Strings.ResourceManager.GetString("About_AssemblyVersionPrompt", Strings.resourceCulture);

        internal static string About_CompanyAddress => Strings.ResourceManager.GetString("About_CompanyAddress", Strings.resourceCulture);

        internal static string About_CopyRight => Strings.ResourceManager.GetString("About_CopyRight", Strings.resourceCulture);

        internal static string About_DialogTitle => Strings.ResourceManager.GetString("About_DialogTitle", Strings.resourceCulture);

        internal static string About_FileVersionPrompt => Strings.ResourceManager.GetString("About_FileVersionPrompt", Strings.resourceCulture);

        internal static string About_LawInformation => Strings.ResourceManager.GetString("About_LawInformation", Strings.resourceCulture);

        internal static string About_LicenseToPrompt => Strings.ResourceManager.GetString("About_LicenseToPrompt", Strings.resourceCulture);

        internal static string About_ManufacturerName => Strings.ResourceManager.GetString("About_ManufacturerName", Strings.resourceCulture);

        internal static string About_OKButtonCaption => Strings.ResourceManager.GetString("About_OKButtonCaption", Strings.resourceCulture);

        internal static string About_ProductKeyPrompt => Strings.ResourceManager.GetString("About_ProductKeyPrompt", Strings.resourceCulture);

        internal static string About_ProductName => Strings.ResourceManager.GetString("About_ProductName", Strings.resourceCulture);

        internal static string About_ProductSeries => Strings.ResourceManager.GetString("About_ProductSeries", Strings.resourceCulture);

        internal static string About_VersionPrompt => Strings.ResourceManager.GetString("About_VersionPrompt", Strings.resourceCulture);

        internal static string About_WebURL => Strings.ResourceManager.GetString("About_WebURL", Strings.resourceCulture);

        internal static UnmanagedMemoryStream AboutBoxBackground => Strings.ResourceManager.GetStream("AboutBoxBackground", Strings.resourceCulture);

        internal static UnmanagedMemoryStream OneGrapeIcon => Strings.ResourceManager.GetStream("OneGrapeIcon", Strings.resourceCulture);
    }
}
