/*
 * Maps CLR types to the CSV provider's column type enumeration and back, and builds DataColumn and
 * CSV Column objects from column names. The two type mappings agree on the same eight pairs, with
 * string paired with Text. ConvertType falls back to Text for any other type, while
 * ConvertToSystemType throws for any other enum value. The DataColumn builders strip commas from
 * the column name but keep the original text as the caption. ConvertToCsvColumn hands type mapping
 * to the supplied ICsvCore.
 */
using System;
using System.Data;
using GrapeCity.BI.Data.DataProviders.Csv;
using Column = GrapeCity.BI.Data.DataProviders.Csv.CsvConnectionString.Column;
using ColumnType = GrapeCity.BI.Data.DataProviders.Csv.CsvConnectionString.ColumnType;

namespace GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor.Core
{
    internal static class ColumnTypeConverter
    {
        /// <summary>
        /// Compares by exact Type equality, so nullable types such as int?, other numeric types
        /// such as short or byte, string and null all reach the final Text branch.
        /// </summary>
        internal static ColumnType ConvertType(Type dataType)
        {
            if (dataType == typeof(bool))
            {
                return ColumnType.Boolean;
            }
            else if (dataType == typeof(DateTime))
            {
                return ColumnType.Date;
            }
            else if (dataType == typeof(int))
            {
                return ColumnType.Int32;
            }
            else if (dataType == typeof(float))
            {
                return ColumnType.Float;
            }
            else if (dataType == typeof(long))
            {
                return ColumnType.Int64;
            }
            else if (dataType == typeof(decimal))
            {
                return ColumnType.Decimal;
            }
            else if (dataType == typeof(double))
            {
                return ColumnType.Double;
            }
            else
            {
                return ColumnType.Text;
            }
        }

        internal static Type ConvertToSystemType(ColumnType type)
        {
            switch (type)
            {
                case ColumnType.Text:
                    return typeof(string);
                case ColumnType.Int32:
                    return typeof(int);
                case ColumnType.Int64:
                    return typeof(long);
                case ColumnType.Date:
                    return typeof(DateTime);
                case ColumnType.Decimal:
                    return typeof(decimal);
                case ColumnType.Float:
                    return typeof(float);
                case ColumnType.Double:
                    return typeof(double);
                case ColumnType.Boolean:
                    return typeof(bool);
                default:
                    break;
            }
            // Reached only for values outside the eight cases above, such as an integer cast to
            // ColumnType.
            throw new ArgumentException(nameof(type));
        }

        /// <summary>
        /// For a header "Price, USD" the column is named "Price USD" and the caption stays "Price,
        /// USD".
        /// </summary>
        internal static DataColumn ConvertToDataColumn(string valueColumn)
        {
            return new DataColumn(FormatDataColumnName(valueColumn))
            {
                Caption = valueColumn
            };
        }

        /// <summary>
        /// Same naming rule as the string overload; column must not be null, since its Name is read
        /// directly.
        /// </summary>
        internal static DataColumn ConvertToDataColumn(Column column)
        {
            return new DataColumn(FormatDataColumnName(column.Name))
            {
                Caption = column.Name
            };
        }

        /// <summary>
        /// A null name yields an empty string, and every comma is removed, so "a,b,,c" becomes
        /// "abc".
        /// </summary>
        internal static string FormatDataColumnName(string name)
        {
            return name?.Replace(",", "") ?? string.Empty;
        }

        /// <summary>
        /// csvCore must not be null; the ICsvCore implementation decides the mapping from
        /// columnType to ColumnType.
        /// </summary>
        internal static Column ConvertToCsvColumn(string valueColumn, Type columnType, ICsvCore csvCore)
        {
            return new Column
            {
                Name = valueColumn,
                Type = csvCore.ConvertType(columnType)
            };
        }
    }
}
