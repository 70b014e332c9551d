using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// This class contains extension method to IDvOption which provides converting dvOption to JSON.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Return the option in JSON string form.
        /// </summary>
        /// <param name="dvOption">The dvOption to convert from.</param>
        public static string ToJson(this IDvOption dvOption)
        {
            var converters = new List<Chart.IJsonSerializerConverter> { Chart._DefaultOptionJsonSerializerConverter._defaultConverter };
            using (var writer = new Chart._JsonWriter())
            {
                var settings = new Chart._JsonSerializerSettings(ignoreNullValues: true);
                var serializer = new Chart._JsonSerializer(settings, converters);
                serializer._serialize(writer, dvOption);
                return writer.ToString();
            }
        }
    }
}
