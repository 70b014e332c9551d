/*
 * Looks up a company's retail level in the ProductRetail table, using a connection the caller has
 * already opened.
 */
using System;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBPCSProductRetail
    {
        public DBPCSProductRetail() { }

        #region "*** Get Functions ***"
        internal static int GetCompanyLevel(SqlConnection sqlConn, long lngCompanyID)
        {
            string strSQL;
            int i = 0;

            strSQL = "SELECT fldProductRetailLevel FROM ProductRetail WHERE (fldProductRetailCompanyID  = @fldProductRetailCompanyID )";
            SqlCommand sqlCmd = new SqlCommand(strSQL, sqlConn);
            sqlCmd.Parameters.AddWithValue("@fldProductRetailCompanyID ", lngCompanyID);
            using (SqlDataReader objDataRead = sqlCmd.ExecuteReader())
            {
                // If several rows match, the last one read wins; if none match, the result stays
                // 0.
                while (objDataRead.Read())
                {
                    i = Convert.ToInt32(objDataRead[0]); 
                }
                objDataRead.Close();
            }

            return i;
        }
        #endregion
    }
}
