using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Builds the option class of the given name (for example "_StyleOption") from JSON, or from
    /// nothing for its defaults.
    /// </summary>
    public static class _System__JsonDeserializers
    {
        public static T _fromJson<T>(string optionType, JsonElement? json, _JsonDeserializerSettings settings) where T : class
        {
            System.Type type = _findOptionType(optionType);
            if (type == null)
            {
                throw new OptionError(ErrorCode.TypeNotFound, optionType);
            }
            bool? strictMode = settings == null ? null : settings.strictMode;
            return System.Activator.CreateInstance(type, new object[] { json, strictMode }) as T;
        }

        private static System.Type _findOptionType(string name)
        {
            var assembly = typeof(_System__JsonDeserializers).Assembly;
            return assembly.GetType("GrapeCity.DataVisualization.Options." + name)
                ?? assembly.GetType("GrapeCity.DataVisualization.Chart." + name)
                ?? assembly.GetType(name);
        }

        public static _StringConverter _string(bool strictMode) => new _StringConverter(strictMode);

        public static _NumberConverter number(bool strictMode, double? defaultValue = null, bool isInteger = false, ErrorCode errorCode = ErrorCode.LegalNumberValueRequired) => new _NumberConverter(strictMode, defaultValue, isInteger, errorCode);
    }
}
