/*
 * Compares two data-point styles by their symbol look only: symbol fill and stroke through the
 * shared color comparer, then symbol size, opacity, stroke opacity, dash pattern and stroke width.
 * Symbol shape and all non-symbol fields are not compared, so two styles with different shapes can
 * still be equal. Two nulls are equal and one null is not, and a shared instance is kept in a
 * static field.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SymbolDataPointStyleOptionEqualityComparer : IEqualityComparer<IDataPointStyleOption>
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

            if (false == _ColorOptionEqualityComparer._colorOptionEqualityComparer._equalsWith(a.symbolFill, b.symbolFill))
            {
                return false;
            }

            if (false == _ColorOptionEqualityComparer._colorOptionEqualityComparer._equalsWith(a.symbolStroke, b.symbolStroke))
            {
                return false;
            }

            // These nullable values use lifted comparison: an unset value equals only another
            // unset value and never equals a set one.
            if (a.symbolSize != b.symbolSize)
            {
                return false;
            }

            if (a.symbolOpacity != b.symbolOpacity)
            {
                return false;
            }

            if (a.symbolStrokeOpacity != b.symbolStrokeOpacity)
            {
                return false;
            }

            if (a.symbolStrokeDasharray != b.symbolStrokeDasharray)
            {
                return false;
            }

            if (a.symbolStrokeWidth != b.symbolStrokeWidth)
            {
                return false;
            }

            return true;
        }

        public static readonly _SymbolDataPointStyleOptionEqualityComparer _symbolDataPointStyleOptionEqualityComparer = new _SymbolDataPointStyleOptionEqualityComparer();
    }
}
