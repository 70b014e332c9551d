/*
 * Treats two embedded images as the same when their name and MIME type match, whatever their other
 * members hold. The hash XORs the hashes of those two values, with a null name counting as 0, so
 * equal images get equal hashes.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
    internal class EmbeddedImageComparer : IEqualityComparer<EmbeddedImage>
    {
        public static readonly IEqualityComparer<EmbeddedImage> Instance = new EmbeddedImageComparer();

        public bool Equals(EmbeddedImage x, EmbeddedImage y)
        {
            // Same instance, or both null, counts as equal. After the next check both arguments
            // are non-null.
            if (x == y)
                return true;
            if (x == null || y == null)
                return false;

            return x.Name == y.Name && x.MIMEType == y.MIMEType;
        }

        public int GetHashCode(EmbeddedImage d)
        {
            if (d == null)
                return 0;

            int hCode1 = d.Name == null ? 0 : d.Name.GetHashCode();
            int hCode2 = d.MIMEType.GetHashCode();

            return hCode1 ^ hCode2;
        }
    }
}
