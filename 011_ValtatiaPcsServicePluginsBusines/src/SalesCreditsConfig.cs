/*
 * Builds the sales credit task settings from the task parameters after the TaskConfigBase
 * constructor has processed the same dictionary. The two endpoints and the start-date cutoff are
 * required, so a missing value, or a cutoff that is not an integer, throws ApplicationException
 * and no object is created. Both query strings default to an empty string when absent.
 */
using System.Data.SqlClient;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;

public class SalesCreditsConfig : TaskConfigBase
{
    private string _SalesCreditEndPoint;

    public string SalesCreditEndPoint
    {
        get => _SalesCreditEndPoint;
        set => _SalesCreditEndPoint = value;
    }

    private string _SalesCreditQueryString;

    public string SalesCreditQueryString
    {
        get => _SalesCreditQueryString;
        set => _SalesCreditQueryString = value;
    }

    private string _SalesCreditLinesEndPoint;

    public string SalesCreditLinesEndPoint
    {
        get => _SalesCreditLinesEndPoint;
        set => _SalesCreditLinesEndPoint = value;
    }

    private string _SalesCreditLinesQueryString;

    public string SalesCreditLinesQueryString
    {
        get => _SalesCreditLinesQueryString;
        set => _SalesCreditLinesQueryString = value;
    }

    private int _SalesCreditStartDateCutoffDays;

    public int SalesCreditStartDateCutoffDays
    {
        get => _SalesCreditStartDateCutoffDays;
        set => _SalesCreditStartDateCutoffDays = value;
    }

    public SalesCreditsConfig(System.Collections.Generic.Dictionary<string, string?> parameters)
        : base(parameters)
    {
        // Parameters are read in this order, so when several required ones are missing, the
        // exception names the first one reached here.
        SalesCreditEndPoint = ParamsHelper.GetParamString(parameters, "SalesCreditEndPoint");
        SalesCreditQueryString = ParamsHelper.GetOptionalParamString(parameters, "SalesCreditQueryString",
            string.Empty);

        SalesCreditLinesEndPoint = ParamsHelper.GetParamString(parameters, "SalesCreditLinesEndPoint");
        SalesCreditLinesQueryString = ParamsHelper.GetOptionalParamString(parameters, "SalesCreditLinesQueryString",
            string.Empty);

        // The value must parse as Int32: "30" gives 30, while "thirty" throws an invalid-value
        // error rather than using a default.
        SalesCreditStartDateCutoffDays = ParamsHelper.GetParamInt(parameters, "SalesCreditStartDateCutoffDays");
    }
}
