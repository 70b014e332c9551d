/*
 * Computes the numeric start and end of a dimension's data domain. A dimension without an encoding
 * definition gets an empty domain. Category scales span the value positions from 1 to the value
 * count, and other scales span the smallest to the largest non-null value.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CalculateDimensionDomain
    {
        public const int __ORDINALDIMENSION_INDEXBASE__ = 1;

        public static IDataDomain _calculateDomain(IDimension dimension)
        {
            double? start = null;
            double? end = null;

            if (dimension._getDefinition()._getEncodingDefinition() == null)
            {
                return new _DataDomain(start, end);
            }

            if (dimension._getDefinition()._getDefaultScaleType() != ValueScaleType.category)
            {
                var values = new List<double>();
                foreach (var dimensionValue in dimension._dimensionValues())
                {
                    // Values without a number are left out, so they never widen the domain.
                    if(dimensionValue._value()!=null)
                        values.push(new double[] { (double)dimensionValue._value() });
                }

                double? minValue,maxValue;

                minValue = maxValue = null;

                switch (dimension._getDefinition()._getDefaultScaleType())
                {
                    // A log scale counts only positive values, since zero and negatives have no
                    // logarithm. For values 3, -2 and 5 the domain is 3 to 5, while a number scale
                    // gives -2 to 5.
                    case ValueScaleType.log:
                        if (values.Count > 0)
                        {
                            minValue = _Utility._findMinValue(values.filter((a) => a > 0));
                            maxValue = _Utility._findMaxValue(values.filter((a) => a > 0));
                        }
                        break;
                    default:
                        minValue = _Utility._findMinValue(values);
                        maxValue = _Utility._findMaxValue(values);
                        break;
                }

                if (start == null || (minValue != null && minValue < start))
                    start = minValue;

                if (end == null || (maxValue != null && maxValue > end))
                    end = maxValue;
            }
            else
            {
                // Category positions are numbered from 1, so a dimension with four values gets the
                // domain 1 to 4.
                double begin = 1;
                double count = (double)dimension._dimensionValues().Count;

                if (start == null || begin < start)
                    start = begin;

                if (end == null || count > end)
                    end = count;
            }

            return new _DataDomain(start, end);
        }
    }
}
