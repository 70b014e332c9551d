/*
 * Finds and adds rows in the Group table over an open SqlConnection that the caller owns. GetID
 * maps a group name to its key. It returns -1 when the name is absent, or, when blnForceInsert is
 * set, inserts the group as active through the key-returning Insert. That Insert runs the INSERT
 * and then SELECT @@Identity as two commands on the same connection. The overload taking
 * intGroupID writes an explicit key under IDENTITY_INSERT. Errors from either insert are rethrown
 * as ApplicationException wrapping the cause.
 */
namespace Valtatia.PcsServicePlugins.WelvaLix
{
    using Microsoft.VisualBasic.CompilerServices;
    using System;
    using System.Data;
    using System.Data.SqlClient;

    public class DBSMSGroup
    {
        public DBSMSGroup() {}

        internal static int GetID(SqlConnection sqlConn, string strGroupName, bool blnForceInsert = false)
        {
            // GROUP is a reserved word in SQL, so the table name is bracketed here and in every
            // statement below.
            string strSQL = "SELECT GroupID FROM [Group] WHERE (GroupName = @GroupName) ";
            int num2 = -1;
            using (SqlCommand cmd = new SqlCommand(strSQL, sqlConn))
            {
                SqlParameter param = cmd.Parameters.AddWithValue("@GroupName", strGroupName);
                param.Value = strGroupName;
                SqlDataReader reader = cmd.ExecuteReader();
                // Duplicate names are not rejected; the last matching row read sets num2.
                while (reader.Read())
                {
                    num2 = Conversions.ToInteger(reader[0]);
                }
                reader.Close();
                if (((num2 == -1) & blnForceInsert))
                {
                    num2 = Insert(sqlConn, strGroupName, true);
                }
            }
            return num2;
        }

        internal static int Insert(SqlConnection scConnection, string strGroup, bool blnGroupActive)
        {
            int num = -1;
            try
            {
                string strSQL = "INSERT INTO [Group] ([GroupName], [GroupActive]) VALUES (@GroupName, @GroupActive)";
                using (SqlCommand command = new SqlCommand(strSQL, scConnection))
                {
                    command.Parameters.Add("@GroupName", SqlDbType.NVarChar).Value = strGroup;
                    command.Parameters.Add("@GroupActive", SqlDbType.Bit).Value = blnGroupActive;
                    command.ExecuteNonQuery();
                }
                // Running this on the same connection right after the INSERT makes @@Identity
                // reflect the row just added by this session.
                using (SqlCommand command2 = new SqlCommand("SELECT @@Identity", scConnection))
                {
                    num = Conversions.ToInteger(command2.ExecuteScalar());
                }
            }
            catch (Exception exception)
            {
                ProjectData.SetProjectError(exception);
                Exception ex = exception;
                throw new ApplicationException("clsSMSGroup.Insert: Error inserting record to table \"Group\": " + ex.Message, ex);
            }
            return num;
        }

        /// <summary>
        /// Used when the key must be kept as given rather than generated; IDENTITY_INSERT is
        /// switched on only for this batch and off again at its end.
        /// </summary>
        internal static void Insert(SqlConnection scConnection, int intGroupID, string strGroupName, bool blnGroupActive)
        {
            try
            {
                string strSQL = "SET IDENTITY_INSERT [Group] ON;";
                strSQL = strSQL + " INSERT INTO [Group] ([GroupID], [GroupName], [GroupActive]) VALUES (@GroupID, @GroupName, @GroupActive)";
                strSQL = strSQL + " SET IDENTITY_INSERT [Group] OFF;";
                using (SqlCommand command = new SqlCommand(strSQL, scConnection))
                {
                    command.Parameters.Add("@GroupID", SqlDbType.Int).Value = intGroupID;
                    command.Parameters.Add("@GroupName", SqlDbType.NVarChar).Value = strGroupName;
                    command.Parameters.Add("@GroupActive", SqlDbType.Bit).Value = blnGroupActive;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception exception)
            {
                ProjectData.SetProjectError(exception);
                Exception ex = exception;
                throw new ApplicationException("clsSMSGroup.Insert: Error inserting record to table \"Group\": " + ex.Message, ex);
            }
        }
    }
}
