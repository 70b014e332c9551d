/*
 * Treats two embedded images as equal when they are the same reference or share name and MIME
 * type. The hash XORs those two values, with a null name counting as zero, and Instance is one
 * shared comparer.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
  internal class EmbeddedImageComparer : IEqualityComparer<PageReportModel.EmbeddedImage>
  {
    public bool Equals(PageReportModel.EmbeddedImage x, PageReportModel.EmbeddedImage y)
    {
      return x == y || x != null && y != null && x.Name == y.Name && x.MIMEType == y.MIMEType;
    }

    public int GetHashCode(PageReportModel.EmbeddedImage d)
    {
      return d != null ? 0 ^ (d.Name == null ? 0 : d.Name.GetHashCode()) ^ d.MIMEType.GetHashCode() : 0;
    }

    public static readonly IEqualityComparer<PageReportModel.EmbeddedImage> Instance = new EmbeddedImageComparer();
  }
}
