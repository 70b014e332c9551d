/*
 * Reads and writes rows in the ProductExpiry table, each keyed by product code, a fresh flag and a
 * package code, and carrying a best-before offset. The caller supplies an already open connection,
 * and each method runs a single parameterised command with a 30-second timeout. The caller picks
 * Insert for a new key or Update for an existing one, since neither method checks which case
 * applies. Errors are rethrown as ApplicationException with the original exception inside, except
 * ThreadAbortException, which passes through unwrapped.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBPCSProductExpiry
    {
        public DBPCSProductExpiry() { }
        #region "*** Get Functions ***"
        /// <summary>
        /// Returns the matching rows in a table named "Product", sorted by package code; an empty
        /// table means nothing matched.
        /// </summary>
        internal static DataTable GetProductExpiryDataTable(
            SqlConnection scConnection, string strProductCode, bool blnProductFresh, string strPackageCode)
        {
            DataTable dtProducts = new DataTable("Product");

            try
            {
                string strSql = "SELECT * FROM ProductExpiry WHERE fldProductCode=@ProductCode AND fldProductFresh=@ProductFresh";
                    // A blank or whitespace-only package code leaves out the package filter, so
                    // all package rows for the product and fresh flag are returned. A null package
                    // code fails at Trim and comes back as the wrapped ApplicationException.
                    if(strPackageCode.Trim().Length > 0) 
                        strSql +=" AND fldPackageCode=@PackageCode";
                strSql +=" ORDER BY fldPackageCode";
                using (SqlCommand cmmProductSelect = new SqlCommand(strSql, scConnection))
                {
                    cmmProductSelect.CommandTimeout = 30;
                    //Filters...
                    cmmProductSelect.Parameters.Add(new SqlParameter("@ProductCode", strProductCode));
                    cmmProductSelect.Parameters.Add(new SqlParameter("@ProductFresh", blnProductFresh));
                    // This parameter is added even when the SQL has no package filter; an unused
                    // parameter does not change the result.
                    cmmProductSelect.Parameters.Add(new SqlParameter("@PackageCode", strPackageCode));

                    using (SqlDataAdapter dadProduct = new SqlDataAdapter(cmmProductSelect))
                    {
                        dadProduct.Fill(dtProducts);
                    }
                }

            }
            catch (Exception ex)
            {
                throw new ApplicationException("DBPCSProductExpiry.GetProductExpiryDataTable: Error retrieving data from table \"ProductExpiry\": " + ex.Message, ex);
            }

            return dtProducts;
        }
        #endregion

        #region "*** Insert and Update Functions ***"
        internal static void Insert(SqlConnection scConnection, 
            string strfldProductCode, bool blnfldProductFresh, string strfldPackageCode, int intfldProductBestBeforeOffset)
        {
            // ThreadAbortException is caught first and rethrown as is, so a thread abort is not
            // turned into an ApplicationException.
            try
            {
                string strSQL = "INSERT INTO [ProductExpiry] ([fldProductCode], [fldProductFresh], [fldPackageCode], [fldProductBestBeforeOffset]) VALUES (@fldProductCode, @fldProductFresh, @fldPackageCode, @fldProductBestBeforeOffset)";

                using (SqlCommand cmmPackageInsert = new SqlCommand(strSQL, scConnection))
                {
                    cmmPackageInsert.CommandTimeout = 30;
                    //Filter Parameters
                    cmmPackageInsert.Parameters.Add("@fldProductCode", System.Data.SqlDbType.NVarChar).Value = strfldProductCode;
                    cmmPackageInsert.Parameters.Add("@fldProductFresh", System.Data.SqlDbType.Bit).Value = blnfldProductFresh;
                    cmmPackageInsert.Parameters.Add("@fldPackageCode", System.Data.SqlDbType.NVarChar).Value = strfldPackageCode;
                    cmmPackageInsert.Parameters.Add("@fldProductBestBeforeOffset", System.Data.SqlDbType.Int).Value = intfldProductBestBeforeOffset;

                    cmmPackageInsert.ExecuteNonQuery();
                }
            }
            catch (System.Threading.ThreadAbortException) { throw; }
            catch (Exception ex)
            {
                throw new ApplicationException("DBPCSProductExpiry.Insert: Error inserting record to table \"ProductExpiry\": " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Changes only the best-before offset of the row matching all three key columns. If no row
        /// matches, nothing changes and no error is raised, so a missing row is not created here.
        /// </summary>
        internal static void Update(SqlConnection scConnection,
            string strfldProductCode, bool blnfldProductFresh, string strfldPackageCode, int intfldProductBestBeforeOffset)
        {
            try
            {
                string strSql = "UPDATE [ProductExpiry] SET [fldProductBestBeforeOffset] = @fldProductBestBeforeOffset" +
                    " WHERE [fldProductCode] = @fldProductCode AND [fldProductFresh] = @fldProductFresh AND [fldPackageCode] = @fldPackageCode";

                using (SqlCommand cmmQty = new SqlCommand(strSql, scConnection))
                {
                    cmmQty.CommandTimeout = 30;
                    cmmQty.Parameters.Add("@fldProductCode", System.Data.SqlDbType.NVarChar).Value = strfldProductCode;
                    cmmQty.Parameters.Add("@fldProductFresh", System.Data.SqlDbType.Bit).Value = blnfldProductFresh;
                    cmmQty.Parameters.Add("@fldPackageCode", System.Data.SqlDbType.NVarChar).Value = strfldPackageCode;
                    cmmQty.Parameters.Add("@fldProductBestBeforeOffset", System.Data.SqlDbType.Int).Value = intfldProductBestBeforeOffset;

                    cmmQty.ExecuteNonQuery();
                }
            }
            catch (System.Threading.ThreadAbortException) { throw; }
            catch (Exception ex)
            {
                throw new ApplicationException("clsPCSProductExpiry.Update: Error updating record in table \"ProductExpiry\": " + ex.Message, ex);
            }
        }
        #endregion
    }
}
