using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    /// <summary>
    /// PCS prices for a customer.
    /// </summary>
    internal static class AccountingFunctions
    {
        /// <summary>
        /// The customer's current special price for the product when one applies, else the price
        /// of the customer's retail level; 0 when neither is set.
        /// </summary>
        internal static decimal GetProductPrice(SqlConnection sqlConn, long lngCompanyID, string strProductCode)
        {
            using (DataSet dsSpecial = DBPCSProductRetailSpecial.GetPricingDataset(sqlConn, lngCompanyID, strProductCode, DateTime.Now))
            {
                foreach (DataRow drRow in dsSpecial.Tables[0].Rows)
                {
                    if (Conversions.ToString(drRow["fldProductCode"]) == strProductCode && !Convert.IsDBNull(drRow["fldProductRetailSpecialPrice"]))
                        return Conversions.ToDecimal(drRow["fldProductRetailSpecialPrice"]);
                }
            }

            int intLevel = DBPCSProductRetail.GetCompanyLevel(sqlConn, lngCompanyID);
            return intLevel > 0 ? DBPCSProduct.GetRetailPrice(sqlConn, strProductCode, intLevel) : 0m;
        }
    }
}
