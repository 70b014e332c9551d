/*
 * Builds one preset chart style and returns it: a ChartStyle constructed with 408, a default
 * circle marker of size 6, and a 30-slot array of style entries. Each slot is filled the same way:
 * SetStyleEntry resets the shared local st with a font and a text color, later statements change
 * that entry's line, fill, text-run and body settings, and then the entry is stored in the next
 * index. The order matters, because every change writes into whatever SetStyleEntry has just left
 * in st. The finished array is stored in styleEntries only after all 30 slots are set.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts {
    public partial class ChartStyle {
        /// <summary>
        /// Takes no input and returns a new ChartStyle. It reads no shared state, and every value
        /// it uses is written into the code below.
        /// </summary>
        private static ChartStyle CreateDefaultStyle54() {
            // The constructor is given 408, the number this style is built with. Everything after
            // this line changes this instance.
            ChartStyle t1 = new ChartStyle(408);
            // Sets the marker to a circle of size 6. Marker settings are not touched again
            // anywhere in this method.
            t1.defaultMarker = new MarkerLayout{ 
                _symbol = MarkerStyle.Circle, 
                _size = 6
            };
            // Has exactly 30 slots, and indexes 0 through 29 are all assigned below, so no slot is
            // left null when the array is stored.
            StyleEntry[] styles = new StyleEntry[30];
            // One variable is reused for every entry. It starts as null and is passed by ref, so
            // SetStyleEntry can replace the entry it holds before each new slot is built.
            StyleEntry st = null;
            // Each SetStyleEntry call in this method passes the same three zeros and
            // StyleEntryModifier.None. The calls differ only in the ThemeFont (Major or Minor) and
            // in the text color: a plain theme color or one built by
            // CreateThemeColorWithTransforms.
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Major, new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), (double?)null, (double?)null, (double?)null, (double?)null)), StyleEntryModifier.None);
            // Assigning _defRPr replaces any text-run format that SetStyleEntry left in the entry.
            // The size is written as 9.0 here and as 9 elsewhere, which is the same value.
            st._defRPr = new TextFormat(true) {
                FontSize = 9.0
            };
            styles[0] = st;
            // Entry 1 has the same settings as entry 0, plus the line below. Entry 22 repeats
            // entry 1 exactly.
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Major, new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), (double?)null, (double?)null, (double?)null, (double?)null)), StyleEntryModifier.None);
            // The 19050.0 passed here is twice the 9525.0 used by most entries, and 28575.0 in
            // entries 7 and 9 is three times 9525.0.
            ApplyLineProperties(ref st._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 19050.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            st._defRPr = new TextFormat(true){
                FontSize = 9
            };
            styles[1] = st;
            // Entry 2 is the only entry whose _spPr gets both line properties and a gradient fill.
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref st._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Replaces the fill that ApplyLineProperties may have set, so it must come after that
            // call. The three stops are listed at positions 0, 100000 and 39000, in that order.
            // The first and last stops are plain Light1, and the middle one is Light1 with
            // transforms.
            st._spPr._fill = new GradientBrush(){
                TileFlipMode = TileFlipMode.None, 
                RotateWithShape = true, 
                GradientStops = new SchemeGradientStop[]{
                    new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 0), 
                    new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, new double?(0.75), new double?(0.15), (double?)null, (double?)null, (double?)null, (double?)null), 100000),
                    new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 39000)
                }, 
                PathShadeType = PathShadeType.Circle, 
                FillToRect = new Rectangle(50000.0, -80000.0, 50000.0, 180000.0)
            };
            st._defRPr = new TextFormat(true){
                FontSize = 9
            };
            styles[2] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            st._defRPr = new TextFormat(true){
                FontSize = 9
            };
            styles[3] = st;
            // Entry 4 is the only entry whose text color is Light1 and not Dark1 or Text1.
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            // Creates a new ShapeProperties object, so nothing SetStyleEntry put into _spPr is
            // kept. The fill is Dark1 with three transform values set where other entries set at
            // most two.
            st._spPr = new Spreadsheet.Drawing.ShapeProperties(false) {
                _fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), new double?(0.75), (double?)null, (double?)null, (double?)null))
            };
            st._defRPr = new TextFormat(true){
                FontSize = 9
            };
            // Written out in full here. Entries 19 and 24 use CreateTextBodyProperties() instead.
            // The left and right insets are twice the top and bottom insets, and text is clipped
            // in both directions.
            st._bodyPr = new TextBodyProperties(){
                Rotation = 0,
                SpaceFirstLastParagraph = true,
                VerticalOverflowValue = TextOverflowType.Clip,
                HorizontalOverflowValue = TextOverflowType.Clip,
                VerticalText = Spreadsheet.Drawing.TextOrientation.Horizontal,
                WrapText = true,
                InsetLeft = 3.8399999999999999,
                InsetTop = 1.92,
                InsetRight = 3.8399999999999999,
                InsetBottom = 1.92,
                AnchorAlignment = VerticalAlignment.Center,
                AnchorCentered = new bool?(true),
                AutoFit = ChartDefaults.Rect
            };
            styles[4] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Entries 5, 7 and 9 set the line-reference color with CreateStyleColor(-1). Entries
            // 5, 6 and 8 set the fill-reference color the same way.
            st._lnRef._color = SchemeColor.CreateStyleColor(-1);
            st._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Passes PhColor and leaves every later setting null, so this line gives the entry
            // only a color. The fill set on the next line uses PhColor as well.
            ApplyLineProperties(ref st._spPr, SchemeThemeColors.PhColor, null, null, null, null, null, null, null, null, null, null, null, null, null);
            st._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            styles[5] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            st._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Unlike entry 5, the line here is Light1 and gets 0.5 in the fifth argument, and the
            // fill stays PhColor. Only the fill reference is reset, not the line reference.
            ApplyLineProperties(ref st._spPr, SchemeThemeColors.Light1, null, null, 0.5, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            st._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            styles[6] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            st._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Uses a round cap and round join, and passes null for LineStyle and PenAlignment.
            ApplyLineProperties(ref st._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            styles[7] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            st._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref st._spPr, SchemeThemeColors.Light1, null, null, null, 9525.0, null, null, null, null, null, null, null, null, null);
            st._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            styles[8] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            st._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Entry 9 repeats entry 7 exactly: the same line-reference color and the same line
            // settings.
            ApplyLineProperties(ref st._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            styles[9] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Major, new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), (double?)null, (double?)null, (double?)null, (double?)null)), StyleEntryModifier.None);
            // Entry 10 is the same as entry 1 except that the line width is 9525.0 and the cap,
            // style, alignment and join are all left null.
            ApplyLineProperties(ref st._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 9525.0, null, null, null, null, null, null, null, null, null);
            st._defRPr = new TextFormat(true){
                FontSize = 9
            };
            styles[10] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref st._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
            st._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.5), new double?(0.5), (double?)null, (double?)null, (double?)null, (double?)null));
            styles[11] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // DashStyle goes in the eleventh argument. Entry 17 repeats this entry exactly.
            ApplyLineProperties(ref st._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, null, null, null, null, DashStyle.Dot, null, null, null, null);
            styles[12] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref st._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[13] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Entry 14 keeps only what SetStyleEntry sets, with no line, fill or text changes, as
            // entries 20, 21 and 29 do.
            styles[14] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Passes null for the color, because the brush is replaced by the next statement. That
            // statement reads _spPr._lineProperties, so it depends on this call having created
            // that object.
            ApplyLineProperties(ref st._spPr, null, null, null, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The stops are given in reverse order: the Dark1 stop at 100000 comes first and the
            // Light1 stop at 0 second. The angle is 90 and Scaled is false.
            st._spPr._lineProperties.Brush = new GradientBrush(){
                GradientStops = new SchemeGradientStop[]{
                    new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.95), new double?(0.05), new double?(0.42), (double?)null, (double?)null, (double?)null), 100000), 
                    new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, new double?(0.75), (double?)null, new double?(0.36), (double?)null, (double?)null, (double?)null), 0)
                }, 
                Angle = 90,
                Scaled = false
            };
            styles[15] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Builds the Pen directly instead of calling ApplyLineProperties, so this entry's line
            // gets no width, cap or join setting, only the brush set below.
            st._spPr = new Spreadsheet.Drawing.ShapeProperties(false){
                _lineProperties = new Pen()
            };
            GradientBrush brush = new GradientBrush();
            GrapeCity.Core.SchemeColor col = CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.95), new double?(0.05), new double?(0.42), (double?)null, (double?)null, (double?)null);
            // Adds a Luminance transform of 0.10 to the color returned by
            // CreateThemeColorWithTransforms. This is the only difference between this stop and
            // the first stop of entry 15.
            col.Apply(new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Luminance, 0.10));
            // The Light1 stop also differs from entry 15: its second transform argument is 0.1,
            // where entry 15 passes null.
            brush.GradientStops = new SchemeGradientStop[]{
                new SchemeGradientStop(col, 100000),
                new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, new double?(0.75), new double?(0.1), new double?(0.36), (double?)null, (double?)null, (double?)null), 0)
            };
            brush.Angle = 90;
            brush.Scaled = false;
            st._spPr._lineProperties.Brush = brush;
            styles[16] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref st._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, null, null, null, null, DashStyle.Dot, null, null, null, null);
            styles[17] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref st._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[18] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Major, new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), (double?)null, (double?)null, (double?)null, (double?)null)), StyleEntryModifier.None);
            // Replaces _spPr with a new, empty ShapeProperties object, so the only shape setting
            // this entry has is the fill set on the next line.
            st._spPr = new Spreadsheet.Drawing.ShapeProperties(false);
            st._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, new double?(0.95), (double?)null, new double?(0.39), (double?)null, (double?)null, (double?)null));
            st._defRPr = new TextFormat(true){
                FontSize = 9
            };
            // Entries 19 and 24 both get their body settings from this helper, not from the inline
            // block used for entry 4.
            st._bodyPr = CreateTextBodyProperties();
            styles[19] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Both slots hold the same StyleEntry reference, so a later change made through one
            // slot also shows in the other.
            styles[20] = styles[21] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Major, new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), (double?)null, (double?)null, (double?)null, (double?)null)), StyleEntryModifier.None);
            ApplyLineProperties(ref st._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 19050.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            st._defRPr = new TextFormat(true){
                FontSize = 9
            };
            styles[22] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Background1 appears only here. The sixth argument, LineStyle, is null while the cap
            // and join are set.
            ApplyLineProperties(ref st._spPr, SchemeThemeColors.Background1, 0.5, null, null, 9525.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            styles[23] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Major, new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), (double?)null, (double?)null, (double?)null, (double?)null)), StyleEntryModifier.None);
            // Entry 24 is the only entry with a font size other than 9 and the only bold one.
            st._defRPr = new TextFormat(true){
                FontSize = 18,
                Bold = true
            };
            st._bodyPr = CreateTextBodyProperties();
            styles[24] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Uses a round cap with DashStyle.RoundDot at the 19050.0 width, and leaves the join
            // null.
            ApplyLineProperties(ref st._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Round, null, null, null, DashStyle.RoundDot, null, null, null, null);
            styles[25] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Major, new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), (double?)null, (double?)null, (double?)null, (double?)null)), StyleEntryModifier.None);
            st._defRPr = new TextFormat(true){
                FontSize = 9
            };
            styles[26] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Entry 27 is the same as entry 11 except that the fill here is plain Light1, not
            // Dark1 with transforms.
            ApplyLineProperties(ref st._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
            st._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styles[27] = st;
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Major, new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), (double?)null, (double?)null, (double?)null, (double?)null)), StyleEntryModifier.None);
            st._defRPr = new TextFormat(true){
                FontSize = 9
            };
            styles[28] = st;
            // The last slot is filled with SetStyleEntry's settings only. Index 29 is the final
            // index the 30-slot array allows.
            SetStyleEntry(ref st, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            styles[29] = st;
            // Stored only after every slot is set, so the style never holds a partly filled array.
            t1.styleEntries = styles;
            return t1;
        }
    }
}
