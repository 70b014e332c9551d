/*
 * Groups map shapes into one geometry whose emptiness, 3D and measured flags, and point count are
 * derived from its members. The input sequence is copied into a list at construction. Each derived
 * value is computed on first read and kept, so later changes inside member shapes do not alter it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
    public class GeoGeometryCollection : GeoShape
    {
        #region Fields

        private readonly IList<GeoShape> _shapes;
        private bool? _isEmpty;
        private bool? _is3D;
        private bool? _isMeasured;
        private int? _pointsCount;

        #endregion

        #region Ctors

        /// <summary>
        /// Protected so that derived collection kinds can pass their own GeometryType. A null
        /// sequence throws ArgumentNullException.
        /// </summary>
        protected GeoGeometryCollection(GeometryType type, IEnumerable<GeoShape> shapes)
            : base(type)
        {
            if (shapes == null)
                throw new ArgumentNullException("shapes");
            _shapes = shapes.ToList();
        }

        public GeoGeometryCollection(IEnumerable<GeoShape> shapes)
            : this(GeometryType.GeometryCollection, shapes)
        {
        }

        #endregion

        #region Properties

        public IEnumerable<GeoShape> Shapes
        {
            get { return _shapes; }
        }

        public override bool IsEmpty
        {
            get
            {
                // The collection is empty when it has no members or when every member is empty, so
                // a collection holding only empty shapes reports true.
                return _isEmpty ?? (_isEmpty = _shapes.Count == 0 || Shapes.All(x => x.IsEmpty)).Value;
            }
        }

        public override bool Is3D
        {
            get
            {
                // True as soon as any one member is 3D, and the same rule applies to IsMeasured
                // below.
                return (_is3D ?? (_is3D = Shapes.Any(p => p.Is3D))).Value;
            }
        }

        public override bool IsMeasured
        {
            get
            {
                return (_isMeasured ?? (_isMeasured = Shapes.Any(p => p.IsMeasured))).Value;
            }
        }

        public override int PointsCount
        {
            get
            {
                // Sums the members' counts, so shapes with 3 and 5 points give 8, and nested
                // collections contribute their own sums.
                return _pointsCount ?? (_pointsCount = Shapes.Sum(s => s.PointsCount)).Value;
            }
        }
        #endregion

    }
}
