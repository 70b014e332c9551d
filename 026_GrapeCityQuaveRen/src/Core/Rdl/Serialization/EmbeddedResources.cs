using System;
using System.Reflection;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Resolves manifest resources by a name relative to the assembly's default resource namespace.
    /// </summary>
    internal class EmbeddedResources
    {
        static readonly Assembly s_assembly = typeof(EmbeddedResources).Assembly;
        static string s_assemblyName = "GrapeCity.QuaveRen.Rdl";

        public static System.IO.Stream GetStream(string resourceRelativeName)
        {
            // For example, "Foo.xsd" is looked up as "GrapeCity.QuaveRen.Rdl.Foo.xsd". A
            // missing resource throws instead of returning null.
            return s_assembly.GetManifestResourceStream(s_assemblyName + "." + resourceRelativeName) ??
                   throw new ArgumentOutOfRangeException(nameof(resourceRelativeName),
                       "Embedded resource not found: " + s_assemblyName + "." + resourceRelativeName);
        }
    }
}
