/*
 * Reads the product-sync settings from the task parameters after the shared base settings load.
 * OverrideParameters arrives as JSON text and is parsed into a string dictionary. The remaining
 * values are required plain strings. Unlike the other config classes, the properties here have
 * public setters, so callers can change them after construction.
 */
using System.Collections.Generic;
using PlantControlSystem.Service.DataContracts;
using System.Text.Json;

namespace Valtatia.PcsServicePlugins.Garronor.Config
{
    public class ProductConfig : TaskConfigBase
    {
        public Dictionary<string, string> OverrideParameters { get; set; }
        public string ProductsEndpoint { get; set; }
        public string ProductsQueryString { get; set; }
        public string SmsTemplateProduct { get; set; }
        public string PcsTemplateProduct { get; set; }
        
        public ProductConfig(Dictionary<string, string> parameters, IPluginDatabaseService dbPluginService) : base(parameters, dbPluginService)
        {
            // Required: a missing key throws before any JSON parsing happens.
            var overrideParametersJson = ParamsHelper.GetParamString(parameters, "OverrideParameters");
            // The JSON must be an object whose values are all strings. For example {"a":"1"}
            // parses, but {"a":1} makes deserialization throw.
            OverrideParameters = JsonSerializer.Deserialize<Dictionary<string, string>>(overrideParametersJson);

            ProductsEndpoint = ParamsHelper.GetParamString(parameters, "ProductsEndpoint");
            ProductsQueryString = ParamsHelper.GetParamString(parameters, "ProductsQueryString");
            SmsTemplateProduct = ParamsHelper.GetParamString(parameters, "SmsTemplateProduct");
            PcsTemplateProduct = ParamsHelper.GetParamString(parameters, "PcsTemplateProduct");
        }
    }
}
