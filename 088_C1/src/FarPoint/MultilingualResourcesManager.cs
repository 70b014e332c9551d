using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace FarPoint
{
    /// <summary>
    /// A form's resources for the UI culture (the base's fallback to the neutral ones). The forms' resources
    /// are not in the sources: a string that is not found gives its name back, as the project's other lookups do.
    /// </summary>
    public class MultilingualResourcesManager : ComponentResourceManager
    {
        public MultilingualResourcesManager(Type type) : base(type)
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

        /// <summary>The missing resources read as none: an image or other object they would hold is null, and
        /// applying them to a form changes nothing.</summary>
        protected override ResourceSet InternalGetResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
        {
            try
            {
                return base.InternalGetResourceSet(culture, createIfNotExists, tryParents);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }

        public override ResourceSet GetResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
        {
            try
            {
                return base.GetResourceSet(culture, createIfNotExists, tryParents);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }
    }
}
