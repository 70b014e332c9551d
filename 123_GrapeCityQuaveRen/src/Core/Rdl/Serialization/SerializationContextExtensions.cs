/*
 * Adds RdlExtensionNs, a shorthand returning a serialization context's RDL extension namespace
 * URI.
 */
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class SerializationContextExtensions
    {
        public static string RdlExtensionNs(this SerializationContext manager) => manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension);
    }
}
