/*
 * Callback that accepts or rejects an XML namespace and yields its replacement.
 */
namespace GrapeCity.IO.Packaging{
    delegate bool IsXmlNamespaceSupportedCallback(
        string xmlNamespace,
        out string newXmlNamespace
        );
}
