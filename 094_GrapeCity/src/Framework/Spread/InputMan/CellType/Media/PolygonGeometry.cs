/*
 * Models a closed polygon as a list of vertices with an optional Transform. Bounds takes the min
 * and max of the vertices, mapping them through the transform's matrix unless the transform equals
 * Transform.Identity. The clone gets its own vertex list.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
    internal sealed class PolygonGeometry : Geometry, ICloneable
    {
        // Fields
        private IList<PointD> _vertices;

        // Methods
        public PolygonGeometry(params PointD[] vertices)
            : this(vertices, null)
        {
        }

        public PolygonGeometry(PointD[] vertices, Transform transform)
            : base(transform)
        {
            // The array is copied into a list, so later changes to the caller's array are not
            // seen. A null array makes the List constructor throw ArgumentNullException.
            this._vertices = new List<PointD>(vertices);
        }

        // Properties
        public IList<PointD> Vertices
        {
            get
            {
                // Returns the live list, so vertices added or removed through it change Bounds
                // directly.
                return this._vertices;
            }
        }

        public override RectangleD Bounds
        {
            get
            {
                // No vertices returns RectangleD.Empty without applying the transform.
                if (this._vertices.Count == 0)
                    return RectangleD.Empty;

                double left = double.MaxValue;
                double right = double.MinValue;
                double top = double.MaxValue;
                double bottom = double.MinValue;

                // Under the identity transform the stored vertices are measured as they are,
                // skipping the matrix and the temporary array.
                if (this.Transform == Transform.Identity)
                {
                    for (int i = 0; i < this._vertices.Count; i++)
                    {
                        if (left > this._vertices[i].X)
                            left = this._vertices[i].X;
                        if (right < this._vertices[i].X)
                            right = this._vertices[i].X;

                        if (top > this._vertices[i].Y)
                            top = this._vertices[i].Y;
                        if (bottom < this._vertices[i].Y)
                            bottom = this._vertices[i].Y;
                    }
                }
                else
                {
                    // Mapped vertices go into a temporary array so that _vertices keeps the
                    // untransformed points.
                    PointD[] vertices = new PointD[this._vertices.Count];

                    Matrix2D matrix = this.Transform.Value;
                    for (int i = 0; i < this._vertices.Count; i++)
                    {
                        vertices[i] = matrix.Transform(this._vertices[i]);
                    }

                    for (int i = 0; i < vertices.Length; i++)
                    {
                        if (left > vertices[i].X)
                            left = vertices[i].X;
                        if (right < vertices[i].X)
                            right = vertices[i].X;

                        if (top > vertices[i].Y)
                            top = vertices[i].Y;
                        if (bottom < vertices[i].Y)
                            bottom = vertices[i].Y;
                    }
                }

                return RectangleD.FromLTRB(left, top, right, bottom);
            }
        }

        // Overrides

        public override bool IsClosed
        {
            get
            {
                return true;
            }
        }

        // Methods
        object ICloneable.Clone()
        {
            // MemberwiseClone alone would leave both polygons sharing one list, so the clone gets
            // a copy and can be edited separately.
            PolygonGeometry geometry = (PolygonGeometry)base.MemberwiseClone();
            geometry._vertices = new List<PointD>(this._vertices);

            return geometry;
        }

        public PolygonGeometry Clone()
        {
            return (PolygonGeometry)((ICloneable)(this)).Clone();
        }
    }
}
