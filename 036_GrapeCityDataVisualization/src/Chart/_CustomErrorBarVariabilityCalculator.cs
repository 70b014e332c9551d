/*
 * Produces error ranges from user error settings, either an explicit list of positive and negative
 * pairs or a data field aggregated per point. The plain _calculate returns null, so the work
 * happens in _calculateBy, which also receives the point views and plot view. A cursor,
 * _valueIndex, is shared with _getOuterError: it is reset at each _calculateBy run and advanced
 * only by the lower-error lookup.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
     public class _CustomErrorBarVariabilityCalculator : IVariabilityCalculator
    {
         private readonly IErrorBarOption _option;
         public _CustomErrorBarVariabilityCalculator(IErrorBarOption option)
        {
            this._option = option;
            this._valueIndex = 0;
        }
         public bool _replaceJoin()
        {
            return false;
        }
         private double? _getOuterError(ICartesianPointView pointView, ICartesianPlotView plotView, bool positive)
        {
             var option = this._option;
             // An explicit errorValues list wins over errorField, and when neither yields a number
             // the error is 0.
             if (option.errorValues != null)
             {
                 var errorValues = option.errorValues;
                 // Once the list is exhausted, the remaining points get 0 on both sides.
                 if (this._valueIndex < errorValues.Count)
                 {
                     if (positive)
                     {
                         return ArrayExtension.get(errorValues, this._valueIndex).positive;
                     }
                     else
                     {
                         // Only the negative lookup advances the cursor, so the positive side must
                         // be read first for each point. Swapping the two calls would pair one
                         // entry's negative with the next entry's positive.
                         return ArrayExtension.get(errorValues, this._valueIndex++).negative;
                     }
                 }
             }
             else if (option.errorField != null)
             {
                 var cartesianPlotDefinition = plotView._getDefinition();
                 var errorField = DictionaryExtension.get(cartesianPlotDefinition._dataSchema._fields, option.errorField);
                 if (errorField != null)
                 {
                     // aggregateNumber is 1 only when aggregate holds its default value, and any
                     // other aggregate passes null.
                     var aggregateNumber = option.aggregate != default(Aggregate) ? (int?)null : 1;
                     DataValueType value = _DataSlicesAggregate._defaultAggregate._aggregate(pointView._dataSlices, errorField, option.aggregate, aggregateNumber);
                     // Non-numeric or NaN aggregates fall through to 0. Both sides receive the
                     // same aggregated value, because the field path ignores positive.
                     if (value != null && _DataValueTypeUtil._isNumber(value) == true && !Functions.isNaN((double)value))
                     {
                         return (double)value;
                     }
                 }
             }
             return 0;
        }
        private double _valueIndex;
         public List<IVariability> _calculate(List<double?> values)
        {
             return null;
        }
         public List<IVariability> _calculateBy(List<double?> values, List<ICartesianPointView> pointViews, ICartesianPlotView plotView)
        {
             if (values != null && values.Count > 0)
             {
                 var variabilities = new List<IVariability>();
                 this._valueIndex = 0;
                 for (int i = 0; i < values.Count; i++)
                 {
                     IVariability variability = null;
                     var pointView = ArrayExtension.get(pointViews, i);
                     // Null or NaN points do not move the cursor, so errorValues entries pair with
                     // the valid values in order, not by position: with values [5, null, 7], entry
                     // 1 goes to 7.
                     if (ArrayExtension.get(values, i) != null && !Functions.isNaN(ArrayExtension.get(values, i)))
                     {
                         var upperError = this._getOuterError(pointView, plotView, true);
                         var lowerError = this._getOuterError(pointView, plotView, false);
                         var original = ArrayExtension.get(values, i);
                         variability = Variability._from(upperError, lowerError, (double)original);
                     }
                     else
                     {
                         variability = Variability._illegal();
                     }
                     variabilities.push(variability);
                 }
                 return variabilities;
             }
             return null;
        }
    }
}
