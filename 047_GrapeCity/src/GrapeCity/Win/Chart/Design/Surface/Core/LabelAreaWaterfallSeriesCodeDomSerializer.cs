/*
 * Applies the waterfall SetTotals serializer to LabelArea, delegating to LabelArea's base-type
 * serializer.
 */
using FarPoint.Win.Chart;

namespace GrapeCity.Win.Chart.Design.Surface.Core;

internal class LabelAreaWaterfallSeriesCodeDomSerializer : WaterfallSeriesCodeDomSerializer<LabelArea>
{
}
