/*
 * Gathers the product sync settings from the task parameters after the base constructor has
 * processed them. ProductsEndPoint and ProductType are required and throw ApplicationException
 * when missing. The query string and GenProdPostingGroup default to an empty string.
 */
using PlantControlSystem.Service.DataContracts;
using System.Data.SqlClient;
using Valtatia.EmailTemplate;
using Valtatia.InterfaceConverterFactory;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;

public class SyncProductsConfig : TaskConfigBase
{
    private string _ProductsEndPoint;

    public string ProductsEndPoint
    {
        get => _ProductsEndPoint;
        set => _ProductsEndPoint = value;
    }

    private string _ProductsQueryString;

    public string ProductsQueryString
    {
        get => _ProductsQueryString;
        set => _ProductsQueryString = value;
    }

    private string _ProductType;

    public string ProductType
    {
        get => _ProductType;
        set => _ProductType = value;
    }

    private string _GenProdPostingGroup;

    public string GenProdPostingGroup
    {
        get => _GenProdPostingGroup;
        set => _GenProdPostingGroup = value;
    }

    public SyncProductsConfig(System.Collections.Generic.Dictionary<string, string?> parameters) : base(parameters)
    {
        ProductsEndPoint = ParamsHelper.GetParamString(parameters, "ProductsEndPoint");
        ProductsQueryString = ParamsHelper.GetOptionalParamString(parameters, "ProductsQueryString", string.Empty);
        // An absent posting group is stored as an empty string, not null.
        GenProdPostingGroup = ParamsHelper.GetOptionalParamString(parameters, "GenProdPostingGroup", string.Empty);
        // ProductType is read last, so a configuration missing both it and ProductsEndPoint
        // reports ProductsEndPoint.
        ProductType = ParamsHelper.GetParamString(parameters, "ProductType");
    }
}
