/*
 * Compares two data-point styles by their line and fill look only: fill and stroke colors through
 * the shared color comparer, fill and stroke opacity, stroke dash pattern and stroke width. Symbol
 * fields, background color and border radius are not compared, so styles that differ only there
 * count as equal. A single shared instance is exposed through a static field.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _StyleDataPointStyleOptionEqualityComparer : IEqualityComparer<IDataPointStyleOption>
    {
        public bool _equalsWith(
            IDataPointStyleOption a, 
            IDataPointStyleOption b)
        {
            if (ReferenceEquals(null, a))
            {
                if (ReferenceEquals(null, b))
                {
                    return true;
                }

                return false;
            }

            if (ReferenceEquals(null, b))
            {
                return false;
            }

            if (false == _ColorOptionEqualityComparer._colorOptionEqualityComparer._equalsWith(a.fill, b.fill))
            {
                return false;
            }

            if (false == _ColorOptionEqualityComparer._colorOptionEqualityComparer._equalsWith(a.stroke, b.stroke))
            {
                return false;
            }

            // Opacities are nullable, so an unset value equals only another unset value.
            if (a.fillOpacity != b.fillOpacity)
            {
                return false;
            }

            if (a.strokeOpacity != b.strokeOpacity)
            {
                return false;
            }

            if (a.strokeDasharray != b.strokeDasharray)
            {
                return false;
            }

            // Stroke width is compared side by side, and two null widths count as equal.
            if (false == _StrokeWidthOptionExtension._equalsStrokeWidthOption(a.strokeWidth, b.strokeWidth))
            {
                return false;
            }

            return true;
        }

        public static readonly _StyleDataPointStyleOptionEqualityComparer _styleDataPointStyleOptionEqualityComparer = new _StyleDataPointStyleOptionEqualityComparer();
    }
}
