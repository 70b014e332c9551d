/*
 * Reads and maintains the ProductType table through an open SqlConnection from the caller.
 * GetDataSet loads all types, and GetID resolves a type name to its ID, optionally creating it
 * through the first Insert. That Insert fetches the generated key with @@Identity on the same
 * connection. The second Insert writes a fixed ID inside an IDENTITY_INSERT ON/OFF batch, and
 * Update renames a type by ID. Unlike the other tables, the flag here marks inactive rows, so
 * false or NULL means in use. Every method except GetID rethrows failures as ApplicationException
 * with the cause attached.
 */
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBSMSProductType
    {
        /// <summary>
        /// Returns a DataSet holding one table named "ProductType" with every type's ID and name,
        /// including inactive ones. SqlDataAdapter.Fill creates that table and adds a row per type.
        /// </summary>
        internal static DataSet GetDataSet(SqlConnection scConnection)
        {
            DataSet dsRet;
            try
            {
                string sCommand = "SELECT [ProductTypeID], [ProductType] FROM [ProductType]";
                using (SqlCommand cmd = new SqlCommand(sCommand, scConnection))
                {
                    using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    {
                        dsRet = new DataSet();
                        da.Fill(dsRet, "ProductType");
                    }
                }
            }
            catch (System.Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var ex2 = ex;
                throw new System.ApplicationException("clsSMSProductType.GetDataSet: Error retrieving data from table \"ProductType\": " + ex2.Message, ex2);
            }

            return dsRet;
        }


        /// <summary>
        /// A type counts as usable when ProductTypeInActive is NULL or 0. Example: a row with
        /// InActive = 1 is skipped, so the result is -1 unless blnForceInsert adds a new row.
        /// </summary>
        internal static int GetID(SqlConnection sqlConn, string strProductType, bool blnForceInsert = false)
        {
            string selectString;
            int intRet = -1;

            selectString = @"SELECT ProductTypeID FROM ProductType WHERE (ProductType = @ProductType) AND (ProductTypeInActive IS NULL OR ProductTypeInActive=0)";
            using (SqlCommand cmd = new SqlCommand(selectString, sqlConn))
            {
                cmd.Parameters.AddWithValue("@ProductType", strProductType).Value = strProductType;
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    intRet = Conversions.ToInteger(dr[0]);
                }

                dr.Close();

                // The false argument stores ProductTypeInActive = 0, so the newly created type is
                // active and a later GetID finds it.
                if (intRet == -1 & blnForceInsert)
                    intRet = Insert(sqlConn, strProductType, false);
            }

            return intRet;
        }


        internal static int Insert(SqlConnection scConnection, string strProductType, bool blnProductTypeInActive)
        {
            int lngRet = -1;
            try
            {
                string sCommand = "INSERT INTO [ProductType] ([ProductType], [ProductTypeInActive]) VALUES (@ProductType, @ProductTypeInActive)";
                using (SqlCommand cmd = new SqlCommand(sCommand, scConnection))
                {
                    cmd.Parameters.Add("@ProductType", SqlDbType.NVarChar).Value = strProductType;
                    cmd.Parameters.Add("@ProductTypeInActive", SqlDbType.Bit).Value = blnProductTypeInActive;
                    cmd.ExecuteNonQuery();
                }

                // @@Identity is read on the same connection right after the INSERT, so it reports
                // the key generated for this row in this session.
                using (SqlCommand cmdRow = new SqlCommand("SELECT @@Identity", scConnection))
                {
                    lngRet = Conversions.ToInteger(cmdRow.ExecuteScalar());
                }
            }
            catch (System.Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var ex2 = ex;
                throw new System.ApplicationException("clsSMSProductType.Insert: Error inserting record to table \"ProductType\": " + ex2.Message, ex2);
            }

            return lngRet;
        }


        /// <summary>
        /// Recreates a type under a given ID. The identity column accepts a supplied value only
        /// while IDENTITY_INSERT is ON, and the closing OFF restores generated keys.
        /// </summary>
        internal static void Insert(SqlConnection scConnection, int intProductTypeID, string strProductType, bool blnProductTypeInActive)
        {
            try
            {
                string sCommand = "SET IDENTITY_INSERT [ProductType] ON;";
                sCommand += " INSERT INTO [ProductType] ([ProductTypeID], [ProductType], [ProductTypeInActive]) VALUES (@ProductTypeID, @ProductType, @ProductTypeInActive)";
                sCommand += " SET IDENTITY_INSERT [ProductType] OFF;";
                using (SqlCommand cmd = new SqlCommand(sCommand, scConnection))
                {
                    cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = intProductTypeID;
                    cmd.Parameters.Add("@ProductType", SqlDbType.NVarChar).Value = strProductType;
                    cmd.Parameters.Add("@ProductTypeInActive", SqlDbType.Bit).Value = blnProductTypeInActive;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var ex2 = ex;
                throw new System.ApplicationException("clsSMSProductType.Insert: Error inserting record to table \"ProductType\": " + ex2.Message, ex2);
            }
        }


        /// <summary>
        /// Changes only the name of the type with this ID and leaves ProductTypeInActive unchanged.
        /// An ID with no row updates nothing and raises no error.
        /// </summary>
        internal static void Update(SqlConnection scConnection, int intProductTypeID, string strProductType)
        {
            try
            {
                string sCommand = "UPDATE [ProductType] SET [ProductType] = @ProductType WHERE [ProductTypeID] = @ProductTypeID";
                using (SqlCommand cmd = new SqlCommand(sCommand, scConnection))
                {
                    cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = intProductTypeID;
                    cmd.Parameters.Add("@ProductType", SqlDbType.NVarChar).Value = strProductType;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var ex2 = ex;
                throw new System.ApplicationException("clsSMSProductType.Update: Error updating record in table \"ProductType\": " + ex2.Message, ex2);
            }
        }
    }
}
