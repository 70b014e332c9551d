/*
 * Gives lazy access to the strings in the ExportResources resource set of this assembly, such as
 * the default export file name, and lets callers choose the culture used for lookups.
 */
using System.Globalization;
using System.Resources;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
    internal class ExportResources
    {
        private static ResourceManager _resourceMan;
        private static CultureInfo _resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Created on first use and then cached for all later calls.
                if (_resourceMan == null)
                {
                    _resourceMan = new ResourceManager("GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportResources", typeof(ExportResources).Assembly);
                }
                return _resourceMan;
            }
        }

        internal static CultureInfo Culture
        {
            get { return _resourceCulture; }
            set { _resourceCulture = value; }
        }

        internal static string GetResource(string resourceName)
        {
            // When Culture has not been set, it is null, so ResourceManager falls back to the
            // current UI culture.
            return ResourceManager.GetString(resourceName, _resourceCulture);
        }
    }
}
