/*
 * Builds delivery settings from task parameters and resolves the delivery employee against the SMS
 * database. The truck run is parsed first. A connection is then opened for the employee lookup and
 * is disposed when the constructor ends.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.Syrelix.Config;

public class DeliveryConfig : TaskConfigBase
{
    public DbSmsEmployee SmsDeliveryEmployee { get; set; }

    public int DefaultTruckRun { get; set; }

    public DeliveryConfig(Dictionary<string, string> parameters, IPluginDatabaseService pluginDatabaseService) : base(parameters)
    {
        DefaultTruckRun = ParamsHelper.GetParamInt(parameters, nameof(DefaultTruckRun));

        using var conn = new SqlConnection(pluginDatabaseService.SmsConnectionString);
        conn.Open();

        var smsEmployee = ParamsHelper.GetParamInt(parameters, nameof(SmsDeliveryEmployee));
        SmsDeliveryEmployee = DbSmsEmployee.LoadByCode(smsEmployee, conn);

        // A code that parses but matches no employee stops construction, so a constructed instance
        // holds a loaded employee.
        if (SmsDeliveryEmployee == null)
        {
            throw new System.ApplicationException($"Delivery employee code {smsEmployee} was not found in the SMS database");
        }
    }
}
