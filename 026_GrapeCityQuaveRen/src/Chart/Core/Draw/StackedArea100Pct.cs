/*
 * Stacked area drawn with the base's 100 percent flag set.
 */
namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
    internal sealed class StackedArea100Pct : StackedArea
    {
        public StackedArea100Pct(Objects.ChartLayer layer)
            : base(layer, true) { }
    }
}
