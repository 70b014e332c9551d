/*
 * Mutable width and height of a map element, both measured in Unit.
 */
using GrapeCity.QuaveRen.Rendering.Maps;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    public sealed class MapSize
    {
        public double Width { get; set; }

        public double Height { get; set; }

        public MapUnit Unit { get; set; }
    }
}
