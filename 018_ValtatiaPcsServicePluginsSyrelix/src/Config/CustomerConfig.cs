/*
 * Reads customer download settings from the task parameters. The endpoint and the integer default
 * truck run are required and throw when missing or unparsable.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.Syrelix.Config;

public class CustomerConfig : TaskConfigBase
{
    public string CustomersEndpoint { get; }

    public string CustomersQueryString { get; }

    public int DefaultCustomerTruckRun { get; }

    public CustomerConfig(Dictionary<string, string> parameters) : base(parameters)
    {
        CustomersEndpoint = ParamsHelper.GetParamString(parameters, nameof(CustomersEndpoint));
        DefaultCustomerTruckRun = ParamsHelper.GetParamInt(parameters, nameof(DefaultCustomerTruckRun));

        // The optional query string is read from the key "CustomerQueryString", not from the
        // property name.
        CustomersQueryString = ParamsHelper.GetOptionalParamString(parameters, "CustomerQueryString", string.Empty);
    }
}
