/*
 * Builds one fully populated ChartStyle, numbered 284, whose thirty StyleEntry slots each hold the
 * font, text color, line, fill, effect and text-body settings for one slot index. A single working
 * variable, styleEntry, is passed by reference to SetStyleEntry to start each slot. Its fields are
 * then adjusted directly or through ApplyLineProperties, CreateSpPr,
 * CreateThemeColorWithTransforms and CreateTextBodyProperties, and the reference is stored into
 * the array. The array is attached to the style only after every slot has been written, so the
 * order of assignments is what ties each configuration to its index. Two pairs of slots, 5 with 6
 * and 20 with 21, hold the same object.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
namespace GrapeCity.Spreadsheet.Charts
{
  public partial class ChartStyle
  {
    /// <summary>
    /// Static factory taking no arguments; the ChartStyle, the array, and the TextFormat, brush and
    /// effect objects created in this method are new on each call.
    /// </summary>
    static ChartStyle CreateDefaultStyles20()
    {
      // 284 is the only value passed to the constructor; every other setting on the style is
      // filled in field by field below.
      ChartStyle chartStyle = new ChartStyle(284);
      // The default marker is a circle of size 6; the other MarkerLayout fields keep whatever its
      // initializer leaves them.
      chartStyle.defaultMarker = new MarkerLayout()
      {
        _symbol = MarkerStyle.Circle,
        _size = 6
      };
      // Thirty slots, indices 0 to 29; each one is assigned below, and no slot is left null.
      StyleEntry[] styleEntryArray = new StyleEntry[30];
      // styleEntry starts null, so the first SetStyleEntry call must supply the object before
      // _defRPr is written. Each slot is stored by reference and the variable is then passed to
      // SetStyleEntry again, so slots stay distinct only if that call gives the variable a new
      // object each time. Slots 5/6 and 20/21 share an object because no such call comes between
      // their stores.
      StyleEntry styleEntry = null;
      // Held in a local so that the EMU insets and the shadow radius below all convert through the
      // same converter.
      UnitConverter defaultInternal = UnitConverter.DefaultInternal;
      // Slot 0 uses the major theme font with a Text1 color passed through
      // CreateThemeColorWithTransforms with 0.65 and 0.35 as its first two adjustments. The same
      // color recipe recurs on every major-font slot except slot 4, which starts from Dark1.
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      // 9-point all-caps text with kerning value 1200; slot 0 applies no line or fill of its own.
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200,
        Capitalization = TextCaps.All
      };
      styleEntryArray[0] = styleEntry;
      // Slot 1 starts from the same font and color as slot 0 but adds a thin outline and different
      // text spacing.
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      // Outline from Text1 with 0.15 and 0.85 as luminance modulation and offset; under
      // DrawingML's L×mod+off rule a black Text1 (L=0) becomes L=0.85, a pale gray. Width 9525.0
      // with square caps, single compound line, inset alignment and round joins; the trailing
      // nulls leave dash and the remaining options unset.
      ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), new double?(), new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Inset), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      // Unlike slot 0, capitalization is turned off explicitly, and spacing 20, NormalizeHeight
      // false and baseline 0 are added.
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200,
        Capitalization = TextCaps.None,
        Spacing = 20,
        NormalizeHeight = false,
        Baseline = 0.0
      };
      styleEntryArray[1] = styleEntry;
      // Slot 2 uses the minor font with plain Dark1 text and sets AllowNoFillOverride and
      // AllowNoLineOverride together. Slots 20 and 21 repeat that flag pair, and no other slot
      // sets either flag.
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
      ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), new double?(), new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Inset), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      // Set after the line properties have been applied, giving slot 2 a solid Light1 background
      // next to its pale outline.
      styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styleEntryArray[2] = styleEntry;
      // Slot 3's text color is a style color built with index -1 rather than a theme color.
      SchemeColor styleColor = SchemeColor.CreateStyleColor(-1);
      // A luminance transform of 0.5 is applied to that color before it is handed to
      // SetStyleEntry.
      styleColor.Apply(new ColorTransform(ColorTransformType.Luminance, 0.5));
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(styleColor), StyleEntryModifier.None);
      // The fill reference color gets its own luminance 0.5 transform. This needs _fillRef._color
      // to be non-null after SetStyleEntry, because the line dereferences it directly.
      styleEntry._fillRef._color.Apply(new ColorTransform(ColorTransformType.Luminance, 0.5));
      // One of only two bold slots, and the only 10-point one; slot 24 is the other bold slot, at
      // 18 points.
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 10.0,
        Bold = true,
        Kerning = 1200
      };
      styleEntryArray[3] = styleEntry;
      // Slot 4 is the only major-font slot whose text color starts from Dark1 rather than Text1.
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      // The locals below are just the positional arguments of the ApplyLineProperties call. Each
      // null one leaves that line property unspecified, so slot 4's outline carries only Dark1
      // adjusted by 0.25 and 0.75, which takes L=0 to L=0.75.
      ref ShapeProperties shapeProperties4 = ref styleEntry._spPr;
      SchemeThemeColors? lineColor4 = new SchemeThemeColors?(SchemeThemeColors.Dark1);
      double? lumMod4 = new double?(0.25);
      double? lumOff4 = new double?(0.75);
      double? alpha4 = new double?();
      double? width4 = new double?();
      LineCap? cap4 = new LineCap?();
      LineStyle? compound4 = new LineStyle?();
      PenAlignment? alignment4 = new PenAlignment?();
      LineJoin? join4 = new LineJoin?();
      ChartStyle.ApplyLineProperties(ref shapeProperties4, lineColor4, lumMod4, lumOff4, alpha4, width4, cap4, compound4, alignment4, join4, new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      // Slot 4 builds its TextBodyProperties inline, while slots 19 and 24 use
      // CreateTextBodyProperties. Text is unrotated, clipped in both directions, horizontal and
      // wrapped.
      styleEntry._bodyPr = new TextBodyProperties();
      styleEntry._bodyPr.Rotation = 0.0;
      styleEntry._bodyPr.SpaceFirstLastParagraph = true;
      styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
      styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
      styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
      styleEntry._bodyPr.WrapText = true;
      // Insets are given in EMU and converted to pixels. At 914400 EMU per inch, 36576 is 0.04
      // inch left and right and 18288 is 0.02 inch top and bottom, so the horizontal padding is
      // twice the vertical.
      styleEntry._bodyPr.InsetLeft = defaultInternal.EmusToPixelsFP(36576L);
      styleEntry._bodyPr.InsetTop = defaultInternal.EmusToPixelsFP(18288L);
      styleEntry._bodyPr.InsetRight = defaultInternal.EmusToPixelsFP(36576L);
      styleEntry._bodyPr.InsetBottom = defaultInternal.EmusToPixelsFP(18288L);
      // Text anchors to the vertical center with AnchorCentered true, and autofit takes
      // ChartDefaults.Rect.
      styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
      styleEntry._bodyPr.AnchorCentered = new bool?(true);
      styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
      styleEntryArray[4] = styleEntry;
      // Slot 5 starts from Text1 text, then replaces both the fill and effect reference colors
      // with style color -1 before building its own shape properties.
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
      styleEntry._effectRef._color = SchemeColor.CreateStyleColor(-1);
      // CreateSpPr gives slot 5 a ShapeProperties that then receives a PhColor fill, with 0.74 in
      // the third transform position of CreateThemeColorWithTransforms.
      styleEntry._spPr = ChartStyle.CreateSpPr();
      styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, new double?(), new double?(), new double?(0.74), new double?(), new double?(), new double?()));
      DynamicArray<Effect> effects = new DynamicArray<Effect>(0);
      InnerShadowEffect innerShadowEffect = new InnerShadowEffect();
      // The inner shadow radius is 114300 EMU, which is 0.125 inch or 9 points, converted through
      // the same converter as the insets.
      innerShadowEffect.Radius = defaultInternal.EmusToPixelsFP(114300L);
      // The shadow color is PhColor with 0.75 in the first transform position, and the effect list
      // holds just this one shadow.
      innerShadowEffect.Color = ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, new double?(0.75), new double?(), new double?(), new double?(), new double?(), new double?());
      effects.Add(innerShadowEffect);
      styleEntry._spPr._effects = effects;
      // The same object goes into slots 5 and 6, so a change made through either slot shows in the
      // other.
      StyleEntry sharedEntry = styleEntry;
      styleEntryArray[5] = sharedEntry;
      styleEntryArray[6] = sharedEntry;
      // Slot 7 is an outline entry. Its line reference color becomes style color -1, and its line
      // is PhColor with alpha 0.7, round caps and round joins at width 28575.0, three times the
      // 9525.0 used by most slots.
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      ref ShapeProperties shapeProperties7 = ref styleEntry._spPr;
      SchemeThemeColors? lineColor7 = new SchemeThemeColors?(SchemeThemeColors.PhColor);
      double? lumMod7 = new double?();
      double? lumOff7 = new double?();
      double? alpha7 = new double?(0.7);
      double? width7 = new double?(28575.0);
      LineCap? cap7 = new LineCap?(LineCap.Round);
      LineJoin? join7 = new LineJoin?(LineJoin.Round);
      ChartStyle.ApplyLineProperties(ref shapeProperties7, lineColor7, lumMod7, lumOff7, alpha7, width7, cap7, new LineStyle?(), new PenAlignment?(), join7, new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[7] = styleEntry;
      // Slot 8 gets style color -1 on the fill reference and a fresh CreateSpPr holding a PhColor
      // fill with 0.7 in the third transform position. No line properties are applied to it here.
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
      styleEntry._spPr = ChartStyle.CreateSpPr();
      styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, new double?(), new double?(), new double?(0.7), new double?(), new double?(), new double?()));
      styleEntryArray[8] = styleEntry;
      // Slot 9 repeats slot 7's PhColor line with round cap and round join, but without alpha and
      // at width 9525.0.
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      ref ShapeProperties shapeProperties9 = ref styleEntry._spPr;
      SchemeThemeColors? lineColor9 = new SchemeThemeColors?(SchemeThemeColors.PhColor);
      double? lumMod9 = new double?();
      double? lumOff9 = new double?();
      double? alpha9 = new double?();
      double? width9 = new double?(9525.0);
      LineCap? cap9 = new LineCap?(LineCap.Round);
      LineJoin? join9 = new LineJoin?(LineJoin.Round);
      ChartStyle.ApplyLineProperties(ref shapeProperties9, lineColor9, lumMod9, lumOff9, alpha9, width9, cap9, new LineStyle?(), new PenAlignment?(), join9, new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[9] = styleEntry;
      // Slot 10 pairs the major font and its Text1 0.65/0.35 text color with a Text1 0.15/0.85
      // outline at width 9525.0, plus 9-point text.
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      ref ShapeProperties shapeProperties10 = ref styleEntry._spPr;
      SchemeThemeColors? lineColor10 = new SchemeThemeColors?(SchemeThemeColors.Text1);
      double? lumMod10 = new double?(0.15);
      double? lumOff10 = new double?(0.85);
      double? alpha10 = new double?();
      double? width10 = new double?(9525.0);
      LineCap? cap10 = new LineCap?();
      LineStyle? compound10 = new LineStyle?();
      PenAlignment? alignment10 = new PenAlignment?();
      LineJoin? join10 = new LineJoin?();
      ChartStyle.ApplyLineProperties(ref shapeProperties10, lineColor10, lumMod10, lumOff10, alpha10, width10, cap10, compound10, alignment10, join10, new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styleEntryArray[10] = styleEntry;
      // Slot 11 draws a darker Text1 outline at 0.65 and 0.35, giving L=0.35 from a black base,
      // and fills with Dark1 at 0.75 and 0.25.
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      ref ShapeProperties shapeProperties11 = ref styleEntry._spPr;
      SchemeThemeColors? lineColor11 = new SchemeThemeColors?(SchemeThemeColors.Text1);
      double? lumMod11 = new double?(0.65);
      double? lumOff11 = new double?(0.35);
      double? alpha11 = new double?();
      double? width11 = new double?(9525.0);
      LineCap? cap11 = new LineCap?();
      LineStyle? compound11 = new LineStyle?();
      PenAlignment? alignment11 = new PenAlignment?();
      LineJoin? join11 = new LineJoin?();
      ChartStyle.ApplyLineProperties(ref shapeProperties11, lineColor11, lumMod11, lumOff11, alpha11, width11, cap11, compound11, alignment11, join11, new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), new double?(), new double?(), new double?(), new double?()));
      styleEntryArray[11] = styleEntry;
      // Slots 12 and 13 differ only in outline luminance, 0.35/0.65 versus 0.65/0.35. Both request
      // round joins at width 9525.0.
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      ref ShapeProperties shapeProperties12 = ref styleEntry._spPr;
      SchemeThemeColors? lineColor12 = new SchemeThemeColors?(SchemeThemeColors.Text1);
      double? lumMod12 = new double?(0.35);
      double? lumOff12 = new double?(0.65);
      double? alpha12 = new double?();
      double? width12 = new double?(9525.0);
      LineCap? cap12 = new LineCap?();
      LineStyle? compound12 = new LineStyle?();
      PenAlignment? alignment12 = new PenAlignment?();
      LineJoin? join12 = new LineJoin?(LineJoin.Round);
      ChartStyle.ApplyLineProperties(ref shapeProperties12, lineColor12, lumMod12, lumOff12, alpha12, width12, cap12, compound12, alignment12, join12, new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[12] = styleEntry;
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      ref ShapeProperties shapeProperties13 = ref styleEntry._spPr;
      SchemeThemeColors? lineColor13 = new SchemeThemeColors?(SchemeThemeColors.Text1);
      double? lumMod13 = new double?(0.65);
      double? lumOff13 = new double?(0.35);
      double? alpha13 = new double?();
      double? width13 = new double?(9525.0);
      LineCap? cap13 = new LineCap?();
      LineStyle? compound13 = new LineStyle?();
      PenAlignment? alignment13 = new PenAlignment?();
      LineJoin? join13 = new LineJoin?(LineJoin.Round);
      ChartStyle.ApplyLineProperties(ref shapeProperties13, lineColor13, lumMod13, lumOff13, alpha13, width13, cap13, compound13, alignment13, join13, new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[13] = styleEntry;
      // Slot 14 keeps only what SetStyleEntry sets: minor font, Dark1 text and no modifier, with
      // nothing adjusted afterward. Slot 29 is built the same way.
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      styleEntryArray[14] = styleEntry;
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      // Slot 15 uses Text1 at 0.05 and 0.95, giving L=0.95 from black, the palest line value here.
      // It takes the same cap, compound, alignment and join as slot 1.
      ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.05), new double?(0.95), new double?(), new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Inset), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[15] = styleEntry;
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      // Slot 16 uses the same 0.05/0.95 color as slot 15 but passes null for width, cap, compound,
      // alignment and join.
      ref ShapeProperties shapeProperties16 = ref styleEntry._spPr;
      SchemeThemeColors? lineColor16 = new SchemeThemeColors?(SchemeThemeColors.Text1);
      double? lumMod16 = new double?(0.05);
      double? lumOff16 = new double?(0.95);
      double? alpha16 = new double?();
      double? width16 = new double?();
      LineCap? cap16 = new LineCap?();
      LineStyle? compound16 = new LineStyle?();
      PenAlignment? alignment16 = new PenAlignment?();
      LineJoin? join16 = new LineJoin?();
      ChartStyle.ApplyLineProperties(ref shapeProperties16, lineColor16, lumMod16, lumOff16, alpha16, width16, cap16, compound16, alignment16, join16, new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[16] = styleEntry;
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      ref ShapeProperties shapeProperties17 = ref styleEntry._spPr;
      // Slots 17 and 23 are built with identical arguments: Text1 at 0.35/0.65, width 9525.0 and
      // round join only. Slot 18 has the same color and width without the round join.
      SchemeThemeColors? lineColor17 = new SchemeThemeColors?(SchemeThemeColors.Text1);
      double? lumMod17 = new double?(0.35);
      double? lumOff17 = new double?(0.65);
      double? alpha17 = new double?();
      double? width17 = new double?(9525.0);
      LineJoin? join17 = new LineJoin?(LineJoin.Round);
      ChartStyle.ApplyLineProperties(ref shapeProperties17, lineColor17, lumMod17, lumOff17, alpha17, width17, new LineCap?(), new LineStyle?(), new PenAlignment?(), join17, new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[17] = styleEntry;
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      ref ShapeProperties shapeProperties18 = ref styleEntry._spPr;
      SchemeThemeColors? lineColor18 = new SchemeThemeColors?(SchemeThemeColors.Text1);
      double? lumMod18 = new double?(0.35);
      double? lumOff18 = new double?(0.65);
      double? alpha18 = new double?();
      double? width18 = new double?(9525.0);
      LineCap? cap18 = new LineCap?();
      LineStyle? compound18 = new LineStyle?();
      PenAlignment? alignment18 = new PenAlignment?();
      LineJoin? join18 = new LineJoin?();
      ChartStyle.ApplyLineProperties(ref shapeProperties18, lineColor18, lumMod18, lumOff18, alpha18, width18, cap18, compound18, alignment18, join18, new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[18] = styleEntry;
      // Slot 19 uses 9-point major text and body properties from CreateTextBodyProperties rather
      // than an inline TextBodyProperties.
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styleEntry._bodyPr = ChartStyle.CreateTextBodyProperties();
      styleEntryArray[19] = styleEntry;
      // Slots 20 and 21 get plain minor-font Dark1 text with both no-override flags. They match
      // slot 2's modifiers but none of its line, fill or text settings.
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
      // The chained assignment stores one reference in both slots, so they cannot diverge.
      styleEntryArray[20] = styleEntryArray[21] = styleEntry;
      // Slot 22 sets only 9-point major text, with no line, fill or body properties.
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styleEntryArray[22] = styleEntry;
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      ref ShapeProperties shapeProperties23 = ref styleEntry._spPr;
      SchemeThemeColors? lineColor23 = new SchemeThemeColors?(SchemeThemeColors.Text1);
      double? lumMod23 = new double?(0.35);
      double? lumOff23 = new double?(0.65);
      double? alpha23 = new double?();
      double? width23 = new double?(9525.0);
      LineJoin? join23 = new LineJoin?(LineJoin.Round);
      ChartStyle.ApplyLineProperties(ref shapeProperties23, lineColor23, lumMod23, lumOff23, alpha23, width23, new LineCap?(), new LineStyle?(), new PenAlignment?(), join23, new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[23] = styleEntry;
      // Slot 24 carries the largest text: 18-point bold, all-caps, spacing 50 and baseline 0. It
      // also gets body properties from CreateTextBodyProperties.
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 18.0,
        Bold = true,
        Kerning = 1200,
        Capitalization = TextCaps.All,
        Spacing = 50,
        Baseline = 0.0
      };
      styleEntry._bodyPr = ChartStyle.CreateTextBodyProperties();
      styleEntryArray[24] = styleEntry;
      // Slot 25 is an outline like slots 7 and 9, with style color -1 on the line reference. Its
      // PhColor line has a round cap and width 15875.0, between slot 9's 9525.0 and slot 7's
      // 28575.0, and requests no join.
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      ref ShapeProperties shapeProperties25 = ref styleEntry._spPr;
      SchemeThemeColors? lineColor25 = new SchemeThemeColors?(SchemeThemeColors.PhColor);
      double? lumMod25 = new double?();
      double? lumOff25 = new double?();
      double? alpha25 = new double?();
      double? width25 = new double?(15875.0);
      LineCap? cap25 = new LineCap?(LineCap.Round);
      LineStyle? compound25 = new LineStyle?();
      PenAlignment? alignment25 = new PenAlignment?();
      LineJoin? join25 = new LineJoin?();
      ChartStyle.ApplyLineProperties(ref shapeProperties25, lineColor25, lumMod25, lumOff25, alpha25, width25, cap25, compound25, alignment25, join25, new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[25] = styleEntry;
      // Slot 26 sets only 9-point major text.
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styleEntryArray[26] = styleEntry;
      // Slot 27 combines slot 11's Text1 0.65/0.35 outline with a solid Light1 fill like slot 2's.
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      ref ShapeProperties shapeProperties27 = ref styleEntry._spPr;
      SchemeThemeColors? lineColor27 = new SchemeThemeColors?(SchemeThemeColors.Text1);
      double? lumMod27 = new double?(0.65);
      double? lumOff27 = new double?(0.35);
      double? alpha27 = new double?();
      double? width27 = new double?(9525.0);
      LineCap? cap27 = new LineCap?();
      LineStyle? compound27 = new LineStyle?();
      PenAlignment? alignment27 = new PenAlignment?();
      LineJoin? join27 = new LineJoin?();
      ChartStyle.ApplyLineProperties(ref shapeProperties27, lineColor27, lumMod27, lumOff27, alpha27, width27, cap27, compound27, alignment27, join27, new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
      styleEntryArray[27] = styleEntry;
      // Slot 28 is 9-point major text with spacing 20 and baseline 0. It is like slot 1 without
      // the outline, explicit capitalization or NormalizeHeight setting.
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200,
        Spacing = 20,
        Baseline = 0.0
      };
      styleEntryArray[28] = styleEntry;
      // Slot 29 is built exactly like slot 14.
      ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      styleEntryArray[29] = styleEntry;
      // The array is attached only after all thirty slots are written, so the style never holds a
      // partly filled array.
      chartStyle.styleEntries = styleEntryArray;
      // The caller receives the finished style together with its default marker.
      return chartStyle;
    }
  }
}
