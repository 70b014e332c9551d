using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
   /// <summary>
   /// Specifies the scale type of value axis.
   /// </summary>
   public partial interface IValueScaleOption : IOption
   {
      /// <summary>
      /// The scale type of value axis.
      /// </summary>
      ValueScaleType? type { get; set; }
   }

   /// <summary>
   /// Specifies the scale type of value axis.
   /// </summary>
   public class _ValueScaleOption : _Option, IValueScaleOption
   {
      /// <summary>
      /// The scale type of value axis.
      /// </summary>
      [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(ValueScaleType))]
      public ValueScaleType? type { get; set; }
      public _ValueScaleOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
      {
         if (option.HasValue)
            _jsonDeserializer.deserializeTo(this, option.Value, strictMode ?? _strictMode);
      }
   }
}
