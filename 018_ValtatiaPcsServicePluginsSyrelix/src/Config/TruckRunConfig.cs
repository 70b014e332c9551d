/*
 * Adds the truck run endpoint and an optional query string, empty when absent, to the shared
 * settings; DownloadTruckRuns passes it to the URI builder.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.Syrelix.Config
{
  public class TruckRunConfig : TaskConfigBase
  {
    public string TruckRunEndpoint { get; set; }
    public string TruckRunQueryString { get; set; }

    public TruckRunConfig(Dictionary<string, string> parameters) : base(parameters)
    {
      TruckRunEndpoint = ParamsHelper.GetParamString(parameters, "TruckRunEndpoint");
      TruckRunQueryString = ParamsHelper.GetOptionalParamString(parameters, "TruckRunQueryString", string.Empty);
    }
  }
}
