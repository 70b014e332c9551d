/*
 * Wraps an IPath as a region tagged with the RegionType from cy.a(1), with equality decided by the
 * path itself.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PathRegion : IPathRegion, IRegion, IEquatable<IRegion>
    {
        public _PathRegion(IPath path)
        {
            this._type = (RegionType)cy.a(1);
            this._path = path;
        }

        private readonly RegionType _type;
        public RegionType type { 
            get
            {
                return this._type;
            }
        }

        private readonly IPath _path;
        public IPath path { 
            get
            {
                return this._path;
            }
        }

        /// <summary>
        /// Compares through path.equalsWith, so it relies on path being non-null, which
        /// buildPathRegion ensures by returning null for a null path; other region kinds and null
        /// give false.
        /// </summary>
        public bool equalsWith(IRegion other)
        {
            if (!(other == null))
            {
                if (this == other)
                {
                    return true;
                }
                else if (other is IPathRegion)
                {
                    var otherPathRegion = other as IPathRegion;
                    return path.equalsWith(otherPathRegion.path);
                }
            }

            return false;
        }
    }
}
