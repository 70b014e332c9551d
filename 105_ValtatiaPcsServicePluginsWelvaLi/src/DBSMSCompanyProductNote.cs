/*
 * Reads the note stored for one company and product pair from the CompanyProductNote table, using
 * a connection the caller has already opened. Any failure, and any missing or null note, comes
 * back as an empty string.
 */
using System;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBSMSCompanyProductNote
    {

        #region GetNoteByProductID
        /// <summary>
        /// The connection must already be open. If several rows match, TOP 1 picks an arbitrary
        /// one, since the query has no ORDER BY.
        /// </summary>
        internal static string GetNoteByProductID(SqlConnection sqlConn, long lngCompanyID, string intProductID)
        {
            try
            {
                string strSQL;
                string strReturn = "";

                strSQL = "SELECT Top 1 CompanyProductNote.Note " +
                         "FROM CompanyProductNote " +
                         " WHERE (CompanyProductNote.CompanyID = @CompanyID) " +
                         "And (CompanyProductNote.ProductID = @ProductID)";

                using (SqlCommand objSqlCommand = new SqlCommand(strSQL, sqlConn))
                {
                    objSqlCommand.Parameters.AddWithValue("@CompanyID", lngCompanyID);
                    objSqlCommand.Parameters.AddWithValue("@ProductID", intProductID);

                    // Appending "" turns a null result (no row) or DBNull (null column) into an
                    // empty string before conversion.
                    strReturn = Convert.ToString(objSqlCommand.ExecuteScalar() + "");
                }

                return strReturn;
            }
            catch (Exception)
            {
            }

            // Only reached when the try block throws; the exception is discarded and callers get
            // an empty string.
            return "";
        }
        #endregion GetNoteByProductID
    }
}
