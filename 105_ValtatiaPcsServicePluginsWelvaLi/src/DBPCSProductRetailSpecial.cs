/*
 * Finds the cheapest active special-price row for a company and a product code, then reloads that
 * row by its ID. The first query fetches all active rows for the company whose product code
 * matches. The loop picks the row with the lowest cost, counting date-dependent rows only when the
 * search day falls inside their start and end dates. The chosen row's ProductRetailSpecialID is
 * then used in a second query, whose DataSet is returned to the caller. The connection must
 * already be open.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBPCSProductRetailSpecial
    {
        #region "*** Get Functions ***"
        public DBPCSProductRetailSpecial() { }

        /// <summary>
        /// dtDate is used only for its calendar day; the caller receives the second query's
        /// DataSet, not the first one.
        /// </summary>
        internal static DataSet GetPricingDataset(SqlConnection sqlConn, long lngCompanyID, string strPLUCode, DateTime dtDate)
        {
            //obtain pricing from PLU / Customer
            string strSQL;
            DataSet dsTemp;
            // Zero in dCost means no row has been picked yet, so the first row that qualifies
            // always replaces it.
            decimal dCost = 0;
            Guid guidProductRetailSpecialID = new Guid();
            //Format Date to a fixed time of day..
            DateTime dtSearchDate = dtDate.Date.AddHours(12);
            // For example, a date at 14:30 or at 00:00 becomes 12:00 on the same day, so the start
            // and end comparisons in the loop do not depend on the time of the date passed in.
            strSQL = "SELECT fldProductCode, fldProductRetailSpecialCompanyID, fldProductRetailSpecialStartDate, fldProductRetailSpecialEndDate, ";
            strSQL = strSQL + "fldProductRetailSpecialPrice, fldProductRetailSpecialDateDependent, fldProductRetailSpecialActive, fldProductRetailSpecialCost, ";
            strSQL = strSQL + "ProductRetailNormalPrice, ProductRetailNormalCost, ProductRetailSpecialPrice, ProductRetailSpecialCost, ProductRetailSpecialModified, ProductRetailSpecialID, ProductRetailDescriptionID FROM ProductRetailSpecial ";
            // Product codes are matched with LIKE, so SQL wildcard characters in strPLUCode act as
            // patterns and can match several codes.
            strSQL = strSQL + "WHERE (fldProductCode Like @fldProductCode) And (fldProductRetailSpecialCompanyID = @CompanyID) AND (fldProductRetailSpecialActive = @fldProductRetailSpecialActive) ";
            // Because a row replaces the pick only when its cost is strictly lower, rows that tie
            // on cost keep the first one read, and date-dependent rows sort first.
            strSQL = strSQL + "ORDER BY fldProductRetailSpecialDateDependent DESC, fldProductRetailSpecialCost";
            using (SqlCommand ocmdPS = new SqlCommand(strSQL, sqlConn))
            {
                ocmdPS.Parameters.AddWithValue("@fldProductCode", strPLUCode);
                ocmdPS.Parameters.AddWithValue("@CompanyID", lngCompanyID);
                ocmdPS.Parameters.AddWithValue("@fldProductRetailSpecialActive", true);

                SqlDataAdapter daNew = new SqlDataAdapter(ocmdPS);
                dsTemp = new DataSet();
                daNew.Fill(dsTemp, "ProductRetailSpecial");
            }

            foreach (DataRow dr in dsTemp.Tables[0].Rows)
            {
                if (Conversions.ToBoolean(dr["fldProductRetailSpecialDateDependent"]))
                {
                    // A date-dependent row counts only when start <= search date <= end. For
                    // example, rows that qualify with costs 5, then 3, then 4 give dCost 5, then
                    // 3, and 4 is skipped. A zero-cost row sets dCost back to 0, so the next row
                    // that qualifies replaces it.
                    if (Conversions.ToBoolean(Operators.AndObject(Operators.CompareObjectLessEqual(dr["fldProductRetailSpecialStartDate"], dtSearchDate, false), Operators.CompareObjectGreaterEqual(dr["fldProductRetailSpecialEndDate"], dtSearchDate, false))) && Conversions.ToBoolean(Operators.OrObject(Convert.ToDecimal(dCost) == 0, Operators.CompareObjectGreater(dCost, dr["fldProductRetailSpecialCost"], false))))
                    {
                        dCost = Conversions.ToDecimal(dr["fldProductRetailSpecialCost"]);
                        if (dr["ProductRetailSpecialID"] == DBNull.Value)
                            guidProductRetailSpecialID = Guid.NewGuid();
                        else
                            guidProductRetailSpecialID = (Guid)dr["ProductRetailSpecialID"];
                    }
                }
                
                else if (Conversions.ToBoolean(Operators.OrObject(Convert.ToDecimal(dCost) == 0, Operators.CompareObjectGreater(dCost, dr["fldProductRetailSpecialCost"], false))))
                {
                    // Rows that are not date-dependent compete on cost alone, with no date check.
                    dCost = Conversions.ToDecimal(dr["fldProductRetailSpecialCost"]);
                    if (dr["ProductRetailSpecialID"] == DBNull.Value)
                        guidProductRetailSpecialID = Guid.NewGuid();
                    else
                        guidProductRetailSpecialID = (Guid)dr["ProductRetailSpecialID"];
                }
            }

            dsTemp.Dispose();

            // With no row picked, a new random ID is used, so the second query looks up an ID that
            // was only just created.
            if (guidProductRetailSpecialID == default(Guid))
                guidProductRetailSpecialID = Guid.NewGuid();

            //At this point, we should have the product cost for the product/plu..
            strSQL = "SELECT fldProductCode, fldProductRetailSpecialCompanyID, fldProductRetailSpecialStartDate, fldProductRetailSpecialEndDate, ";
            strSQL = strSQL + "fldProductRetailSpecialPrice, fldProductRetailSpecialDateDependent, fldProductRetailSpecialActive, fldProductRetailSpecialCost, ";
            strSQL = strSQL + "ProductRetailNormalPrice, ProductRetailNormalCost, ProductRetailSpecialPrice, ProductRetailSpecialCost, ProductRetailSpecialModified, ProductRetailSpecialID, ProductRetailDescriptionID FROM ProductRetailSpecial ";
            // The second query filters only by company and the chosen ID, so the product code and
            // active filters from the first query are not applied again.
            strSQL = strSQL + "WHERE (fldProductRetailSpecialCompanyID = @CompanyID) And (ProductRetailSpecialID = @ProductRetailSpecialID) ";
            strSQL = strSQL + "ORDER BY fldProductRetailSpecialDateDependent DESC, fldProductRetailSpecialCost";
            using (SqlCommand ocmdPS2 = new SqlCommand(strSQL, sqlConn))
            {
                ocmdPS2.Parameters.AddWithValue("@CompanyID", lngCompanyID);
                ocmdPS2.Parameters.AddWithValue("@ProductRetailSpecialID", guidProductRetailSpecialID);

                SqlDataAdapter daNew2 = new SqlDataAdapter(ocmdPS2);
                dsTemp = new DataSet();
                daNew2.Fill(dsTemp, "ProductRetailSpecial");
            }

            return dsTemp;
        }
        #endregion

    }
}
