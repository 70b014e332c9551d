/*
 * Reads order lock settings from task parameters. The endpoint is required and the query string
 * defaults to empty.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.Syrelix.Config;

public class LockOrderConfig : TaskConfigBase
{
    public string OrderLockEndpoint { get; }

    public string OrderLockQueryString { get; }

    public int OrderStartDateOffsetDays { get; }

    public LockOrderConfig(Dictionary<string, string> parameters) : base(parameters)
    {
        OrderLockEndpoint = ParamsHelper.GetParamString(parameters, nameof(OrderLockEndpoint));
        OrderLockQueryString = ParamsHelper.GetOptionalParamString(parameters, nameof(OrderLockQueryString), string.Empty);
        // A missing or unparsable offset becomes -1 rather than throwing.
        OrderStartDateOffsetDays = ParamsHelper.GetOptionalParamInt(parameters, nameof(OrderStartDateOffsetDays), -1);
    }
}
