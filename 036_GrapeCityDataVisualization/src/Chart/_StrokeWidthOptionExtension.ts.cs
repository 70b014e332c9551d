/*
 * Tells whether two stroke-width options match on all four sides, and is used by the data-point
 * style comparer.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _StrokeWidthOptionExtension
    {
        static public bool _equalsStrokeWidthOption(
            IStrokeWidthOption value1,
            IStrokeWidthOption value2
        )
        {
            // The same reference, including both being null, counts as equal. After that, a single
            // null side yields false.
            if (ReferenceEquals(value1, value2))
            {
                return true;
            }

            if (null != value1)
            {
                if (null != value2)
                {
                    // Sides are compared with == in the order left, top, right, bottom, and the
                    // first mismatch falls through to false.
                    if (value1.left == value2.left)
                    {
                        if (value1.top == value2.top)
                        {
                            if (value1.right == value2.right)
                            {
                                if (value1.bottom == value2.bottom)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }
    }
}
