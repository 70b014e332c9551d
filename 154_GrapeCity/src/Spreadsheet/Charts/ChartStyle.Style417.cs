/*
 * Builds one chart style table: a ChartStyle constructed with 417, a circular default marker and
 * thirty StyleEntry slots filled in index order. Each slot follows the same cycle: SetStyleEntry
 * resets the shared entry variable with a font choice, a text color and a modifier. Then helpers
 * and direct field writes override its shape, text and body settings, and the result is stored at
 * its index. Only after all thirty slots are filled is the array attached to the style and the
 * style returned, so callers never see a partly built table.
 */
namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Takes no input and shares no state with other calls; each call builds a new ChartStyle
        /// and a new entry array, so the result can be changed without touching other styles built
        /// by this method.
        /// </summary>
        private static ChartStyle CreateDefaultStyles42()
        {
            // The 417 passed here is the only value that sets this style apart from the other
            // style tables; the marker and entries below are what it carries.
            ChartStyle style = new ChartStyle(417);
            // Markers that do not set their own layout fall back to this one: a circle of size 6.
            style.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };
            // The length of 30 must match the highest index written below plus one; indexes 0
            // through 29 are each assigned exactly once, so no slot is left null.
            StyleEntry[] entries = new StyleEntry[30];
            // One variable is reused for every slot, and SetStyleEntry receives it by ref at the
            // start of each block, so every override must sit between that call and the store into
            // entries.
            StyleEntry entry = null;
            // The two numeric arguments after the theme color recur in pairs that sum to 1
            // throughout this table: 0.65 and 0.35 here, 0.15 and 0.85, 0.35 and 0.65, or 0.5 and
            // 0.5.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Here ApplyLineProperties gets only the Background1 color, with every other argument
            // null, and the fill on the next line uses the same Background1 color.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Background1, null, null, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Background1, 0.65, null, null, null, null, null));
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9
            };
            entries[0] = entry;
            // Same font and text color as slot 0, but the shape properties are left as
            // SetStyleEntry sets them; only the font size is overridden.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9
            };
            entries[1] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Line widths are integers; 9525 is the base width used by most slots, and slots 7, 9
            // and 25 use multiples of it.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            // A pattern fill that takes two colors, both built from Light1; the second one gets
            // 0.95 as its first transform value and the first gets none.
            entry._spPr._fill = new GrapeCity.Drawing.PatternBrush(GrapeCity.Drawing.PatternType.DarkDownwardDiagonal, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Light1, null, null, null, null, null, null), CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Light1, 0.95, null, null, null, null, null));
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9
            };
            entries[2] = entry;
            // Slot 3 is the only text slot colored with Light1 and bolded at size 9; it sets no
            // shape properties of its own.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Light1, null, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9,
                Bold = true
            };
            // Only the four insets and the autofit value are set; every other body property keeps
            // what the TextBodyProperties constructor gives it.
            entry._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
            entry._bodyPr.InsetLeft = 4;
            entry._bodyPr.InsetTop = 2;
            entry._bodyPr.InsetRight = 4;
            entry._bodyPr.InsetBottom = 2;
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[3] = entry;
            // Slot 4 has the most complete text body in the table: rotation, overflow, wrapping,
            // anchoring, insets and autofit are all set explicitly below.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Dark1, 0.25, 0.75, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Light1, null, null, 0.75, null, null, null));
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9
            };
            entry._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
            entry._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // These insets are the slot 3 values scaled by 0.96: 4 × 0.96 = 3.84 and 2 × 0.96 =
            // 1.92.
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = entry;
            // Slots 5 and 8 get identical settings: a fill reference color made with
            // CreateStyleColor(-1), a Light1 line of width 9525 and a PhColor solid fill.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Only the color of the fill reference is replaced; the rest of _fillRef stays as
            // SetStyleEntry left it.
            entry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Light1, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.PhColor));
            entries[5] = entry;
            // Slot 6 has no line from ApplyLineProperties; it builds fresh shape properties and
            // adds a shadow and 3D scene data on top of the fill.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // Replacing _spPr with a new object discards whatever SetStyleEntry put there, so the
            // fill, effects, scene and shape set below are the only shape properties this slot
            // carries.
            entry._spPr = new GrapeCity.Spreadsheet.Drawing.ShapeProperties(false);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.PhColor));
            // The list passed to _effects holds exactly one effect, the outer shadow built next.
            GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Effects.Effect> effects = new GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
            GrapeCity.Drawing.Effects.OuterShadowEffect shadow = new GrapeCity.Drawing.Effects.OuterShadowEffect();
            shadow.Radius = 9.333333333333334;
            shadow.HorizontalScalingFactor = 1.02;
            shadow.VerticalScalingFactor = 1.02;
            shadow.Alignment = GrapeCity.Drawing.RectAlignment.Center;
            shadow.RotateWithShape = false;
            GrapeCity.Core.SchemeColor shadowColor = shadow.Color;
            shadowColor.InternalAlpha = 51;
            shadowColor.Space = GrapeCity.Core.ColorDefaults.Preset;
            shadowColor.Component1 = 35;
            shadow.Color = shadowColor;
            effects.Add(shadow);
            // The effects list is attached only after the shadow has been added, so the slot's
            // shape properties reference a list that already holds the shadow.
            entry._spPr._effects = effects;
            GrapeCity.Spreadsheet.Drawing.Scene3D scene = new GrapeCity.Spreadsheet.Drawing.Scene3D();
            scene._camera = new GrapeCity.Spreadsheet.Drawing.SceneCamera();
            scene._camera.Preset = GrapeCity.Drawing.PresetCamera.OrthographicFront;
            scene._lightRig = new GrapeCity.Spreadsheet.Drawing.LightRig()
            {
                Rig = GrapeCity.Spreadsheet.Drawing.LightRigType.ThreePoint,
                Direction = GrapeCity.Spreadsheet.Drawing.LightRigDirection.Top
            };
            entry._spPr._scene3D = scene;
            entry._spPr._shape3D = new GrapeCity.Spreadsheet.Drawing.Shape3D();
            entries[6] = entry;
            // Slots 7 and 9 match: the line reference color comes from CreateStyleColor(-1), and
            // the PhColor line is 28575 wide, three times 9525, with round caps and joins.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 28575, GrapeCity.Drawing.LineCap.Round, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[7] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Light1, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.PhColor));
            entries[8] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 28575, GrapeCity.Drawing.LineCap.Round, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;
            // Slot 10 has the smallest font in the table, size 8, and is the only slot that sets
            // Kerning.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 8,
                Kerning = 1200
            };
            entries[10] = entry;
            // Slot 11 is fill only: new shape properties with a solid Dark1 fill and no line from
            // ApplyLineProperties.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._spPr = new GrapeCity.Spreadsheet.Drawing.ShapeProperties(false);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1));
            entries[11] = entry;
            // Slots 12, 17 and 18 use the same Dark1 line with 0.35 and 0.65; slot 13 uses 0.5 and
            // 0.5, and slot 15 uses 0.15 and 0.85. Otherwise the five lines share width and style.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[12] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[13] = entry;
            // Slot 14 keeps only what SetStyleEntry sets; nothing is overridden before it is
            // stored.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entries[14] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Dark1, null, null, null, 9525, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            // Three transforms in this order: a luminance modulation of 0.05, then luminance
            // offsets of 0.95 and 0.1.
            GrapeCity.Core.ColorTransform[] transforms = new GrapeCity.Core.ColorTransform[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.05), new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0.95), new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0.1) };
            ((GrapeCity.Drawing.SolidColorBrush)entry._spPr._lineProperties.Brush).color.Transforms = transforms;
            entries[16] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[17] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[18] = entry;
            // Slot 19 pairs a solid Light1 fill that gets 0.78 as its third transform value with
            // size 9 text and a text body from CreateTextBodyProperties.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._spPr = new GrapeCity.Spreadsheet.Drawing.ShapeProperties(false);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Light1, null, null, 0.78, null, null, null));
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9
            };
            entry._bodyPr = CreateTextBodyProperties();
            entries[19] = entry;
            // This is the only call in the table with a modifier other than None, combining
            // AllowNoFillOverride and AllowNoLineOverride.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // Both slots get the same StyleEntry reference, so any later change made through
            // entries[20] also shows through entries[21].
            entries[20] = entries[21] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9
            };
            entries[22] = entry;
            // Only one transform value, 0.5, is given for this Background1 line; the second one is
            // null, unlike the paired values elsewhere.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Background1, 0.5, null, null, 9525, GrapeCity.Drawing.LineCap.Flat, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[23] = entry;
            // Slot 24 has the largest font in the table, bold at size 18, and shares the text body
            // helper with slot 19.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 18,
                Bold = true
            };
            entry._bodyPr = CreateTextBodyProperties();
            entries[24] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // This line is 19050 wide, twice 9525, and is the only slot that passes a dash style
            // (RoundDash).
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 19050, GrapeCity.Drawing.LineCap.Round, null, null, null, GrapeCity.Drawing.DashStyle.RoundDash, null, null, null, null);
            entries[25] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9
            };
            entries[26] = entry;
            // Slot 27 is fill only, like slot 11, but the solid fill uses Light1 instead of Dark1.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._spPr = new GrapeCity.Spreadsheet.Drawing.ShapeProperties(false);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
            entries[27] = entry;
            // Slots 22, 26 and 28 are set up alike: the Major font, the same transformed Dark1
            // text color and size 9 text, with no shape overrides.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9
            };
            entries[28] = entry;
            // The last slot, like slot 14, keeps only the SetStyleEntry defaults.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entries[29] = entry;
            // The array is attached only once every slot is filled, and the same array object is
            // handed over as it stands.
            style.styleEntries = entries;
            return style;
        }
    }
}
