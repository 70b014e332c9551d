/*
 * Declares the GeoJSON geometry and object kinds, plus the projection kinds a map can use.
 */
namespace DataVisualization.Map
{
    public enum GeoType
    {
        Point,
        MultiPoint,
        LineString,
        MultiLineString,
        Polygon,
        MultiPolygon,
        GeometryCollection,
        Feature,
        FeatureCollection
    }

    public enum ProjectionType
    {
        Meractor,
        Albers,
        AlbersUsa
    }
}
