/*
 * Small packaging helpers: one wraps a PackagePart's content-type string in a PartContentType, and
 * the other builds the part URI of the package root relationships part "/_rels/.rels".
 */
using System;
using System.IO.Packaging;
using GrapeCity.Documents.Excel;

namespace MS.Internal.IO.Packaging.Extensions
{
    internal static class PackagePartExtensions
    {
        public static PartContentType ToContentInfo(this PackagePart part)
            => new PartContentType(part.ContentType);
    }

    internal class PackageRelsUris
    {
        public static Uri RootRelsUri => PackUriHelper.CreatePartUri(new Uri("/_rels/.rels", UriKind.Relative));
    }
}
