using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Rendering
{
    /// <summary>
    /// Enumerates spatial elements applying constraints.
    /// </summary>
    internal class SpatialElementConstraint
    {
        /// <summary>
        /// A null limit means that count is never checked, so elements pass through without limit.
        /// </summary>
        private readonly int? _maxSpatialElementCount;
        private readonly int? _maxTotalPointCount;
        /// <summary>
        /// These counters are never reset, so they keep growing across Enumerate calls on the same
        /// instance.
        /// </summary>
        private int _elementsCount;
        private int _pointsCount;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="maxSpatialElementCount">Max number of elements in the spatial data.</param>
        /// <param name="maxTotalPointCount">Max number of points in the spatial data.</param>
        public SpatialElementConstraint(int? maxSpatialElementCount, int? maxTotalPointCount)
        {
            _maxSpatialElementCount = maxSpatialElementCount;
            _maxTotalPointCount = maxTotalPointCount;
        }

        /// <summary>
        /// Enumerates the elements applying constraints.
        /// </summary>
        public IEnumerable<IMapSpatialElement> Enumerate(IEnumerable<IMapSpatialElement> elements)
        {
            foreach (var element in elements)
            {
                // Stops before looking at the next element once an earlier one has pushed a count
                // over its limit.
                if (IsElementsLimitReached || IsPointsLimitReached)
                {
                    yield break;
                }
                // Elements without a shape are not counted, add no points and are still yielded.
                if (element.Shape != null)
                {
                    ++_elementsCount;
                    _pointsCount += element.Shape.PointsCount;
                }
                // The element that pushes a count over its limit is not yielded. With a 100-point
                // limit and shapes of 60 and 50 points, the second one brings the total to 110, so
                // only the first is returned.
                if (IsElementsLimitReached || IsPointsLimitReached)
                {
                    yield break;
                }
                yield return element;
            }
        }

        /// <summary>
        /// Returns true in case the number of elements in the spatial data the limit.
        /// </summary>
        public bool IsElementsLimitReached
        {
            get
            {
                // Strictly greater: a count equal to the maximum is still allowed.
                return _maxSpatialElementCount.HasValue &&
                    _elementsCount > _maxSpatialElementCount.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Returns true in case the number of points in the spatial data reashed the limit.
        /// </summary>
        public bool IsPointsLimitReached
        {
            get
            {
                return _maxTotalPointCount.HasValue &&
                    _pointsCount > _maxTotalPointCount.GetValueOrDefault();
            }
        }
    }
}
