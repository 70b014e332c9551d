/*
 * Names the aggregations chart code can apply when combining series values.
 */
namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
  internal enum AggregateFunc
  {
    Count,
    Sum,
    PosSum,
    Min,
    Max
  }
}
