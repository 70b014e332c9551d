/*
 * Mutable position of a map element, given as left and top offsets measured in Unit.
 */
using GrapeCity.QuaveRen.Rendering.Maps;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    public sealed class MapLocation
    {
        public double Left { get; set; }

        public double Top { get; set; }

        public MapUnit Unit { get; set; }
    }
}
