/*
 * Static map item: viewport, color and distance scales, titles, legends and layers, plus rendering
 * and tile settings.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    /// <summary>
    /// Represents a map for rendering.
    /// </summary>
    public interface IMap : IStaticItem
    {
        IMapViewport Viewport { get; }
        IMapColorScale ColorScale { get; }
        IMapDistanceScale DistanceScale { get; }
        /// <summary>
        /// These three are plain enumerables, with no count or index.
        /// </summary>
        IEnumerable<IMapTitle> Titles { get; }
        IEnumerable<IMapLegend> Legends { get; }
        IEnumerable<IMapLayer> Layers { get; }
        AntiAliasing AntiAliasing { get; }
        TextAntiAliasingQuality TextAntiAliasingQuality { get;}
        double ShadowIntensity { get; }
        string TileLanguage { get; }
        /// <summary>
        /// Nullable, so either cap can be left unset.
        /// </summary>
        int? MaximumSpatialElementCount { get; }
        int? MaximumTotalPointCount { get; }
    }
}
