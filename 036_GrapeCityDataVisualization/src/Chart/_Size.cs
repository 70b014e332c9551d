/*
 * A mutable width and height pair whose setters reject non-numeric or NaN values with a
 * RuntimeError that carries the value. The constructor assigns through those setters, so a _Size
 * cannot be created with NaN, and clone() runs the same checks again on the new object.
 */
using GrapeCity.DataVisualization.TypeScript;
using System;
namespace GrapeCity.DataVisualization.Chart
{
    using int64_t = Int64;
    using c_size_t = UInt64;
    using int16_t = Int16;

    public class _Size : ISize, ICloneable<ISize>, IEquatable<ISize>
    {
        public _Size(double width, double height)
        {
            this.width = width;
            this.height = height;
        }

        private double _width;
        public double width { 
            get
            {
                return this._width;
            }
            set
            {
                // Validation comes before any write, so a rejected value leaves the old width in
                // place.
                if (!(GrapeCity.DataVisualization.TypeScript.Functions.TypeOf(value) == "number" && !GrapeCity.DataVisualization.TypeScript.Functions.isNaN(value)))
                {
                    throw new RuntimeError((ErrorCode)cy.a(20), new object[]{ value });
                }

                if (this._width != value)
                {
                    this._width = value;
                }
            }
        }

        private double _height;
        public double height { 
            get
            {
                return this._height;
            }
            set
            {
                if (!(GrapeCity.DataVisualization.TypeScript.Functions.TypeOf(value) == "number" && !GrapeCity.DataVisualization.TypeScript.Functions.isNaN(value)))
                {
                    throw new RuntimeError((ErrorCode)cy.a(20), new object[]{ value });
                }

                if (this._height != value)
                {
                    this._height = value;
                }
            }
        }

        public ISize clone()
        {
            return new _Size(width, height);
        }

        /// <summary>
        /// Null gives false; otherwise both dimensions must match exactly with ==, width first, so
        /// (3, 4) and (3, 5) fail on height.
        /// </summary>
        public bool equalsWith(ISize other)
        {
            if (other == null)
            {
                return false;
            }
            else if (width == other.width)
            {
                return height == other.height;
            }

            return false;
        }
    }
}
