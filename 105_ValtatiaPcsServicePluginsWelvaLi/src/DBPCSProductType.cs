/*
 * Reads and adds rows in the ProductType lookup table over a SqlConnection the caller supplies.
 * GetDataSet loads the whole table. GetID turns a description into its ID and can fall back to the
 * first Insert overload. The two Insert overloads add a row with either a generated or an explicit
 * identity value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBPCSProductType
    {
        /// <summary>
        /// Returns a DataSet holding one table named PRODUCTTYPE with every row, unfiltered and
        /// unordered. Any failure is rethrown as ApplicationException with the original error as
        /// its inner exception.
        /// </summary>
        internal static DataSet GetDataSet(SqlConnection scConnection)
        {
            try
            {
                string strSQL = "SELECT [fldProductTypeID], [fldProductTypeDescription], [fldProductTypeActive], [fldProductTypeOrder] FROM [PRODUCTTYPE]";
                using (var scCommand = new SqlCommand(strSQL, scConnection))
                {
                    scCommand.CommandTimeout = 30;
                    using (var da = new SqlDataAdapter(scCommand))
                    {
                        var retval = new DataSet();
                        da.Fill(retval, "PRODUCTTYPE");
                        return retval;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException((string)("clsPCSPRODUCTTYPE.GetDataSet: Error retrieving data from table \"PRODUCTTYPE\": " + ex.Message), ex);
            }
        }

        /// <summary>
        /// Returns the ID of the row whose description equals strProductType, or -1 when none
        /// matches and blnForceInsert is false. Active and inactive rows both count. The connection
        /// must already be open, since ExecuteReader runs on it directly.
        /// </summary>
        internal static int GetID(SqlConnection sqlConn, string strProductType, bool blnForceInsert = false)
        {
            string strSQL;
            int intID = -1;

            strSQL = "SELECT fldProductTypeID FROM ProductType WHERE (fldProductTypeDescription = @fldProductTypeDescription) ";

            using (var cxcCommand = new SqlCommand(strSQL, sqlConn))
            {
                cxcCommand.Parameters.AddWithValue("@fldProductTypeDescription", strProductType).Value = strProductType;

                {
                    var withBlock = cxcCommand.ExecuteReader();
                    // If several rows share the description, each Read overwrites intID, so the
                    // last row returned wins. With no ORDER BY, the server decides which row that
                    // is.
                    while (withBlock.Read())
                        intID = Conversions.ToInteger(withBlock[0]);
                    withBlock.Close();
                }

                // Only a miss with blnForceInsert set inserts anything. The new row is created
                // inactive, and its generated ID replaces the -1.
                if ((intID == -1) & blnForceInsert)
                    intID = Insert(sqlConn, strProductType, false);
            }

            return intID;
        }

        /// <summary>
        /// Adds a description with the given active flag, lets the database assign the ID, and
        /// returns that ID.
        /// </summary>
        internal static int Insert(SqlConnection scConnection, string strProductType, bool blnfldProductTypeActive)
        {
            int retval = -1;

            try
            {
                // Insert a record.
                string strSQL = "INSERT INTO [ProductType] ([fldProductTypeDescription], [fldProductTypeActive]) VALUES (@fldProductTypeDescription, @fldProductTypeActive)";
                using (var cmdInsert = new SqlCommand(strSQL, scConnection))
                {
                    cmdInsert.Parameters.Add("@fldProductTypeDescription", SqlDbType.NVarChar).Value = strProductType;
                    cmdInsert.Parameters.Add("@fldProductTypeActive", SqlDbType.Bit).Value = blnfldProductTypeActive;
                    cmdInsert.ExecuteNonQuery();
                }
                // @@Identity reports the last identity value created in this session. This command
                // must therefore run on the same connection right after the insert to get the new
                // row's ID.
                using (var cmdReturnID = new SqlCommand("SELECT @@Identity", scConnection))
                {
                    retval = Conversions.ToInteger(cmdReturnID.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException((string)("clsSMSProductType.Insert: Error inserting record to table \"ProductType\": " + ex.Message), ex);
            }

            return retval;
        }

        /// <summary>
        /// Adds a row with a caller-chosen fldProductTypeID and returns nothing. An explicit value
        /// in an identity column needs IDENTITY_INSERT on, so one batch switches it on, inserts,
        /// and switches it off.
        /// </summary>
        internal static void Insert(SqlConnection scConnection, int intfldProductTypeID, string strProductType, bool blnfldProductTypeActive)
        {
            try
            {
                // Insert a record.
                string strSQL = "SET IDENTITY_INSERT [ProductType] ON;";
                strSQL += " INSERT INTO [ProductType] ([fldProductTypeID], [fldProductTypeDescription], [fldProductTypeActive]) VALUES (@fldProductTypeID, @fldProductTypeDescription, @fldProductTypeActive)";
                strSQL += " SET IDENTITY_INSERT [ProductType] OFF;";
                using (var cmdInsert = new SqlCommand(strSQL, scConnection))
                {
                    cmdInsert.Parameters.Add("@fldProductTypeID", SqlDbType.Int).Value = intfldProductTypeID;
                    cmdInsert.Parameters.Add("@fldProductTypeDescription", SqlDbType.NVarChar).Value = strProductType;
                    cmdInsert.Parameters.Add("@fldProductTypeActive", SqlDbType.Bit).Value = blnfldProductTypeActive;
                    cmdInsert.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException((string)("clsSMSProductType.Insert: Error inserting record to table \"ProductType\": " + ex.Message), ex);
            }
        }
    }
}
