/*
 * Looks up, adds and lists rows of the ProductLocation table on a connection the caller supplies.
 * GetID searches for an active location by its exact description and, when asked, creates a
 * missing one through the identity-returning Insert. A second Insert overload writes a row with a
 * caller-chosen ID by switching IDENTITY_INSERT on and off around the statement. GetDataSet and
 * GetProductLocationDataTable run the same full-table query. The first returns a DataSet holding a
 * ProductLocation table, and the second returns that table alone.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBPCSProductLocation
    {
        #region Methods

        /// <summary>
        /// Returns the ID of the active location whose description matches exactly, or -1 when
        /// there is none. Example: if no active row is described "Bay 3" and blnForceInsert is
        /// true, Insert adds "Bay 3" as active and its new identity is returned; with
        /// blnForceInsert false the result is -1. This method has no catch block, so lookup errors
        /// reach the caller unwrapped.
        /// </summary>
        internal static int GetID(SqlConnection scConnection, string strProductLocation, bool blnForceInsert = false)
        {

            string strSql;
            int intID;

            intID = -1;
            // Build SQL Statement
            strSql = "SELECT fldProductLocationID FROM ProductLocation WHERE (fldProductLocationDescription = @fldProductLocationDescription) AND fldProductLocationActive=1";

            using (global::System.Data.SqlClient.SqlCommand scCommand = new global::System.Data.SqlClient.SqlCommand(strSql, scConnection))
            {
                // AddWithValue infers the parameter type from the string value, so the comparison
                // is a plain equality with no wildcards.
                scCommand.Parameters.AddWithValue("@fldProductLocationDescription", strProductLocation);

                using (global::System.Data.SqlClient.SqlDataReader objReader = scCommand.ExecuteReader())
                {
                    // If several active rows share the description, each read overwrites intID, so
                    // the last row returned wins.
                    while (objReader.Read())
                    {
                        intID = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(objReader[0]);
                    }

                    objReader.Close();
                }

                // The insert happens only after the reader has been closed and disposed, because
                // the connection cannot run another command while a reader is open unless multiple
                // active result sets are enabled.
                if (intID == -1 & blnForceInsert)
                {
                    intID = DBPCSProductLocation.Insert(scConnection, strProductLocation, true);
                }
            }

            return intID;
        }


        internal static int Insert(SqlConnection scConnection, string strProductLocationDescription, bool blnProductLocationActive)
        {
            int intID;

            intID = -1;

            try
            {
                string sql = @"INSERT INTO [ProductLocation] ([fldProductLocationDescription], [fldProductLocationActive]) VALUES (@fldProductLocationDescription, @fldProductLocationActive)";

                using (global::System.Data.SqlClient.SqlCommand scCommand = new global::System.Data.SqlClient.SqlCommand(sql, scConnection))
                {
                    scCommand.Parameters.Add("@fldProductLocationDescription", global::System.Data.SqlDbType.NVarChar).Value = strProductLocationDescription;
                    scCommand.Parameters.Add("@fldProductLocationActive", global::System.Data.SqlDbType.Bit).Value = blnProductLocationActive;

                    scCommand.ExecuteNonQuery();
                }

                // Reads the last identity value created in this session, which is the row inserted
                // just above, and converts the numeric result to int.
                using (SqlCommand command = new SqlCommand("SELECT @@Identity", scConnection))
                {
                    intID = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(command.ExecuteScalar());
                }
            }
            catch (global::System.Exception ex)
            {
                global::Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                global::System.Exception ex2 = ex;
                throw new global::System.ApplicationException("clsPCSProductLocation.Insert: Error inserting record to table \"ProductLocation\": " + ex2.Message, ex2);
            }

            return intID;
        }

        /// <summary>
        /// Adds a location under an ID chosen by the caller instead of the identity column's next
        /// value. It returns nothing, since the ID is already known.
        /// </summary>
        internal static void Insert(SqlConnection scConnection, int intProductLocationID, string strProductLocationDescription, bool blnProductLocationActive)
        {
            try
            {
                // IDENTITY_INSERT can be ON for only one table per session, so the batch switches
                // it ON just for this insert and OFF again at the end.
                string sql = @"SET IDENTITY_INSERT [ProductLocation] ON;";

                sql += @" INSERT INTO [ProductLocation] ([fldProductLocationID], [fldProductLocationDescription], [fldProductLocationActive]) VALUES (@fldProductLocationID, @fldProductLocationDescription, @fldProductLocationActive)";

                sql += @" SET IDENTITY_INSERT [ProductLocation] OFF;";

                using (global::System.Data.SqlClient.SqlCommand scCommand = new global::System.Data.SqlClient.SqlCommand(sql, scConnection))
                {
                    // The int ID is bound as BigInt, and the server converts it to the column's
                    // type on insert.
                    scCommand.Parameters.Add("@fldProductLocationID", global::System.Data.SqlDbType.BigInt).Value = intProductLocationID;
                    scCommand.Parameters.Add("@fldProductLocationDescription", global::System.Data.SqlDbType.NVarChar).Value = strProductLocationDescription;
                    scCommand.Parameters.Add("@fldProductLocationActive", global::System.Data.SqlDbType.Bit).Value = blnProductLocationActive;

                    scCommand.ExecuteNonQuery();
                }
            }
            catch (global::System.Exception ex)
            {
                global::Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                global::System.Exception ex2 = ex;
                throw new global::System.ApplicationException("clsPCSProductLocation.Insert: Error inserting record to table \"ProductLocation\": " + ex2.Message, ex2);
            }
        }

        /// <summary>
        /// Returns every location, active or not, in a DataSet table named ProductLocation. Fill
        /// opens a closed connection itself and closes it again afterwards.
        /// </summary>
        internal static System.Data.DataSet GetDataSet(SqlConnection scConnection)
        {
            try
            {

                String sql = @"SELECT [fldProductLocationID], [fldProductLocationDescription], [fldProductLocationActive] FROM [ProductLocation]";

                using (global::System.Data.SqlClient.SqlCommand scCommand = new global::System.Data.SqlClient.SqlCommand(sql, scConnection))
                {
                    scCommand.CommandTimeout = 30;

                    using (global::System.Data.SqlClient.SqlDataAdapter odaAdapter = new global::System.Data.SqlClient.SqlDataAdapter(scCommand))
                    {
                        // Fill dataset
                        System.Data.DataSet dsDataSet = new global::System.Data.DataSet();
                        odaAdapter.Fill(dsDataSet, "ProductLocation");

                        return dsDataSet;
                    }
                }
            }
            catch (global::System.Exception ex)
            {
                global::Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                global::System.Exception ex2 = ex;
                throw new global::System.ApplicationException("clsPCSProductLocation.GetDataSet: Error retrieving data from table \"ProductLocation\": " + ex2.Message, ex2);
            }
        }


        /// <summary>
        /// Runs the same query as GetDataSet but returns the filled DataTable, named
        /// ProductLocation, without a surrounding DataSet.
        /// </summary>
        internal static System.Data.DataTable GetProductLocationDataTable(SqlConnection scConnection)
        {
            try
            {
                string sql = "SELECT [fldProductLocationID], [fldProductLocationDescription], [fldProductLocationActive] FROM [ProductLocation]";

                using (global::System.Data.SqlClient.SqlCommand scCommand = new global::System.Data.SqlClient.SqlCommand(sql, scConnection))
                {
                    scCommand.CommandTimeout = 30;

                    using (global::System.Data.SqlClient.SqlDataAdapter odaAdapter = new global::System.Data.SqlClient.SqlDataAdapter(scCommand))
                    {
                        // Fill dataset
                        System.Data.DataTable dtDataTable = new global::System.Data.DataTable("ProductLocation");
                        odaAdapter.Fill(dtDataTable);

                        return dtDataTable;
                    }
                }
            }
            catch (global::System.Exception ex)
            {
                global::Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                global::System.Exception ex2 = ex;
                throw new global::System.ApplicationException("clsPCSProductLocation.GetProductLocationDatatable: Error retrieving data from table \"ProductLocation\": " + ex2.Message, ex2);
            }
        }

        #endregion

    }
}
