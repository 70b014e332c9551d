/*
 * Builds the sales invoice task settings from the task parameters once the base constructor has
 * run over the same dictionary. Both endpoints and the start-date cutoff are mandatory, and a
 * missing endpoint or a missing or non-integer cutoff throws ApplicationException. The invoice and
 * line query strings fall back to an empty string.
 */
using System.Data.SqlClient;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;

public class SalesInvoicesConfig : TaskConfigBase
{
    private string _SalesInvoicesEndPoint;

    public string SalesInvoicesEndPoint
    {
        get => _SalesInvoicesEndPoint;
        set => _SalesInvoicesEndPoint = value;
    }

    private string _SalesInvoicesQueryString;

    public string SalesInvoicesQueryString
    {
        get => _SalesInvoicesQueryString;
        set => _SalesInvoicesQueryString = value;
    }

    private string _SalesInvoiceLinesEndPoint;

    public string SalesInvoiceLinesEndPoint
    {
        get => _SalesInvoiceLinesEndPoint;
        set => _SalesInvoiceLinesEndPoint = value;
    }

    private string _SalesInvoiceLinesQueryString;

    public string SalesInvoiceLinesQueryString
    {
        get => _SalesInvoiceLinesQueryString;
        set => _SalesInvoiceLinesQueryString = value;
    }

    private int _SalesInvoiceStartDateCutoffDays;

    public int SalesInvoiceStartDateCutoffDays
    {
        get => _SalesInvoiceStartDateCutoffDays;
        set => _SalesInvoiceStartDateCutoffDays = value;
    }

    public SalesInvoicesConfig(System.Collections.Generic.Dictionary<string, string?> parameters)
        : base(parameters)
    {
        // Reads happen top to bottom, so the first absent required key in this sequence is the one
        // reported.
        SalesInvoicesEndPoint = ParamsHelper.GetParamString(parameters, "SalesInvoicesEndPoint");
        SalesInvoicesQueryString = ParamsHelper.GetOptionalParamString(parameters, "SalesInvoicesQueryString",
            string.Empty);

        SalesInvoiceLinesEndPoint = ParamsHelper.GetParamString(parameters, "SalesInvoiceLinesEndPoint");
        SalesInvoiceLinesQueryString = ParamsHelper.GetOptionalParamString(parameters, "SalesInvoiceLinesQueryString",
            string.Empty);

        // There is no default here: "14" yields 14, while an absent key or text like "14d" aborts
        // construction.
        SalesInvoiceStartDateCutoffDays = ParamsHelper.GetParamInt(parameters, "SalesInvoiceStartDateCutoffDays");
    }
}
