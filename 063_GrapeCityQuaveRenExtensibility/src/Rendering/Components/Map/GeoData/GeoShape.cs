/*
 * Serves as the base for map geometries. Each shape carries a fixed GeometryType and reports
 * emptiness, 3D and measured flags, and point count through abstract members. Bounds defaults to
 * RectangleFEx.Empty and Center is derived from Bounds, so a subclass that overrides Bounds gets a
 * matching centre. GetPointsBounds gives subclasses the bounding rectangle of a set of points, and
 * GeoCurve adds only a constructor that passes the type through.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
    public abstract class GeoShape
    {
        #region Ctors

        protected GeoShape(GeometryType type)
        {
            Type = type;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Geometry type
        /// </summary>
        public GeometryType Type { get; private set; }

        /// <summary>
        /// Geometry center on the map
        /// </summary>
        public virtual PointFEx Center
        {
            get
            {
                var bounds = Bounds;
                // Returns the midpoint of the bounds, so X 10 with width 4 and Y 0 with height 6
                // gives (12, 3).
                return new PointFEx(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
            }
        }

        /// <summary>
        /// Geometry bounds on the map
        /// </summary>
        public virtual RectangleFEx Bounds
        {
            get { return RectangleFEx.Empty; }
        }

        /// <summary>
        /// Geometry holds no points
        /// </summary>
        public abstract bool IsEmpty { get; }

        /// <summary>
        /// Geometry is 3D shape
        /// </summary>
        public abstract bool Is3D { get; }

        /// <summary>
        /// Geometry is measured
        /// </summary>
        public abstract bool IsMeasured { get; }

        /// <summary>
        /// Geometry points count
        /// </summary>
        public abstract int PointsCount { get; }
        #endregion

        #region Methods

        /// <summary>
        /// Makes a single pass that tracks the smallest and largest X and Y, with top taking the
        /// smallest Y. With no points the seeds remain, so X becomes positive infinity after the
        /// float cast and the width becomes negative infinity. Coordinates are doubles narrowed to
        /// float.
        /// </summary>
        protected RectangleFEx GetPointsBounds(IEnumerable<GeoPoint> points)
        {
            double left = double.MaxValue;
            double right = double.MinValue;
            double top = double.MaxValue;
            double bottom = double.MinValue;

            foreach (var point in points)
            {
                if (point.X < left)
                    left = point.X;
                if (point.X > right)
                    right = point.X;

                if (point.Y < top)
                    top = point.Y;
                if (point.Y > bottom)
                    bottom = point.Y;
            }

            // For example, points (1,5) and (4,2) give left 1, top 2, width 3 and height 3.
            return new RectangleFEx((float)left, (float)top, (float)(right - left), (float)(bottom - top));
        }

        #endregion

    }

    public abstract class GeoCurve : GeoShape
    {
        #region Ctors

        protected GeoCurve(GeometryType type)
            : base(type)
        {
        }

        #endregion

    }
}
