/*
 * Reads HTTP client settings from task parameters. Timeout, retry count and resend delay default
 * to 100, 3 and 2 when absent or blank, while the API key (key "APIKey") and supplier id are
 * required.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.Syrelix.Config;

public class HttpClientConfig : TaskConfigBase
{
    public HttpClientConfig(Dictionary<string, string> parameters) : base(parameters)
    {
        // A non-blank value that is not an integer throws instead of taking the default.
        TimeoutSeconds = ParamsHelper.GetNonRequiredParamInt(parameters, nameof(TimeoutSeconds)) ?? 100;
        MaxRetryAttempts = ParamsHelper.GetNonRequiredParamInt(parameters, nameof(MaxRetryAttempts)) ?? 3;
        ResendDelaySeconds = ParamsHelper.GetNonRequiredParamInt(parameters, nameof(ResendDelaySeconds)) ?? 2;
        ApiKey = ParamsHelper.GetParamString(parameters, "APIKey");
        SupplierId = ParamsHelper.GetParamString(parameters, nameof(SupplierId));
    }

    public int TimeoutSeconds { get; }

    public int MaxRetryAttempts { get; }

    public int ResendDelaySeconds { get; }

    public string ApiKey { get; }

    public string SupplierId { get; }
}
