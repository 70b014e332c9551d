using System.Drawing;

#nullable disable
namespace C1.Win.C1ScrollBar.Style
{
  /// <summary>
  /// Specifies styled brush.
  /// </summary>
  internal enum StyleBrush
  {
    /// <summary>No specific style value.</summary>
    None,
    /// <summary>Background brush for horizontal scroll bar.</summary>
    HBackground,
    /// <summary>Background brush for vertical scroll bar.</summary>
    VBackground,
    /// <summary>Inner margin brush for horizontal scroll bar.</summary>
    HMarginInner,
    /// <summary>Inner margin brush for vertical scroll bar.</summary>
    VMarginInner,
    /// <summary>Background brush of horizontal button in normal state.</summary>
    HButtonNormal,
    /// <summary>Background brush of vertical button in normal state.</summary>
    VButtonNormal,
    /// <summary>Background brush of horizontal button in hot state.</summary>
    HButtonHot,
    /// <summary>Background brush of vertical button in hot state.</summary>
    VButtonHot,
    /// <summary>Background brush of horizontal button in pressed state.</summary>
    HButtonPressed,
    /// <summary>Background brush of vertical button in pressed state.</summary>
    VButtonPressed,
    /// <summary>Background brush of horizontal button in disabled state.</summary>
    HButtonDisabled,
    /// <summary>Background brush of vertical button in disabled state.</summary>
    VButtonDisabled,
    /// <summary>Background brush of horizontal button in hover state.</summary>
    HButtonHover,
    /// <summary>Background brush of vertical button in hover state.</summary>
    VButtonHover,
    /// <summary>Inner brush of horizontal thumb in normal state.</summary>
    HThumbNormal,
    /// <summary>Inner brush of vertical thumb in normal state.</summary>
    VThumbNormal,
    /// <summary>Inner brush of horizontal thumb in hot state.</summary>
    HThumbHot,
    /// <summary>Inner brush of vertical thumb in hot state.</summary>
    VThumbHot,
    /// <summary>Inner brush of horizontal thumb in pressed state.</summary>
    HThumbPressed,
    /// <summary>Inner brush of vertical thumb in pressed state.</summary>
    VThumbPressed,
    /// <summary>Inner brush of horizontal thumb in hover state.</summary>
    HThumbHover,
    /// <summary>Inner brush of vertical thumb in hover state.</summary>
    VThumbHover,
    /// <summary>Inner brush of horizontal track in normal state.</summary>
    HTrackNormal,
    /// <summary>Inner brush of vertical track in normal state.</summary>
    VTrackNormal,
    /// <summary>Inner brush of horizontal track in hot state.</summary>
    HTrackHot,
    /// <summary>Inner brush of vertical track in hot state.</summary>
    VTrackHot,
    /// <summary>Inner brush of horizontal track in pressed state.</summary>
    HTrackPressed,
    /// <summary>Inner brush of vertical track in pressed state.</summary>
    VTrackPressed,
    /// <summary>Inner brush of horizontal track in disabled state.</summary>
    HTrackDisabled,
    /// <summary>Inner brush of vertical track in disabled state.</summary>
    VTrackDisabled,
    /// <summary>Inner brush of horizontal track in hover state.</summary>
    HTrackHover,
    /// <summary>Inner brush of vertical track in hover state.</summary>
    VTrackHover
  }

  /// <summary>
  /// Specifies styled color.
  /// </summary>
  internal enum StyleColor
  {
    /// <summary>No specific style value.</summary>
    None,
    /// <summary>Color of glyph of arrow button in normal state.</summary>
    ArrowGlyphNormal,
    /// <summary>Color of glyph of arrow button in hot state.</summary>
    ArrowGlyphHot,
    /// <summary>Color of glyph of arrow button in pressed state.</summary>
    ArrowGlyphPressed,
    /// <summary>Color of glyph of arrow button in disabled state.</summary>
    ArrowGlyphDisabled,
    /// <summary>Color of glyph of arrow button in hover state.</summary>
    ArrowGlyphHover,
    /// <summary>Color of border of arrow button in normal state.</summary>
    ButtonBorderNormal,
    /// <summary>Color of border of arrow button in hot state.</summary>
    ButtonBorderHot,
    /// <summary>Color of border of arrow button in pressed state.</summary>
    ButtonBorderPressed,
    /// <summary>Color of border of arrow button in disabled state.</summary>
    ButtonBorderDisabled,
    /// <summary>Color of border of arrow button in hover state.</summary>
    ButtonBorderHover,
    /// <summary>Color of corner of arrow button in normal state.</summary>
    ButtonCornerNormal,
    /// <summary>Color of corner of arrow button in hot state.</summary>
    ButtonCornerHot,
    /// <summary>Color of corner of arrow button in pressed state.</summary>
    ButtonCornerPressed,
    /// <summary>Color of corner of arrow button in disabled state.</summary>
    ButtonCornerDisabled,
    /// <summary>Color of corner of arrow button in hover state.</summary>
    ButtonCornerHover,
    /// <summary>Color of border of thumb in normal state.</summary>
    ThumbBorderNormal,
    /// <summary>Color of border of thumb in hot state.</summary>
    ThumbBorderHot,
    /// <summary>Color of border of thumb in pressed state.</summary>
    ThumbBorderPressed,
    /// <summary>Color of border of thumb in hover state.</summary>
    ThumbBorderHover,
    /// <summary>Color of corner of thumb in normal state.</summary>
    ThumbCornerNormal,
    /// <summary>Color of corner of thumb in hot state.</summary>
    ThumbCornerHot,
    /// <summary>Color of corner of thumb in pressed state.</summary>
    ThumbCornerPressed,
    /// <summary>Color of corner of thumb in hover state.</summary>
    ThumbCornerHover,
    /// <summary>Color of grip of thumb in normal state.</summary>
    ThumbGripNormal,
    /// <summary>Color of grip of thumb in hot state.</summary>
    ThumbGripHot,
    /// <summary>Color of grip of thumb in pressed state.</summary>
    ThumbGripPressed,
    /// <summary>Color of grip of thumb in hover state.</summary>
    ThumbGripHover
  }

  /// <summary>
  /// Specifies styled integral constant.
  /// </summary>
  internal enum StyleConst
  {
    /// <summary>No specific style value.</summary>
    None,
    /// <summary>Size of arrow buttons of scroll bar.</summary>
    ButtonSize,
    /// <summary>Rounding radius of arrow buttons of scroll bar.</summary>
    ButtonCorners,
    /// <summary>Minimum thumb size of scroll bar.</summary>
    MinThumbSize,
    /// <summary>Padding along the scroll bar direction of thumb.</summary>
    ThumbPaddingAlong,
    /// <summary>Padding aside the scroll bar direction of thumb.</summary>
    ThumbPaddingAside,
    /// <summary>Rounding radius of thumb.</summary>
    ThumbCorners,
    /// <summary>Margin along the scroll bar direction.</summary>
    MarginAlong,
    /// <summary>Margin aside the scroll bar direction.</summary>
    MarginInner,
    /// <summary>Outer margin of scroll bar.</summary>
    MarginOuter,
    /// <summary>Repeat interval of pointer events of arrow buttons.</summary>
    ArrowScrollInterval,
    /// <summary>Repeat interval of pointer events of track.</summary>
    TrackScrollInterval,
    /// <summary>Rounding radius of track.</summary>
    TrackCorners,
    /// <summary>Delay to first repeat interval of pointer events.</summary>
    FirstScrollDelay,
    /// <summary>Duration of visibility animation.</summary>
    AnimationDuration
  }

  /// <summary>
  /// Specifies styled glyph.
  /// </summary>
  internal enum StyleGlyph
  {
    /// <summary>No specific style value.</summary>
    None,
    /// <summary>Arrow to left.</summary>
    ArrowLeft,
    /// <summary>Arrow to right.</summary>
    ArrowRight,
    /// <summary>Arrow to up.</summary>
    ArrowUp,
    /// <summary>Arrow to down.</summary>
    ArrowDown,
    /// <summary>Horizontal grip on thumb.</summary>
    HThumbGrip,
    /// <summary>Vertical grip on thumb.</summary>
    VThumbGrip
  }
}
