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
    }
}
