/*
 * Reads, updates and inserts rows of the ProductAdditional table through ADO.NET, each method
 * building one SQL statement and running it in its own command. GetDataSetLike opens and closes
 * its own connection from a connection string and turns each caller parameter into a WHERE
 * condition. GetDataSet, Update and Insert run on a connection that the caller supplies and keeps.
 * Rows are keyed by a Guid that Insert creates on the client and returns, and Update takes that
 * Guid to find the row. Every method catches any failure and rethrows it as an
 * ApplicationException that carries the original as its inner exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    /// <summary>
    /// Holds only static methods, so calls share no state; all four are internal to this assembly.
    /// </summary>
    public class DBPCSProductAdditional
    {
        #region Methods

        /// <summary>
        /// Returns every ProductAdditional row that matches all the given parameters, in a DataSet
        /// table named ProductAdditional. Each parameter name without its '@' is used as the column
        /// name, so every parameter must be named after a real column. String values are matched
        /// with LIKE, so any wildcards in the value take effect; other values are matched with =.
        /// With no parameters there is no WHERE clause and the whole table comes back.
        /// </summary>
        internal static global::System.Data.DataSet GetDataSetLike(string strPCSConnectionString, params SqlParameter[] aspParams)
        {
            try
            {
                string strSql;
                System.Collections.Generic.List<string> lstparamList;

                lstparamList = new global::System.Collections.Generic.List<string>();

                // Build SQL Statement
                strSql = @"SELECT [ProductAdditionalID], [ProductLogDateTime], [ProductCode], [FreightCost], [ProductCoOLPercentage], [ProductCoOLDescription], [ProductCoOLLogo], [ProductAdditionalLabelName1], [ProductAdditionalLabelName2], [ProductCreated], [VehicleID], [ProductWastePercentage], [ProductPurchaseGLCode], [ProductPurchaseWB], [ProductEnableSelection], [ProductOrderType], [ProductTraceble], [ProductPackagingPod], [ProductPackagingTray], [ProductPackagingFilm] FROM [ProductAdditional]";

                // Each parameter adds one condition, in the order given, and its placeholder text
                // is the parameter's own name, so the SQL and the parameter collection always
                // agree.
                foreach (SqlParameter sqlParam in aspParams)
                {
                    // A name without '@' would not match the placeholder written into the SQL, so
                    // it is refused here. The catch block below wraps this exception again, so the
                    // caller sees it as the inner exception of an ApplicationException.
                    if (!(sqlParam.ParameterName.StartsWith("@")))
                    {
                        throw new global::System.ApplicationException("Parameter name missing leading '@'. Parameter: " + sqlParam.ParameterName);
                    }

                    if (sqlParam.Value is string)
                    {
                        // Example: @ProductCode with value "AB%" gives [ProductCode] LIKE
                        // @ProductCode, which matches codes that start with AB. Trim removes '@'
                        // from both ends of the name.
                        lstparamList.Add("[" + sqlParam.ParameterName.Trim('@') + "] LIKE " + sqlParam.ParameterName);
                    }
                    else
                    {
                        // Example: @VehicleID with a decimal value of 4 gives [VehicleID] =
                        // @VehicleID. Every non-string value takes this branch, including a Guid
                        // or DBNull.
                        lstparamList.Add("[" + sqlParam.ParameterName.Trim('@') + "] = " + sqlParam.ParameterName);
                    }
                }

                if (lstparamList.Count > 0)
                {
                    // The conditions are joined with AND, so a row must satisfy every one. Two
                    // parameters give, for example, WHERE [ProductCode] LIKE @ProductCode AND
                    // [VehicleID] = @VehicleID.
                    strSql += " WHERE " + global::Microsoft.VisualBasic.Strings.Join(lstparamList.ToArray(), " AND ");
                }

                // The using block creates, opens and disposes the connection, so it is closed
                // again whether the fill succeeds or throws.
                using (global::System.Data.SqlClient.SqlConnection scConnection = new global::System.Data.SqlClient.SqlConnection(strPCSConnectionString))
                {
                    scConnection.Open();

                    using (global::System.Data.SqlClient.SqlCommand scCommand = new global::System.Data.SqlClient.SqlCommand(strSql, scConnection))
                    {
                        // Allows the query 30 seconds before a timeout exception is raised.
                        scCommand.CommandTimeout = 30;
                        // The caller's SqlParameter objects are attached to this command.
                        // SqlParameterCollection refuses a parameter that already belongs to
                        // another collection, so each call needs fresh parameter objects.
                        scCommand.Parameters.AddRange(aspParams);

                        using (global::System.Data.SqlClient.SqlDataAdapter odaAdapter = new global::System.Data.SqlClient.SqlDataAdapter(scCommand))
                        {
                            // Fill dataset
                            System.Data.DataSet dsDataSet = new global::System.Data.DataSet();
                            // Fill adds the ProductAdditional table to the new DataSet with the
                            // columns of the SELECT list. Unlike GetDataSet, that list has no
                            // ProductDefaultLocationID.
                            odaAdapter.Fill(dsDataSet, "ProductAdditional");

                            return dsDataSet;
                        }
                    }
                }
            }
            catch (global::System.Exception ex)
            {
                // Records the exception in the Visual Basic runtime's error state before wrapping
                // it. The new message appends the original text, and the original stays available
                // as InnerException.
                global::Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                global::System.Exception ex2 = ex;
                throw new global::System.ApplicationException("clsPCSProductAdditional.GetDataSet: Error retrieving data from table \"ProductAdditional\": " + ex2.Message, ex2);
            }
        }

        /// <summary>
        /// Returns the whole ProductAdditional table, including ProductDefaultLocationID, in a
        /// DataSet table named ProductAdditional. The caller owns the connection.
        /// SqlDataAdapter.Fill opens a closed connection itself and closes it again afterwards, and
        /// it leaves an already open connection open.
        /// </summary>
        internal static System.Data.DataSet GetDataSet(SqlConnection scConnection)
        {
            try
            {

                String sql = @"SELECT [ProductAdditionalID], [ProductLogDateTime], [ProductCode], [FreightCost], [ProductCoOLPercentage], [ProductCoOLDescription], [ProductCoOLLogo], [ProductAdditionalLabelName1], [ProductAdditionalLabelName2], [ProductCreated], [VehicleID], [ProductWastePercentage], [ProductPurchaseGLCode], [ProductPurchaseWB], [ProductEnableSelection], [ProductOrderType], [ProductTraceble], [ProductPackagingPod], [ProductPackagingTray], [ProductPackagingFilm], ProductDefaultLocationID FROM [ProductAdditional]";

                using (global::System.Data.SqlClient.SqlCommand scCommand = new global::System.Data.SqlClient.SqlCommand(sql, scConnection))
                {
                    scCommand.CommandTimeout = 30;

                    using (global::System.Data.SqlClient.SqlDataAdapter odaAdapter = new global::System.Data.SqlClient.SqlDataAdapter(scCommand))
                    {
                        // Fill dataset
                        System.Data.DataSet dsDataSet = new global::System.Data.DataSet();
                        odaAdapter.Fill(dsDataSet, "ProductAdditional");

                        return dsDataSet;
                    }
                }
            }
            catch (global::System.Exception ex)
            {
                global::Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                global::System.Exception ex2 = ex;
                throw new global::System.ApplicationException("clsPCSProductAdditional.GetDataSet: Error retrieving data from table \"ProductAdditional\": " + ex2.Message, ex2);
            }
        }

        internal static void Update(SqlConnection scConnection, global::System.Guid guidProductAdditionalID, params SqlParameter[] aspParams)
        {
            string sql;
            global::System.Collections.Generic.List<string> lstParamList = new global::System.Collections.Generic.List<string>();

            try
            {
                // Each parameter becomes one column = placeholder pair, in the order given. Unlike
                // GetDataSetLike, a string value is assigned with = like any other value.
                foreach (SqlParameter sqlParam in aspParams)
                {
                    // As in GetDataSetLike, a name without '@' is refused before any SQL runs, and
                    // the catch block below wraps that refusal again.
                    if (!(sqlParam.ParameterName.StartsWith("@")))
                    {
                        throw new global::System.ApplicationException("Parameter name missing leading '@'. Parameter: " + sqlParam.ParameterName);
                    }

                    // TrimStart strips only leading '@' characters from the name to form the
                    // column name.
                    lstParamList.Add("[" + sqlParam.ParameterName.TrimStart('@') + "] = " + sqlParam.ParameterName);
                }

                // With no parameters the SET list is empty, so the server rejects the statement
                // and the error reaches the caller as the wrapped ApplicationException.
                sql = "UPDATE [ProductAdditional] SET " + string.Join(", ", lstParamList.ToArray()) + " WHERE [ProductAdditionalID] = @ProductAdditionalID";

                using (global::System.Data.SqlClient.SqlCommand scCommand = new global::System.Data.SqlClient.SqlCommand(sql, scConnection))
                {
                    scCommand.CommandTimeout = 30;

                    // The key is bound apart from the caller's parameters, with an explicit
                    // UniqueIdentifier type, so callers pass only the columns to change.
                    scCommand.Parameters.Add("@ProductAdditionalID", global::System.Data.SqlDbType.UniqueIdentifier).Value = guidProductAdditionalID;
                    scCommand.Parameters.AddRange(aspParams);

                    // The affected-row count is not read, so a Guid that matches no row changes
                    // nothing and raises no error.
                    scCommand.ExecuteNonQuery();
                }
            }
            catch (global::System.Exception ex)
            {
                global::Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                global::System.Exception ex2 = ex;
                throw new global::System.ApplicationException("clsPCSProductAdditional.Update: Error updating record in table \"ProductAdditional\": " + ex2.Message, ex2);
            }
        }

        /// <summary>
        /// Inserts one row under a new Guid key and returns that key. Each nullable argument fills
        /// one column, and null becomes SQL NULL. The connection must already be open. The Guid is
        /// returned only after ExecuteNonQuery succeeds, so on failure the caller gets the wrapped
        /// exception and no key.
        /// </summary>
        internal static global::System.Guid Insert(SqlConnection scConnection, global::System.Nullable<global::System.DateTime> dtProductLogDateTime, string strProductCode, global::System.Nullable<decimal> decFreightCost, global::System.Nullable<int> intProductCoOLPercentage, string strProductCoOLDescription, global::System.Nullable<bool> blnProductCoOLLogo, string strProductAdditionalLabelName1, string strProductAdditionalLabelName2, global::System.Nullable<global::System.DateTime> dtProductCreated, global::System.Nullable<decimal> decVehicleID, global::System.Nullable<decimal> decProductWastePercentage, string strProductPurchaseGLCode, global::System.Nullable<bool> blnProductPurchaseWB, global::System.Nullable<bool> blnProductEnableSelection, string strProductOrderType, global::System.Nullable<bool> blnProductTraceble, global::System.Nullable<bool> blnProductPackagingPod, global::System.Nullable<bool> blnProductPackagingTray, global::System.Nullable<bool> blnProductPackagingFilm, global::System.Nullable<int> intProductDefaultLocationID)
        {
            try
            {
                // The column list and the VALUES list must stay in the same order. Each of the 21
                // placeholders is bound by name below, and a placeholder without a matching
                // parameter makes the statement fail.
                string sql = @"INSERT INTO [ProductAdditional] ([ProductAdditionalID], [ProductLogDateTime], [ProductCode], [FreightCost], [ProductCoOLPercentage], [ProductCoOLDescription], [ProductCoOLLogo], [ProductAdditionalLabelName1], [ProductAdditionalLabelName2], [ProductCreated], [VehicleID], [ProductWastePercentage], [ProductPurchaseGLCode], [ProductPurchaseWB], [ProductEnableSelection], [ProductOrderType], [ProductTraceble], [ProductPackagingPod], [ProductPackagingTray], [ProductPackagingFilm], [ProductDefaultLocationID]) VALUES (@ProductAdditionalID, @ProductLogDateTime, @ProductCode, @FreightCost, @ProductCoOLPercentage, @ProductCoOLDescription, @ProductCoOLLogo, @ProductAdditionalLabelName1, @ProductAdditionalLabelName2, @ProductCreated, @VehicleID, @ProductWastePercentage, @ProductPurchaseGLCode, @ProductPurchaseWB, @ProductEnableSelection, @ProductOrderType, @ProductTraceble, @ProductPackagingPod, @ProductPackagingTray, @ProductPackagingFilm, @ProductDefaultLocationID)";

                // The key is created on the client, so it is bound like any other value and
                // returned without reading it back from the server.
                global::System.Guid guidID = global::System.Guid.NewGuid();

                using (global::System.Data.SqlClient.SqlCommand scCommand = new global::System.Data.SqlClient.SqlCommand(sql, scConnection))
                {
                    scCommand.CommandTimeout = 30;

                    scCommand.Parameters.Add("@ProductAdditionalID", global::System.Data.SqlDbType.UniqueIdentifier).Value = guidID;
                    // A null argument is bound as DBNull.Value because ADO.NET treats a parameter
                    // whose Value is null as not supplied, which makes the statement fail; DBNull
                    // sends SQL NULL instead. The same pattern repeats for every column below,
                    // each with an explicit SqlDbType.
                    if ((dtProductLogDateTime == null))
                    {
                        scCommand.Parameters.Add("@ProductLogDateTime", global::System.Data.SqlDbType.DateTime).Value = global::System.DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@ProductLogDateTime", global::System.Data.SqlDbType.DateTime).Value = dtProductLogDateTime;
                    }
                    // String columns are NVarChar with no size set, so the size is taken from the
                    // length of the value sent.
                    if ((strProductCode == null))
                    {
                        scCommand.Parameters.Add("@ProductCode", global::System.Data.SqlDbType.NVarChar).Value = global::System.DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@ProductCode", global::System.Data.SqlDbType.NVarChar).Value = strProductCode;
                    }
                    if ((decFreightCost == null))
                    {
                        scCommand.Parameters.Add("@FreightCost", global::System.Data.SqlDbType.Decimal).Value = global::System.DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@FreightCost", global::System.Data.SqlDbType.Decimal).Value = decFreightCost;
                    }
                    if ((intProductCoOLPercentage == null))
                    {
                        scCommand.Parameters.Add("@ProductCoOLPercentage", global::System.Data.SqlDbType.Int).Value = global::System.DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@ProductCoOLPercentage", global::System.Data.SqlDbType.Int).Value = intProductCoOLPercentage;
                    }
                    if ((strProductCoOLDescription == null))
                    {
                        scCommand.Parameters.Add("@ProductCoOLDescription", global::System.Data.SqlDbType.NVarChar).Value = global::System.DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@ProductCoOLDescription", global::System.Data.SqlDbType.NVarChar).Value = strProductCoOLDescription;
                    }
                    if ((blnProductCoOLLogo == null))
                    {
                        scCommand.Parameters.Add("@ProductCoOLLogo", global::System.Data.SqlDbType.Bit).Value = global::System.DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@ProductCoOLLogo", global::System.Data.SqlDbType.Bit).Value = blnProductCoOLLogo;
                    }
                    if ((strProductAdditionalLabelName1 == null))
                    {
                        scCommand.Parameters.Add("@ProductAdditionalLabelName1", global::System.Data.SqlDbType.NVarChar).Value = global::System.DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@ProductAdditionalLabelName1", global::System.Data.SqlDbType.NVarChar).Value = strProductAdditionalLabelName1;
                    }
                    if ((strProductAdditionalLabelName2 == null))
                    {
                        scCommand.Parameters.Add("@ProductAdditionalLabelName2", global::System.Data.SqlDbType.NVarChar).Value = global::System.DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@ProductAdditionalLabelName2", global::System.Data.SqlDbType.NVarChar).Value = strProductAdditionalLabelName2;
                    }
                    if ((dtProductCreated == null))
                    {
                        scCommand.Parameters.Add("@ProductCreated", global::System.Data.SqlDbType.DateTime).Value = global::System.DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@ProductCreated", global::System.Data.SqlDbType.DateTime).Value = dtProductCreated;
                    }
                    if ((decVehicleID == null))
                    {
                        scCommand.Parameters.Add("@VehicleID", global::System.Data.SqlDbType.Decimal).Value = global::System.DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@VehicleID", global::System.Data.SqlDbType.Decimal).Value = decVehicleID;
                    }
                    if ((decProductWastePercentage == null))
                    {
                        scCommand.Parameters.Add("@ProductWastePercentage", global::System.Data.SqlDbType.Decimal).Value = global::System.DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@ProductWastePercentage", global::System.Data.SqlDbType.Decimal).Value = decProductWastePercentage;
                    }
                    if ((strProductPurchaseGLCode == null))
                    {
                        scCommand.Parameters.Add("@ProductPurchaseGLCode", global::System.Data.SqlDbType.NVarChar).Value = global::System.DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@ProductPurchaseGLCode", global::System.Data.SqlDbType.NVarChar).Value = strProductPurchaseGLCode;
                    }
                    if ((blnProductPurchaseWB == null))
                    {
                        scCommand.Parameters.Add("@ProductPurchaseWB", global::System.Data.SqlDbType.Bit).Value = global::System.DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@ProductPurchaseWB", global::System.Data.SqlDbType.Bit).Value = blnProductPurchaseWB;
                    }
                    if ((blnProductEnableSelection == null))
                    {
                        scCommand.Parameters.Add("@ProductEnableSelection", global::System.Data.SqlDbType.Bit).Value = global::System.DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@ProductEnableSelection", global::System.Data.SqlDbType.Bit).Value = blnProductEnableSelection;
                    }
                    if ((strProductOrderType == null))
                    {
                        scCommand.Parameters.Add("@ProductOrderType", global::System.Data.SqlDbType.NVarChar).Value = global::System.DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@ProductOrderType", global::System.Data.SqlDbType.NVarChar).Value = strProductOrderType;
                    }
                    if ((blnProductTraceble == null))
                    {
                        scCommand.Parameters.Add("@ProductTraceble", global::System.Data.SqlDbType.Bit).Value = global::System.DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@ProductTraceble", global::System.Data.SqlDbType.Bit).Value = blnProductTraceble;
                    }
                    if ((blnProductPackagingPod == null))
                    {
                        scCommand.Parameters.Add("@ProductPackagingPod", global::System.Data.SqlDbType.Bit).Value = global::System.DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@ProductPackagingPod", global::System.Data.SqlDbType.Bit).Value = blnProductPackagingPod;
                    }
                    if ((blnProductPackagingTray == null))
                    {
                        scCommand.Parameters.Add("@ProductPackagingTray", global::System.Data.SqlDbType.Bit).Value = global::System.DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@ProductPackagingTray", global::System.Data.SqlDbType.Bit).Value = blnProductPackagingTray;
                    }
                    if ((blnProductPackagingFilm == null))
                    {
                        scCommand.Parameters.Add("@ProductPackagingFilm", global::System.Data.SqlDbType.Bit).Value = global::System.DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@ProductPackagingFilm", global::System.Data.SqlDbType.Bit).Value = blnProductPackagingFilm;
                    }
                    if ((intProductDefaultLocationID == null))
                    {
                        scCommand.Parameters.Add("@ProductDefaultLocationID", global::System.Data.SqlDbType.Int).Value = global::System.DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@ProductDefaultLocationID", global::System.Data.SqlDbType.Int).Value = intProductDefaultLocationID;
                    }

                    // The row is written here, and the Guid is returned only once this call has
                    // completed without an exception.
                    scCommand.ExecuteNonQuery();

                    return guidID;
                }
            }
            catch (global::System.Exception ex)
            {
                global::Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                global::System.Exception ex2 = ex;
                throw new global::System.ApplicationException("clsPCSProductAdditional.Insert: Error inserting record to table \"ProductAdditional\": " + ex2.Message, ex2);
            }
        }

        #endregion

    }
}
