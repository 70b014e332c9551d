/*
 * Scales a point's size for a size legend between a fixed minimum and maximum size. The data model
 * reads the point's aggregated value for the legend's field and maps it into that size range with
 * square-root scaling. The builder creates that model only for the matching encoding definition,
 * and it takes the size bounds from its own option. The encoding definition registers as a size
 * legend under the key "belrovanSize".
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
   public class _BelrovanSizeLegendDataModel : _SingleLegendDataModel, ILinearSizeLegendDataModel
   {
      /// <summary>
      /// The value bounds are settable and start unset. Until both are set and differ, every point
      /// gets _minSize.
      /// </summary>
      public double? _minValue { get; set; }

      public double? _maxValue { get; set; }

      public double _minSize { get; }

      public double _maxSize { get; }

      public _BelrovanSizeLegendDataModel(_BelrovanSizeLegendEncodingDefinition encodingDefinition, ILegendOption legendOption, ILegendAdopter adopter, double minSize, double maxSize) : base(
         encodingDefinition, legendOption, adopter)
      {
         _minSize = minSize;
         _maxSize = maxSize;
      }

      public double? _getSizeByPoint(IPointView pointView)
      {
         // Equal bounds would divide by zero in the scaling below, so that case also falls back to
         // _minSize.
         if (_minValue != null && _maxValue != null && _minValue != _maxValue)
         {
            if (_definition is _NumbericLegendEncodingDefinition definition)
            {
               var value = (double?)pointView._getAggregateValue(definition._fieldDefinition()._dataField, definition._aggregate());

               // A missing or NaN aggregate value falls through to _minSize.
               if (value != null && !Functions.isNaN(value))
               {
                  var y = value - _minValue;
                  var x = _maxValue - _minValue;
                  // Square-root scaling, for example with value bounds 0..100, value 25 and size
                  // 2..10: sqrt(25/100)=0.5, then 0.5*8+2=6.
                  return Math.pow(y / x, 0.5) * (_maxSize - _minSize) + _minSize;
               }
            }
         }

         return _minSize;
      }
   }

   public class _BelrovanSizeLegendDataModelBuilder : _LegendDataModelBuilder
   {
      private readonly IBelrovanSizeLegendOption _option;

      public _BelrovanSizeLegendDataModelBuilder(ILegendAdopter adopter, IBelrovanSizeLegendOption option) : base(adopter)
      {
         _option = option;
      }

      /// <summary>
      /// Returns null for any other definition type, leaving it to other builders.
      /// </summary>
      public override ILegendDataModel _buildLegendDataModel(ILegendDefinition legendEncodingDefinition, ILegendOptionPickPolicy legendOptionPickPolicy)
      {
         if (legendEncodingDefinition != null && legendEncodingDefinition is _BelrovanSizeLegendEncodingDefinition definition)
         {
            // The legend option is picked by the plot option's name with the size legend type.
            return new _BelrovanSizeLegendDataModel(definition, legendOptionPickPolicy._getOption(definition._plotDefinition._plotOption.name, LegendType.sizeLegend), _adopter, _option.minSize, _option.maxSize);
         }
         return null;
      }
   }
   public class _BelrovanSizeLegendEncodingDefinition : _NumbericLegendEncodingDefinition
   {
      public _BelrovanSizeLegendEncodingDefinition(IPlotDefinition plotDefinition, INumberDataFieldDefinition fieldDefinition, Aggregate aggregate, ISortDefinition sortDefinition, ILegendDataModelBuilder legendDataModelBuilder) : base(plotDefinition, LegendType.sizeLegend, "belrovanSize", fieldDefinition, aggregate, sortDefinition, legendDataModelBuilder)
      {
      }
   }
}
