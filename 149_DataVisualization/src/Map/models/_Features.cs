/*
 * Turns one parsed geographic feature into projected drawing data. _Feature keeps the feature's
 * properties and name, and _parseFeature switches on the geometry type tag to pick a
 * _FeatureParser helper for the typed coordinates. Each helper builds a point, line or area
 * object, gives it the feature's projection, and then has it convert its coordinates. Multi
 * geometries fan out into one object per member, so the points list holds one entry per point,
 * line or polygon. The projection field must be assigned before _parseFeature is called, because a
 * null projection makes parsing return without doing anything.
 */
using System.Collections.Generic;
using System.Drawing;
using DataVisualization.Map.options;

namespace DataVisualization.Map.models
{
    #region _Feature
    /// <summary>
    /// Holds one feature's identity, properties and projected geometry; properties, name and points
    /// are filled by _parseFeature, and the projection must be set on the public field beforehand.
    /// </summary>
    internal class _Feature
    {
        public _Feature()
        {

        }
        #region _fields
        /// <summary>
        /// Stays null until _parseFeature runs with a projection set, and each such run replaces it
        /// with a fresh list instead of appending to the old one.
        /// </summary>
        private List<_MapPointData> ___points;
        #endregion
        #region _Properties
        public List<_MapPointData> points { get { return this.___points; } }
        #endregion

        #region partial class
        public string id;
        public string name;// GeoJSON:name  or EsriJson:NAME
        public _IPropertiesOption ___properties;
        public IProjection ___projection;
        /// <summary>
        /// Reads properties, name and geometry from the feature option and rebuilds points. With no
        /// projection the call returns at once and leaves properties, name and points as they were.
        /// </summary>
        public void _parseFeature(_IFeatureOption feature)
        {
            if(this.___projection!=null)
            {
                this.___properties = feature.properties;
                // A missing geometry leaves points empty, as an unknown type does.
                var geometry = feature.geometry;
                this.___parseName(this.___properties);
                this.___points = new List<_MapPointData>();
                // The type tag decides which concrete geometry class the value is cast to, so a
                // tag that does not match the object's real class makes the cast throw
                // InvalidCastException. Single geometries add one entry and multi geometries add
                // one per member; for example, a MultiPolygon of three polygons adds three area
                // entries.
                switch (geometry?.type)
                {
                    case GeoType.Point:
                        {
                            this.___points.Add(_FeatureParser.___createPointStream(((_PointGeometryOption)geometry).coordinates, this.___projection, this));
                            break;
                        }
                    case GeoType.MultiPoint:
                        {
                            this.___points.AddRange(_FeatureParser.___createMultiPointStream(((_MultiPointGeometryOption)geometry).coordinates, this.___projection, this));
                            break;
                        }
                    case GeoType.LineString:
                        {
                            this.___points.Add(_FeatureParser.___createLineStream(((_LineStringGeometryOption)geometry).coordinates, this.___projection, this));
                            break;
                        }
                    case GeoType.MultiLineString:
                        {
                            this.___points.AddRange(_FeatureParser.___createMultiLineStream(((_MultiLineStringGeometryOption)geometry).coordinates, this.___projection, this));
                            break;
                        }
                    case GeoType.Polygon:
                        {
                            // A polygon becomes a single area entry, with all of its rings passed
                            // to it together.
                            this.___points.Add(_FeatureParser.___createAreaStream(((_PolygonGeometryOption)geometry).coordinates,this.___projection,this));
                            break;
                        }
                    case GeoType.MultiPolygon:
                        {
                            this.___points.AddRange(_FeatureParser.___createMultiAreaStream(((_MultiPolygonGeometryOption)geometry).coordinates,this.___projection,this));
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Takes the lowercase name property and falls back to the uppercase NAME only when the
        /// first is null, so an empty string is kept as it is. A null properties object leaves the
        /// current name unchanged.
        /// </summary>
        public void ___parseName(_IPropertiesOption prop)
        {
            if(prop!=null)
            {
                this.name = prop.name;
                if (this.name == null)
                {
                    this.name = prop.NAME;
                }
            }
        }
        #endregion
    }
    #endregion
    #region _FeatureParser
    internal class _FeatureParser
    {
        /// <summary>
        /// Each create method sets the projection before calling parseStream, because parseStream
        /// converts every coordinate through it.
        /// </summary>
        internal static _PointMapPointData ___createPointStream(PointF coordinates, IProjection projection, _Feature feature)
        {
            _PointMapPointData stream = new _PointMapPointData(feature);
            stream._setProjection(projection);
            stream.parseStream(coordinates);
            return stream;
        }
        internal static _LineMapPointData ___createLineStream(List<PointF> coordinates, IProjection projection, _Feature feature)
        {
            _LineMapPointData stream = new _LineMapPointData(feature);
            stream._setProjection(projection);
            stream.parseStream(coordinates);
            return stream;
        }
        internal static _AreaMapPointData ___createAreaStream(List<List<PointF>> coordinates, IProjection projection, _Feature feature)
        {
            _AreaMapPointData stream = new _AreaMapPointData(feature);
            stream._setProjection(projection);
            stream.parseStream(coordinates);
            return stream;
        }
        /// <summary>
        /// The multi helpers return an empty list for null coordinates, and otherwise one object
        /// per member in input order, all tied to the same feature and projection.
        /// </summary>
        internal static List<_PointMapPointData> ___createMultiPointStream(List<PointF> coordinates, IProjection projection, _Feature feature)
        {
            List<_PointMapPointData> result = new List<_PointMapPointData>();
            if(coordinates!=null)
            {
                foreach(var points in coordinates)
                {
                    result.Add(___createPointStream(points, projection, feature));
                }
            }
            return result;
        }
        internal static List<_LineMapPointData> ___createMultiLineStream(List<List<PointF>> coordinates, IProjection projection, _Feature feature)
        {
            List<_LineMapPointData> result = new List<_LineMapPointData>();
            if (coordinates != null)
            {
                foreach (var points in coordinates)
                {
                    result.Add(___createLineStream(points, projection, feature));
                }
            }
            return result;
        }
        internal static List<_AreaMapPointData> ___createMultiAreaStream(List<List<List<PointF>>> coordinates, IProjection projection, _Feature feature)
        {
            List<_AreaMapPointData> result = new List<_AreaMapPointData>();
            if (coordinates != null)
            {
                foreach (var points in coordinates)
                {
                    result.Add(___createAreaStream(points, projection, feature));
                }
            }
            return result;
        }
    }
    #endregion
}
