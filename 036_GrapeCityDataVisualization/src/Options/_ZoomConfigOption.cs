/*
 * Holds the data zoom configuration: a zoom mode string, an optional zoom button definition and
 * two mouse flags. Each setter writes its private field only when the new value differs. The
 * constructor resets every field to null and then, if JSON is given, deserializes it into the
 * object, using the given strictMode or the base's _strictMode when none is passed.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
   /// <summary>
   /// The configuration of data zoom options.
   /// </summary>
   public partial interface IZoomConfigOption : IOption
   {
      string zoomMode { get; set; }
      IZoomButtonOption zoomButtons { get; set; }
      bool? enableMouseDoubleClick { get; set; }
      bool? enableMouseWheel { get; set; }
   }
   /// <summary>
   /// The configuration of data zoom options.
   /// </summary>
   public class _ZoomConfigOption : _Option, IZoomConfigOption
   {
      private string _zoomMode;
      private bool? _enableMouseWheel;
      private bool? _enableMouseDoubleClick;
      private IZoomButtonOption _zoomButtons;
      [_JsonDeserializerConverter(typeof(_StringConverter), true)]
      public string zoomMode
      {
         get => _zoomMode;
         set
         {
            if (_zoomMode != value)
            {
               _zoomMode = value;
            }
         }
      }
      /// <summary>
      /// No default is created, so zoomButtons stays null unless the JSON or a caller supplies one.
      /// </summary>
      [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_ZoomButtonOption")]
      public IZoomButtonOption zoomButtons
      {
         get => _zoomButtons;
         set
         {
            if (_zoomButtons != value)
            {
               _zoomButtons = value;
            }
         }
      }
      [_JsonDeserializerConverter(typeof(_BooleanConverter), true)]
      public bool? enableMouseDoubleClick
      {
         // A null field reads as true, so setting null and reading back gives true; the setter
         // compares against the raw field, not this getter.
         get => _enableMouseDoubleClick ?? true;
         set
         {
            if (_enableMouseDoubleClick != value)
            {
               _enableMouseDoubleClick = value;
            }
         }
      }
      [_JsonDeserializerConverter(typeof(_BooleanConverter), true)]
      public bool? enableMouseWheel
      {
         get => _enableMouseWheel ?? true;
         set
         {
            if (_enableMouseWheel != value)
            {
               _enableMouseWheel = value;
            }
         }
      }
      /// <summary>
      /// The base gets null instead of option, so parsing happens here after the field resets;
      /// doing it before them would let the resets erase parsed values.
      /// </summary>
      public _ZoomConfigOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
      {
         _enableMouseWheel = null;
         _enableMouseDoubleClick = null;
         _zoomButtons = null;
         _zoomMode = null;
         if (option.HasValue)
            _jsonDeserializer.deserializeTo(this, option.Value, strictMode ?? _strictMode);
      }
   }
}
