/*
 * Holds an immutable ellipse region given by centre and radii, with its type tag fixed at
 * construction from cy.a(3). equalsWith gives value equality against any IEllipseRegion
 * implementation, comparing the type tag and all four numbers.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System;

    public class _EllipseRegion : IEllipseRegion, IRegion, IEquatable<IRegion>
    {
        public _EllipseRegion(double cx, double cy, double rx, double ry)
        {
            // global:: is needed because the constructor parameter named cy hides the cy type in
            // this scope.
            this._type = (RegionType)global::cy.a(3);
            this._cx = cx;
            this._cy = cy;
            this._rx = rx;
            this._ry = ry;
        }

        private readonly RegionType _type;
        public RegionType type { 
            get
            {
                return this._type;
            }
        }

        private readonly double _cx;
        public double cx { 
            get
            {
                return this._cx;
            }
        }

        private readonly double _cy;
        public double cy { 
            get
            {
                return this._cy;
            }
        }

        private readonly double _rx;
        public double rx { 
            get
            {
                return this._rx;
            }
        }

        private readonly double _ry;
        public double ry { 
            get
            {
                return this._ry;
            }
        }

        /// <summary>
        /// True for the same instance, or for another IEllipseRegion whose type, centre and radii
        /// all compare equal with ==; any other region kind, or null, gives false. Doubles compare
        /// exactly, so a NaN field makes the region unequal even to a copy with the same fields,
        /// while this == other still matches the same instance.
        /// </summary>
        public bool equalsWith(IRegion other)
        {
            if (!(other == null))
            {
                if (this == other)
                {
                    return true;
                }
                else if (other is IEllipseRegion)
                {
                    var otherEllipseRegion = other as IEllipseRegion;
                    if (this.cx != otherEllipseRegion.cx)
                    {
                        return false;
                    }
                    else if (type != otherEllipseRegion.type)
                    {
                        return false;
                    }
                    else if (this.cy != otherEllipseRegion.cy)
                    {
                        return false;
                    }
                    else if (rx != otherEllipseRegion.rx)
                    {
                        return false;
                    }
                    else if (ry != otherEllipseRegion.ry)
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
