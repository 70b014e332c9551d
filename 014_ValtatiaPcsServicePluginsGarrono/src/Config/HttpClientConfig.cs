/*
 * Reads the HTTP client settings from the task parameters. Timeout, retry count and resend delay
 * are optional and fall back to defaults, while ApiKey and SupplierId must be present.
 */
using System.Collections.Generic;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.Garronor.Config
{
    public class HttpClientConfig : TaskConfigBase
	{
	    public HttpClientConfig(Dictionary<string, string> parameters, IPluginDatabaseService pluginDatabaseService) : base(parameters, pluginDatabaseService)
		{
			// An absent or blank value falls back to the default, but a non-numeric value throws
			// instead of falling back; for example "abc" throws and "" gives 100.
			TimeoutSeconds = ParamsHelper.GetNonRequiredParamInt(parameters, "HttpClientTimeoutSeconds") ?? 100;
			MaxRetryAttempts = ParamsHelper.GetNonRequiredParamInt(parameters, "MaxRetryAttempts") ?? 3;
			// The parameter key ResendTimeoutSeconds feeds the ResendDelaySeconds property.
			ResendDelaySeconds = ParamsHelper.GetNonRequiredParamInt(parameters, "ResendTimeoutSeconds") ?? 2;
			ApiKey = ParamsHelper.GetParamString(parameters, "ApiKey");
			SupplierId = ParamsHelper.GetParamString(parameters, "SupplierId");
		}

	    public int TimeoutSeconds { get; }
	    
	    public int MaxRetryAttempts { get; }

	    public int ResendDelaySeconds { get; }    
	    
	    public string ApiKey { get; }   

	    public string SupplierId { get; }   
    }
}
