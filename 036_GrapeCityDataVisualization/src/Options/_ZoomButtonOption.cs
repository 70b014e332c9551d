using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
   /// <summary>
   /// Represents the definition for zoom buttons.
   /// </summary>
   public partial interface IZoomButtonOption : IOption
   {
      /// <summary>
      /// Get or set the zoom buttons orientation.
      /// </summary>
      Orientation orientation { get; set; }
      /// <summary>
      /// Gets/sets the space between zoom buttons.
      /// </summary>
      double? space { get; set; }
      IMarginOption margin { get; set; }
      bool showZoomResetButton { get; set; }
      bool showZoomOutButton { get; set; }
      bool showZoomInButton { get; set; }
      /// <summary>
      /// Gets or sets whether to show zoom buttons.
      /// </summary>
      bool showButtons { get; set; }
      /// <summary>
      /// Gets/sets the horizontal alignment of zoom buttons.
      /// </summary>
      HAlign hAlign { get; set; }
      /// <summary>
      /// Gets/sets the vertical alignment of zoom buttons.
      /// </summary>
      VAlign vAlign { get; set; }
      /// <summary>
      /// Gets or sets the definition for zoom button style.
      /// </summary>
      IButtonStyleOption style { get; set; }
   }
   /// <summary>
   /// Represents the definition for zoom buttons.
   /// </summary>
   public class _ZoomButtonOption : _Option, IZoomButtonOption
   {
      private HAlign _hAlign;
      private VAlign _vAlign;
      private IButtonStyleOption _style;
      private bool _showButtons;
      private bool _showZoomInButton;
      private bool _showZoomOutButton;
      private bool _showZoomResetButton;
      private IMarginOption _margin;
      private Orientation _orientation;
      /// <summary>
      /// Get or set the zoom buttons orientation.
      /// </summary>
      [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(Orientation), Orientation.Vertical)]
      public Orientation orientation
      {
         get => _orientation;
         set
         {
            if (_orientation != value)
            {
               _orientation = value;
            }
         }
      }
      /// <summary>
      /// Gets/sets the space between zoom buttons.
      /// </summary>
      [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
      [Validator(typeof(_NumberOrNullValidator), true, 0)]
      public double? space { get; set; }
      /// <summary>
      /// Gets/sets the margin.
      /// </summary>
      [_JsonDeserializerConverter(typeof(_MarginOptionConverter), false)]
      public IMarginOption margin
      {
         get => _margin;
         set
         {
            if (_margin != value)
            {
               _margin = value;
            }
         }
      }
      /// <summary>
      /// Get or set whether to show zoom reset button.
      /// </summary>
      [_JsonDeserializerConverter(typeof(_BooleanConverter), true, true)]
      public bool showZoomResetButton
      {
         get => _showZoomResetButton;
         set
         {
            if (_showZoomResetButton != value)
            {
               _showZoomResetButton = value;
            }
         }
      }
      /// <summary>
      /// Get or set whether to show zoom out button.
      /// </summary>
      [_JsonDeserializerConverter(typeof(_BooleanConverter), true, true)]
      public bool showZoomOutButton
      {
         get => _showZoomOutButton;
         set
         {
            if (_showZoomOutButton != value)
            {
               _showZoomOutButton = value;
            }
         }
      }
      /// <summary>
      /// Get or set whether to show zoom in button.
      /// </summary>
      [_JsonDeserializerConverter(typeof(_BooleanConverter), true, true)]
      public bool showZoomInButton
      {
         get => _showZoomInButton;
         set
         {
            if (_showZoomInButton != value)
            {
               _showZoomInButton = value;
            }
         }
      }
      /// <summary>
      /// Get or set whether to show zoom buttons.
      /// </summary>
      [_JsonDeserializerConverter(typeof(_BooleanConverter), true, true)]
      public bool showButtons
      {
         get => _showButtons;
         set
         {
            if (_showButtons != value)
            {
               _showButtons = value;
            }
         }
      }
      /// <summary>
      /// Get or set the horizontal alignment for zoom buttons.
      /// </summary>
      [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(HAlign), HAlign.Right)]
      public HAlign hAlign
      {
         get => _hAlign;
         set
         {
            if (_hAlign != value)
            {
               _hAlign = value;
            }
         }
      }
      /// <summary>
      /// Get or set the vertical alignment for zoom buttons.
      /// </summary>
      [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(VAlign), VAlign.Bottom)]
      public VAlign vAlign
      {
         get => _vAlign;
         set
         {
            if (_vAlign != value)
            {
               _vAlign = value;
            }
         }
      }
      /// <summary>
      /// Gets or sets the definition for zoom button style.
      /// </summary>
      [_JsonDeserializerConverter(typeof(_OptionConverter), true, "_ButtonStyleOption", false, false, ErrorCode.StyleRequired)]
      public IButtonStyleOption style
      {
         get => _style;
         set
         {
            if (_style != value)
            {
               if (value == null)
                  value = new _ButtonStyleOption();
               _style = value;
            }
         }
      }
      public _ZoomButtonOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
      {
         space = null;
         _orientation = Orientation.Vertical;
         _margin = null;
         _showZoomResetButton = true;
         _showZoomOutButton = true;
         _showZoomInButton = true;
         _showButtons = true;
         _hAlign = HAlign.Right;
         _vAlign = VAlign.Bottom;
         _style = new _ButtonStyleOption();
         if (option.HasValue)
            _jsonDeserializer.deserializeTo(this, option.Value, strictMode ?? _strictMode);
      }
   }
}
