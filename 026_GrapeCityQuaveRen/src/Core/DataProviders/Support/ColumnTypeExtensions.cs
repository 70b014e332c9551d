/*
 * Maps the CSV provider's column type enumeration onto the CLR type used for a column's values, as
 * an extension method called on the enum value.
 */
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
    static class ColumnTypeExtensions
    {
        internal static Type ToSystemType(this GrapeCity.BI.Data.DataProviders.Csv.CsvConnectionString.ColumnType type)
        {
            switch (type)
            {
                case GrapeCity.BI.Data.DataProviders.Csv.CsvConnectionString.ColumnType.Boolean:
                    return typeof(bool);
                case GrapeCity.BI.Data.DataProviders.Csv.CsvConnectionString.ColumnType.DateTime:
                    return typeof(DateTime);
                // Float columns become 32-bit single precision values, not double.
                case GrapeCity.BI.Data.DataProviders.Csv.CsvConnectionString.ColumnType.Float:
                    return typeof(System.Single);
                case GrapeCity.BI.Data.DataProviders.Csv.CsvConnectionString.ColumnType.Integer:
                    return typeof(int);
                case GrapeCity.BI.Data.DataProviders.Csv.CsvConnectionString.ColumnType.String:
                    return typeof(string);
                // Values outside the five named members fall back to string, the same type as an
                // explicit String column.
                default:
                    return typeof(string);
            }
        }
    }

}
