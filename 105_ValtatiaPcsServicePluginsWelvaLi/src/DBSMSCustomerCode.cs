/*
 * Loads rows of the CustomerCode table into a DataTable through a connection the caller has
 * already opened. One query is built as equality filters from the names of the SQL parameters
 * passed in. The other looks up active codes by their code value, keeping only rows whose
 * ProductID exists in Product. Errors are wrapped in ApplicationException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBSMSCustomerCode
    {


        #region GetDataTable

        internal static DataTable GetDataTable(SqlConnection scConnection, params SqlParameter[] aspParams)
        {
            /// This function returns the a DataTable of the SMS CustomerCode table.

            DataTable dtCustomerCode;

            try
            {
                string strSQL;
                List<string> WhereClauseList = new List<string>();
                strSQL = "SELECT [CustomerCodeID], [GroupID], [CompanyID], [ProductID], [CustomerCodeCode], [CustomerCodeDescription], [CustomerCodeActive], [CustomerCodeCreated], [CustomerCodeModified] FROM [CustomerCode]";
                // create the where clause
                foreach (SqlParameter spThisParam in aspParams)
                {
                    // The name is copied into the SQL text as a column name, so it must be a real
                    // column in CustomerCode. A name without a leading '@' is rejected before any
                    // query runs.
                    if (!spThisParam.ParameterName.StartsWith("@"))
                    {
                        throw new ApplicationException("Parameter name missing leading '@'. Parameter: " + spThisParam.ParameterName);
                    }
                    else
                    {
                        // Trim('@') strips '@' from both ends of the name, so "@GroupID" becomes
                        // "[GroupID] = @GroupID".
                        WhereClauseList.Add("[" + spThisParam.ParameterName.Trim('@') + "] = " + spThisParam.ParameterName);
                    }
                }

                // if we have any where clauses, add to the query
                if (WhereClauseList.Count > 0)
                {
                    strSQL += " WHERE " + string.Join(" AND ", WhereClauseList.ToArray());
                }

                using (SqlCommand cm = new SqlCommand(strSQL, scConnection))
                {
                    // An SqlParameter can belong to only one command's parameter collection.
                    // Callers must pass parameter objects that are not already attached to another
                    // command.
                    cm.Parameters.AddRange(aspParams);
                    using (SqlDataAdapter da = new SqlDataAdapter(cm))
                    {
                        dtCustomerCode = new DataTable("CustomerCode");
                        da.Fill(dtCustomerCode);
                    }
                }

            }
            catch (Exception ex)
            {
                throw new ApplicationException("clsSMSCustomerCode.GetDataTable: Error retrieving data from table \"CustomerCode\": " + ex.Message, ex);
            }


            return dtCustomerCode;
        }

        /// <summary>
        /// Returns active rows (CustomerCodeActive=1) matching the code. The inner join drops any
        /// row whose ProductID has no matching Product row. A code shared by several products
        /// yields several rows.
        /// </summary>
        internal static DataTable GetCustomerCodeTable(SqlConnection scConnection, string strCustomerCodeCode)
        {
            DataTable dtCustomerCode;

            try
            {
                // ProductID is qualified with the CustomerCode table because the joined Product
                // table also has that column, and an unqualified name would be ambiguous.
                string strSQL = "SELECT [CustomerCodeID], [GroupID], [CompanyID], CustomerCode.[ProductID], [CustomerCodeCode], [CustomerCodeDescription], [CustomerCodeActive], [CustomerCodeCreated], [CustomerCodeModified]";
                strSQL += " FROM [CustomerCode]";
                strSQL += " INNER JOIN [Product] ON [CustomerCode].[ProductID] =[Product].[ProductID]";
                strSQL += " WHERE [CustomerCodeCode]=@CustomerCodeCode AND [CustomerCodeActive]=1";
                using (SqlCommand cm = new SqlCommand(strSQL, scConnection))
                {
                    cm.Parameters.Add(new SqlParameter("@CustomerCodeCode", strCustomerCodeCode));

                    using (SqlDataAdapter da = new SqlDataAdapter(cm))
                    {
                        dtCustomerCode = new DataTable("CustomerCode");
                        da.Fill(dtCustomerCode);
                    }
                }

            }
            catch (Exception ex)
            {
                throw new ApplicationException("clsSMSCustomerCode.GetDataTable: Error retrieving data from table \"CustomerCode\": " + ex.Message, ex);
            }


            return dtCustomerCode;
        }
        #endregion GetDataTable
    }
}
