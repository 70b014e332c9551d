using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    /// <summary>
    /// Represents general map layer.
    /// </summary>
    public interface IMapVectorLayer : IMapLayer
    {
        /// <summary>
        /// Gets enumerable collection of spatial elements in the layer.
        /// </summary>
        IEnumerable<IMapSpatialElement> Elements { get; }

        /// <summary>
        /// Gets color scale elements.
        /// </summary>
        IEnumerable<IMapColorScaleElement> ColorScaleElements { get; }

        /// <summary>
        /// Process MapLegend and returns enumeration of legend items.
        /// </summary>
        /// <param name="legend">Map legend</param>
        /// <returns>Map legend items</returns>
        IEnumerable<IMapLegendItem> ProcessLegend(IMapLegend legend);

        /// <summary>
        /// Gets data element name.
        /// </summary>
        string DataElementName { get; }

        /// <summary>
        /// Gets output for the data element.
        /// </summary>
        DataElementOutput DataElementOutput { get; }
    }
}
