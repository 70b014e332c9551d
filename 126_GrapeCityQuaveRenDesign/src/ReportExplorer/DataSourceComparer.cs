/*
 * Decides when two report data sources count as the same for hash-based collections. Two data
 * sources are equal when their shared data source reference, name and connection string all match.
 * The hash XORs those same three values, treating a null name or reference as 0, so equal data
 * sources get equal hashes.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
    internal class DataSourceComparer : IEqualityComparer<DataSource>
    {
        public static readonly IEqualityComparer<DataSource> Instance = new DataSourceComparer();

        public bool Equals(DataSource x, DataSource y)
        {
            // Reference equality short-circuits, and it also makes two nulls equal.
            if (x == y)
                return true;
            if (x == null || y == null)
                return false;

            // A local data source and a shared one that happen to have the same name and
            // connection string still differ here, because the reference takes part in the
            // comparison.
            return x.DataSourceReference == y.DataSourceReference &&
                x.Name == y.Name &&
                x.ConnectionProperties.ConnectString == y.ConnectionProperties.ConnectString;
        }

        public int GetHashCode(DataSource d)
        {
            if(d == null)
                return 0;

            int hCode1 = d.Name == null ? 0 : d.Name.GetHashCode();
            int hCode2 = d.DataSourceReference == null ? 0 : d.DataSourceReference.GetHashCode();
            // Only the connection string lacks a null guard; the name and the reference fall back
            // to 0.
            int hCode3 = d.ConnectionProperties.ConnectString.GetHashCode();

            return hCode1 ^ hCode2 ^ hCode3;
        }
    }
}
