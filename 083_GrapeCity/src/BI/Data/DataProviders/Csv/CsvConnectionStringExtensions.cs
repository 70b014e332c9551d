/*
 * Maps the CSV connection string's column type enumeration to the .NET type that holds that
 * column's data: Boolean to bool, DateTime to DateTime, Float to float, Integer to int and String
 * to string.
 */
namespace GrapeCity.BI.Data.DataProviders.Csv
{
    using System;

    internal static class CsvConnectionStringExtensions
    {
        /// <summary>
        /// Converts <see cref="CsvConnectionString.ColumnType"/> to .NET <see cref="Type"/>.
        /// </summary>
        /// <param name="csvType">The type.</param>
        /// <returns>Corresponding .NET <see cref="Type"/>.</returns>
        internal static Type ToDotNetType(this CsvConnectionString.ColumnType csvType)
        {
            switch (csvType)
            {
                case CsvConnectionString.ColumnType.Boolean:
                    return typeof(bool);
                case CsvConnectionString.ColumnType.DateTime:
                    return typeof(DateTime);
                case CsvConnectionString.ColumnType.Float:
                    return typeof(float);
                case CsvConnectionString.ColumnType.Integer:
                    return typeof(int);
                case CsvConnectionString.ColumnType.String:
                    return typeof(string);
                // Any other value, including an undefined integer cast to the enum, falls back to
                // string, the same as String, so the method never throws and never returns null.
                default:
                    return typeof(string);
            }
        }
    }
}
