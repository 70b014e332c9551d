using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    /// <summary>
    /// The SQL the SMS table classes of this plug-in build: a select of their columns with
    /// conditions (ANDed), parameters and sort columns, a count, and reading a column by name.
    /// </summary>
    internal static class SmsTable
    {
        public const int SQLTIMEOUT = 30 * 1000;

        public static SqlCommand Select(string strTable, IEnumerable<string> astrColumns, string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction) =>
            Command("SELECT " + string.Join(", ", astrColumns.Select(c => "[" + c + "]")) + " FROM [" + strTable + "]" + Where(astrWhere)
                + (astrSort != null && astrSort.Length > 0 ? " ORDER BY " + string.Join(", ", astrSort) : ""), aspParams, scConnection, stTransaction);

        public static SqlCommand Count(string strTable, string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction) =>
            Command("SELECT COUNT(*) FROM [" + strTable + "]" + Where(astrWhere), aspParams, scConnection, stTransaction);

        private static string Where(string[] astrWhere) => astrWhere != null && astrWhere.Length > 0 ? " WHERE (" + string.Join(") AND (", astrWhere) + ")" : "";

        private static SqlCommand Command(string strSql, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
            if (aspParams != null)
                scCommand.Parameters.AddRange(aspParams);
            return scCommand;
        }

        public static SqlParameter Param(string strName, SqlDbType sdtType, object objValue) => new SqlParameter(strName, sdtType) { Value = objValue ?? DBNull.Value };

        /// <summary>
        /// The column's value as T (nullable types take the underlying type); NULL gives default(T).
        /// </summary>
        public static T Read<T>(SqlDataReader drReader, string strColumn)
        {
            object objValue = drReader[strColumn];
            return objValue is DBNull ? default(T) : objValue is T tValue ? tValue : (T)Convert.ChangeType(objValue, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
        }
    }
}
