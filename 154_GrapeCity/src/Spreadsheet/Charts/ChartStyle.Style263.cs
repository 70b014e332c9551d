/*
 * Builds one preset chart style: a new ChartStyle constructed with 263, a circular default marker
 * of size 6, and a table of 30 style entries. One StyleEntry variable is handed by reference to
 * SetStyleEntry for every slot. After each call the code adjusts that entry's text format, line,
 * fill, effects, body or 3D properties, then stores it at a fixed index. Colors come from theme
 * slots, mostly through CreateThemeColorWithTransforms with up to six optional numeric transforms,
 * and line settings go through ApplyLineProperties on the entry's shape properties. Every slot
 * from 0 to 29 is assigned before the array is attached to the style and the style is returned.
 */
namespace GrapeCity.Spreadsheet.Charts {
    public partial class ChartStyle {
        /// <summary>
        /// Static factory with no inputs: it builds a style entirely from constants, so each call
        /// returns a new ChartStyle with the same settings. The index an entry is stored at is the
        /// only thing that places its settings in the table, so moving an assignment to another
        /// index changes what that slot holds.
        /// </summary>
        private static ChartStyle CreateDefault4() {
            
            // 263 is the constructor's only argument and is not referenced again in this method.
            ChartStyle style = new ChartStyle(263);
              // The marker fallback lives on the style itself, not on any entry below: a circle
              // symbol of size 6, set through an object initializer.
              style.defaultMarker = new MarkerLayout(){_symbol = MarkerStyle.Circle, _size = 6};
                // Fixed length 30, indexes 0 to 29. Every index is assigned once below, and slots
                // 20 and 21 receive the same object, so no slot is still null when the array is
                // attached at the end.
                StyleEntry[] entries = new StyleEntry[30];
                // Starts null and is reused for every slot. SetStyleEntry must supply a usable
                // object through the ref parameter, because the lines after each call dereference
                // entry at once; if entry were still null, the first _defRPr assignment would
                // throw a NullReferenceException.
                StyleEntry entry = null;
                // Only the inner shadow radius of entry 6 goes through this converter. Every other
                // size in the method is written as a literal.
                GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter converter = GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.DefaultInternal;
                // Entry 0: the font color is Text1 with 0.5 and 0.5 in the first two of the six
                // optional transform slots, and the other four are null. Wherever both of the
                // first two slots are set in this method, they sum to 1: for example 0.5 and 0.5,
                // 0.65 and 0.35, 0.15 and 0.85.
                SetStyleEntry(ref entry, 0, 0, 0, (ThemeFont)(byte)2, new System.Nullable<GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new System.Nullable<double>(0.5), new System.Nullable<double>(0.5), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>))), StyleEntryModifier.None);
                // Replaces the text format with one built by TextFormat(true), size 9 and kerning
                // 1200. Entries 1, 10, 19, 22 and 26 use these same two values.
                entry._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 9d, Kerning = 1200};
                // Sets the backing array of the text format's effect list to null. Each text-only
                // entry repeats this two-line pattern right after creating its format.
                entry._defRPr.Effects._innerArray = default(GrapeCity.Drawing.Effects.Effect[]);
                // Stored before SetStyleEntry runs again on the same variable. Anything changed
                // after this line but before the next call would land in slot 0.
                entries[0] = entry;
                // Entry 1: the same text setup as entry 0 but with the 0.65 and 0.35 color pair,
                // and it also draws a line.
                SetStyleEntry(ref entry, 0, 0, 0, (ThemeFont)(byte)2, new System.Nullable<GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new System.Nullable<double>(0.65), new System.Nullable<double>(0.35), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>))), StyleEntryModifier.None);
                // Line on the shape properties: Text1 with the pair 0.25 and 0.75, width 15875,
                // then cap, style, alignment and join given as enum values cast from the bytes 2,
                // 0, 0 and 1. Dash and the four trailing values are null. The ref parameter lets
                // ApplyLineProperties write into entry._spPr directly.
                ApplyLineProperties(ref entry._spPr, new System.Nullable<GrapeCity.Core.SchemeThemeColors>(GrapeCity.Core.SchemeThemeColors.Text1), new System.Nullable<double>(0.25), new System.Nullable<double>(0.75), default(System.Nullable<double>), new System.Nullable<double>(15875), new System.Nullable<GrapeCity.Drawing.LineCap>((GrapeCity.Drawing.LineCap)(byte)2), new System.Nullable<GrapeCity.Drawing.LineStyle>((GrapeCity.Drawing.LineStyle)(byte)0), new System.Nullable<GrapeCity.Drawing.PenAlignment>((GrapeCity.Drawing.PenAlignment)(byte)0), new System.Nullable<GrapeCity.Drawing.LineJoin>((GrapeCity.Drawing.LineJoin)(byte)1), default(System.Nullable<GrapeCity.Drawing.DashStyle>), default(System.Nullable<double>), default(System.Nullable<long>), default(System.Nullable<double>), default(System.Nullable<double>));
                entry._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 9d, Kerning = 1200};
                entry._defRPr.Effects._innerArray = default(GrapeCity.Drawing.Effects.Effect[]);
                entries[1] = entry;
                // Entry 2: Minor theme font with plain Text1. Apart from the object shared by
                // slots 20 and 21, it is the only entry whose modifiers combine
                // AllowNoFillOverride and AllowNoLineOverride instead of None.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new System.Nullable<GrapeCity.Core.SchemeColor>(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
                // A thinner line than entry 1: width 9525 with the pair 0.15 and 0.85, and the
                // same cap, style, alignment and join bytes.
                ApplyLineProperties(ref entry._spPr, new System.Nullable<GrapeCity.Core.SchemeThemeColors>(GrapeCity.Core.SchemeThemeColors.Text1), new System.Nullable<double>(0.15), new System.Nullable<double>(0.85), default(System.Nullable<double>), new System.Nullable<double>(9525), new System.Nullable<GrapeCity.Drawing.LineCap>((GrapeCity.Drawing.LineCap)(byte)2), new System.Nullable<GrapeCity.Drawing.LineStyle>((GrapeCity.Drawing.LineStyle)(byte)0), new System.Nullable<GrapeCity.Drawing.PenAlignment>((GrapeCity.Drawing.PenAlignment)(byte)0), new System.Nullable<GrapeCity.Drawing.LineJoin>((GrapeCity.Drawing.LineJoin)(byte)1), default(System.Nullable<GrapeCity.Drawing.DashStyle>), default(System.Nullable<double>), default(System.Nullable<long>), default(System.Nullable<double>), default(System.Nullable<double>));
                // A solid Background1 fill with no transforms. This is the only place in the table
                // that uses Background1.
                entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Background1));
                // Text size 10, one step above the 9 used by the other text entries before it.
                entry._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 10d, Kerning = 1200};
                entry._defRPr.Effects._innerArray = default(GrapeCity.Drawing.Effects.Effect[]);
                entries[2] = entry;
                // Entry 3: the font color argument is null. The line, effect and font references
                // are then recolored on the object SetStyleEntry returned. These assignments must
                // come after the call: before it, entry still refers to the object already stored
                // in slot 2.
                SetStyleEntry(ref entry, 0, 0, 0, (ThemeFont)(byte)2, default(System.Nullable<GrapeCity.Core.SchemeColor>), StyleEntryModifier.None);
                // CreateStyleColor receives -1 for each of these references. The same call recurs
                // in entries 4 to 9 and 25, on whichever references each of those entries
                // recolors.
                entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
                entry._effectRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
                entry._fontRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
                // Line in PhColor with all three color values null, width 12700, and the same cap,
                // style, alignment and join bytes as entry 1.
                ApplyLineProperties(ref entry._spPr, new System.Nullable<GrapeCity.Core.SchemeThemeColors>(GrapeCity.Core.SchemeThemeColors.PhColor), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), new System.Nullable<double>(12700), new System.Nullable<GrapeCity.Drawing.LineCap>((GrapeCity.Drawing.LineCap)(byte)2), new System.Nullable<GrapeCity.Drawing.LineStyle>((GrapeCity.Drawing.LineStyle)(byte)0), new System.Nullable<GrapeCity.Drawing.PenAlignment>((GrapeCity.Drawing.PenAlignment)(byte)0), new System.Nullable<GrapeCity.Drawing.LineJoin>((GrapeCity.Drawing.LineJoin)(byte)1), default(System.Nullable<GrapeCity.Drawing.DashStyle>), default(System.Nullable<double>), default(System.Nullable<long>), default(System.Nullable<double>), default(System.Nullable<double>));
                // Fill is Light1 with only the third transform slot set, to 0.9. Entry 4 repeats
                // this fill exactly.
                entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Light1, default(System.Nullable<double>), default(System.Nullable<double>), new System.Nullable<double>(0.9), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>)));
                // A new effect list for this entry. Entry 4 builds its own list and its own shadow
                // object rather than reusing these, so a change to one entry's shadow leaves the
                // other's unchanged.
                GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Effects.Effect> effects = new GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
                GrapeCity.Drawing.Effects.OuterShadowEffect outerShadow = new GrapeCity.Drawing.Effects.OuterShadowEffect();
                // Radius 5.333333333333333, distance 4 and direction 45 are stored as literals.
                // Unlike the inner shadow radius of entry 6, they do not go through converter.
                outerShadow.Radius = 5.333333333333333;
                outerShadow.Distance = 4;
                outerShadow.Direction = 45;
                // Top-left alignment, and the shadow does not rotate with the shape.
                outerShadow.Alignment = GrapeCity.Drawing.RectAlignment.TopLeft;
                outerShadow.RotateWithShape = false;
                // Shadow color is PhColor with the first transform slot at 0.75 and the third at
                // 0.4. Entry 4's shadow uses the same values.
                outerShadow.Color = CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.PhColor, new System.Nullable<double>(0.75), default(System.Nullable<double>), new System.Nullable<double>(0.4), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>));
                effects.Add(outerShadow);
                // The list holding the one outer shadow becomes the shape's effects.
                entry._spPr._effects = effects;
                // The text format is spelled out in full: size 10, bold and italic off, no
                // underline or strike, kerning 1200, baseline 0.
                entry._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 10d, Bold = false, Italic = false, Underline = GrapeCity.Drawing.TextUnderline.None, Strike = GrapeCity.Drawing.TextStrike.None, Kerning = 1200, Baseline = 0d};
                // The text-only entries null the effect list's backing array; this entry instead
                // gets a new DynamicArray built with 0. Entry 4 does neither and keeps whatever
                // TextFormat(true) set up.
                entry._defRPr.Effects = new GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
                // Text body properties: horizontal text with no rotation, clipped both ways,
                // wrapping on, anchored to the center. The insets are 4 on the left and right and
                // 2 on the top and bottom.
                entry._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
                entry._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
                entry._bodyPr.Rotation = 0;
                entry._bodyPr.SpaceFirstLastParagraph = true;
                entry._bodyPr.VerticalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
                entry._bodyPr.HorizontalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
                entry._bodyPr.WrapText = true;
                entry._bodyPr.InsetLeft = 4;
                entry._bodyPr.InsetTop = 2;
                entry._bodyPr.InsetRight = 4;
                entry._bodyPr.InsetBottom = 2;
                entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
                entry._bodyPr.AnchorCentered = new System.Nullable<bool>(true);
                // AutoFit takes ChartDefaults.Rect, as in entry 4.
                entry._bodyPr.AutoFit = global::ChartDefaults.Rect;
                entries[3] = entry;
                // Entry 4 is built the same way as entry 3: same references, line, fill and shadow
                // values. It differs only in its text effects and its insets.
                SetStyleEntry(ref entry, 0, 0, 0, (ThemeFont)(byte)2, default(System.Nullable<GrapeCity.Core.SchemeColor>), StyleEntryModifier.None);
                entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
                entry._effectRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
                entry._fontRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
                ApplyLineProperties(ref entry._spPr, new System.Nullable<GrapeCity.Core.SchemeThemeColors>(GrapeCity.Core.SchemeThemeColors.PhColor), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), new System.Nullable<double>(12700), new System.Nullable<GrapeCity.Drawing.LineCap>((GrapeCity.Drawing.LineCap)(byte)2), new System.Nullable<GrapeCity.Drawing.LineStyle>((GrapeCity.Drawing.LineStyle)(byte)0), new System.Nullable<GrapeCity.Drawing.PenAlignment>((GrapeCity.Drawing.PenAlignment)(byte)0), new System.Nullable<GrapeCity.Drawing.LineJoin>((GrapeCity.Drawing.LineJoin)(byte)1), default(System.Nullable<GrapeCity.Drawing.DashStyle>), default(System.Nullable<double>), default(System.Nullable<long>), default(System.Nullable<double>), default(System.Nullable<double>));
                entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Light1, default(System.Nullable<double>), default(System.Nullable<double>), new System.Nullable<double>(0.9), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>)));
                effects = new GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
                // A fresh shadow object with settings identical to entry 3's.
                outerShadow = new GrapeCity.Drawing.Effects.OuterShadowEffect();
                outerShadow.Radius = 5.333333333333333;
                outerShadow.Distance = 4;
                outerShadow.Direction = 45;
                outerShadow.Alignment = GrapeCity.Drawing.RectAlignment.TopLeft;
                outerShadow.RotateWithShape = false;
                outerShadow.Color = CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.PhColor, new System.Nullable<double>(0.75), default(System.Nullable<double>), new System.Nullable<double>(0.4), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>));
                effects.Add(outerShadow);
                entry._spPr._effects = effects;
                // No Effects assignment follows this text format, unlike entry 3 and the text-only
                // entries.
                entry._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 10d, Bold = false, Italic = false, Underline = GrapeCity.Drawing.TextUnderline.None, Strike = GrapeCity.Drawing.TextStrike.None, Kerning = 1200, Baseline = 0d};
                entry._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
                entry._bodyPr.Rotation = 0;
                entry._bodyPr.SpaceFirstLastParagraph = true;
                entry._bodyPr.VerticalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
                entry._bodyPr.HorizontalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
                entry._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
                entry._bodyPr.WrapText = true;
                // The insets are entry 3's values times 0.96: 4 × 0.96 = 3.84 and 2 × 0.96 = 1.92.
                entry._bodyPr.InsetLeft = 3.84;
                entry._bodyPr.InsetTop = 1.92;
                entry._bodyPr.InsetRight = 3.84;
                entry._bodyPr.InsetBottom = 1.92;
                entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
                entry._bodyPr.AnchorCentered = new System.Nullable<bool>(true);
                entry._bodyPr.AutoFit = global::ChartDefaults.Rect;
                entries[4] = entry;
                // Entry 5: only the fill reference is recolored, and no ApplyLineProperties call
                // is made, so this entry gets no line of its own.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new System.Nullable<GrapeCity.Core.SchemeColor>(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
                entry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
                // Replaces the shape properties that SetStyleEntry left with a new
                // ShapeProperties(false). The fill and effects below are therefore set on this new
                // object, not on the one that came with the entry.
                entry._spPr = new GrapeCity.Spreadsheet.Drawing.ShapeProperties(false);
                // Fill is PhColor with the third transform slot at 0.7.
                entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.PhColor, default(System.Nullable<double>), default(System.Nullable<double>), new System.Nullable<double>(0.7), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>)));
                // Sets the backing array of the new shape's effect list to null.
                entry._spPr._effects._innerArray = default(GrapeCity.Drawing.Effects.Effect[]);
                entries[5] = entry;
                // Entry 6 is the most detailed shape in the table: line, fill, inner shadow, 3D
                // scene and 3D shape. The line, fill and effect references are all recolored.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new System.Nullable<GrapeCity.Core.SchemeColor>(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
                entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
                entry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
                entry._effectRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
                // Line in PhColor with the first slot at 0.75 and width 19050. Cap, style,
                // alignment and join are all null here, unlike entries 1 to 4.
                ApplyLineProperties(ref entry._spPr, new System.Nullable<GrapeCity.Core.SchemeThemeColors>(GrapeCity.Core.SchemeThemeColors.PhColor), new System.Nullable<double>(0.75), default(System.Nullable<double>), default(System.Nullable<double>), new System.Nullable<double>(19050), default(System.Nullable<GrapeCity.Drawing.LineCap>), default(System.Nullable<GrapeCity.Drawing.LineStyle>), default(System.Nullable<GrapeCity.Drawing.PenAlignment>), default(System.Nullable<GrapeCity.Drawing.LineJoin>), default(System.Nullable<GrapeCity.Drawing.DashStyle>), default(System.Nullable<double>), default(System.Nullable<long>), default(System.Nullable<double>), default(System.Nullable<double>));
                // Fill is PhColor with the third transform slot at 0.9.
                entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.PhColor, default(System.Nullable<double>), default(System.Nullable<double>), new System.Nullable<double>(0.9), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>)));
                // Reassigning the local drops only this method's reference to entry 4's list.
                // Entry 4 still holds its own list and its shadow.
                effects = new GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
                GrapeCity.Drawing.Effects.InnerShadowEffect innerShadow = new GrapeCity.Drawing.Effects.InnerShadowEffect();
                // 114300 goes through EmusToPixelsFP, so Radius stores the converted result, not
                // the raw number. This is the only converter call in the method.
                innerShadow.Radius = converter.EmusToPixelsFP(114300L);
                // The color is written to _e rather than to a Color property as on the outer
                // shadows. It is PhColor with the first slot at 0.75.
                innerShadow._e = CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.PhColor, new System.Nullable<double>(0.75), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>));
                effects.Add(innerShadow);
                entry._spPr._effects = effects;
                // The scene uses an orthographic front camera and a three-point light rig placed
                // at the top. Both are set on a local Scene3D before it is attached to the shape.
                GrapeCity.Spreadsheet.Drawing.Scene3D scene = new GrapeCity.Spreadsheet.Drawing.Scene3D();
                scene._camera = new GrapeCity.Spreadsheet.Drawing.SceneCamera();
                scene._camera.Preset = GrapeCity.Drawing.PresetCamera.OrthographicFront;
                scene._lightRig = new GrapeCity.Spreadsheet.Drawing.LightRig(){Rig = GrapeCity.Spreadsheet.Drawing.LightRigType.ThreePoint, Direction = GrapeCity.Spreadsheet.Drawing.LightRigDirection.Top};
                entry._spPr._scene3D = scene;
                // 3D shape with contour width 2 and flat material. It is created before its
                // contour color is assigned below, which dereferences _shape3D.
                entry._spPr._shape3D = new GrapeCity.Spreadsheet.Drawing.Shape3D(){ContourWidth = 2, _prstMaterial = GrapeCity.Spreadsheet.Drawing.PresetMaterial.Flat};
                // ExtrusionContourColor is a value type, since its default value has a field
                // written straight after. The color is set on this local and copied into the shape
                // at the assignment, so changes to contourColor after that line would not reach
                // the shape.
                GrapeCity.Spreadsheet.Drawing.ExtrusionContourColor contourColor = default(GrapeCity.Spreadsheet.Drawing.ExtrusionContourColor);
                // The contour color is Accent4 with the first slot at 0.75. It is the only accent
                // theme color used in the table.
                contourColor._color = CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Accent4, new System.Nullable<double>(0.75), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>));
                entry._spPr._shape3D._contourColor = contourColor;
                entries[6] = entry;
                // Entry 7: a line only, with the line reference recolored. Width 28575, the widest
                // in the table, with cap byte 0 and join byte 1.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new System.Nullable<GrapeCity.Core.SchemeColor>(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
                entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
                ApplyLineProperties(ref entry._spPr, new System.Nullable<GrapeCity.Core.SchemeThemeColors>(GrapeCity.Core.SchemeThemeColors.PhColor), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), new System.Nullable<double>(28575), new System.Nullable<GrapeCity.Drawing.LineCap>((GrapeCity.Drawing.LineCap)(byte)0), default(System.Nullable<GrapeCity.Drawing.LineStyle>), default(System.Nullable<GrapeCity.Drawing.PenAlignment>), new System.Nullable<GrapeCity.Drawing.LineJoin>((GrapeCity.Drawing.LineJoin)(byte)1), default(System.Nullable<GrapeCity.Drawing.DashStyle>), default(System.Nullable<double>), default(System.Nullable<long>), default(System.Nullable<double>), default(System.Nullable<double>));
                entries[7] = entry;
                // Entry 8: a Light1 line of width 9525 and a PhColor fill with all six transform
                // slots null. Only the fill reference is recolored.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new System.Nullable<GrapeCity.Core.SchemeColor>(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
                entry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
                ApplyLineProperties(ref entry._spPr, new System.Nullable<GrapeCity.Core.SchemeThemeColors>(GrapeCity.Core.SchemeThemeColors.Light1), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), new System.Nullable<double>(9525), default(System.Nullable<GrapeCity.Drawing.LineCap>), default(System.Nullable<GrapeCity.Drawing.LineStyle>), default(System.Nullable<GrapeCity.Drawing.PenAlignment>), default(System.Nullable<GrapeCity.Drawing.LineJoin>), default(System.Nullable<GrapeCity.Drawing.DashStyle>), default(System.Nullable<double>), default(System.Nullable<long>), default(System.Nullable<double>), default(System.Nullable<double>));
                entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.PhColor, default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>)));
                entries[8] = entry;
                // Entry 9 is entry 7 with width 9525 instead of 28575.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new System.Nullable<GrapeCity.Core.SchemeColor>(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
                entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
                ApplyLineProperties(ref entry._spPr, new System.Nullable<GrapeCity.Core.SchemeThemeColors>(GrapeCity.Core.SchemeThemeColors.PhColor), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), new System.Nullable<double>(9525), new System.Nullable<GrapeCity.Drawing.LineCap>((GrapeCity.Drawing.LineCap)(byte)0), default(System.Nullable<GrapeCity.Drawing.LineStyle>), default(System.Nullable<GrapeCity.Drawing.PenAlignment>), new System.Nullable<GrapeCity.Drawing.LineJoin>((GrapeCity.Drawing.LineJoin)(byte)1), default(System.Nullable<GrapeCity.Drawing.DashStyle>), default(System.Nullable<double>), default(System.Nullable<long>), default(System.Nullable<double>), default(System.Nullable<double>));
                entries[9] = entry;
                // Entry 10: size 9 text in the 0.65 and 0.35 pair, plus a Text1 line with the pair
                // 0.15 and 0.85 and width 9525.
                SetStyleEntry(ref entry, 0, 0, 0, (ThemeFont)(byte)2, new System.Nullable<GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new System.Nullable<double>(0.65), new System.Nullable<double>(0.35), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>))), StyleEntryModifier.None);
                ApplyLineProperties(ref entry._spPr, new System.Nullable<GrapeCity.Core.SchemeThemeColors>(GrapeCity.Core.SchemeThemeColors.Text1), new System.Nullable<double>(0.15), new System.Nullable<double>(0.85), default(System.Nullable<double>), new System.Nullable<double>(9525), default(System.Nullable<GrapeCity.Drawing.LineCap>), default(System.Nullable<GrapeCity.Drawing.LineStyle>), default(System.Nullable<GrapeCity.Drawing.PenAlignment>), default(System.Nullable<GrapeCity.Drawing.LineJoin>), default(System.Nullable<GrapeCity.Drawing.DashStyle>), default(System.Nullable<double>), default(System.Nullable<long>), default(System.Nullable<double>), default(System.Nullable<double>));
                entry._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 9d, Kerning = 1200};
                entry._defRPr.Effects._innerArray = default(GrapeCity.Drawing.Effects.Effect[]);
                entries[10] = entry;
                // Entry 11: the font color is Dark1 with no transforms. The line is Text1 with the
                // pair 0.65 and 0.35, and the fill is Dark1 with the pair 0.75 and 0.25.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new System.Nullable<GrapeCity.Core.SchemeColor>(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
                ApplyLineProperties(ref entry._spPr, new System.Nullable<GrapeCity.Core.SchemeThemeColors>(GrapeCity.Core.SchemeThemeColors.Text1), new System.Nullable<double>(0.65), new System.Nullable<double>(0.35), default(System.Nullable<double>), new System.Nullable<double>(9525), default(System.Nullable<GrapeCity.Drawing.LineCap>), default(System.Nullable<GrapeCity.Drawing.LineStyle>), default(System.Nullable<GrapeCity.Drawing.PenAlignment>), default(System.Nullable<GrapeCity.Drawing.LineJoin>), default(System.Nullable<GrapeCity.Drawing.DashStyle>), default(System.Nullable<double>), default(System.Nullable<long>), default(System.Nullable<double>), default(System.Nullable<double>));
                entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, new System.Nullable<double>(0.75), new System.Nullable<double>(0.25), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>)));
                entries[11] = entry;
                // Entries 12, 17 and 23 are set up identically: Dark1 font, and a Text1 line with
                // the pair 0.35 and 0.65, width 9525 and join byte 1.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new System.Nullable<GrapeCity.Core.SchemeColor>(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
                ApplyLineProperties(ref entry._spPr, new System.Nullable<GrapeCity.Core.SchemeThemeColors>(GrapeCity.Core.SchemeThemeColors.Text1), new System.Nullable<double>(0.35), new System.Nullable<double>(0.65), default(System.Nullable<double>), new System.Nullable<double>(9525), default(System.Nullable<GrapeCity.Drawing.LineCap>), default(System.Nullable<GrapeCity.Drawing.LineStyle>), default(System.Nullable<GrapeCity.Drawing.PenAlignment>), new System.Nullable<GrapeCity.Drawing.LineJoin>((GrapeCity.Drawing.LineJoin)(byte)1), default(System.Nullable<GrapeCity.Drawing.DashStyle>), default(System.Nullable<double>), default(System.Nullable<long>), default(System.Nullable<double>), default(System.Nullable<double>));
                entries[12] = entry;
                // Entry 13 is entry 12 with the pair 0.65 and 0.35 instead.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new System.Nullable<GrapeCity.Core.SchemeColor>(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
                ApplyLineProperties(ref entry._spPr, new System.Nullable<GrapeCity.Core.SchemeThemeColors>(GrapeCity.Core.SchemeThemeColors.Text1), new System.Nullable<double>(0.65), new System.Nullable<double>(0.35), default(System.Nullable<double>), new System.Nullable<double>(9525), default(System.Nullable<GrapeCity.Drawing.LineCap>), default(System.Nullable<GrapeCity.Drawing.LineStyle>), default(System.Nullable<GrapeCity.Drawing.PenAlignment>), new System.Nullable<GrapeCity.Drawing.LineJoin>((GrapeCity.Drawing.LineJoin)(byte)1), default(System.Nullable<GrapeCity.Drawing.DashStyle>), default(System.Nullable<double>), default(System.Nullable<long>), default(System.Nullable<double>), default(System.Nullable<double>));
                entries[13] = entry;
                // Entry 14 is stored exactly as SetStyleEntry returns it. Entry 29 gets the same
                // call and nothing more.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new System.Nullable<GrapeCity.Core.SchemeColor>(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
                entries[14] = entry;
                // Entry 15: a Text1 line with the pair 0.05 and 0.95 and width 9525, with cap,
                // style, alignment and join all given.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new System.Nullable<GrapeCity.Core.SchemeColor>(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
                ApplyLineProperties(ref entry._spPr, new System.Nullable<GrapeCity.Core.SchemeThemeColors>(GrapeCity.Core.SchemeThemeColors.Text1), new System.Nullable<double>(0.05), new System.Nullable<double>(0.95), default(System.Nullable<double>), new System.Nullable<double>(9525), new System.Nullable<GrapeCity.Drawing.LineCap>((GrapeCity.Drawing.LineCap)(byte)2), new System.Nullable<GrapeCity.Drawing.LineStyle>((GrapeCity.Drawing.LineStyle)(byte)0), new System.Nullable<GrapeCity.Drawing.PenAlignment>((GrapeCity.Drawing.PenAlignment)(byte)0), new System.Nullable<GrapeCity.Drawing.LineJoin>((GrapeCity.Drawing.LineJoin)(byte)1), default(System.Nullable<GrapeCity.Drawing.DashStyle>), default(System.Nullable<double>), default(System.Nullable<long>), default(System.Nullable<double>), default(System.Nullable<double>));
                entries[15] = entry;
                // Entry 16: the only ApplyLineProperties call with a null width; only the color
                // and the pair 0.05 and 0.95 are supplied.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new System.Nullable<GrapeCity.Core.SchemeColor>(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
                ApplyLineProperties(ref entry._spPr, new System.Nullable<GrapeCity.Core.SchemeThemeColors>(GrapeCity.Core.SchemeThemeColors.Text1), new System.Nullable<double>(0.05), new System.Nullable<double>(0.95), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<GrapeCity.Drawing.LineCap>), default(System.Nullable<GrapeCity.Drawing.LineStyle>), default(System.Nullable<GrapeCity.Drawing.PenAlignment>), default(System.Nullable<GrapeCity.Drawing.LineJoin>), default(System.Nullable<GrapeCity.Drawing.DashStyle>), default(System.Nullable<double>), default(System.Nullable<long>), default(System.Nullable<double>), default(System.Nullable<double>));
                entries[16] = entry;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new System.Nullable<GrapeCity.Core.SchemeColor>(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
                ApplyLineProperties(ref entry._spPr, new System.Nullable<GrapeCity.Core.SchemeThemeColors>(GrapeCity.Core.SchemeThemeColors.Text1), new System.Nullable<double>(0.35), new System.Nullable<double>(0.65), default(System.Nullable<double>), new System.Nullable<double>(9525), default(System.Nullable<GrapeCity.Drawing.LineCap>), default(System.Nullable<GrapeCity.Drawing.LineStyle>), default(System.Nullable<GrapeCity.Drawing.PenAlignment>), new System.Nullable<GrapeCity.Drawing.LineJoin>((GrapeCity.Drawing.LineJoin)(byte)1), default(System.Nullable<GrapeCity.Drawing.DashStyle>), default(System.Nullable<double>), default(System.Nullable<long>), default(System.Nullable<double>), default(System.Nullable<double>));
                entries[17] = entry;
                // Entry 18 is entry 17 with the join left null.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new System.Nullable<GrapeCity.Core.SchemeColor>(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
                ApplyLineProperties(ref entry._spPr, new System.Nullable<GrapeCity.Core.SchemeThemeColors>(GrapeCity.Core.SchemeThemeColors.Text1), new System.Nullable<double>(0.35), new System.Nullable<double>(0.65), default(System.Nullable<double>), new System.Nullable<double>(9525), default(System.Nullable<GrapeCity.Drawing.LineCap>), default(System.Nullable<GrapeCity.Drawing.LineStyle>), default(System.Nullable<GrapeCity.Drawing.PenAlignment>), default(System.Nullable<GrapeCity.Drawing.LineJoin>), default(System.Nullable<GrapeCity.Drawing.DashStyle>), default(System.Nullable<double>), default(System.Nullable<long>), default(System.Nullable<double>), default(System.Nullable<double>));
                entries[18] = entry;
                // Entry 19 is set up the same way as entry 0.
                SetStyleEntry(ref entry, 0, 0, 0, (ThemeFont)(byte)2, new System.Nullable<GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new System.Nullable<double>(0.5), new System.Nullable<double>(0.5), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>))), StyleEntryModifier.None);
                entry._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 9d, Kerning = 1200};
                entry._defRPr.Effects._innerArray = default(GrapeCity.Drawing.Effects.Effect[]);
                entries[19] = entry;
                // One object fills two slots. Both 20 and 21 hold it, so any later change made
                // through either index shows in both. Storing 21 before 20 makes no difference to
                // the result.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new System.Nullable<GrapeCity.Core.SchemeColor>(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
                entries[21] = entry;
                entries[20] = entry;
                // Entry 22: size 9 text in the 0.65 and 0.35 pair, the same as entry 26.
                SetStyleEntry(ref entry, 0, 0, 0, (ThemeFont)(byte)2, new System.Nullable<GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new System.Nullable<double>(0.65), new System.Nullable<double>(0.35), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>))), StyleEntryModifier.None);
                entry._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 9d, Kerning = 1200};
                entry._defRPr.Effects._innerArray = default(GrapeCity.Drawing.Effects.Effect[]);
                entries[22] = entry;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new System.Nullable<GrapeCity.Core.SchemeColor>(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
                ApplyLineProperties(ref entry._spPr, new System.Nullable<GrapeCity.Core.SchemeThemeColors>(GrapeCity.Core.SchemeThemeColors.Text1), new System.Nullable<double>(0.35), new System.Nullable<double>(0.65), default(System.Nullable<double>), new System.Nullable<double>(9525), default(System.Nullable<GrapeCity.Drawing.LineCap>), default(System.Nullable<GrapeCity.Drawing.LineStyle>), default(System.Nullable<GrapeCity.Drawing.PenAlignment>), new System.Nullable<GrapeCity.Drawing.LineJoin>((GrapeCity.Drawing.LineJoin)(byte)1), default(System.Nullable<GrapeCity.Drawing.DashStyle>), default(System.Nullable<double>), default(System.Nullable<long>), default(System.Nullable<double>), default(System.Nullable<double>));
                entries[23] = entry;
                // Entry 24 has the largest text in the table: size 18, bold, all capitals, kerning
                // 1200 and baseline 0.
                SetStyleEntry(ref entry, 0, 0, 0, (ThemeFont)(byte)2, new System.Nullable<GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new System.Nullable<double>(0.65), new System.Nullable<double>(0.35), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>))), StyleEntryModifier.None);
                entry._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 18d, Bold = true, Kerning = 1200, Capitalization = GrapeCity.Drawing.TextCaps.All, Baseline = 0d};
                entry._defRPr.Effects._innerArray = default(GrapeCity.Drawing.Effects.Effect[]);
                entries[24] = entry;
                // Entry 25: Dark1 font and a recolored line reference, with a PhColor line of
                // width 15875 and cap byte 0.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new System.Nullable<GrapeCity.Core.SchemeColor>(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
                entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
                ApplyLineProperties(ref entry._spPr, new System.Nullable<GrapeCity.Core.SchemeThemeColors>(GrapeCity.Core.SchemeThemeColors.PhColor), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), new System.Nullable<double>(15875), new System.Nullable<GrapeCity.Drawing.LineCap>((GrapeCity.Drawing.LineCap)(byte)0), default(System.Nullable<GrapeCity.Drawing.LineStyle>), default(System.Nullable<GrapeCity.Drawing.PenAlignment>), default(System.Nullable<GrapeCity.Drawing.LineJoin>), default(System.Nullable<GrapeCity.Drawing.DashStyle>), default(System.Nullable<double>), default(System.Nullable<long>), default(System.Nullable<double>), default(System.Nullable<double>));
                entries[25] = entry;
                // Entry 26 repeats entry 22.
                SetStyleEntry(ref entry, 0, 0, 0, (ThemeFont)(byte)2, new System.Nullable<GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new System.Nullable<double>(0.65), new System.Nullable<double>(0.35), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>))), StyleEntryModifier.None);
                entry._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 9d, Kerning = 1200};
                entry._defRPr.Effects._innerArray = default(GrapeCity.Drawing.Effects.Effect[]);
                entries[26] = entry;
                // Entry 27: a Text1 line with the pair 0.65 and 0.35 at width 9525, and a solid
                // Light1 fill with no transforms.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new System.Nullable<GrapeCity.Core.SchemeColor>(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
                ApplyLineProperties(ref entry._spPr, new System.Nullable<GrapeCity.Core.SchemeThemeColors>(GrapeCity.Core.SchemeThemeColors.Text1), new System.Nullable<double>(0.65), new System.Nullable<double>(0.35), default(System.Nullable<double>), new System.Nullable<double>(9525), default(System.Nullable<GrapeCity.Drawing.LineCap>), default(System.Nullable<GrapeCity.Drawing.LineStyle>), default(System.Nullable<GrapeCity.Drawing.PenAlignment>), default(System.Nullable<GrapeCity.Drawing.LineJoin>), default(System.Nullable<GrapeCity.Drawing.DashStyle>), default(System.Nullable<double>), default(System.Nullable<long>), default(System.Nullable<double>), default(System.Nullable<double>));
                entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
                entries[27] = entry;
                // Entry 28: size 9 text with Spacing 20 and baseline 0. It is the only entry that
                // sets Spacing.
                SetStyleEntry(ref entry, 0, 0, 0, (ThemeFont)(byte)2, new System.Nullable<GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new System.Nullable<double>(0.65), new System.Nullable<double>(0.35), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>), default(System.Nullable<double>))), StyleEntryModifier.None);
                entry._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 9d, Kerning = 1200, Spacing = 20, Baseline = 0d};
                entry._defRPr.Effects._innerArray = default(GrapeCity.Drawing.Effects.Effect[]);
                entries[28] = entry;
                // Entry 29: a plain Dark1 entry with no further changes, like entry 14.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new System.Nullable<GrapeCity.Core.SchemeColor>(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
                entries[29] = entry;
                // The array is attached last, so the style is returned only once all 30 slots are
                // filled.
                style.styleEntries = entries;
                // Each call constructs a new style and returns it directly; nothing in this method
                // keeps a copy.
                return style;
        }
    }
}
