using System;
using System.ComponentModel;

namespace GrapeCity.IO.Packaging
{
    /// <summary>
    /// Part URI rules of packages (relative URIs from the package root), over System.IO.Packaging's.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class PackUriHelper
    {
        /// <summary>
        /// A part URI in its normal form.
        /// </summary>
        public sealed class PackUri : Uri
        {
            internal PackUri(Uri partUri)
                : base(System.IO.Packaging.PackUriHelper.CreatePartUri(partUri).OriginalString, UriKind.Relative)
            {
            }
        }

        public static PackUri CreatePartUri(Uri partUri)
        {
            return new PackUri(partUri);
        }

        /// <summary>
        /// Resolves a relationship target against the URI of its source part ("/" for the package).
        /// </summary>
        public static Uri ResolvePartUri(Uri sourcePartUri, Uri targetUri)
        {
            // Mono reads a target such as "/xl/workbook.xml" (other writers' form) as a file URI: it is a part name.
            if (targetUri.IsAbsoluteUri && targetUri.OriginalString.StartsWith("/", StringComparison.Ordinal))
                targetUri = new Uri(targetUri.OriginalString, UriKind.Relative);
            return System.IO.Packaging.PackUriHelper.ResolvePartUri(sourcePartUri, targetUri);
        }
    }
}
