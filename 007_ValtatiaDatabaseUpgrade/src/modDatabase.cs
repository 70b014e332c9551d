/*
 * These are SQL Server helpers for a schema upgrade. They escape names for bracketed identifiers
 * and for quoted string literals, and they list user tables and dbo views. They also hold a
 * description of an index and report which parameters a type name needs in a column definition.
 * Each listing method runs one query on the caller's open connection, inside the caller's
 * transaction, with the caller's timeout, and returns the names as a list. The helpers share no
 * state, so they can be called in any order.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Valtatia.DatabaseUpgrade
{
    internal static class modDatabase
    {


        // primitives

        internal static string EscapeTableName(string tableName)
        {
            // Doubling each closing bracket lets the caller wrap the name in [ ] as one delimited
            // identifier. For example, "a]b" becomes "a]]b", and "[a]]b]" then reads as the single
            // name a]b. The brackets themselves are not added here, and a null name throws.
            return tableName.Replace("]", "]]");
        }

        internal static string EscapeFieldName(string fieldName)
        {
            // Note - this is identical to EscapeTableName() - but we keep them separate in case the escaping rules for tables and columns are different or change in future
            return fieldName.Replace("]", "]]");
        }

        /// <summary>
        /// Doubling each single quote lets the name sit inside a '...' literal, so "O'Neil" becomes
        /// "O''Neil". Brackets are left untouched, so a literal that holds a bracketed name needs
        /// both escapes.
        /// </summary>
        internal static string EscapeTableNameForQuotedString(string tableName)
        {
            return tableName.Replace("'", "''");
        }

        /// <summary>
        /// Describes one index: its table by name and id, its own id and name, whether it is
        /// unique, and its column names.
        /// </summary>
        internal class IndexDesc
        {
            public string TableName;
            public int TableID;
            public int IndexID;
            public string Name;
            public bool IsUnique;
            /// <summary>
            /// The list is created in the constructor, so it is never null; readonly fixes only the
            /// reference, and columns are still added to it.
            /// </summary>
            public readonly List<string> Columns;

            public IndexDesc()
            {
                this.Columns = new List<string>();
            }
        }

        internal static List<string> GetListOfTables(SqlConnection conn, SqlTransaction trans, int timeoutSecs)
        {
            List<string> result = new List<string>();

            // xtype 'U' selects user tables in every schema, sorted by name. Because there is no
            // schema filter, tables with the same name in two schemas appear twice.
            string sql = "SELECT [name] FROM [sysobjects] WHERE [xtype] = 'U' ORDER BY [name]";

            using (SqlCommand command = new SqlCommand(sql, conn, trans))
            {
                // The timeout is in seconds, and 0 means wait without limit.
                command.CommandTimeout = timeoutSecs;
                using (SqlDataReader rs = command.ExecuteReader())
                {
                    // The reader must be closed before any other command runs on this connection,
                    // and the finally block makes sure that happens even if a read throws.
                    try
                    {
                        while (rs.Read())
                        {
                            // Only the name column is selected, so index 0 is the table name.
                            result.Add(Conversions.ToString(rs[0]));
                        }
                    }
                    finally
                    {
                        rs.Close();
                    }
                }
            }

            return result;
        }

        internal static List<string> GetListOfViews(SqlConnection conn, SqlTransaction trans, int timeoutSecs)
        {
            List<string> result = new List<string>();

            // Only views the user created in the dbo schema are kept, and their names come back
            // without a schema prefix. There is no ORDER BY, so unlike the table list the order is
            // whatever the server returns.
            string sql = "SELECT v.[name]\r\nFROM [sys].[views] v\r\nINNER JOIN [sys].[schemas] s ON s.[schema_id] = v.[schema_id]\r\nWHERE v.[type] = 'V'\r\nAND v.[is_ms_shipped] = 0\r\nAND s.[name] = 'dbo'";

            using (SqlCommand command = new SqlCommand(sql, conn, trans))
            {
                command.CommandTimeout = timeoutSecs;
                using (SqlDataReader rs = command.ExecuteReader())
                {
                    try
                    {
                        while (rs.Read())
                        {
                            result.Add(Conversions.ToString(rs[0]));
                        }
                    }
                    finally
                    {
                        rs.Close();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Tells a caller what to append after the type name: nothing, (n), (p), (s) or (p,s).
        /// </summary>
        internal enum TypeParams
        {
            None = 0,
            Size = 1,
            Precision = 2,
            Scale = 3,
            PrecisionScale = 4
        }

        // Returns an enum indicating what parameters are required when specifying a column of the specified type type - specifically whether [N], [P,S], [S] etc.
        // Names of columns should be SQL Server specific (not tblSchema datatypes).
        // Note: this maps datatypes as returned by INFORMATION_SCHEMA not sys.columns 
        // (e.g. int becomes [int] not a 4 byte integer defn, nvarchar(x) becomes [nvarchar](x) not an x*2
        // byte integer defn, numeric(x,y) is NUMERIC(x,y) not a NUMERIC(x*2,y), timestamp is [timestamp] not binary) etc.
        internal static TypeParams GetColumnTypeParams(string dataType)
        {
            TypeParams returnValue;

            string typeName;
            // Lowercasing makes the match case-insensitive, so "NVarChar" and "nvarchar" choose
            // the same branch.
            typeName = dataType.ToLower();

            // For example, "nvarchar" gives Size, which fits [nvarchar](50); "decimal" gives
            // PrecisionScale, which fits (18,2); "datetime2" gives Scale, which fits (7). Every
            // type listed as None here is written bare.
            switch (typeName)
            {
                case "bigint":
                    returnValue = TypeParams.None;
                    break;
                case "binary":
                    returnValue = TypeParams.Size;
                    break;
                case "bit":
                    returnValue = TypeParams.None;
                    break;
                case "char":
                    returnValue = TypeParams.Size;
                    break;
                case "date":
                    returnValue = TypeParams.None;
                    break;
                case "datetime":
                    returnValue = TypeParams.None;
                    break;
                // datetime2, datetimeoffset and time take only a fractional-seconds scale, not a
                // precision.
                case "datetime2":
                    returnValue = TypeParams.Scale;
                    break;
                case "datetimeoffset":
                    returnValue = TypeParams.Scale;
                    break;
                case "decimal":
                    returnValue = TypeParams.PrecisionScale;
                    break;
                // float is treated as taking no parameter, so any (n) it may have had is not asked
                // for.
                case "float":
                    returnValue = TypeParams.None;
                    break;
                case "geography":
                    returnValue = TypeParams.None;
                    break;
                case "geometry":
                    returnValue = TypeParams.None;
                    break;
                case "hierarchyid":
                    returnValue = TypeParams.None;
                    break;
                case "image":
                    returnValue = TypeParams.None;
                    break;
                case "int":
                    returnValue = TypeParams.None;
                    break;
                case "money":
                    returnValue = TypeParams.None;
                    break;
                case "nchar":
                    returnValue = TypeParams.Size;
                    break;
                case "ntext":
                    returnValue = TypeParams.None;
                    break;
                case "numeric":
                    returnValue = TypeParams.PrecisionScale;
                    break;
                case "nvarchar":
                    returnValue = TypeParams.Size;
                    break;
                case "real":
                    returnValue = TypeParams.None;
                    break;
                case "smalldatetime":
                    returnValue = TypeParams.None;
                    break;
                case "smallint":
                    returnValue = TypeParams.None;
                    break;
                case "smallmoney":
                    returnValue = TypeParams.None;
                    break;
                case "sql_variant":
                    returnValue = TypeParams.None;
                    break;
                case "text":
                    returnValue = TypeParams.None;
                    break;
                case "time":
                    returnValue = TypeParams.Scale;
                    break;
                case "timestamp":
                    returnValue = TypeParams.None;
                    break;
                case "tinyint":
                    returnValue = TypeParams.None;
                    break;
                case "uniqueidentifier":
                    returnValue = TypeParams.None;
                    break;
                case "varbinary":
                    returnValue = TypeParams.Size;
                    break;
                case "varchar":
                    returnValue = TypeParams.Size;
                    break;
                case "xml":
                    returnValue = TypeParams.None;
                    break;
                // Names not listed here, such as user-defined types or misspellings, are treated
                // as needing no parameters rather than raising an error.
                default:
                    returnValue = TypeParams.None;
                    break;
            }

            return returnValue;
        }

    }
}
