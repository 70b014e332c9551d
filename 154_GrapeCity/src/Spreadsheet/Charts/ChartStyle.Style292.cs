/*
 * Builds one preset chart style: a single static factory creates the style object, fills a
 * thirty-slot table of style entries one slot at a time, sets a default marker and returns the
 * result. Each slot starts from SetStyleEntry called on one reused local variable. It is then
 * adjusted with a text format, line and fill settings, a text body or 3-D settings before being
 * stored. The table stores the reference the local holds at each store, so slots 20 and 21 receive
 * the same object.
 */
using System.Runtime;
using System.Windows;

using System.Linq;
using System;

using _cr = GrapeCity.Drawing;
using _bd = GrapeCity.Spreadsheet.Drawing;
using _ae = GrapeCity.Spreadsheet.Drawing;
using _db = GrapeCity.Core;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Takes no input and writes every index from 0 to 29 before the table is attached. A
        /// slot's meaning comes only from its position, so inserting or reordering entries shifts
        /// every later index.
        /// </summary>
        private static ChartStyle CreateDefaultStyles16()
        {
            ChartStyle chartStyle = new ChartStyle(292);
            // The length must be at least the highest index written below plus one, here 29 + 1 =
            // 30; a smaller array makes the later stores throw IndexOutOfRangeException.
            StyleEntry[] styles = new StyleEntry[30];
            // Starts null and is handed by ref to SetStyleEntry before each slot is built; the
            // same variable serves all thirty slots.
            StyleEntry styleEntry = null;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(_db.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Kerning is 12 * 100 = 1200 in every text format this method creates; only the font
            // size and, in slot 24, a few extra fields vary.
            styleEntry._defRPr = new _cr.TextFormat(true)
            {
                FontSize = 9,
                Kerning = 12 * 100
            };
            styles[0] = styleEntry;
            // Slots 0, 1, 3, 19, 22, 26 and 28 are built with identical calls: major font, Text1
            // with the numbers 0.5 and 0.5, and a 9-point text format with no shape properties set
            // here.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(_db.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new _cr.TextFormat(true)
            {
                FontSize = 9,
                Kerning = 12 * 100
            };
            styles[1] = styleEntry;
            // Slot 2 uses the minor font, both override flags, a 10-point text format and line and
            // fill settings; slots 20 and 21 pass the same flags but set nothing else.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, _db.SchemeColor.CreateThemeColor(_db.SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // Every pair of numbers passed after a color in this method sums to 1, here 0.15 +
            // 0.85. This call supplies the longest argument list; later calls omit trailing
            // arguments or pass null for them.
            ApplyLineProperties(ref styleEntry._spPr, _db.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, _cr.LineCap.Flat, _cr.LineStyle.Single, _cr.PenAlignment.Center, _cr.LineJoin.Round, null, null, null, null, null);
            // Dereferences _spPr, so it depends on ApplyLineProperties or SetStyleEntry having
            // left it non-null; the fill goes on after the line call.
            styleEntry._spPr._fill = new _cr.SolidColorBrush(_db.SchemeColor.CreateThemeColor(_db.SchemeThemeColors.Background1));
            styleEntry._defRPr = new _cr.TextFormat(true)
            {
                FontSize = 10,
                Kerning = 12 * 100
            };
            styles[2] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(_db.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new _cr.TextFormat(true)
            {
                FontSize = 9,
                Kerning = 12 * 100
            };
            styles[3] = styleEntry;
            // Slot 4 alone takes its line color from Dark1 (0.25 and 0.75) and pairs it with Dark1
            // text (0.65 and 0.35) and a Light1 fill.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(_db.SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, _db.SchemeThemeColors.Dark1, 0.25, 0.75);
            styleEntry._spPr._fill = new _cr.SolidColorBrush(CreateThemeColorWithTransforms(_db.SchemeThemeColors.Light1));
            styleEntry._defRPr = new _cr.TextFormat(true)
            {
                FontSize = 9,
                Kerning = 12 * 100
            };
            // The next line writes AutoFit on the returned object, so CreateDefaultTextBody must
            // not return null.
            styleEntry._bodyPr = CreateDefaultTextBody();
            // This is the only slot that also gets a text body, and it sets AutoFit to
            // ChartDefaults.Default2 after CreateDefaultTextBody has run. Reversing these two
            // steps would let the defaults overwrite that value.
            styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
            styles[4] = styleEntry;
            // Slots 5, 6 and 8 set both reference colors to CreateStyleColor(-1) and take their
            // line and fill from PhColor. Slots 7, 9 and 25 set only the line reference color and
            // get no fill here.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, _db.SchemeColor.CreateThemeColor(_db.SchemeThemeColors.Text1), StyleEntryModifier.None);
            styleEntry._lnRef._color = _db.SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = _db.SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, _db.SchemeThemeColors.PhColor, 0.75);
            styleEntry._spPr._fill = new _cr.SolidColorBrush(CreateThemeColorWithTransforms(_db.SchemeThemeColors.PhColor));
            styles[5] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, _db.SchemeColor.CreateThemeColor(_db.SchemeThemeColors.Text1), StyleEntryModifier.None);
            styleEntry._lnRef._color = _db.SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = _db.SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, _db.SchemeThemeColors.PhColor, 0.75);
            styleEntry._spPr._fill = new _cr.SolidColorBrush(CreateThemeColorWithTransforms(_db.SchemeThemeColors.PhColor));
            // Slot 6 repeats slot 5's settings and adds a 3-D scene. The camera object has to
            // exist before its Preset is assigned, or that line throws NullReferenceException.
            var scene3D = new _ae.Scene3D();
            scene3D._camera = new _ae.SceneCamera();
            scene3D._camera.Preset = _cr.PresetCamera.OrthographicFront;
            scene3D._lightRig = new _bd.LightRig()
            {
                Rig = _ae.LightRigType.ThreePoint,
                Direction = _ae.LightRigDirection.Top
            };
            styleEntry._spPr._scene3D = scene3D;
            // Spreadsheet.Drawing is the namespace that the _ae and _bd aliases both name, so
            // Scene3D, LightRig and Shape3D here come from one namespace.
            styleEntry._spPr._shape3D = new Spreadsheet.Drawing.Shape3D()
            {
                _prstMaterial = _bd.PresetMaterial.TranslucentPowder,
            };
            styles[6] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, _db.SchemeColor.CreateThemeColor(_db.SchemeThemeColors.Text1), StyleEntryModifier.None);
            styleEntry._lnRef._color = _db.SchemeColor.CreateStyleColor(-1);
            // Slot 7 skips the two leading numbers and passes 0.7d in the third position after the
            // color, with width 28575 and round cap and join.
            ApplyLineProperties(ref styleEntry._spPr, _db.SchemeThemeColors.PhColor, null, null, 0.7d, 28575, _cr.LineCap.Round, null, null, _cr.LineJoin.Round, null);
            styles[7] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, _db.SchemeColor.CreateThemeColor(_db.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = _db.SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = _db.SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, _db.SchemeThemeColors.PhColor, 0.75);
            // The fill places 0.7d in the same position after two nulls that slot 7 used for its
            // line color.
            styleEntry._spPr._fill = new _cr.SolidColorBrush(CreateThemeColorWithTransforms(_db.SchemeThemeColors.PhColor, null, null, 0.7d));
            styles[8] = styleEntry;
            // The marker is stored on the style object, not in the table, so setting it between
            // slots 8 and 9 changes neither slot.
            chartStyle.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 6,
            };

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, _db.SchemeColor.CreateThemeColor(_db.SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slot 9 sets its line reference color after ApplyLineProperties; the other slots with
            // that setting do it before. The call reaches only _spPr, not _lnRef.
            ApplyLineProperties(ref styleEntry._spPr, _db.SchemeThemeColors.PhColor, null, null, null, 9525, _cr.LineCap.Round, null, null, _cr.LineJoin.Round, null);
            styleEntry._lnRef._color = _db.SchemeColor.CreateStyleColor(-1);
            styles[9] = styleEntry;
            // Slot 10 combines the 9-point major-font text of slot 0 with a 9525-wide Text1 line.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(_db.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, _db.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525);
            styleEntry._defRPr = new _cr.TextFormat(true)
            {
                FontSize = 9,
                Kerning = 12 * 100
            };
            styles[10] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, _db.SchemeColor.CreateThemeColor(_db.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, _db.SchemeThemeColors.Text1, 0.65, 0.35, null, 9525);
            // Slot 11 is the only entry whose fill is Dark1 with numbers (0.75 and 0.25); its text
            // is plain Dark1 and its line Text1.
            styleEntry._spPr._fill = new _cr.SolidColorBrush(CreateThemeColorWithTransforms(_db.SchemeThemeColors.Dark1, 0.75, 0.25));
            styles[11] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, _db.SchemeColor.CreateThemeColor(_db.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 12, 17 and 23 are built with identical calls; slot 13 differs only in using
            // 0.5 and 0.5, and slot 18 in omitting the join.
            ApplyLineProperties(ref styleEntry._spPr, _db.SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, _cr.LineJoin.Round);
            styles[12] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, _db.SchemeColor.CreateThemeColor(_db.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, _db.SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, _cr.LineJoin.Round);
            styles[13] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, _db.SchemeColor.CreateThemeColor(_db.SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slot 14 assigns a fresh ShapeProperties instead of calling ApplyLineProperties,
            // replacing any _spPr left by SetStyleEntry. It carries only a Light1 fill with 0.27
            // after two nulls and no line settings.
            styleEntry._spPr = new _ae.ShapeProperties(false)
            {
                _fill = new _cr.SolidColorBrush(CreateThemeColorWithTransforms(_db.SchemeThemeColors.Light1, null, null, 0.27))
            };
            styles[14] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, _db.SchemeColor.CreateThemeColor(_db.SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, _db.SchemeThemeColors.Text1, 0.05, 0.95, null, 9525, _cr.LineCap.Flat, _cr.LineStyle.Single, _cr.PenAlignment.Center, _cr.LineJoin.Round);
            styles[15] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, _db.SchemeColor.CreateThemeColor(_db.SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slot 16 uses slot 15's numbers, 0.05 and 0.95, but omits the width and every later
            // line argument.
            ApplyLineProperties(ref styleEntry._spPr, _db.SchemeThemeColors.Text1, 0.05, 0.95);
            styles[16] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, _db.SchemeColor.CreateThemeColor(_db.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, _db.SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, _cr.LineJoin.Round);
            styles[17] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, _db.SchemeColor.CreateThemeColor(_db.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, _db.SchemeThemeColors.Text1, 0.35, 0.65, null, 9525);
            styles[18] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(_db.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new _cr.TextFormat(true)
            {
                FontSize = 9,
                Kerning = 12 * 100
            };
            styles[19] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, _db.SchemeColor.CreateThemeColor(_db.SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // The chained assignment puts one object in two slots, so a change made through slot
            // 20 at run time is also seen through slot 21.
            styles[21] = styles[20] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(_db.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new _cr.TextFormat(true)
            {
                FontSize = 9,
                Kerning = 12 * 100
            };
            styles[22] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, _db.SchemeColor.CreateThemeColor(_db.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, _db.SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, _cr.LineJoin.Round);
            styles[23] = styleEntry;
            // Slot 24 is the only entry with a 16-point text format. It also sets Bold,
            // Capitalization, Spacing 50 and Baseline 0, and its color uses 0.65 and 0.35 instead
            // of 0.5 and 0.5.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(_db.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new _cr.TextFormat(true)
            {
                FontSize = 16,
                Bold = false,
                Kerning = 12 * 100,
                Capitalization = _cr.TextCaps.None,
                Spacing = 50,
                Baseline = 0
            };
            styles[24] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, _db.SchemeColor.CreateThemeColor(_db.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 25 passes only a PhColor line width of 15875 with a round cap, and no numbers
            // after the color.
            ApplyLineProperties(ref styleEntry._spPr, _db.SchemeThemeColors.PhColor, null, null, null, 15875, _cr.LineCap.Round);
            styleEntry._lnRef._color = _db.SchemeColor.CreateStyleColor(-1);
            styles[25] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(_db.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new _cr.TextFormat(true)
            {
                FontSize = 9,
                Kerning = 12 * 100
            };
            styles[26] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, _db.SchemeColor.CreateThemeColor(_db.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, _db.SchemeThemeColors.Text1, 0.65, 0.35, null, 9525);
            // This fill uses CreateThemeColor for Light1, while slot 4 used
            // CreateThemeColorWithTransforms with no extra arguments.
            styleEntry._spPr._fill = new _cr.SolidColorBrush(_db.SchemeColor.CreateThemeColor(_db.SchemeThemeColors.Light1));
            styles[27] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(_db.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new _cr.TextFormat(true)
            {
                FontSize = 9,
                Kerning = 12 * 100
            };
            styles[28] = styleEntry;
            // Slot 29 keeps only what SetStyleEntry sets: minor font, plain Text1 and no flags.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, _db.SchemeColor.CreateThemeColor(_db.SchemeThemeColors.Text1), StyleEntryModifier.None);
            styles[29] = styleEntry;

            // The table is attached only after every slot is written. Each call returns a newly
            // created ChartStyle and array.
            chartStyle.styleEntries = styles;
            return chartStyle;
        }
    }
}
