using System.Collections.Generic;
using System.Data.SqlClient;
using PlantControlSystem.Service.DataContracts;
using Valtatia.PcsServicePlugins.OpenText.Database.SMS;

namespace Valtatia.PcsServicePlugins.OpenText.Config
{
    /// <summary>
    /// How downloaded orders are imported: the SMS employee and sales rep they are entered under
    /// (EmployeeCode, SmsSalesRep) and the window of days, before and after today, of existing
    /// orders checked for duplicates.
    /// </summary>
    public class OrderConfig
    {
        public OrderConfig(Dictionary<string, string> parameters, IPluginDatabaseService pluginDatabaseService)
        {
            DuplicateOrderCheckStartCutOff = int.Parse(parameters["DuplicateOrderCheckStartCutOff"]);
            DuplicateOrderCheckEndCutOff = int.Parse(parameters["DuplicateOrderCheckEndCutOff"]);

            using (SqlConnection sqlConnection = new SqlConnection(pluginDatabaseService.SmsConnectionString))
            {
                sqlConnection.Open();
                SmsEmployee = DbSmsEmployee.LoadByCode(int.Parse(parameters["EmployeeCode"]), sqlConnection);
                SmsSalesRep = DbSmsEmployee.LoadByCode(int.Parse(parameters["SmsSalesRep"]), sqlConnection);
            }
        }

        public int DuplicateOrderCheckStartCutOff { get; }

        public int DuplicateOrderCheckEndCutOff { get; }

        public DbSmsEmployee SmsEmployee { get; }

        public DbSmsEmployee SmsSalesRep { get; }
    }
}
