/*
 * Exposes two localized strings from an embedded resource set through static properties. One
 * ResourceManager is created on first use and cached in a static field, and each property reads
 * its string through it with the culture held in Culture. When Culture is null, the manager uses
 * the current UI culture.
 */
namespace GrapeCity.QuaveRen.ReportsCore.AssemblyResources
{
    using System.ComponentModel;
    using System.Resources;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class CommonResources
    {
        
        /// <summary>
        /// Stays null until the ResourceManager property is first read, then holds the one manager
        /// every string property shares.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CommonResources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Creation takes no lock, so two threads reading at the same moment may each build
                // a manager; the later assignment replaces the earlier one and both read the same
                // resources.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the embedded resource's manifest name. A mismatch
                    // is not reported here; it surfaces only when a string is read, as a
                    // MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.ReportsCore.AssemblyResources.CommonResources", typeof(CommonResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                // The field is static, so setting it changes the lookup culture for every property
                // of this class across the whole process, not just for one caller.
                resourceCulture = value;
            }
        }
        
        internal static string ChartPalettes
        {
            get
            {
                // ResourceManager.GetString returns null rather than throwing when the key is
                // absent from the resource set.
                return ResourceManager.GetString("ChartPalettes", resourceCulture);
            }
        }
        
        internal static string TileProviderException_UnknownProvider
        {
            get
            {
                return ResourceManager.GetString("TileProviderException_UnknownProvider", resourceCulture);
            }
        }
    }

}
