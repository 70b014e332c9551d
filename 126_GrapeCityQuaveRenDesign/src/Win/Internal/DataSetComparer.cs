/*
 * Treats two data sets as equal when they are the same reference or share name, query command text
 * and query data source name. The hash mixes the same three values, and Instance is one shared
 * comparer.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
  internal class DataSetComparer : IEqualityComparer<PageReportModel.IDataSet>
  {
    public bool Equals(PageReportModel.IDataSet x, PageReportModel.IDataSet y)
    {
      return x == y || x != null && y != null && x.Name == y.Name && x.Query.CommandText == y.Query.CommandText && x.Query.DataSourceName == y.Query.DataSourceName;
    }

    public int GetHashCode(PageReportModel.IDataSet d)
    {
      // A null name adds zero to the XOR, so two data sets differing only by null versus missing
      // names hash alike.
      return d != null ? 0 ^ (d.Name == null ? 0 : d.Name.GetHashCode()) ^ d.Query.CommandText.GetHashCode() ^ d.Query.DataSourceName.GetHashCode() : 0;
    }

    public static readonly IEqualityComparer<PageReportModel.IDataSet> Instance = new DataSetComparer();
  }
}
