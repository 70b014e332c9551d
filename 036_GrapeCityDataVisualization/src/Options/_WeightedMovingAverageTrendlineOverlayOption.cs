using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
   /// <summary>
   /// The configuration of the  weighted moving average trendline overlay.
   /// </summary>
   public partial interface IWeightedMovingAverageTrendlineOverlayOption : ITrendlineOverlayOption
   {
      /// <summary>
      /// The period of values used to calculate movering average.
      /// </summary>
      double? period { get; set; }
   }

   /// <summary>
   /// The configuration of the  weighted moving average trendline overlay.
   /// </summary>
   public class _WeightedMovingAverageTrendlineOverlayOption : _TrendlineOverlayOption, IWeightedMovingAverageTrendlineOverlayOption
   {
      /// <summary>
      /// The type of overlay.
      /// </summary>
      [_JsonDeserializerConverter(typeof(_StringConverter), true)]
      public override string type { get => __type; set { } }

      /// <summary>
      /// The period of values used to calculate movering average.
      /// </summary>
      [_JsonDeserializerConverter(typeof(_NumberConverter), true, null, true)]
      [Validator(typeof(_NumberOrNullValidator), true, 2, null, false, true)]
      public double? period { get; set; }

      public _WeightedMovingAverageTrendlineOverlayOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
      {
         __type = "weightedMovingAverage";
         if (option.HasValue)
            _jsonDeserializer.deserializeTo(this, option.Value, strictMode ?? _strictMode);
      }
   }
}
