/*
 * Contract for applying string parameters under a prefix as overrides on a model object, returning
 * a bool.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.Garronor.Services;

public interface IModelHandlingService
{
    bool ApplyOverrides(string paramPrefix, object model, Dictionary<string, string> parameters);
}
