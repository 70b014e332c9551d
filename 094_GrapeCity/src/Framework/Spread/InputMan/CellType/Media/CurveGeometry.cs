/*
 * Holds an open curve as a start point and a list of PathSegment objects. Its Bounds is always
 * RectangleD.Empty, whatever the points or segments.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
    internal sealed class CurveGeometry : Geometry, ICloneable
    {
        // Fields
        private PointD _startPoint;
        private IList<PathSegment> _path;

        // Methods
        public CurveGeometry(PointD startPoint, params PathSegment[] path)
        {
            this._startPoint = startPoint;
            // The params array is copied into a new list, so later changes to the caller's array
            // do not reach the curve.
            this._path = new List<PathSegment>(path);
        }

        // Overrides
        public override RectangleD Bounds
        {
            get
            {
                return RectangleD.Empty;
            }
        }

        public override bool IsClosed
        {
            get
            {
                return false;
            }
        }

        // Methods
        object ICloneable.Clone()
        {
            // MemberwiseClone would share the segment list, so the clone gets its own list; the
            // PathSegment objects inside it are still shared.
            CurveGeometry geometry = (CurveGeometry)base.MemberwiseClone();
            geometry._path = new List<PathSegment>(this._path);

            return geometry;
        }

        public CurveGeometry Clone()
        {
            return (CurveGeometry)((ICloneable)(this)).Clone();
        }
    }
}
