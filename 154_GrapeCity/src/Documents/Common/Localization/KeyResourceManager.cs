using System.Globalization;
using System.Reflection;
using System.Resources;

namespace GrapeCity.Documents.Common.Localization
{
    /// <summary>
    /// The resource manager of the string classes: the first commit's string resources are not in
    /// the sources, so a string whose resource is missing reads as its own name.
    /// </summary>
    internal class KeyResourceManager : ResourceManager
    {
        public KeyResourceManager(string baseName, Assembly assembly) : base(baseName, assembly)
        {
        }

        public override string GetString(string name, CultureInfo culture)
        {
            try
            {
                return base.GetString(name, culture) ?? name;
            }
            catch (MissingManifestResourceException)
            {
                return name;
            }
        }

        public override string GetString(string name) => GetString(name, null);
    }
}
