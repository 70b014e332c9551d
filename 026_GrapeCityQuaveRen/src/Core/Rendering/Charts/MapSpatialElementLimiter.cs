/*
 * Filters a sequence of map spatial elements, counting the shaped elements and their points, and
 * stops yielding once an optional limit is exceeded. A null limit means no cap. The counters
 * persist across Enumerate calls on one instance, so a single limiter caps the total over several
 * sequences.
 */
using System.Collections.Generic;
using System.Collections;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
#pragma warning disable CS1591

    internal class MapSpatialElementLimiter
    {
        private readonly int? _maxSpatialElementCount;
        private readonly int? _maxTotalPointCount;
        private int _elementCount;
        private int _pointCount;

        public MapSpatialElementLimiter(int? maxSpatialElementCount, int? maxTotalPointCount)
        {
            _maxSpatialElementCount = maxSpatialElementCount;
            _maxTotalPointCount = maxTotalPointCount;
        }

        public IEnumerable<IMapSpatialElement> Enumerate(IEnumerable<IMapSpatialElement> elements)
        {
            foreach (var element in elements)
            {
                // Checked before counting, so once a limit is passed every later enumeration
                // yields nothing.
                if (IsElementsLimitReached || IsPointsLimitReached)
                    yield break;

                if (element.Shape != null)
                {
                    _elementCount++;

                    _pointCount += element.Shape.PointsCount;
                }

                // The element that pushes a count over its limit is itself dropped. With a maximum
                // of 2, the third shaped element raises the count to 3 and is not yielded.
                // Elements without a Shape add nothing and always pass.
                if (IsElementsLimitReached || IsPointsLimitReached)
                    yield break;

                yield return element;
            }
        }

        /// <summary>
        /// The test is strictly greater than, so reaching exactly the maximum still yields that
        /// element.
        /// </summary>
        public bool IsElementsLimitReached => _maxSpatialElementCount.HasValue && _elementCount > _maxSpatialElementCount;

        public bool IsPointsLimitReached => _maxTotalPointCount.HasValue && _pointCount > _maxTotalPointCount;
    }

#pragma warning restore
}
