/*
 * Reads the xAbbreviatedType table, which pairs a full string with its abbreviation under a Guid
 * key. GetID finds the key for one pair. The GetDataTable overloads load every row, using either
 * the caller's connection or a connection opened just for the call.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBSMSxAbbreviatedType
    {
        /// <summary>
        /// Returns the AbbreviatedTypeID of a row matching both strings, or default(Guid) when none
        /// matches. Needs an open connection.
        /// </summary>
        internal static Guid GetID(SqlConnection cnn, string strFullString, string strAbbreviatedString)
        {
            string strSQL;
            Guid renrevoAbbreviatedTypeID = default(Guid);

            // LIKE means % and _ in the arguments act as wildcards. For example, a FullString of
            // "Kilo%" matches any full string starting with "Kilo".
            strSQL = "SELECT AbbreviatedTypeID FROM xAbbreviatedType WHERE (FullString LIKE @FullString) AND (AbbreviatedString LIKE @AbbreviatedString)";

            var cmdSelect = new SqlCommand(strSQL, cnn);
            cmdSelect.Parameters.AddWithValue("@FullString", strFullString).Value = strFullString;

            cmdSelect.Parameters.AddWithValue("@AbbreviatedString", strAbbreviatedString).Value = strAbbreviatedString;
            var rdr = cmdSelect.ExecuteReader();

            // If the wildcards match several rows, each Read overwrites the result, so the last
            // row returned wins.
            while (rdr.Read())
            {
                object value = rdr[0];
                renrevoAbbreviatedTypeID = value is null ? default(Guid) : (Guid)value;
            }
            rdr.Close();

            return renrevoAbbreviatedTypeID;
        }

        /// <summary>
        /// Returns all rows in a DataTable named xAbbreviatedType. Errors are rethrown as
        /// ApplicationException with the original as inner exception.
        /// </summary>
        internal static DataTable GetDataTable(SqlConnection scConnection)
        {
            try
            {
                string strSQL = "SELECT [AbbreviatedTypeID], [FullString], [AbbreviatedString] FROM [xAbbreviatedType]";
                using (var scCommand = new SqlCommand(strSQL, scConnection))
                {
                    using (var da = new SqlDataAdapter(scCommand))
                    {
                        var retval = new DataTable("xAbbreviatedType");
                        da.Fill(retval);
                        return retval;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException((string)("clsSMSxAbbreviatedType.GetDataTable: Error retrieving data from table \"xAbbreviatedType\": " + ex.Message), ex);
            }
        }

        /// <summary>
        /// Opens a connection from strConnectionString and delegates to the other overload. The
        /// using block disposes the connection even on failure. An error raised inside gets wrapped
        /// a second time, so its message carries the prefix twice.
        /// </summary>
        internal static DataTable GetDataTable(string strConnectionString)
        {
            try
            {
                DataTable retval;

                using (var scConnection = new SqlConnection(strConnectionString))
                {
                    scConnection.Open();
                    retval = GetDataTable(scConnection);
                    scConnection.Close();
                }

                return retval;
            }
            catch (Exception ex)
            {
                throw new ApplicationException((string)("clsSMSxAbbreviatedType.GetDataTable: Error retrieving data from table \"xAbbreviatedType\": " + ex.Message), ex);
            }
        }
    }
}
