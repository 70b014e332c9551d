/*
 * Reads the order-lock endpoint settings from the task parameters after the shared base settings
 * load. All three values are required.
 */
using System.Collections.Generic;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.Garronor.Config
{
    public class LockOrderConfig : TaskConfigBase
    {
        public string OrderLockEndpoint { get; }
        public string OrderLockQueryString { get; }
        public int OrderStartDateOffsetDays { get; }

        public LockOrderConfig(Dictionary<string, string> parameters, IPluginDatabaseService dbPluginService) : base(parameters, dbPluginService)
        {
            OrderLockEndpoint = ParamsHelper.GetParamString(parameters, "OrderLockEndpoint");
            OrderLockQueryString = ParamsHelper.GetParamString(parameters, "OrderLockQueryString");
            // Must be a whole number; a missing key or text such as "2d" throws.
            OrderStartDateOffsetDays = ParamsHelper.GetParamInt(parameters, "OrderStartDateOffsetDays");
        }
    }
}
