namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    /// <summary>
    /// Represents a map legend item.
    /// </summary>
    public interface IMapLegendItem
    {
        // The style of a legend item depends on whether or not it is linkted to a layer,
        // the layer type and the legend's MapLegendMarkerStyle property value.
        GrapeCity.QuaveRen.PageReportModel.Length Size { get; }
        // The MapLegendMarkerStyle of a legend item depends on whether or not it is linkted to a layer,
        // and the layer type. This property value takes precedence over the MapLegend's MarkerStyle property
        // when both are defined.
        MapLegendMarkerStyle MarkerStyle { get; }
        // The marker image of a legend item depends on whether or not it is linkted to a layer
        // and the layer type.
        IMapMarkerImage MarkerImage { get; }
        /// <summary>
        /// Style of the legend item.
        /// </summary>
        IStyle Style { get; }
        
        /// <summary>
        /// Gets the text of the legend item. 
        /// </summary>
        string Label { get; }
    }
}
