/*
 * Opens an embedded resource stream by name, and falls back to a case-insensitive name match when
 * the exact name is absent.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
    internal static class AssemblyResourceExtensions
    {
        public static Stream GetManifestResourceStreamIgnoreCase(this Assembly assembly, string name)
        {
            Stream stream = assembly.GetManifestResourceStream(name);
            if (stream != null)
            {
                return stream;
            }

            // Takes the first name that is equal ignoring case under the invariant culture; if
            // none matches, the method returns null rather than throwing.
            string resourceName = assembly.GetManifestResourceNames().FirstOrDefault(n => n.Equals(name, StringComparison.InvariantCultureIgnoreCase));
            if (resourceName != null)
            {
                return assembly.GetManifestResourceStream(resourceName);
            }

            return null;
        }
    }
}
