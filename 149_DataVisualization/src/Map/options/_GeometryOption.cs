/*
 * Defines map option classes that mirror GeoJSON. A geo model holds features, and each feature
 * carries properties and one geometry. Each geometry class fixes its type and nests point lists as
 * deeply as its kind needs.
 */
using System.Collections.Generic;
using System.Drawing;
using Newtonsoft.Json;
using DataVisualization.options;

namespace DataVisualization.Map.options
{
    public class _LineStringGeometryOption : ___Option, _IGeometryOption
    {
        /// <summary>
        /// The setter discards its value, so neither deserializing nor assigning a type changes
        /// what the class reports.
        /// </summary>
        public GeoType type { get { return GeoType.LineString; } set { } }
        public List<PointF> coordinates { get; set; }
    }
    public class _MultiLineStringGeometryOption : ___Option, _IGeometryOption
    {
        public GeoType type { get { return GeoType.MultiLineString; } set { } }
        public List<List<PointF>> coordinates { get; set; }
    }
    public class _MultiPointGeometryOption : ___Option, _IGeometryOption
    {
        public GeoType type { get { return GeoType.MultiPoint; } set { } }
        public List<PointF> coordinates { get; set; }
    }
    public class _MultiPolygonGeometryOption : ___Option, _IGeometryOption
    {
        public GeoType type { get { return GeoType.MultiPolygon; } set { } }
        /// <summary>
        /// One level deeper than a polygon: a list of polygons.
        /// </summary>
        public List<List<List<PointF>>> coordinates { get; set; }
    }
    public class _PointGeometryOption : ___Option, _IGeometryOption
    {
        public GeoType type { get { return GeoType.Point; } set { } }
        public PointF coordinates { get; set; }
    }
    public class _PolygonGeometryOption : ___Option, _IGeometryOption
    {
        public GeoType type { get { return GeoType.Polygon; } set { } }
        /// <summary>
        /// A polygon is a list of rings, and each ring is a list of points.
        /// </summary>
        public List<List<PointF>> coordinates { get; set; }
    }
    public class _FeatureOption : ___Option, _IFeatureOption
    {
        public _FeatureOption()
        {
            // A new feature starts with empty properties and an empty point geometry, so geometry
            // is non-null until deserialization replaces it; a JSON null then leaves it null.
            type = GeoType.FeatureCollection;
            properties = new _PropertiesOption();
            geometry = new _PointGeometryOption();
        }
        public GeoType type { get; set; }
        public _PropertiesOption properties { get; set; }
        [JsonConverter(typeof(GeometryConvertor))]
        public _IGeometryOption geometry { get; set; }
    }
    public class _GeoModelOption : ___Option, _IGeoModelOption
    {
        public GeoType type { get; set; }
        public List<_FeatureOption> features { get; set; }
    }
    public class _PropertiesOption : ___Option, _IPropertiesOption
    {
        public _PropertiesOption()
        {
            name = null;
            NAME = null;
        }

        public string name { get; set; }
        public string NAME { get; set; }
    }
}
