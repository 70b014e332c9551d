/*
 * Immutable legend entry for a map that holds a label, size, marker style, marker image and style,
 * all set once by the constructor and readable only through the IMapLegendItem properties.
 */
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Rendering.Components.Map {
  internal sealed class MapLegendItem : IMapLegendItem {

    /// <summary>
    /// Arguments are stored as given with no null or range checks, so a null label or image passes
    /// through to whoever reads the item.
    /// </summary>
    public MapLegendItem( string label, Length size, MapLegendMarkerStyle markerStyle, IMapMarkerImage markerImage,
      IStyle style ) {
      Label = label;
      Size = size;
      MarkerStyle = markerStyle;
      MarkerImage = markerImage;
      Style = style;
    }

    public Length Size { get; private set; }

    public MapLegendMarkerStyle MarkerStyle { get; private set; }

    public IMapMarkerImage MarkerImage { get; private set; }

    public IStyle Style { get; private set; }

    public string Label { get; private set; }
  }
}
