/*
 * Declares the map settings: a geojson model option, optional center, translate and rotate points,
 * zoom, projection kind, and optional horizontal and vertical alignment. The other interfaces
 * mirror GeoJSON structure: a collection has a type and a list of features, and a feature has a
 * type, properties and a geometry. Properties carry both name and NAME, which are distinct members
 * because C# names are case-sensitive.
 */
using System.Collections.Generic;
using System.Drawing;

namespace DataVisualization.Map.options
{
    internal interface IMapConfigOption
    {
        _GeoModelOption geojson { get; set; }
        PointF? center { get; set; }
        PointF? translate { get; set; }
        PointF? rotate { get; set; }
        double zoom { get; set; }
        ProjectionType projection { get; set; }
        HAlign? hAlign { get; set; }
        VAlign? vAlign { get; set; }
    }
    internal interface _IFeatureOption
    {
        GeoType type { get; set; }
        _PropertiesOption properties { get; set; }
        _IGeometryOption geometry { get; set; }
    }
    internal interface _IGeoModelOption
    {
        GeoType type { get; set; }
        List<_FeatureOption> features { get; set; }
    }

    public interface _IGeometryOption
    {
        GeoType type { get; set; }
    }

    internal interface _IPropertiesOption
    {
        string name { get; set; }
        string NAME { get; set; }
    }
}
