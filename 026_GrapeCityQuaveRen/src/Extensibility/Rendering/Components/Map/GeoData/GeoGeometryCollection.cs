/*
 * Groups child shapes into one shape and derives its summary properties from them. The constructor
 * copies the given sequence into its own list, so later changes to that sequence don't affect the
 * collection. IsEmpty, Is3D, IsMeasured and PointsCount are each computed on first read and kept
 * in a nullable field, so later reads skip the walk over the children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Data;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
    public class GeoGeometryCollection : GeoShape
    {
        readonly IList<GeoShape> _shapes;

        /// <summary>
        /// Protected so derived collections can pass their own GeometryType; the public constructor
        /// uses GeometryCollection.
        /// </summary>
        protected GeoGeometryCollection(GeometryType type, IEnumerable<GeoShape> shapes) : base(type)
        {
            if(shapes == null)
                throw new ArgumentNullException(nameof(shapes));
            this._shapes = shapes.ToList();
        }

        public GeoGeometryCollection(IEnumerable<GeoShape> shapes) : this(GeometryType.GeometryCollection, shapes)
        {
        }

        public IEnumerable<GeoShape> Shapes
        {
            get { return _shapes; }
        }

        bool? _isEmpty;

        public override bool IsEmpty
        {
            // True when there are no children or when every child is empty.
            get { return _isEmpty ?? (_isEmpty = _shapes.Count == 0 || Shapes.All(x => x.IsEmpty)).Value; }
        }

        bool? _is3D;

        public override bool Is3D
        {
            get
            {
                return _is3D ?? (_is3D = Shapes.Any(p => p.Is3D)).Value;
            }
        }

        bool? _isMeasured;
        
        public override bool IsMeasured
        {
            get
            {
                return _isMeasured ?? (_isMeasured = Shapes.Any(p => p.IsMeasured)).Value;
            }
        }

        int? _pointsCount;

        public override int PointsCount
        {
            get
            {
                return _pointsCount ?? (_pointsCount = Shapes.Sum(s => s.PointsCount)).Value;
            }
        }
    }
}
