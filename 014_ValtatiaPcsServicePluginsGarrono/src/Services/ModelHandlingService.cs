namespace Valtatia.PcsServicePlugins.Garronor.Services;

/// <summary>
/// Sets a record's properties from the task parameters named paramPrefix + property name (e.g.
/// "PP.fldProductTax"), each value parsed for the property's type.
/// </summary>
public class ModelHandlingService : IModelHandlingService
{
    private readonly ISerialisationService _serialisationService;

    public ModelHandlingService(ISerialisationService serialisationService)
    {
        _serialisationService = serialisationService;
    }

    /// <summary>
    /// True when at least one property was set; a parameter that names no writable property is left out.
    /// </summary>
    public bool ApplyOverrides(string paramPrefix, object model, Dictionary<string, string> parameters)
    {
        var applied = false;
        if (model == null || parameters == null)
            return false;
        foreach (var parameter in parameters.Where(p => p.Key.StartsWith(paramPrefix, StringComparison.OrdinalIgnoreCase)))
        {
            var property = model.GetType().GetProperty(parameter.Key.Substring(paramPrefix.Length));
            if (property == null || !property.CanWrite)
                continue;
            property.SetValue(model, _serialisationService.ParseValue(property.PropertyType, parameter.Value));
            applied = true;
        }
        return applied;
    }
}
