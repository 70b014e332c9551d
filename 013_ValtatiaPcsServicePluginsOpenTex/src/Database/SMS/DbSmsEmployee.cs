using System;
using System.Data;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.OpenText.Database.SMS
{
    /// <summary>
    /// An SMS [Employee] row, found by its operator code.
    /// </summary>
    public class DbSmsEmployee
    {
        public int EmployeeID { get; private set; }

        public string EmployeeFirstName { get; private set; }

        public string EmployeeLastName { get; private set; }

        public string EmployeePhone { get; private set; }

        public string EmployeeEmailAddress { get; private set; }

        /// <summary>
        /// Null when no employee has the code.
        /// </summary>
        public static DbSmsEmployee LoadByCode(int employeeCode, SqlConnection sqlConnection)
        {
            using (SqlCommand cmd = new SqlCommand("SELECT TOP (1) [EmployeeID], [EmployeeFirstName], [EmployeeLastName], [EmployeePhone], [EmployeeEmailAddress] FROM [Employee] WHERE [EmployeeCode] = @EmployeeCode", sqlConnection))
            {
                cmd.Parameters.Add("@EmployeeCode", SqlDbType.Int).Value = employeeCode;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                        return null;
                    return new DbSmsEmployee
                    {
                        EmployeeID = Convert.ToInt32(reader[0]),
                        EmployeeFirstName = reader[1] as string,
                        EmployeeLastName = reader[2] as string,
                        EmployeePhone = reader[3] as string,
                        EmployeeEmailAddress = reader[4] as string
                    };
                }
            }
        }
    }
}
