/*
 * Builds one predefined chart style as a ChartStyle holding a default marker and a table of thirty
 * StyleEntry objects, filled by index from 0x0 to 0x1d. Each entry is produced the same way:
 * SetStyleEntry resets the shared local `se` through its ref parameter, then ApplyLineProperties
 * and direct field writes add line, fill, text-run and text-body settings on top. Because `se` is
 * reused, each block must finish its entry before the array slot is written and the next block
 * starts. Only after every slot is filled is the table attached to the style and returned to its
 * caller in the partial class.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Returns a new ChartStyle each call; it reads no input, so repeated calls give equal but
        /// separate objects. The style number passed to the constructor is used exactly as written.
        /// </summary>
        private static ChartStyle CreateDefaultStyle8()
        {
            ChartStyle cs = new ChartStyle(0x1aa);

            // Markers without their own settings fall back to this one: circle symbol, size 6.
            cs.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 0x6,
            };
            // 0x1e is 30 slots, and every index 0x0 through 0x1d is assigned below, so no slot is
            // left null when the array is handed to the style.
            StyleEntry[] array = new StyleEntry[0x1e];
            // Starts null and is passed by ref to SetStyleEntry in every block. The field writes
            // that follow each call rely on that call leaving `se` non-null.
            StyleEntry se = null;

            {
                // Text color only, with a 9 pt default run; no line or fill is set for this slot.
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    CreateThemeColorWithTransforms(SchemeThemeColors.Text2, null, null, null, null, null, null),
                    StyleEntryModifier.None);
                se._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9.0 };
            }
            array[0x0] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    CreateThemeColorWithTransforms(SchemeThemeColors.Text2, null, null, null, null, null, null),
                    StyleEntryModifier.None);

                // Same base as slot 0 plus a 9525.0-wide flat-capped, single, centered,
                // round-joined line built from Text2 with the 0.15 / 0.85 pair also used by slots
                // 0xa, 0xf and 0x16.
                ApplyLineProperties(ref se._spPr,
                    SchemeThemeColors.Text2, 0.15, 0.85, null,
                    9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                    null, null, null, null, null);

                se._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9.0 };
            }
            array[0x1] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Text2),
                    StyleEntryModifier.None);

                ApplyLineProperties(ref se._spPr,
                    SchemeThemeColors.Text2, 0.15, 0.85, null,
                    9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                    null, null, null, null, null);

                // Combines two flags with bitwise OR so this entry carries both override
                // permissions at once; the other entries here keep StyleEntryModifier.None from
                // SetStyleEntry.
                se._modifier = StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride;
                // Assigned after ApplyLineProperties, so this Background1 fill is the value left
                // in _spPr._fill for the slot.
                se._spPr._fill = new SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
                se._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9.0 };
            }
            array[0x2] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    CreateThemeColorWithTransforms(SchemeThemeColors.Text2, null, null, null, null, null, null),
                    StyleEntryModifier.None);
                se._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9.0 };
            }
            array[0x3] = se;

            {
                // Built before SetStyleEntry because it is needed only at the line-brush step
                // below. The modulation of 0.25 is applied first and the offset of 0.75 second;
                // Apply is called in that order on the same object.
                SchemeColor dark1Shade = SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1);
                dark1Shade.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 0.25));
                dark1Shade.Apply(new ColorTransform(ColorTransformType.LuminanceOffset, 0.75));

                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, null, null, null, null, null, null),
                    StyleEntryModifier.None);

                // Only the color is passed; all width, cap, style, alignment and join arguments
                // are null for this entry.
                ApplyLineProperties(ref se._spPr,
                    SchemeThemeColors.Dark1, null, null, null, null, null, null, null, null, null, null, null, null, null);
                se._spPr._fill = new SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                // Set after ApplyLineProperties so this shaded Dark1 brush replaces whatever line
                // brush that call left in _lineProperties.
                se._spPr._lineProperties.Brush = new SolidColorBrush(dark1Shade);
                se._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9.0 };
                // A fresh TextBodyProperties is created and every property is set explicitly, so
                // nothing from a previous entry or from SetStyleEntry survives in _bodyPr for this
                // slot.
                se._bodyPr = new TextBodyProperties();
                se._bodyPr.AutoFit = ChartDefaults.Rect;
                se._bodyPr.Rotation = 0;
                se._bodyPr.SpaceFirstLastParagraph = true;
                se._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
                se._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
                se._bodyPr.VerticalText = Spreadsheet.Drawing.TextOrientation.Horizontal;
                se._bodyPr.WrapText = true;
                // Left and right insets (3.84) are exactly twice the top and bottom insets (1.92),
                // giving wider horizontal padding.
                se._bodyPr.InsetLeft = 3.84;
                se._bodyPr.InsetTop = 1.92;
                se._bodyPr.InsetRight = 3.84;
                se._bodyPr.InsetBottom = 1.92;
                // Text is anchored vertically at the center and, with AnchorCentered, centered
                // horizontally too, while both overflow directions clip instead of spilling
                // outside the box.
                se._bodyPr.AnchorAlignment = VerticalAlignment.Center;
                se._bodyPr.AnchorCentered = true;
            }
            array[0x4] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Text2),
                    StyleEntryModifier.None);
                // Slots 5, 6 and 8 set a style color on _fillRef, and each of them also fills with
                // PhColor below.
                se._fillRef._color = SchemeColor.CreateStyleColor(-1);

                // A three-stop gradient at angle 90 that rotates with the shape.
                var gd = new GradientBrush();
                gd.GradientStops = new SchemeGradientStop[3];
                gd.RotateWithShape = true;
                gd.Angle = 90;
                gd.Scaled = false;

                // Each stop begins with its own CreateThemeColor call, so the transforms applied
                // here act on this stop's color object rather than on the previous stop's. Order
                // inside each chain is kept as written because Apply is called on one object in
                // sequence.
                SchemeColor stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
                stopColor.Apply(new ColorTransform(ColorTransformType.SaturationModulation, 1.03));
                stopColor.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 1.02));
                stopColor.Apply(new ColorTransform(ColorTransformType.Tint, 0.94));
                gd.GradientStops[0] = new SchemeGradientStop(stopColor, 0);

                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
                stopColor.Apply(new ColorTransform(ColorTransformType.SaturationModulation, 1.1));
                stopColor.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 1.0));
                stopColor.Apply(new ColorTransform(ColorTransformType.Shade, 1.0));
                // 0xc350 is 50000 and 0x186a0 is 100000, so with the first stop at 0 the middle
                // stop lies exactly halfway between the first and the last.
                gd.GradientStops[1] = new SchemeGradientStop(stopColor, 0xc350);

                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
                stopColor.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 0.99));
                stopColor.Apply(new ColorTransform(ColorTransformType.SaturationModulation, 1.2));
                stopColor.Apply(new ColorTransform(ColorTransformType.Shade, 0.78));
                gd.GradientStops[2] = new SchemeGradientStop(stopColor, 0x186a0);

                gd.Scaled = false;
                gd.Angle = 90;

                // Replaces _spPr with a new object, dropping anything SetStyleEntry put there,
                // before the gradient becomes its fill.
                se._spPr = CreateSpPr();
                se._spPr._fill = gd;
            }
            array[0x5] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Text2),
                    StyleEntryModifier.None);
                // Solid counterpart of slot 5: same style-color fill reference, but a flat PhColor
                // fill instead of the gradient.
                se._fillRef._color = SchemeColor.CreateStyleColor(-1);

                se._spPr = CreateSpPr();
                se._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            }
            array[0x6] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Text2),
                    StyleEntryModifier.None);
                // Slots 7, 9 and 0x19 set a style color on _lnRef, and each of them draws a
                // PhColor line with round caps.
                se._lnRef._color = SchemeColor.CreateStyleColor(-1);

                // 28575.0 is three times the 9525.0 width used by most entries here, so this line
                // is the widest in the table.
                ApplyLineProperties(ref se._spPr,
                    SchemeThemeColors.PhColor, null, null, null,
                    28575.0, LineCap.Round, null, null, LineJoin.Round,
                    null, null, null, null, null);
            }
            array[0x7] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Text2),
                    StyleEntryModifier.None);
                se._fillRef._color = SchemeColor.CreateStyleColor(-1);

                // A 9525.0-wide Light1 outline around a PhColor fill; the fill is written after
                // this call so it stays the slot's fill.
                ApplyLineProperties(ref se._spPr,
                    SchemeThemeColors.Light1, null, null, null,
                    9525.0, null, null, null, null,
                    null, null, null, null, null);

                se._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            }
            array[0x8] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Text2),
                    StyleEntryModifier.None);
                se._lnRef._color = SchemeColor.CreateStyleColor(-1);

                // Built with the same arguments as slot 7, but by its own SetStyleEntry call.
                ApplyLineProperties(ref se._spPr,
                    SchemeThemeColors.PhColor, null, null, null,
                    28575.0, LineCap.Round, null, null, LineJoin.Round,
                    null, null, null, null, null);
            }
            array[0x9] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    CreateThemeSchemeColor(SchemeThemeColors.Text2),
                    StyleEntryModifier.None);

                ApplyLineProperties(ref se._spPr,
                    SchemeThemeColors.Text2, 0.15, 0.85, null,
                    9525.0, null, null, null, null,
                    null, null, null, null, null);
                // The fill is set explicitly to Brush.Empty after the line properties are applied.
                se._spPr._fill = Brush.Empty;
                se._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9.0 };
            }
            array[0xa] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                    StyleEntryModifier.None);

                // The line uses Text1 and the fill below uses Dark1, both with the same 0.65 /
                // 0.35 pair.
                ApplyLineProperties(ref se._spPr,
                    SchemeThemeColors.Text1, 0.65, 0.35, null,
                    9525.0, null, null, null, null,
                    null, null, null, null, null);

                se._spPr._fill = new SolidColorBrush(
                    CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            }
            array[0xb] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                    StyleEntryModifier.None);

                // Slots 0xc, 0xd, 0x11 and 0x12 differ only in the numeric pair given with Text1:
                // 0.35 / 0.65, 0.65 / 0.35, 0.75 / 0.25 and 0.35 / 0.65 again. In each pair the
                // two values add up to 1.
                ApplyLineProperties(ref se._spPr,
                    SchemeThemeColors.Text1, 0.35, 0.65, null,
                    9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                    null, null, null, null, null);
            }
            array[0xc] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                    StyleEntryModifier.None);

                ApplyLineProperties(ref se._spPr,
                    SchemeThemeColors.Text1, 0.65, 0.35, null,
                    9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                    null, null, null, null, null);
            }
            array[0xd] = se;

            {
                // Only the SetStyleEntry base; no line, fill or run format is added.
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Text2),
                    StyleEntryModifier.None);
            }
            array[0xe] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Text2),
                    StyleEntryModifier.None);

                ApplyLineProperties(ref se._spPr,
                    SchemeThemeColors.Text2, 0.15, 0.85, null,
                    9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                    null, null, null, null, null);
            }
            array[0xf] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Text2),
                    StyleEntryModifier.None);

                // The color gets luminance modulation 0.15 and then two luminance offsets, in this
                // order, and is used only for the line brush below.
                SchemeColor col = SchemeColor.CreateThemeColor(SchemeThemeColors.Text2);
                col.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 0.15));
                col.Apply(new ColorTransform(ColorTransformType.LuminanceOffset, 0.85));
                col.Apply(new ColorTransform(ColorTransformType.LuminanceOffset, 0.1));

                // No width or other pen settings are passed; only the brush is then replaced with
                // `col`, assigned after this call so it replaces the line brush the call leaves.
                ApplyLineProperties(ref se._spPr,
                    SchemeThemeColors.Text1, 0.15, 0.85, null,
                    null, null, null, null, null,
                    null, null, null, null, null);
                se._spPr._lineProperties.Brush = new SolidColorBrush(col);
            }
            array[0x10] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                    StyleEntryModifier.None);

                ApplyLineProperties(ref se._spPr,
                    SchemeThemeColors.Text1, 0.75, 0.25, null,
                    9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                    null, null, null, null, null);
            }
            array[0x11] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                    StyleEntryModifier.None);

                ApplyLineProperties(ref se._spPr,
                    SchemeThemeColors.Text1, 0.35, 0.65, null,
                    9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                    null, null, null, null, null);
            }
            array[0x12] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    CreateThemeSchemeColor(SchemeThemeColors.Text2),
                    StyleEntryModifier.None);

                se._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9.0 };
            }
            array[0x13] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Text2),
                    StyleEntryModifier.None);
            }
            // Both slots get the same object reference, so a later change to one of them is
            // visible through the other.
            array[0x14] = array[0x15] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Text2),
                    StyleEntryModifier.None);

                // Like slot 0xf, except that the join argument is null here.
                ApplyLineProperties(ref se._spPr,
                    SchemeThemeColors.Text2, 0.15, 0.85, null,
                    9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, null,
                    null, null, null, null, null);
                se._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9.0 };
            }
            array[0x16] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Text2),
                    StyleEntryModifier.None);

                ApplyLineProperties(ref se._spPr,
                    SchemeThemeColors.Text1, null, null, null,
                    9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, null,
                    null, null, null, null, null);
                // The line brush is replaced after the call by a fixed ARGB color, so this entry's
                // line does not follow the Text1 theme color passed just above.
                se._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateArgbColor(217, 217, 217, 255));
            }
            array[0x17] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Text2),
                    StyleEntryModifier.None);

                // The only entry whose default run is larger than 9 pt: 16 pt, bold, with Baseline
                // set to 0.
                se._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 16.0, Bold = true, Baseline = 0 };
            }
            array[0x18] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Text2),
                    StyleEntryModifier.None);
                se._lnRef._color = SchemeColor.CreateStyleColor(-1);

                // 19050.0 is twice the common 9525.0 width; this is the only entry here with a
                // dash style, RoundDash.
                ApplyLineProperties(ref se._spPr,
                    SchemeThemeColors.PhColor, null, null, null,
                    19050.0, LineCap.Round, null, null, null,
                    DashStyle.RoundDash, null, null, null, null);
            }
            array[0x19] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    CreateThemeSchemeColor(SchemeThemeColors.Text2),
                    StyleEntryModifier.None);

                se._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9.0 };
            }
            array[0x1a] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                    StyleEntryModifier.None);

                // Text1 line with the 0.15 / 0.85 pair around a plain Light1 fill; the fill is
                // written after the call so it stays the slot's fill.
                ApplyLineProperties(ref se._spPr,
                    SchemeThemeColors.Text1, 0.15, 0.85, null,
                    9525.0, null, null, null, null,
                    null, null, null, null, null);
                se._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            }
            array[0x1b] = se;

            {
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Text2),
                    StyleEntryModifier.None);

                // Same shape as slots 0x13 and 0x1a: base text color plus a 9 pt default run.
                se._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9.0 };
            }
            array[0x1c] = se;

            {
                // Last slot, left as the plain SetStyleEntry base.
                SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Text2),
                    StyleEntryModifier.None);
            }
            array[0x1d] = se;

            // Attached only after all 30 slots are filled, so the returned style never has a
            // partly built table.
            cs.styleEntries = array;
            return cs;
        }
    }
}
