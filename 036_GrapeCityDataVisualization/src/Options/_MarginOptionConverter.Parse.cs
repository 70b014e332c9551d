using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Margins written as text, in CSS order: one number for all sides; two for top and bottom,
    /// then left and right; three for top, left and right, bottom; four for top, right, bottom,
    /// left. Other text gives null.
    /// </summary>
    public partial class _MarginOptionConverter
    {
        private IMarginOption _parse(string text, _JsonDeserializerSettings settings)
        {
            if (text == null)
            {
                return null;
            }
            var parts = text.Split(new[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            var values = new List<double>();
            foreach (var part in parts)
            {
                double value;
                if (!GrapeCity.DataVisualization.TypeScript.Functions.TryParse(part, out value))
                {
                    return null;
                }
                values.Add(value);
            }
            if (values.Count == 0 || values.Count > 4)
            {
                return null;
            }
            double top = values[0];
            double right = values.Count > 1 ? values[1] : top;
            double bottom = values.Count > 2 ? values[2] : top;
            double left = values.Count > 3 ? values[3] : right;
            return new _MarginOption(null, settings.strictMode) { top = top, right = right, bottom = bottom, left = left };
        }
    }
}
