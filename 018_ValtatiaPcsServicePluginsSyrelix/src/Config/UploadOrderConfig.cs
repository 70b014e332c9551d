/*
 * Holds the packed order endpoint, an optional query string, integer date cutoffs and an optional
 * delay for order upload, read from the dictionary after the base settings. The properties have no
 * setters, so the values are fixed once constructed; UpdateOrders passes this config to the URI
 * builder for the post address.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.Syrelix.Config
{
  public class UploadOrderConfig : TaskConfigBase
  {
    public string PackedOrderEndpoint { get; }
    public string PackedOrderQueryString { get; }
    public int OrderUploadStartDateCutoff { get; }
    public int OrderUploadEndDateCutoff { get; }
    public int OrderUploadDelay { get; }

    public UploadOrderConfig(Dictionary<string, string> parameters) : base(parameters)
    {
      PackedOrderEndpoint = ParamsHelper.GetParamString(parameters, "PackedOrderEndpoint");
      PackedOrderQueryString = ParamsHelper.GetOptionalParamString(parameters, "PackedOrderQueryString", string.Empty);
      OrderUploadStartDateCutoff = ParamsHelper.GetParamInt(parameters, "OrderUploadStartDateCutoff");
      OrderUploadEndDateCutoff = ParamsHelper.GetParamInt(parameters, "OrderUploadEndDateCutoff");
      // A missing delay defaults to 0.
      OrderUploadDelay = ParamsHelper.GetOptionalParamInt(parameters, "OrderUploadDelay", 0);
    }
  }
}
