/*
 * Treats two data sources as equal when they are the same reference or share their reference, name
 * and connection string. The hash XORs those same three values, with a null name counting as zero,
 * and Instance is one shared comparer.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
  internal class DataSourceComparer : IEqualityComparer<PageReportModel.DataSource>
  {
    public bool Equals(PageReportModel.DataSource x, PageReportModel.DataSource y)
    {
      return x == y || x != null && y != null && x.DataSourceReference == y.DataSourceReference && x.Name == y.Name && x.ConnectionProperties.ConnectString == y.ConnectionProperties.ConnectString;
    }

    public int GetHashCode(PageReportModel.DataSource d)
    {
      return d != null ? 0 ^ (d.Name == null ? 0 : d.Name.GetHashCode()) ^ d.DataSourceReference.GetHashCode() ^ d.ConnectionProperties.ConnectString.GetHashCode() : 0;
    }

    public static readonly IEqualityComparer<PageReportModel.DataSource> Instance = new DataSourceComparer();
  }
}
