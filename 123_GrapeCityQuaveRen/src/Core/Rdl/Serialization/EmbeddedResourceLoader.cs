using System.IO;
using System.Reflection;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Helps with extracting embedded resources.
    /// </summary>
    internal class EmbeddedResourceLoader
    {
        private static readonly Assembly Assembly = typeof(EmbeddedResourceLoader).Assembly;
        private static string Prefix = "GrapeCity.QuaveRen.Rdl";

        /// <summary>
        /// Resolves the name relative to the "GrapeCity.QuaveRen.Rdl" prefix. For example,
        /// "Foo.xsd" becomes "GrapeCity.QuaveRen.Rdl.Foo.xsd". It throws
        /// ArgumentOutOfRangeException instead of returning null when the resource is absent.
        /// </summary>
        public static Stream GetStream(string resourceRelativeName)
        {
            return Assembly.GetManifestResourceStream(Prefix + "." + resourceRelativeName)
                   ?? throw new System.ArgumentOutOfRangeException(nameof(resourceRelativeName),
                       "Embedded resource not found: " + Prefix + "." + resourceRelativeName);
        }
    }
}
