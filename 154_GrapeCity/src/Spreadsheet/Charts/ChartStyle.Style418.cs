/*
 * Builds the built-in chart style numbered 418 from hard-coded settings and returns it for the
 * ChartStyle class to use. One reused variable `e` goes through the same steps for each slot:
 * SetStyleEntry sets it up with font, text color and modifier flags. Optional calls then fill in
 * its line, fill, effects, default run properties or text body settings, and `e` is stored into
 * the next array slot. All thirty slots of the local array get an entry, and the finished array is
 * then attached to the style. Most colors are theme slots, so the rendered look follows the
 * workbook theme.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using System;
using System.Linq;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
  public partial class ChartStyle
  {
    /// <summary>
    /// Takes no input and reads no shared state. Every call builds a new ChartStyle, a new entry
    /// array and new brushes and effect lists.
    /// </summary>
    static ChartStyle CreateDefaultStyle418()
    {
      // 418 is the identifier this style is built under; the rest of the method only fills in its
      // contents.
      var cst = new ChartStyle( 418 );
      // Markers not styled by an entry fall back to this one: a circle of size 6.
      cst.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6 };

      // Thirty slots, indexed 0 to 29. Each index gets an assignment below, with 20 and 21 set
      // together, so no slot is left null when the array is published.
      StyleEntry[] entries = new StyleEntry[ 30 ];
      // Starts as null and is passed by ref to SetStyleEntry, which sets it up again before each
      // slot's settings are applied.
      StyleEntry e = null;
      // Used only to convert the inner shadow radius of entries 5 and 6 from EMUs to pixels.
      UnitConverter c = UnitConverter.DefaultInternal;

      // Every SetStyleEntry call in this method passes the same three zeros and the minor theme
      // font. Entries differ only in text color, modifier flags and what is applied afterwards.
      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms( SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null ),
                StyleEntryModifier.None
            );
      // Widths in these calls are in EMUs (12700 per point), so 19050 is a 1.5 pt line, 9525 is
      // 0.75 pt and 28575 is 2.25 pt.
      ApplyLineProperties( ref e._spPr, SchemeThemeColors.Background1, null, null, null, 19050,
                null, null, null, null, null, null, null, null, null );
      // Replaces any fill on the shape properties with a solid Background1 theme color,
      // transformed by 0.85.
      e._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(
                CreateThemeColorWithTransforms( SchemeThemeColors.Background1, 0.85, null, null, null, null, null ) );
      e._defRPr = new TextFormat( true ) { FontSize = 9.0 };
      entries[ 0 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms( SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null ),
                StyleEntryModifier.None
            );
      // Besides color and width, this call also sets flat caps, a single compound line, center pen
      // alignment and round joins. The same set appears on entries 1, 12, 13, 17, 18 and 22.
      ApplyLineProperties( ref e._spPr, SchemeThemeColors.Text1, 0.25, 0.75, null, 19050,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null );
      e._defRPr = new TextFormat( true ) { FontSize = 9.0 };
      entries[ 1 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor( SchemeThemeColors.Dark1 ),
                StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride
            );
      // Only this entry and the shared entry in slots 20 and 21 pass AllowNoFillOverride and
      // AllowNoLineOverride. Every other entry uses StyleEntryModifier.None.
      ApplyLineProperties( ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null );
      e._spPr._fill = new GrapeCity.Drawing.SolidColorBrush( SchemeColor.CreateThemeColor( SchemeThemeColors.Background1 ) );
      e._defRPr = new TextFormat( true ) { FontSize = 9.0 };
      entries[ 2 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms( SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null ),
                StyleEntryModifier.None
            );
      // Entry 3 sets text only, with no line or fill: a 9-size default run plus its own text body
      // insets.
      e._defRPr = new TextFormat( true ) { FontSize = 9.0 };
      // Insets are set one by one on a new object. Left and right are 4.0, top and bottom are 2.0,
      // double the vertical value horizontally.
      e._bodyPr = new TextBodyProperties();
      e._bodyPr.InsetLeft = 4.0;
      e._bodyPr.InsetTop = 2.0;
      e._bodyPr.InsetRight = 4.0;
      e._bodyPr.InsetBottom = 2.0;
      // The global:: qualifier makes ChartDefaults resolve from the global namespace and not from
      // a nested name.
      e._bodyPr.AutoFit = global::ChartDefaults.Rect;
      entries[ 3 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms( SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null ),
                StyleEntryModifier.None
            );
      // Passing null for width keeps whatever width the line properties already have or get by
      // default; only the Dark1 color and its two transforms are set here.
      ApplyLineProperties( ref e._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null,
                null, null, null, null, null, null, null, null, null );
      e._spPr._fill = new GrapeCity.Drawing.SolidColorBrush( SchemeColor.CreateThemeColor( SchemeThemeColors.Light1 ) );
      e._defRPr = new TextFormat( true ) { FontSize = 9.0 };
      // Entry 4 uses a fully specified text body: no rotation, clipped overflow both ways,
      // horizontal wrapped text, and a centered anchor. Its insets of 3.84 and 1.92 keep the same
      // 2-to-1 ratio as entry 3.
      e._bodyPr = new TextBodyProperties
      {
        Rotation = 0,
        SpaceFirstLastParagraph = true,
        VerticalOverflowValue = TextOverflowType.Clip,
        HorizontalOverflowValue = TextOverflowType.Clip,
        VerticalText = TextOrientation.Horizontal,
        WrapText = true,
        InsetLeft = 3.84,
        InsetTop = 1.92,
        InsetRight = 3.84,
        InsetBottom = 1.92,
        AnchorAlignment = VerticalAlignment.Center,
        AnchorCentered = true,
        AutoFit = global::ChartDefaults.Rect
      };
      entries[ 4 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor( SchemeThemeColors.Dark1 ),
                StyleEntryModifier.None
            );
      // Entries 5, 6 and 8 all set the fill reference color this way. Entry 5 also does it for the
      // effect reference, and entries 7, 9 and 25 for the line reference. Each of these entries
      // then draws that part with the PhColor theme slot.
      e._fillRef._color = SchemeColor.CreateStyleColor( -1 );
      e._effectRef._color = SchemeColor.CreateStyleColor( -1 );
      // A thin 0.75 pt Light1 outline around the patterned fill that follows.
      ApplyLineProperties( ref e._spPr, SchemeThemeColors.Light1, null, null, null, 9525,
                null, null, null, null, null, null, null, null, null );
      // A light upward diagonal hatch. Its first color is PhColor transformed by 0.2 and 0.8; its
      // second is plain PhColor.
      e._spPr._fill = new PatternBrush(
                GrapeCity.Drawing.PatternType.LightUpwardDiagonal,
                CreateThemeColorWithTransforms( SchemeThemeColors.PhColor, 0.2, 0.8, null, null, null, null ),
                SchemeColor.CreateThemeColor( SchemeThemeColors.PhColor )
            );
      var effects = new DynamicArray<Effect>( 0 );
      // At 96 DPI, 114300 EMUs (9 pt) converts to 114300 / 9525 = 12 pixels of shadow radius. The
      // fractional converter keeps non-integer results at other DPIs.
      effects.Add( new InnerShadowEffect()
      {
        Radius = c.EmusToPixelsFP( 114300 ),
        _e = SchemeColor.CreateThemeColor( SchemeThemeColors.PhColor )
      } );
      // The list is assigned after the shadow is added. Each entry gets its own effects list.
      e._spPr._effects = effects;
      entries[ 5 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor( SchemeThemeColors.Dark1 ),
                StyleEntryModifier.None
            );
      e._fillRef._color = SchemeColor.CreateStyleColor( -1 );
      ApplyLineProperties( ref e._spPr, SchemeThemeColors.Light1, null, null, null, 9525,
                null, null, null, null, null, null, null, null, null );
      e._spPr._fill = new GrapeCity.Drawing.SolidColorBrush( SchemeColor.CreateThemeColor( SchemeThemeColors.PhColor ) );
      // A new list is made here rather than reusing the one from entry 5, so entries 5 and 6 do
      // not share one mutable effects collection.
      effects = new DynamicArray<Effect>( 0 );
      effects.Add( new InnerShadowEffect()
      {
        Radius = c.EmusToPixelsFP( 114300 ),
        _e = SchemeColor.CreateThemeColor( SchemeThemeColors.PhColor )
      } );
      e._spPr._effects = effects;
      entries[ 6 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor( SchemeThemeColors.Dark1 ),
                StyleEntryModifier.None
            );
      // Entries 7 and 9 are set up the same way: a 2.25 pt PhColor line with round caps and joins
      // and no fill.
      e._lnRef._color = SchemeColor.CreateStyleColor( -1 );
      ApplyLineProperties( ref e._spPr, SchemeThemeColors.PhColor, null, null, null, 28575,
                LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null );
      entries[ 7 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor( SchemeThemeColors.Dark1 ),
                StyleEntryModifier.None
            );
      // Same as entry 6 but without the inner shadow: a solid PhColor fill with a 0.75 pt Light1
      // outline.
      e._fillRef._color = SchemeColor.CreateStyleColor( -1 );
      ApplyLineProperties( ref e._spPr, SchemeThemeColors.Light1, null, null, null, 9525,
                null, null, null, null, null, null, null, null, null );
      e._spPr._fill = new GrapeCity.Drawing.SolidColorBrush( SchemeColor.CreateThemeColor( SchemeThemeColors.PhColor ) );
      entries[ 8 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor( SchemeThemeColors.Dark1 ),
                StyleEntryModifier.None
            );
      e._lnRef._color = SchemeColor.CreateStyleColor( -1 );
      ApplyLineProperties( ref e._spPr, SchemeThemeColors.PhColor, null, null, null, 28575,
                LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null );
      entries[ 9 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms( SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null ),
                StyleEntryModifier.None
            );
      // A 0.75 pt Text1 line transformed by 0.15 and 0.85, matching the line of entry 27, but here
      // paired with 9-size text and no fill.
      ApplyLineProperties( ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525,
                null, null, null, null, null, null, null, null, null );
      e._defRPr = new TextFormat( true ) { FontSize = 9.0 };
      entries[ 10 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor( SchemeThemeColors.Dark1 ),
                StyleEntryModifier.None
            );
      // Line and fill both use the 0.65 and 0.35 transform pair, on Text1 and on Dark1.
      ApplyLineProperties( ref e._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525,
                null, null, null, null, null, null, null, null, null );
      e._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(
                CreateThemeColorWithTransforms( SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null ) );
      entries[ 11 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor( SchemeThemeColors.Text1 ),
                StyleEntryModifier.None
            );
      // Entries 12, 13, 17 and 18 differ only in the transform pair on their Text1 line:
      // 0.35/0.65, 0.65/0.35, 0.75/0.25 and again 0.35/0.65.
      ApplyLineProperties( ref e._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null );
      entries[ 12 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor( SchemeThemeColors.Text1 ),
                StyleEntryModifier.None
            );
      ApplyLineProperties( ref e._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null );
      entries[ 13 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor( SchemeThemeColors.Dark1 ),
                StyleEntryModifier.None
            );
      // Entry 14 keeps only what SetStyleEntry set up, with no line, fill or text changes; entry
      // 29 is built the same way.
      entries[ 14 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor( SchemeThemeColors.Dark1 ),
                StyleEntryModifier.None
            );
      // Width is left null, so only the Text1 color with 0.15 and 0.85 transforms is set on the
      // line.
      ApplyLineProperties( ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, null,
                null, null, null, null, null, null, null, null, null );
      entries[ 15 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor( SchemeThemeColors.Dark1 ),
                StyleEntryModifier.None
            );
      // The color is set with no transforms because the next step replaces the brush color's
      // transform list outright.
      ApplyLineProperties( ref e._spPr, SchemeThemeColors.Text1, null, null, null, null,
                null, null, null, null, null, null, null, null, null );
      // The cast below assumes ApplyLineProperties left a SolidColorBrush in Brush. Any other
      // brush type throws InvalidCastException, and null line properties throw
      // NullReferenceException. The three transforms run in array order: alpha 0.05, shade 0.95,
      // then shade 0.10.
      var shadedColors = new ColorTransform[] {
        new (ColorTransformType.Alpha, 0.05),
        new (ColorTransformType.Shade, 0.95),
        new (ColorTransformType.Shade, 0.10),
      };
      ( (GrapeCity.Drawing.SolidColorBrush)e._spPr._lineProperties.Brush ).color.Transforms = shadedColors;
      entries[ 16 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor( SchemeThemeColors.Text1 ),
                StyleEntryModifier.None
            );
      ApplyLineProperties( ref e._spPr, SchemeThemeColors.Text1, 0.75, 0.25, null, 9525,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null );
      entries[ 17 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor( SchemeThemeColors.Text1 ),
                StyleEntryModifier.None
            );
      ApplyLineProperties( ref e._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null );
      entries[ 18 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms( SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null ),
                StyleEntryModifier.None
            );
      e._defRPr = new TextFormat( true ) { FontSize = 9.0 };
      // Unlike entries 3 and 4, text body settings here come from the shared
      // CreateTextBodyProperties helper; entry 24 uses it too.
      e._bodyPr = CreateTextBodyProperties();
      entries[ 19 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor( SchemeThemeColors.Dark1 ),
                StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride
            );
      // Both slots hold the same object reference, so any later change to entries[20] also shows
      // in entries[21].
      entries[ 20 ] = entries[ 21 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms( SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null ),
                StyleEntryModifier.None
            );
      // Here the default run is set before the line properties; the two touch different members,
      // so the order has no effect.
      e._defRPr = new TextFormat( true ) { FontSize = 9.0 };
      ApplyLineProperties( ref e._spPr, SchemeThemeColors.Text1, 0.25, 0.75, null, 19050,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null );
      entries[ 22 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor( SchemeThemeColors.Dark1 ),
                StyleEntryModifier.None
            );
      // The color is null because the brush is set directly on the next line; this call still
      // supplies the width, flat cap and round join.
      ApplyLineProperties( ref e._spPr, null, null, null, null, 9525,
                LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null );
      // The only fixed RGB color in this style (each channel 0xD9, 217). It does not follow theme
      // changes the way the theme colors elsewhere do. This relies on _lineProperties being
      // non-null after the call above.
      e._spPr._lineProperties.Brush = new GrapeCity.Drawing.SolidColorBrush( SchemeColor.CreateRgbColor( 0xD9D9D9 ) );
      entries[ 23 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms( SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null ),
                StyleEntryModifier.None
            );
      // The largest text in this style: size 18, bold and all capitals, against the size 9 used by
      // every other entry that sets a default run.
      e._defRPr = new TextFormat( true ) { FontSize = 18, Bold = true, Capitalization = TextCaps.All, Spacing = DEFAULT_GAP_WIDTH };
      e._bodyPr = CreateTextBodyProperties();
      entries[ 24 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor( SchemeThemeColors.Dark1 ),
                StyleEntryModifier.None
            );
      // A 1.5 pt PhColor line with round caps and a round-dot dash.
      e._lnRef._color = SchemeColor.CreateStyleColor( -1 );
      ApplyLineProperties( ref e._spPr, SchemeThemeColors.PhColor, null, null, null, 19050,
                LineCap.Round, null, null, null, DashStyle.RoundDot, null, null, null, null );
      entries[ 25 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms( SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null ),
                StyleEntryModifier.None
            );
      // Entries 26 and 28 are identical: 9-size text in Text1 with the 0.5/0.5 transforms, and no
      // line or fill.
      e._defRPr = new TextFormat( true ) { FontSize = 9.0 };
      entries[ 26 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor( SchemeThemeColors.Dark1 ),
                StyleEntryModifier.None
            );
      ApplyLineProperties( ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525,
                null, null, null, null, null, null, null, null, null );
      // A solid Light1 fill with a 0.75 pt Text1 outline transformed by 0.15 and 0.85.
      e._spPr._fill = new GrapeCity.Drawing.SolidColorBrush( SchemeColor.CreateThemeColor( SchemeThemeColors.Light1 ) );
      entries[ 27 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms( SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null ),
                StyleEntryModifier.None
            );
      e._defRPr = new TextFormat( true ) { FontSize = 9.0 };
      entries[ 28 ] = e;

      SetStyleEntry(
                ref e,
                0,
                0,
                0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor( SchemeThemeColors.Dark1 ),
                StyleEntryModifier.None
            );
      entries[ 29 ] = e;

      // Published only after all thirty slots are filled, so the style never holds a partly built
      // array.
      cst.styleEntries = entries;
      // The caller gets a fully populated ChartStyle; nothing is cached here.
      return cst;
    }
  }
}
