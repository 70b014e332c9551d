/*
 * Builds chart style 305 as one ChartStyle holding a default circle marker of size 6 and a table
 * of 30 style entries. A single working variable v is passed by reference to SetStyleEntry at the
 * start of each block. Its shape, line, fill, text and body properties are then set, and it is
 * stored at a fixed index in n. Every entry uses the Minor theme font, with colors drawn from the
 * Text1, Dark1, Background1, Light1 and PhColor theme slots. Slots 5 and 6 share one object, as do
 * slots 20 and 21, and the array is attached to xr only after slot 29 is filled.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using Rectangle = GrapeCity.Drawing.Rectangle;
using PathShadeType = GrapeCity.Drawing.PathShadeType;
using GradientBrush = GrapeCity.Drawing.GradientBrush;
using SchemeGradientStop = GrapeCity.Drawing.SchemeGradientStop;
using DrawLineEnd = GrapeCity.Drawing.CustomLineEnd;
using TextOrientation = GrapeCity.Spreadsheet.Drawing.TextOrientation;

namespace GrapeCity.Spreadsheet.Charts
{
    partial class ChartStyle
    {
        private static ChartStyle CreateDefaultStyles24()
        {
            // The id 305 is passed only to the constructor here; nothing later in the method reads
            // it back.
            var xr = new ChartStyle(305);
            // The default marker is set on xr before any style entry exists, so it does not depend
            // on the table built below.
            xr.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };
            // Every index from 0 through 29 is assigned below, two pairs by chained assignment, so
            // no slot is left null when the array is attached.
            var n = new StyleEntry[30];
            // StyleEntry accepts null, so it is a class, and each n[i] = v stores a reference to
            // whatever object v holds at that moment, not a copy.
            StyleEntry v = null;
            // Entry 0 is text only: Text1 with the 0.65/0.35 transform pair. In every color built
            // in this method, such pairs sum to 1.
            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            // Size 9 with kerning 1200 is the common text format here; only entries 0 and 24 also
            // set Capitalization to All.
            v._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200, Capitalization = TextCaps.All, };


            n[0] = v;

            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            // Entry 1 has a Text1 line with the 0.25/0.75 pair and width 9525, with round cap and
            // join, a single line style and centered alignment.
            ApplyLineProperties(ref v._spPr, SchemeThemeColors.Text1, 0.25, 0.75, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            // The head and tail assignments dereference v._spPr._lineProperties right after the
            // call, so they depend on ApplyLineProperties leaving both set. Both ends get
            // ArrowheadStyle.None, Narrow and Short.
            v._spPr._lineProperties.LineEndHead = new DrawLineEnd
            {
                Type = ArrowheadStyle.None,
                Width = ArrowheadWidth.Narrow,
                Length = ArrowheadLength.Short
            };
            v._spPr._lineProperties.LineEndTail = new DrawLineEnd
            {
                Type = ArrowheadStyle.None,
                Width = ArrowheadWidth.Narrow,
                Length = ArrowheadLength.Short
            };
            // This is the same text format as entry 0, but without all caps.
            v._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            n[1] = v;

            // Entry 2 combines AllowNoFillOverride and AllowNoLineOverride; only this entry and
            // the shared entry 20/21 use those flags.
            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // The 0.15/0.85 line color here recurs in entries 10 and 22.
            ApplyLineProperties(ref v._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            // The fill is set after ApplyLineProperties, on the same _spPr object that call
            // populated, so the line settings stay in place.
            v._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            v._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };

            n[2] = v;

            // Entry 3 sets only the text color (0.75/0.25) and size; no shape properties are
            // touched.
            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null),
                StyleEntryModifier.None);
            v._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            n[3] = v;

            // Entry 4 builds its body properties inline, whereas entries 19 and 24 take theirs
            // from CreateTextBodyProperties.
            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Background1),
                StyleEntryModifier.None);
            // _spPr is created explicitly here because no ApplyLineProperties call comes first to
            // set it up before _fill is dereferenced.
            v._spPr = new ShapeProperties(false);
            // The fill is Text1 with the even 0.5/0.5 pair.
            v._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(
                SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null));
            v._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            v._bodyPr = new TextBodyProperties();
            v._bodyPr.Rotation = 0;
            v._bodyPr.SpaceFirstLastParagraph = true;
            v._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            v._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            v._bodyPr.VerticalText = TextOrientation.Horizontal;
            v._bodyPr.WrapText = true;
            // The left and right insets (3.84) are twice the top and bottom insets (1.92).
            v._bodyPr.InsetLeft = 3.84;
            v._bodyPr.InsetTop = 1.92;
            v._bodyPr.InsetRight = 3.84;
            v._bodyPr.InsetBottom = 1.92;
            v._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            v._bodyPr.AnchorCentered = true;
            // AutoFit takes the shared ChartDefaults.Rect value rather than a new object.
            v._bodyPr.AutoFit = ChartDefaults.Rect;
            n[4] = v;

            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // The -1 style color on the fill reference also appears on entry 8's fill reference.
            // The line references of entries 7, 8, 9 and 25 use it too.
            v._fillRef._color = SchemeColor.CreateStyleColor(-1);
            v._spPr = new ShapeProperties(false);
            // Only the third transform slot is given (0.7); the pair slots used elsewhere stay
            // null.
            v._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.7,
                null, null, null));
            // The chained assignment puts one object in both slots, so a later change made through
            // n[5] also shows through n[6].
            n[6] = n[5] = v;

            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            v._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Entry 7's width of 28575 is three times the 9525 used by every other line here.
            // Style and alignment are left null, with a flat cap and round join.
            ApplyLineProperties(ref v._spPr, SchemeThemeColors.PhColor, null, null, null, 28575,
                LineCap.Flat, null, null, LineJoin.Round,
                null, null, null, null, null);
            n[7] = v;

            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            v._lnRef._color = SchemeColor.CreateStyleColor(-1);
            v._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Entry 8 is the only ApplyLineProperties call in this method that passes a value
            // (0.95) in the last slot.
            ApplyLineProperties(ref v._spPr, SchemeThemeColors.PhColor, null, null, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, 0.95);
            // Entry 8's fill is a three-stop gradient built from PhColor.
            var gradient = new GradientBrush();
            gradient.GradientStops = new SchemeGradientStop[3];
            gradient.GradientStops[0] = new SchemeGradientStop(
                CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, null, null, null, null), 0);
            // The stops sit at 0, 46000 and 100000, so the middle one lies at 46000/100000 = 0.46
            // of the span. The first two stops carry the same untransformed PhColor, so the color
            // holds steady up to that point and only then moves toward the third stop.
            gradient.GradientStops[1] = new SchemeGradientStop(
                CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, null, null, null, null), 46000);
            // Only the closing stop is transformed: the 0.2/0.8 pair plus 0 in the third slot.
            gradient.GradientStops[2] = new SchemeGradientStop(
                CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.2, 0.8, 0, null, null, null), 100000);
            // A Circle path shade with FillToRect is set only here; the linear gradients of
            // entries 15 and 16 use Angle instead.
            gradient.PathShadeType = PathShadeType.Circle;
            gradient.FillToRect = new Rectangle(50000, -80000, 50000, 180000);
            // The gradient replaces whatever fill ApplyLineProperties left on _spPr.
            v._spPr._fill = gradient;
            n[8] = v;

            // Entry 9 matches entry 7 except for its 9525 width.
            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            v._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref v._spPr, SchemeThemeColors.PhColor, null, null, null, 9525,
                LineCap.Flat, null, null, LineJoin.Round,
                null, null, null, null, null);
            n[9] = v;

            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            // Entry 10 passes null for cap, style, alignment and join, so only color and width are
            // given for its line.
            ApplyLineProperties(ref v._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525,
                null, null, null, null,
                null, null, null, null, null);
            v._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            n[10] = v;


            // Entry 11 pairs a Text1 0.65/0.35 line with a Dark1 fill using the 0.75/0.25 pair.
            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref v._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525,
                null, null, null, null,
                null, null, null, null, null);
            v._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(
                SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            n[11] = v;

            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref v._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525,
                null, null, null, null,
                null, null, null, null, null);
            n[12] = v;


            // Entry 13 uses the same line color as entry 11 but adds round cap and join, a single
            // line style and centered alignment.
            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref v._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            n[13] = v;
            // Entry 14 sets nothing beyond SetStyleEntry, as does entry 29.
            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            n[14] = v;

            // Entries 15 and 16 are built by identical steps.
            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // The line color is null here because the line brush is supplied by the gradient
            // below.
            ApplyLineProperties(ref v._spPr, null, null, null, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            // A new GradientBrush is created instead of reusing entry 8's object, so entries 8, 15
            // and 16 each hold their own brush.
            gradient = new GradientBrush();
            gradient.GradientStops = new SchemeGradientStop[2];
            gradient.GradientStops[0] = new SchemeGradientStop(
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.05, 0.95, null, null, null, null), 0);
            gradient.GradientStops[1] = new SchemeGradientStop(
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.15, 0.85, null, null, null, null), 100000);
            // This is a two-stop linear gradient at angle 90 with Scaled off, running from Text1
            // 0.05/0.95 at position 0 to Text1 0.15/0.85 at 100000.
            gradient.Angle = 90;
            gradient.Scaled = false;
            // The brush is assigned after ApplyLineProperties, so any line brush that call left
            // behind is overwritten.
            v._spPr._lineProperties.Brush = gradient;
            n[15] = v;

            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref v._spPr, null, null, null, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            // This is another new brush, so entry 16 shares nothing with entry 15.
            gradient = new GradientBrush();
            gradient.GradientStops = new SchemeGradientStop[2];
            gradient.GradientStops[0] = new SchemeGradientStop(
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.05, 0.95, null, null, null, null), 0);
            gradient.GradientStops[1] = new SchemeGradientStop(
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.15, 0.85, null, null, null, null), 100000);
            gradient.Angle = 90;
            gradient.Scaled = false;
            v._spPr._lineProperties.Brush = gradient;
            n[16] = v;

            // (style[17])
            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // Entry 17's line uses the 0.5/0.5 pair.
            ApplyLineProperties(ref v._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525,
                null, null, null, null,
                null, null, null, null, null);
            n[17] = v;

            // (style[18])
            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // Entry 18's line color matches entries 12 and 23.
            ApplyLineProperties(ref v._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525,
                null, null, null, null,
                null, null, null, null, null);
            n[18] = v;

            // (style[19])
            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            v._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // Entry 19 and entry 24 both take their body properties from CreateTextBodyProperties.
            v._bodyPr = CreateTextBodyProperties();
            n[19] = v;

            // Entries 20 and 21 share one object; it has the same override flags as entry 2 but no
            // shape or text properties.
            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            n[21] = n[20] = v;


            // (style[22])
            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            ApplyLineProperties(ref v._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            // Entry 22 repeats entry 1's arrow ends with fully qualified names. DrawLineEnd is an
            // alias for the same CustomLineEnd type.
            v._spPr._lineProperties.LineEndHead = new GrapeCity.Drawing.CustomLineEnd
            {
                Type = GrapeCity.Drawing.ArrowheadStyle.None,
                Width = GrapeCity.Drawing.ArrowheadWidth.Narrow,
                Length = GrapeCity.Drawing.ArrowheadLength.Short
            };
            v._spPr._lineProperties.LineEndTail = new GrapeCity.Drawing.CustomLineEnd
            {
                Type = GrapeCity.Drawing.ArrowheadStyle.None,
                Width = GrapeCity.Drawing.ArrowheadWidth.Narrow,
                Length = GrapeCity.Drawing.ArrowheadLength.Short
            };
            v._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            n[22] = v;

            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // Entry 23 sets only the join (round) among the four line-shape options.
            ApplyLineProperties(ref v._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525,
                null, null, null, LineJoin.Round,
                null, null, null, null, null);
            n[23] = v;


            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            // Entry 24 is the only entry sized 18 instead of 9, and the only bold one. It also
            // sets Spacing 50 and Baseline 0 alongside all caps.
            v._defRPr = new TextFormat(true)
            {
                FontSize = 18,
                Bold = true,
                Kerning = 1200,
                Capitalization = TextCaps.All,
                Spacing = 50,
                Baseline = 0,
            };
            v._bodyPr = CreateTextBodyProperties();
            n[24] = v;

            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            v._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Entry 25 matches entry 9 except that its join is left null.
            ApplyLineProperties(ref v._spPr, SchemeThemeColors.PhColor, null, null, null, 9525,
                LineCap.Flat, null, null, null,
                null, null, null, null, null);
            n[25] = v;


            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            v._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            n[26] = v;

            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref v._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525,
                null, null, null, null,
                null, null, null, null, null);
            // Entry 27 is the only entry with a Light1 fill.
            v._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            n[27] = v;
            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);

            v._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            n[28] = v;

            SetStyleEntry(ref v, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            n[29] = v;

            // The array is attached only after every slot is filled, so xr carries no partial
            // table at any point inside this method.
            xr.styleEntries = n;
            return xr;
        }
    }
}
