/*
 * Combines several geometries into one. The group's box is the union of its children's boxes,
 * mapped through the group's own Transform, and the group counts as closed when any child is
 * closed. The children live in a mutable list exposed by Geometries, so changes made through that
 * list show up in later Bounds and IsClosed reads.
 */
using System.Collections.Generic;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
    internal sealed class GeometryGroup : Geometry
    {
        // Fields
        private IList<Geometry> _geometries;

        // Methods
        public GeometryGroup(params Geometry[] geometries)
            : this(geometries, null)
        {
        }

        public GeometryGroup(Geometry[] geometries, Transform transform)
            : base(transform)
        {
            // A null array gives an empty group; otherwise the array is copied into a new list.
            if (geometries != null)
                this._geometries = new List<Geometry>(geometries);
            else
                this._geometries = new List<Geometry>();
        }

        // Properties
        public IList<Geometry> Geometries
        {
            get
            {
                return this._geometries;
            }
        }

        public override RectangleD Bounds
        {
            get
            {
                // With no children, RectangleD.Empty is still passed through TransformBounds.
                if (this._geometries.Count == 0)
                    return Transform.TransformBounds(this.Transform, RectangleD.Empty);

                double left = double.MaxValue;
                double right = double.MinValue;
                double top = double.MaxValue;
                double bottom = double.MinValue;
                for (int i = 0; i < this._geometries.Count; i++)
                {
                    // Each child's box comes from that child's own Bounds, so the group's
                    // Transform is applied on top of whatever the child reports.
                    RectangleD bound = this._geometries[i].Bounds;

                    if (left > bound.Left)
                        left = bound.Left;
                    if (right < bound.Right)
                        right = bound.Right;

                    if (top > bound.Top)
                        top = bound.Top;
                    if (bottom < bound.Bottom)
                        bottom = bound.Bottom;
                }

                return Transform.TransformBounds(this.Transform, RectangleD.FromLTRB(left, top, right, bottom));
            }
        }

        // Overrides

        public override bool IsClosed
        {
            get
            {
                // Returns true as soon as one child is closed; an empty group is open.
                for (int i = 0; i < this._geometries.Count; i++)
                {
                    if (this._geometries[i].IsClosed)
                        return true;
                }

                return false;
            }
        }
    }
}
