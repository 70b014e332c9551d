/*
 * Represents the intersection of a list of regions, tagged with the RegionType from cy.a(21). The
 * constructor stores the caller's list instance, so later changes to that list show up in regions.
 * Equality is delegated to the shared region-list comparer.
 */
using System.Collections.Generic;
namespace GrapeCity.DataVisualization.Chart
{
    using TypeScript;
    using System;
    using int64_t = System.Int64;
    using c_size_t = System.UInt64;
    using int16_t = System.Int16;

    public class _IntersectionRegion : IIntersectionRegion, IRegion, IEquatable<IRegion>
    {
        public _IntersectionRegion(List<IRegion> regions)
        {
            this._type = (RegionType)cy.a(21);
            this._regions = regions;
        }

        private readonly RegionType _type;
        public RegionType type { 
            get
            {
                return this._type;
            }
        }

        private readonly System.Collections.Generic.List<IRegion> _regions;
        public System.Collections.Generic.List<IRegion> regions { 
            get
            {
                return this._regions;
            }
        }

        /// <summary>
        /// The same instance gives true; another IIntersectionRegion is compared list against list
        /// by _regionArrayEqualityComparer; a union or any other region kind gives false even with
        /// the same members.
        /// </summary>
        public bool equalsWith(IRegion other)
        {
            if (!(other == null))
            {
                if (this == other)
                {
                    return true;
                }
                else if (other is IIntersectionRegion)
                {
                    var otherIntersectionRegion = other as IIntersectionRegion;
                    return _RegionEqualityComparer._regionArrayEqualityComparer._equalsWith(regions, otherIntersectionRegion.regions);
                }
            }

            return false;
        }
    }
}
