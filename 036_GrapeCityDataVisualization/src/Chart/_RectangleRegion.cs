/*
 * Holds an immutable axis-aligned rectangle region given by left, top, width and height, tagged
 * with the RegionType from cy.a(0). Unlike the ellipse region, its equalsWith compares only the
 * four numbers and not the type tag, so any IRectangleRegion with the same geometry counts as
 * equal.
 */
using System;
namespace GrapeCity.DataVisualization.Chart
{
    public class _RectangleRegion : IRectangleRegion, IRegion, IEquatable<IRegion>
    {
        /// <summary>
        /// No range checks happen here; RegionBuilder.buildRectangleRegion is the path that rejects
        /// too-small width or height, so direct construction accepts any values.
        /// </summary>
        public _RectangleRegion(double left, double top, double width, double height)
        {
            this._type = (RegionType)cy.a(0);
            this._left = left;
            this._top = top;
            this._width = width;
            this._height = height;
        }

        private readonly  RegionType _type;
        public RegionType type { 
            get
            {
                return this._type;
            }
        }

        private readonly double _left;
        public double left { 
            get
            {
                return this._left;
            }
        }

        private readonly double _top;
        public double top { 
            get
            {
                return this._top;
            }
        }

        private readonly double _width;
        public double width { 
            get
            {
                return this._width;
            }
        }

        private readonly double _height;
        public double height { 
            get
            {
                return this._height;
            }
        }

        /// <summary>
        /// Each coordinate is compared exactly with !=, and the first mismatch returns false; for
        /// example (0, 0, 10, 5) against (0, 0, 10, 6) fails only at the height check. A NaN
        /// coordinate never compares equal.
        /// </summary>
        public bool equalsWith(IRegion other)
        {
            if (!(other == null))
            {
                if (this == other)
                {
                    return true;
                }
                else if (other is IRectangleRegion)
                {
                    var otherRectangleRegion = other as IRectangleRegion;
                    if (this.left != otherRectangleRegion.left)
                    {
                        return false;
                    }
                    else if (width != otherRectangleRegion.width)
                    {
                        return false;
                    }
                    else if (top != otherRectangleRegion.top)
                    {
                        return false;
                    }
                    else if (height != otherRectangleRegion.height)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
