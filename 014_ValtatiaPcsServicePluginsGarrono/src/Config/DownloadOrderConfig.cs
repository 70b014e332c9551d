/*
 * Reads the order-download settings from the task parameters after TaskConfigBase has loaded the
 * shared settings. Every value here is required, so any missing key or unparsable number makes
 * construction throw an ApplicationException.
 */
using System.Collections.Generic;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.Garronor.Config
{
    public class DownloadOrderConfig : TaskConfigBase
    {
        public string OrdersEndpoint { get; }
        public int DuplicateOrderStartDateCutOff { get; }
        public string OrdersQueryString { get; }
        public Dictionary<string, int> Categories { get; }
        public int OrderDownloadStartDateCutoff { get; }
        public int OrderDownloadEndDateCutoff { get; }
        public bool EnableOrderLocking { get; }
        
        public DownloadOrderConfig(Dictionary<string, string> parameters, IPluginDatabaseService dbPluginService) : base(parameters, dbPluginService)
        {
            OrdersEndpoint = ParamsHelper.GetParamString(parameters, "OrdersEndpoint");
            // The parameter key is DuplicatePurchaseOrderStartDateCutOff, which is not the same as
            // the property name, so configuration must use the key shown here.
            DuplicateOrderStartDateCutOff = ParamsHelper.GetParamInt(parameters, "DuplicatePurchaseOrderStartDateCutOff");
            OrdersQueryString = ParamsHelper.GetParamString(parameters, "OrdersQueryString");
            // Expects a JSON object whose values are integers, such as {"Beef":1}; a non-integer
            // value makes deserialization throw.
            Categories = ParamsHelper.GetParamStringDictionary(parameters, "Categories");
            OrderDownloadStartDateCutoff = ParamsHelper.GetParamInt(parameters, "OrderDownloadStartDateCutoff");
            OrderDownloadEndDateCutoff = ParamsHelper.GetParamInt(parameters, "OrderDownloadEndDateCutoff");
            // Required here, unlike the optional flags elsewhere, so a missing key fails
            // construction.
            EnableOrderLocking = ParamsHelper.GetParamBool(parameters, "EnableOrderLocking");
        }
    }
}
