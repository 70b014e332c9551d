/*
 * Serializes RadarValueAxisCollection by clearing it before its items are added back.
 */
using FarPoint.Win.Chart;

namespace GrapeCity.Win.Chart.Design.Surface.Core;

internal class RadarValueAxisCollectionCodeDomSerializer : ClearCollectionCodeDomSerializer<RadarValueAxisCollection>
{
}
