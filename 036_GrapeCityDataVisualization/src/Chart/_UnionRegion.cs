/*
 * Represents the union of a list of regions, tagged with the RegionType from cy.a(25). The
 * constructor stores the caller's list instance, so later changes to that list show up in regions.
 */
using System;
using System.Collections.Generic;
namespace GrapeCity.DataVisualization.Chart
{
    public class _UnionRegion : IUnionRegion, IRegion, IEquatable<IRegion>
    {
        public _UnionRegion(List<IRegion> regions)
        {
            this._type = (RegionType)cy.a(25);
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
        /// The same instance gives true; another IUnionRegion is compared over both lists by
        /// _regionArrayEqualityComparer; an intersection with the same members is still unequal,
        /// and null gives false.
        /// </summary>
        public bool equalsWith(IRegion other)
        {
            if (!(other == null))
            {
                if (this == other)
                {
                    return true;
                }
                else if (other is IUnionRegion)
                {
                    var otherUnionRegion = other as IUnionRegion;
                    return _RegionEqualityComparer._regionArrayEqualityComparer._equalsWith(regions, otherUnionRegion.regions);
                }
            }

            return false;
        }
    }
}
