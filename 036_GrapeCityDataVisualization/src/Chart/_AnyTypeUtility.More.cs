using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// A colour option from a CSS colour text; anything else gives null.
    /// </summary>
    public partial class _AnyTypeUtility
    {
        public static IColorOption _toColorOption(object value) => value is string text ? _ColorOptionConverterUtility._toColorOptionFromString(text) : value as IColorOption;
    }
}
