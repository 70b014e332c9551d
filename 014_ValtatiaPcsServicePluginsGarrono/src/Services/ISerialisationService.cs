/*
 * Contract for turning values into strings and parsing strings back into a given Type.
 */
using System;

namespace Valtatia.PcsServicePlugins.Garronor.Services;

public interface ISerialisationService
{
    string SerializeValue(object value);
    object? ParseValue(Type type, string value);
}
