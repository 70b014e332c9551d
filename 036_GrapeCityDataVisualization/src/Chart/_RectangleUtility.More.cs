using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// True when the rectangle is narrower or lower than the size.
    /// </summary>
    public partial class _RectangleUtility
    {
        public static bool _lt(IRectangle rectangle, ISize size) => rectangle.width < size.width || rectangle.height < size.height;
    }
}
