/*
 * Turns CSV column types into CLR types, builds the exception raised when requested data is
 * missing, and exposes the provider factory that creates CSV connections. Callers reach
 * connections only through the single factory instance, whose CreateConnection returns a
 * CsvConnection.
 */
namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
    using System;
    using System.Data;
    using System.Data.Common;
    using GrapeCity.BI.Data.DataProviders.Csv;

    internal static class ColumnTypeExtensions
    {
        /// <summary>
        /// Every enum member is matched explicitly except that String shares the default arm, so
        /// any unlisted value maps to string.
        /// </summary>
        internal static Type ToClrType(this CsvConnectionString.ColumnType i)
        {
            switch (i)
            {
                case CsvConnectionString.ColumnType.Boolean:
                    return typeof(bool);
                case CsvConnectionString.ColumnType.DateTime:
                    return typeof(DateTime);
                case CsvConnectionString.ColumnType.Float:
                    return typeof(float);
                case CsvConnectionString.ColumnType.Integer:
                    return typeof(int);
                case CsvConnectionString.ColumnType.Long:
                    return typeof(long);
                case CsvConnectionString.ColumnType.Decimal:
                    return typeof(decimal);
                case CsvConnectionString.ColumnType.Double:
                    return typeof(double);
                case CsvConnectionString.ColumnType.String:
                default:
                    return typeof(string);
            }
        }
    }

    internal class DataErrors
    {
        public enum ErrorCodes
        {
            DataNotFound
        }

        /// <summary>
        /// The exception's Data dictionary gets two entries under resource-string keys: the name
        /// "DataNotFound" from ErrorCodes via ToString, and the caller's argument i unchanged.
        /// </summary>
        public static DataException CreateDataNotFoundException(string i)
        {
            return new DataException(Resources.Message02)
            {
                Data =
                {
                    { ResourceStrings.GetString(18635), ErrorCodes.DataNotFound.ToString() },
                    { ResourceStrings.GetString(18641), i }
                }
            };
        }
    }
}

namespace GrapeCity.BI.Data.DataProviders.Csv
{
    using System;
    using System.Data.Common;

    public sealed class CsvDataProviderFactory : DbProviderFactory
    {
        /// <summary>
        /// The constructor below is private, so this property is the only instance.
        /// </summary>
        public static CsvDataProviderFactory Instance { get; } = new CsvDataProviderFactory();

        private CsvDataProviderFactory() { }

        /// <summary>
        /// Only connection creation is overridden; the other creation methods keep the base-class
        /// behavior.
        /// </summary>
        public override DbConnection CreateConnection()
        {
            return new GrapeCity.QuaveRen.Core.DataProviders.Compression.CsvConnection();
        }
    }
}
