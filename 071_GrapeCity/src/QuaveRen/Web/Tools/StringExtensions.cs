using System;

namespace GrapeCity.QuaveRen.Web.Tools
{
    /// <summary>
    /// String Extensions.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Check if uri starts with one of the special prefixes: file, res or link.
        /// </summary>
        /// <param name="value">URI.</param>
        /// <returns>True if Uri is special.</returns>
        public static bool IsSpecialUriString(this string value)
        {
            // A null value counts as having no prefix, so null is not special.
            bool HasPrefix(string prefix) =>
                value?.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase) ?? false;

            return
                HasPrefix("file:") ||
                HasPrefix("res:") ||
                HasPrefix("link:");
        }

        /// <summary>
        /// Check if URI is of kind file.
        /// </summary>
        /// <param name="value">URI.</param>
        /// <returns>True if Uri is of kind file.</returns>
        public static bool IsFilePath(this string value)
        {
            // Throws for null or for a relative string such as "reports/a.rdlx", since Uri needs
            // an absolute URI.
            return new Uri(value).IsFile;
        }
    }
}
