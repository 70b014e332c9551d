/*
 * Serializes ValueAxisCollection by clearing it before its items are added back.
 */
using FarPoint.Win.Chart;

namespace GrapeCity.Win.Chart.Design.Surface.Core;

internal class ValueAxisCollectionCodeDomSerializer : ClearCollectionCodeDomSerializer<ValueAxisCollection>
{
}
