/*
 * Orders legend data models so that, among single-encoding models, Background comes first, then
 * Lightness, then Shape, then Size, then any other legend type; a negative result places a before
 * b.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LegendComparer
    {
        public int compare(ILegendDataModel a, ILegendDataModel b)
        {
            if (a is ISingleLegendDataModel singleLeft && b is ISingleLegendDataModel singleRight)
            {
                var left = singleLeft._definition._legendType;
                var right = singleRight._definition._legendType;

                if (left == right)
                {
                    return 0;
                }

                // Each type is tested on the left before the right, which turns the checks into a
                // fixed priority list: Shape against Lightness passes both Background tests and
                // the left Lightness test, then returns 1 from the right Lightness test, so
                // Lightness sorts first.
                if (left == LegendType.Background)
                {
                    return -1;
                }
                if (right == LegendType.Background)
                {
                    return 1;
                }

                if (left == LegendType.Lightness)
                {
                    return -1;
                }
                if (right == LegendType.Lightness)
                {
                    return 1;
                }

                if (left == LegendType.Shape)
                {
                    return -1;
                }
                if (right == LegendType.Shape)
                {
                    return 1;
                }

                if (left == LegendType.Size)
                {
                    return -1;
                }
                if (right == LegendType.Size)
                {
                    return 1;
                }
            }

            // Pairs where either model is not a single-legend model report no order.
            return 0;
        }
    }
}
