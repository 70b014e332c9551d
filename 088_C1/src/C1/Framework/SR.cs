/*
 * Returns the resource name itself as the text, formatting it with any arguments, ignores the
 * culture, and returns null for every image lookup.
 */
using System.Globalization;
using System.Resources;
using System.Drawing;

namespace C1.Framework
{
    internal class SR<T>
    {
        public static string GetString(string name) { return name; }
        /// <summary>
        /// The name serves as the format string, so any braces in it must form valid format items.
        /// </summary>
        public static string GetString(string name, params object[] args) { return string.Format(name, args); }
        public static string GetString(CultureInfo culture, string name) { return name; }
        public static string GetString(CultureInfo culture, string name, params object[] args) { return string.Format(name, args); }
        public static Image GetImageByHighDpi(string resourceName) { return null; }
        public static Image GetImage(string resourceName) { return null; }
    }
}
