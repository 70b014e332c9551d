/*
 * Caps how many map spatial elements and shape points are passed on. The counts accumulate over
 * every Enumerate call on one instance.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Rendering
{
	internal class SpatialElementConstraint
	{
		private readonly int? _maxSpatialElementCount;
		private readonly int? _maxTotalPointCount;
		private int _elementsCount;
		private int _pointsCount;

		public SpatialElementConstraint(int? maxSpatialElementCount, int? maxTotalPointCount)
		{
			_maxSpatialElementCount = maxSpatialElementCount;
			_maxTotalPointCount = maxTotalPointCount;
		}

		/// <summary>
		/// Yields elements lazily. An element whose shape pushes a count past its limit is not
		/// yielded and ends the sequence; with a limit of 2 elements, the third shaped element
		/// raises the count to 3 and stops. Elements without a shape are yielded but not counted.
		/// </summary>
		public IEnumerable<IMapSpatialElement> Enumerate(IEnumerable<IMapSpatialElement> elements)
		{
			foreach (IMapSpatialElement element in elements)
			{
				// Counts persist between calls, so after a limit was passed a later enumeration
				// yields nothing.
				if (IsElementsLimitReached || IsPointsLimitReached)
					break;

				if (element.Shape != null)
				{
					_elementsCount++;
					_pointsCount += element.Shape.PointsCount;
				}

				if (IsElementsLimitReached || IsPointsLimitReached)
					break;

				yield return element;
			}
		}

		/// <summary>
		/// Reaching exactly the maximum still passes; only exceeding it counts. A null maximum
		/// means no limit.
		/// </summary>
		public bool IsElementsLimitReached => _maxSpatialElementCount.HasValue && _elementsCount > _maxSpatialElementCount;

		public bool IsPointsLimitReached => _maxTotalPointCount.HasValue && _pointsCount > _maxTotalPointCount;
	}
}
