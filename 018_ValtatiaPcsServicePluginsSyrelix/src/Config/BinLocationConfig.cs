/*
 * Reads the bin location task settings from the parameter dictionary. The endpoint is required and
 * throws if absent, while the query string falls back to an empty string.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.Syrelix.Config;

public class BinLocationConfig : TaskConfigBase
{
    public string BinLocationEndpoint { get; set; }

    public string BinLocationQueryString { get; set; }

    public BinLocationConfig(Dictionary<string, string> parameters) : base(parameters)
    {
        BinLocationEndpoint = ParamsHelper.GetParamString(parameters, nameof(BinLocationEndpoint));

        BinLocationQueryString = ParamsHelper.GetOptionalParamString(parameters, nameof(BinLocationQueryString), string.Empty);
    }
}
