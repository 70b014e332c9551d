namespace GrapeCity.QuaveRen.Aspnetcore.Designer
{
    using System.CodeDom.Compiler;

    [GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class LicenseResources
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal LicenseResources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    resourceMan = new System.Resources.ResourceManager("GrapeCity.QuaveRen.Aspnetcore.Designer.LicenseResources", typeof(LicenseResources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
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

        internal static string LicenseGuid
        {
            get
            {
                return ResourceManager.GetString("License_GUID", resourceCulture);
            }
        }

        internal static string LicenseProductName
        {
            get
            {
                return ResourceManager.GetString("License_ProductName", resourceCulture);
            }
        }
    }
}
