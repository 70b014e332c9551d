using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The theme's font and text colour are hidden; each holds its key.
    /// </summary>
    public static class RenderingContext
    {
        public static _Theme theme() => _Theme._default;

        public sealed class _Theme
        {
            public static readonly _Theme _default = new _Theme();
            public string _fontFamily => "_fontFamily";
            public string _textColor => "_textColor";
        }
    }
}
