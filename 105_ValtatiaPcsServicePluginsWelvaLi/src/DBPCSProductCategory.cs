/*
 * Looks up, adds and lists rows of the ProductCategory table on a connection the caller supplies
 * and keeps open. GetID searches for an active category by its exact description and, when asked,
 * falls back to the identity-returning Insert, so a missing category is created on demand. A
 * second Insert overload writes a row with a chosen ID by switching IDENTITY_INSERT on around the
 * statement. GetProductCategoryDataTable returns every row, whether active or not.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBPCSProductCategory
    {
        #region Methods

        /// <summary>
        /// Returns the ID of the active category whose description equals the given text, or -1
        /// when there is none and blnForceInsert is false. With blnForceInsert true, a missing
        /// category is inserted as active and its new ID is returned. This method has no catch
        /// block, so a SqlException from the lookup reaches the caller unwrapped.
        /// </summary>
        internal static int GetID(SqlConnection scConnection, string strProductCategory, bool blnForceInsert = false)
        {

            string strSql;
            int intID;

            intID = -1;
            // Build SQL Statement
            strSql = "SELECT fldProductCategoryID FROM ProductCategory WHERE (fldProductCategoryDescription = @fldProductCategoryDescription) AND fldProductCategoryActive=1";

            using (global::System.Data.SqlClient.SqlCommand scCommand = new global::System.Data.SqlClient.SqlCommand(strSql, scConnection))
            {
                scCommand.Parameters.AddWithValue("@fldProductCategoryDescription", strProductCategory);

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

                // Insert runs only after the reader block has ended, because a connection without
                // multiple active result sets cannot run another command while a reader is open.
                if (intID == -1 & blnForceInsert)
                {
                    intID = DBPCSProductCategory.Insert(scConnection, strProductCategory, true);
                }
            }

            return intID;
        }

        /// <summary>
        /// Adds a category with a server-generated identity and returns that ID. The connection
        /// must be open, and the same connection must be used for both commands so that they run in
        /// one session.
        /// </summary>
        internal static int Insert(SqlConnection scConnection, string strProductCategoryDescription, bool blnProductCategoryActive)
        {
            int intID;

            intID = -1;

            try
            {
                string sql = @"INSERT INTO [ProductCategory] ([fldProductCategoryDescription], [fldProductCategoryActive]) VALUES (@fldProductCategoryDescription, @fldProductCategoryActive)";

                using (global::System.Data.SqlClient.SqlCommand scCommand = new global::System.Data.SqlClient.SqlCommand(sql, scConnection))
                {
                    scCommand.Parameters.Add("@fldProductCategoryDescription", global::System.Data.SqlDbType.NVarChar).Value = strProductCategoryDescription;
                    scCommand.Parameters.Add("@fldProductCategoryActive", global::System.Data.SqlDbType.Bit).Value = blnProductCategoryActive;

                    scCommand.ExecuteNonQuery();
                }

                // @@Identity is read in a second command on the same connection and gives the last
                // identity value created in this session; for example, 17 if the insert above
                // received 17. The numeric result is converted to int.
                using (SqlCommand command = new SqlCommand("SELECT @@Identity", scConnection))
                {
                    intID = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(command.ExecuteScalar());
                }
            }
            catch (global::System.Exception ex)
            {
                global::Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                global::System.Exception ex2 = ex;
                throw new global::System.ApplicationException("clsPCSProductCategory.Insert: Error inserting record to table \"ProductCategory\": " + ex2.Message, ex2);
            }

            return intID;
        }


        /// <summary>
        /// Adds a category under an ID that the caller chooses instead of the identity column's
        /// next value. It returns nothing, since the caller already knows the ID.
        /// </summary>
        internal static void Insert(SqlConnection scConnection, int intProductCategoryID, string strProductCategoryDescription, bool blnProductCategoryActive)
        {
            try
            {
                // IDENTITY_INSERT must be ON to write an explicit value into the identity column.
                // SQL Server allows it ON for only one table per session, so the same batch turns
                // it OFF again after the insert.
                string sql = @"SET IDENTITY_INSERT [ProductCategory] ON;";

                sql += @" INSERT INTO [ProductCategory] ([fldProductCategoryID], [fldProductCategoryDescription], [fldProductCategoryActive]) VALUES (@fldProductCategoryID, @fldProductCategoryDescription, @fldProductCategoryActive)";

                sql += @" SET IDENTITY_INSERT [ProductCategory] OFF;";

                using (global::System.Data.SqlClient.SqlCommand scCommand = new global::System.Data.SqlClient.SqlCommand(sql, scConnection))
                {
                    scCommand.Parameters.Add("@fldProductCategoryID", global::System.Data.SqlDbType.BigInt).Value = intProductCategoryID;
                    scCommand.Parameters.Add("@fldProductCategoryDescription", global::System.Data.SqlDbType.NVarChar).Value = strProductCategoryDescription;
                    scCommand.Parameters.Add("@fldProductCategoryActive", global::System.Data.SqlDbType.Bit).Value = blnProductCategoryActive;

                    scCommand.ExecuteNonQuery();
                }
            }
            catch (global::System.Exception ex)
            {
                global::Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                global::System.Exception ex2 = ex;
                throw new global::System.ApplicationException("clsPCSProductCategory.Insert: Error inserting record to table \"ProductCategory\": " + ex2.Message, ex2);
            }
        }

        /// <summary>
        /// Returns all category rows, inactive ones included, as a DataTable named ProductCategory.
        /// Fill opens a closed connection itself and closes it again afterwards.
        /// </summary>
        internal static System.Data.DataTable GetProductCategoryDataTable(SqlConnection scConnection)
        {
            try
            {
                string sql = "SELECT [fldProductCategoryID], [fldProductCategoryDescription], [fldProductCategoryActive] FROM [ProductCategory]";

                using (global::System.Data.SqlClient.SqlCommand scCommand = new global::System.Data.SqlClient.SqlCommand(sql, scConnection))
                {
                    scCommand.CommandTimeout = 30;

                    using (global::System.Data.SqlClient.SqlDataAdapter odaAdapter = new global::System.Data.SqlClient.SqlDataAdapter(scCommand))
                    {
                        // Fill dataset
                        System.Data.DataTable dtDataTable = new global::System.Data.DataTable("ProductCategory");
                        odaAdapter.Fill(dtDataTable);

                        return dtDataTable;
                    }
                }
            }
            catch (global::System.Exception ex)
            {
                global::Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                global::System.Exception ex2 = ex;
                throw new global::System.ApplicationException("clsPCSProductCategory.GetProductCategoryDatatable: Error retrieving data from table \"ProductCategory\": " + ex2.Message, ex2);
            }
        }

        #endregion

    }
}
