using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace GrapeCity.Framework.Spread.InputMan
{
    /// <summary>
    /// Reads the strings of one resource table of an assembly by name. The string tables are not
    /// part of this code base: where a table or a name is missing, the name itself is given back
    /// (with the arguments after it), never an invented text.
    /// </summary>
    internal class ResourceReader
    {
        private readonly ResourceManager _manager;

        public ResourceReader(string baseName, Assembly assembly)
        {
            _manager = new ResourceManager(baseName, assembly);
        }

        public string GetString(CultureInfo culture, string name)
        {
            string text = null;
            try
            {
                text = _manager.GetString(name, culture);
            }
            catch (MissingManifestResourceException)
            {
            }
            return text ?? name;
        }

        public string GetString(CultureInfo culture, string name, params object[] args)
        {
            string text = null;
            try
            {
                text = _manager.GetString(name, culture);
            }
            catch (MissingManifestResourceException)
            {
            }
            if (text == null)
                return args == null || args.Length == 0 ? name : name + " " + string.Join(", ", args);
            return string.Format(culture ?? CultureInfo.CurrentCulture, text, args ?? new object[0]);
        }
    }

    /// <summary>The string tables of the input controls.</summary>
    internal static class Resources
    {
        public static readonly ResourceReader Strings = new ResourceReader("GrapeCity.Win.Resources.Strings", typeof(Resources).Assembly);

        public static readonly ResourceReader CellTypeStrings = new ResourceReader("GrapeCity.Win.Resources.CellTypeStrings", typeof(Resources).Assembly);
    }
}
