using System.Reflection;
using System.Text.RegularExpressions;
using System;
using System.ComponentModel;

namespace C1.Win.Util
{
    /// <summary>
    /// Provides a set of static (<b>Shared</b> in Visual Basic) methods for extending classes of the <see cref="System.Reflection"/> namespace.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    static class AssemblyHelper
    {
        /// <summary>
        /// Gets the last numeric, dot-separated part of the name of the specified assembly.
        /// </summary>
        /// <param name="assembly"></param>
        /// <returns>The last numeric part of the assembly name without its leading and trailing dots, or empty string if there is none.</returns>
        public static string GetTargetDotNetVersion(this Assembly assembly)
        {
            var name = assembly.GetName().Name;
            // Matches each dot followed by digits and dots; the last match wins. For
            // "Lib.Net.4.8", ".4.8" gives "4.8".
            var regex = new Regex(@"\.[0-9][0-9\.]*");
            var matches = regex.Matches(name);

            return matches.Count > 0 ? matches[matches.Count - 1].Value?.Trim('.') : string.Empty;
        }
    }
}
