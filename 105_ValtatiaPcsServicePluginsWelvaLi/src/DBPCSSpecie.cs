/*
 * Reads and adds rows in the Specie lookup table over a SqlConnection the caller supplies.
 * GetDataSet loads the whole table. GetID turns an active species description into its
 * fldSpecieCode and can fall back to the first Insert overload. The Insert overloads add a row
 * with a generated or an explicit code.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBPCSSpecie
    {
        /// <summary>
        /// Returns a DataSet with one table named SPECIE holding every row, active or not. Any
        /// failure is rethrown as ApplicationException with the original error as its inner
        /// exception.
        /// </summary>
        internal static DataSet GetDataSet(SqlConnection scConnection)
        {
            try
            {
                string strSQL = "SELECT [fldSpecieCode], [fldSpecieDescription], [fldSpeciesButtonsSet], [fldSpecieActive], [fldAdditionCode] FROM [SPECIE]";
                using (var scCommand = new SqlCommand(strSQL, scConnection))
                {
                    scCommand.CommandTimeout = 30;
                    using (var da = new SqlDataAdapter(scCommand))
                    {
                        var retval = new DataSet();
                        da.Fill(retval, "SPECIE");
                        return retval;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException((string)("clsPCSSPECIE.GetDataSet: Error retrieving data from table \"SPECIE\": " + ex.Message), ex);
            }
        }

        /// <summary>
        /// Returns the fldSpecieCode of an active row whose description equals strSpecie, or -1. An
        /// inactive row with the same description is not found. With blnForceInsert set, that case
        /// adds a second, active row with the same description. The connection must already be open
        /// for ExecuteReader.
        /// </summary>
        internal static int GetID(SqlConnection scConnection, string strSpecie, bool blnForceInsert = false)
        {
            string strSQL;
            int intID = -1;

            strSQL = "SELECT fldSpecieCode FROM Specie WHERE (fldSpecieDescription = @fldSpecieDescription) AND fldSpecieActive=1";

            using (var cxcCommand = new SqlCommand(strSQL, scConnection))
            {
                cxcCommand.Parameters.AddWithValue("@fldSpecieDescription", strSpecie);

                using (var rdr = cxcCommand.ExecuteReader())
                {
                    // When more than one active row matches, each Read overwrites intID, so the
                    // last row returned wins.
                    while (rdr.Read())
                        intID = Conversions.ToInteger(rdr[0]);

                    rdr.Close();
                }

                // Here the inserted row is active (true), unlike the product type lookup. A later
                // GetID for the same description will therefore find this row.
                if ((intID == -1) & blnForceInsert)
                    intID = Insert(scConnection, strSpecie, true);
            }

            return intID;
        }

        /// <summary>
        /// Adds a description with the given active flag and returns the identity value the
        /// database generated for it.
        /// </summary>
        internal static int Insert(SqlConnection scConnection, string strSpecieDescription, bool blnSpecieActive)
        {
            int retval = -1;

            try
            {
                // Insert a record.
                string strSQL = "INSERT INTO [Specie] ([fldSpecieDescription], [fldSpecieActive]) VALUES (@fldSpecieDescription, @fldSpecieActive)";
                using (var cmdInsert = new SqlCommand(strSQL, scConnection))
                {
                    cmdInsert.Parameters.Add("@fldSpecieDescription", SqlDbType.NVarChar).Value = strSpecieDescription;
                    cmdInsert.Parameters.Add("@fldSpecieActive", SqlDbType.Bit).Value = blnSpecieActive;
                    cmdInsert.ExecuteNonQuery();
                }

                // @@Identity holds the last identity created in this session. It is read on the
                // same connection directly after the insert to get the new code.
                using (var cmdReturnIdentity = new SqlCommand("SELECT @@Identity", scConnection))
                {
                    retval = Conversions.ToInteger(cmdReturnIdentity.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException((string)("clsPCSSpecie.Insert: Error inserting record to table \"Specie\": " + ex.Message), ex);
            }

            return retval;
        }

        /// <summary>
        /// Adds a row with a caller-chosen code. IDENTITY_INSERT is turned on and off around the
        /// insert within one batch, because an identity column rejects explicit values otherwise.
        /// </summary>
        internal static void Insert(SqlConnection scConnection, int intSpecieID, string strSpecieDescription, bool blnSpecieActive)
        {
            try
            {
                // Insert a record.

                string strSQL = "SET IDENTITY_INSERT [Specie] ON;";
                // This column list names fldSpecieCode, as the lookup and the table load do.
                strSQL += " INSERT INTO [Specie] ([fldSpecieCode], [fldSpecieDescription], [fldSpecieActive]) VALUES (@fldSpecieID, @fldSpecieDescription, @fldSpecieActive)";
                strSQL += " SET IDENTITY_INSERT [Specie] OFF;";

                using (var cmdInsert = new SqlCommand(strSQL, scConnection))
                {
                    // The int argument is sent as a BigInt parameter.
                    cmdInsert.Parameters.Add("@fldSpecieID", SqlDbType.BigInt).Value = intSpecieID;
                    cmdInsert.Parameters.Add("@fldSpecieDescription", SqlDbType.NVarChar).Value = strSpecieDescription;
                    cmdInsert.Parameters.Add("@fldSpecieActive", SqlDbType.Bit).Value = blnSpecieActive;
                    cmdInsert.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException((string)("clsPCSSpecie.Insert: Error inserting record to table \"Specie\": " + ex.Message), ex);
            }
        }
    }
}
