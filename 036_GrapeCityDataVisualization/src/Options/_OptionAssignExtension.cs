using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Copies values onto an option, as the script's object assign did: a JSON object fills the
    /// option through its converters; another object gives each of its non-null public property
    /// values to the option's writable property of the same name.
    /// </summary>
    public static class _OptionAssignExtension
    {
        public static T assign<T>(this T option, object source)
        {
            if (option == null || source == null)
            {
                return option;
            }
            if (source is JsonElement json)
            {
                return Deserializer.Deserialize(option, json, new _JsonDeserializerSettings(null));
            }
            var targetType = option.GetType();
            foreach (var property in source.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                var target = targetType.GetProperty(property.Name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                if (target == null || !target.CanWrite || !target.PropertyType.IsAssignableFrom(property.PropertyType))
                {
                    continue;
                }
                var value = property.GetValue(source);
                if (value != null)
                {
                    target.SetValue(option, value);
                }
            }
            return option;
        }

        public static T loadModel<T>(this T option, object model) => assign(option, model);
    }
}
