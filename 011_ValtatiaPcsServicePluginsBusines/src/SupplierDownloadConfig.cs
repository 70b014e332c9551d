/*
 * Holds the supplier download settings: the endpoint is required and throws ApplicationException
 * when absent, while the query string defaults to empty.
 */
using PlantControlSystem.Service.DataContracts;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;

public class SupplierDownloadConfig : TaskConfigBase
{
    private string _SuppliersEndPoint;

    public string SuppliersEndPoint
    {
        get => _SuppliersEndPoint;
        set => _SuppliersEndPoint = value;
    }

    private string _SuppliersQueryString;

    public string SuppliersQueryString
    {
        get => _SuppliersQueryString;
        set => _SuppliersQueryString = value;
    }

    public SupplierDownloadConfig(System.Collections.Generic.Dictionary<string, string?> parameters) : base(parameters)
    {
        // The base constructor has already run over this dictionary before these reads.
        SuppliersEndPoint = ParamsHelper.GetParamString(parameters, "SuppliersEndPoint");
        SuppliersQueryString = ParamsHelper.GetOptionalParamString(parameters, "SuppliersQueryString", string.Empty);
    }
}
