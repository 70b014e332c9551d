/*
 * Decides when two report data sets count as the same, for hash-based collections and lookups. Two
 * data sets are equal when their name, query command text and query data source name all match.
 * The hash combines those same three values, so equal data sets always get equal hashes.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
    internal class DataSetComparer : IEqualityComparer<IDataSet>
    {
        public static readonly IEqualityComparer<IDataSet> Instance = new DataSetComparer();

        public bool Equals(IDataSet x, IDataSet y)
        {
            // Covers the same instance and two nulls; after the next check both arguments are
            // known to be non-null.
            if (x == y)
                return true;
            if (x == null || y == null)
                return false;

            return x.Name == y.Name && x.Query.CommandText == y.Query.CommandText && x.Query.DataSourceName == y.Query.DataSourceName;
        }

        public int GetHashCode(IDataSet d)
        {
            if (d == null)
                return 0;

            int hCode1 = d.Name == null ? 0 : d.Name.GetHashCode();
            // The hash reads only members that Equals also compares, so data sets that Equals
            // matches always hash alike.
            int hCode2 = d.Query.CommandText.GetHashCode();
            int hCode3 = d.Query.DataSourceName.GetHashCode();

            // XOR merges the three hashes; a null name adds 0 and leaves the other two unchanged.
            return hCode1 ^ hCode2 ^ hCode3;
        }
    }
}
