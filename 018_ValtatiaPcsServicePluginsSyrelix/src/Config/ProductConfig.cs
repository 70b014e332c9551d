/*
 * Reads product download settings from task parameters. The endpoint, both template product codes,
 * and the default area and location are required, and missing or non-integer values throw. The
 * query string defaults to empty.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.Syrelix.Config;

public class ProductConfig : TaskConfigBase
{
    public string ProductsEndpoint { get; set; }

    public string ProductsQueryString { get; set; }

    public string SmsTemplateProduct { get; set; }

    public string PcsTemplateProduct { get; set; }

    public int DefaultProductArea { get; set; }

    public int DefaultProductLocation { get; set; }

    public string[] ProductsToIgnore { get; set; }

    public ProductConfig(Dictionary<string, string> parameters) : base(parameters)
    {
        ProductsEndpoint = ParamsHelper.GetParamString(parameters, nameof(ProductsEndpoint));
        ProductsQueryString = ParamsHelper.GetOptionalParamString(parameters, nameof(ProductsQueryString), string.Empty);

        SmsTemplateProduct = ParamsHelper.GetParamString(parameters, nameof(SmsTemplateProduct));
        PcsTemplateProduct = ParamsHelper.GetParamString(parameters, nameof(PcsTemplateProduct));

        DefaultProductArea = ParamsHelper.GetParamInt(parameters, nameof(DefaultProductArea));
        DefaultProductLocation = ParamsHelper.GetParamInt(parameters, nameof(DefaultProductLocation));

        // ProductsToIgnore is a JSON string array whose separators may be '|' or ','. An absent
        // key gives an empty array rather than an error.
        ProductsToIgnore = ParamsHelper.GetParamArray(parameters, nameof(ProductsToIgnore));
    }
}
