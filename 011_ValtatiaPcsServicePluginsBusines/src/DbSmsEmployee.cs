using System;
using System.Data;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    /// <summary>
    /// An SMS [Employee] row, found by its operator code.
    /// </summary>
    public class DbSmsEmployee
    {
        public int EmployeeID { get; private set; }

        /// <summary>
        /// Null when no employee has the code.
        /// </summary>
        public static DbSmsEmployee LoadByCode(int employeeCode, SqlConnection sqlConnection, SqlTransaction sqlTransaction = null)
        {
            using (SqlCommand cmd = new SqlCommand("SELECT TOP (1) [EmployeeID] FROM [Employee] WHERE [EmployeeCode] = @EmployeeCode", sqlConnection, sqlTransaction))
            {
                cmd.Parameters.Add("@EmployeeCode", SqlDbType.Int).Value = employeeCode;
                object value = cmd.ExecuteScalar();
                return value == null || value is DBNull ? null : new DbSmsEmployee { EmployeeID = Convert.ToInt32(value) };
            }
        }
    }
}
