/*
 * Reads the customer-download settings from the task parameter dictionary, on top of the shared
 * connection and employee settings that TaskConfigBase loads first. Any missing endpoint or
 * query-string key makes construction throw.
 */
using System.Collections.Generic;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.Garronor.Config
{
    public class CustomerConfig : TaskConfigBase
    {
        private readonly Dictionary<string, string> _parameters;
        public string CustomersEndpoint { get; }
        public string CustomerQueryString { get; }

        public bool IsMeatOnly { get; set; }

        public CustomerConfig(Dictionary<string, string> parameters, IPluginDatabaseService dbPluginService) : base(parameters, dbPluginService)
        {
            _parameters = parameters;
            
            CustomersEndpoint = ParamsHelper.GetParamString(_parameters, "CustomersEndpoint");
            CustomerQueryString = ParamsHelper.GetParamString(_parameters, "CustomerQueryString");
            // Optional flag: it defaults to true when the key is absent, but a value outside the
            // accepted yes/no tokens still throws.
            IsMeatOnly = ParamsHelper.GetParamBool(parameters, "IsMeatOnly", true);
        }
    }
}
