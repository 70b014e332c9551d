/*
 * Builds a preset shape's guide formulas, connection sites, text rectangle and two drawing paths
 * inside a ShapeProperties object. Each guide goes into the shared guide storage, which returns a
 * ushort index. That index is also appended to the shape's guide list and can be passed as an
 * operand to later guides, connection sites, the text rectangle and path commands. Because later
 * guides name earlier ones by index, the order of the Add calls is part of the result. The first
 * path is a closed outline built through AddSwingArcGuides, and the second, unfilled path reuses
 * the arc guide indices those calls return.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Drawing
{
    public partial class Shape : DrawingObject, IThreeDFormat, IShapeAdjustHandles, IShape, IShapeBase, IDrawingObject, IGroupShapes, IReadonlyArray<ConnectionShape>, IShapeConnectionSites, IControlFormat, IShapeAppearance
    {
        /// <summary>
        /// Works on the passed properties in place and returns nothing. It adds to the guide
        /// storage, guide list, connection site list and path list and sets the text rectangle, and
        /// it clears none of these first.
        /// </summary>
        private static void InitializePresetGeometry2(ShapeProperties properties)
        {
            // The ref locals alias the fields of properties, so every Add below updates properties
            // itself. When the field types are value types, plain locals would receive copies and
            // the additions would be lost.
            ref ShapeGuideStorage guideStorage = ref properties._shapeGuideStorage;
            ref DynamicArray<ushort> guides = ref properties._shapeGuides;
            // The four inset guides use the multiply-divide formula with a literal over 21600.
            // insetLeft, insetRight, g27 and g29 take operand 65534, and the others take 65533. As
            // fractions, 2977/21600 is about 0.138 and 17087/21600 about 0.791.
            ushort insetLeft = guideStorage.Add(new ShapeGuide("il", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, 65534, 2977.0, 21600.0));
            guides.Add(insetLeft);
            ushort insetTop = guideStorage.Add(new ShapeGuide("it", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, 65533, 3262.0, 21600.0));
            guides.Add(insetTop);
            ushort insetRight = guideStorage.Add(new ShapeGuide("ir", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, 65534, 17087.0, 21600.0));
            guides.Add(insetRight);
            ushort insetBottom = guideStorage.Add(new ShapeGuide("ib", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, 65533, 17337.0, 21600.0));
            guides.Add(insetBottom);
            // g27 through g30 are read only by the four connection sites below and by neither
            // path.
            ushort g27 = guideStorage.Add(new ShapeGuide("g27", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, 65534, 67.0, 21600.0));
            guides.Add(g27);
            ushort g28 = guideStorage.Add(new ShapeGuide("g28", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, 65533, 21577.0, 21600.0));
            guides.Add(g28);
            ushort g29 = guideStorage.Add(new ShapeGuide("g29", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, 65534, 21582.0, 21600.0));
            guides.Add(g29);
            ushort g30 = guideStorage.Add(new ShapeGuide("g30", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, 65533, 1235.0, 21600.0));
            guides.Add(g30);
            // scaleX and scaleY divide their operand by 43200, the same value given to each path's
            // _width and _height. Both are passed to every AddSwingArcGuides and AddArcPath call
            // in this method.
            ushort scaleX = guideStorage.Add(new ShapeGuide("scaleX", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, 65534, 1.0, 43200.0));
            guides.Add(scaleX);
            ushort scaleY = guideStorage.Add(new ShapeGuide("scaleY", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, 65533, 1.0, 43200.0));
            guides.Add(scaleY);
            // Each site mixes fixed values with guide indices: the first uses g29, the second g28,
            // the third g27 and the fourth g30. The variables hold the indices returned by
            // storage, so the sites stay correct as long as those guides are added before this
            // point.
            ref DynamicArray<ConnectionSite> sites = ref properties._connectionSites;
            sites.Add(new ConnectionSite(0.0, g29, 65528));
            sites.Add(new ConnectionSite(65520, 65527, g28));
            sites.Add(new ConnectionSite(65522, g27, 65528));
            sites.Add(new ConnectionSite(65526, 65527, g30));
            // The text rectangle is built from the four inset guide indices rather than from
            // computed coordinates.
            properties._textRect = new AdjRect(insetLeft, insetTop, insetRight, insetBottom);
            // First path. It starts from DefaultPreset with a 43200 by 43200 size and keeps its
            // default fill and extrusion settings, unlike the second path.
            Geometry preset = Geometry.DefaultPreset;
            preset._width = 43200.0;
            preset._height = 43200.0;
            // The outline begins at the fixed point (3900, 14370). The same two literals reappear
            // in startX1/startY1 and moveEX1/moveEY1 of the second path.
            preset.MoveTo(3900.0, 14370.0);
            ushort arc1X1;
            ushort arc1Y1;
            ushort arc1X2;
            ushort arc1Y2;
            // Each AddSwingArcGuides call receives the path, guide list and guide storage by ref,
            // along with four leading literals and one trailing literal. It returns four guide
            // indices through out parameters. The second path reads many of these indices, so all
            // eleven calls must run before it is built.
            AddSwingArcGuides(6753.0, 9190.0, -11429249.0, 7426832.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY, out arc1X1, out arc1Y1, out arc1X2, out arc1Y2, 1585770.0);
            ushort arc2X1;
            ushort arc2Y1;
            ushort arc2X2;
            ushort arc2Y2;
            AddSwingArcGuides(5333.0, 7267.0, -8646143.0, 5396714.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY, out arc2X1, out arc2Y1, out arc2X2, out arc2Y2, 0.0);
            ushort arc3X1;
            ushort arc3Y1;
            ushort arc3X2;
            ushort arc3Y2;
            AddSwingArcGuides(4365.0, 5945.0, -8748475.0, 5983381.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY, out arc3X1, out arc3Y1, out arc3X2, out arc3Y2, 844866.0);
            ushort arc4X1;
            ushort arc4Y1;
            ushort arc4X2;
            ushort arc4Y2;
            AddSwingArcGuides(4857.0, 6595.0, -7859164.0, 7034504.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY, out arc4X1, out arc4Y1, out arc4X2, out arc4Y2, 1844866.0);
            ushort arc5X1;
            ushort arc5Y1;
            ushort arc5X2;
            ushort arc5Y2;
            AddSwingArcGuides(5333.0, 7273.0, -4722533.0, 6541615.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY, out arc5X1, out arc5Y1, out arc5X2, out arc5Y2, 0.0);
            ushort arc6X1;
            ushort arc6Y1;
            ushort arc6X2;
            ushort arc6Y2;
            AddSwingArcGuides(6775.0, 9220.0, -2776035.0, 7816140.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY, out arc6X1, out arc6Y1, out arc6X2, out arc6Y2, 0.0);
            ushort arc7X1;
            ushort arc7Y1;
            ushort arc7X2;
            ushort arc7Y2;
            // The trailing literal 4255042 is also the last literal of the seventh AddArcPath call
            // in the second path, and the first two literals (5785, 7867) match as well.
            AddSwingArcGuides(5785.0, 7867.0, 37501.0, 6842000.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY, out arc7X1, out arc7Y1, out arc7X2, out arc7Y2, 4255042.0);
            ushort arc8X1;
            ushort arc8Y1;
            ushort arc8X2;
            ushort arc8Y2;
            AddSwingArcGuides(6752.0, 9215.0, 1347096.0, 6910353.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY, out arc8X1, out arc8Y1, out arc8X2, out arc8Y2, 844866.0);
            ushort arc9X1;
            ushort arc9Y1;
            ushort arc9X2;
            ushort arc9Y2;
            AddSwingArcGuides(7720.0, 10543.0, 3974558.0, 4542661.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY, out arc9X1, out arc9Y1, out arc9X2, out arc9Y2, 0.0);
            ushort arc10X1;
            ushort arc10Y1;
            ushort arc10X2;
            ushort arc10Y2;
            AddSwingArcGuides(4360.0, 5918.0, -16496525.0, 8804134.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY, out arc10X1, out arc10Y1, out arc10X2, out arc10Y2, 686848.0);
            ushort arc11X1;
            ushort arc11Y1;
            ushort arc11X2;
            ushort arc11Y2;
            AddSwingArcGuides(4345.0, 5945.0, -14809710.0, 9151131.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY, out arc11X1, out arc11Y1, out arc11X2, out arc11Y2, 1585770.0);
            // Close ends the first path. It is then stored in properties._paths before the preset
            // variable is reused.
            preset.Close();
            properties._paths.Add(ref preset);
            // Second path. The variable is reassigned from DefaultPreset and given the same 43200
            // size, and this path gets no Close call.
            preset = Geometry.DefaultPreset;
            preset._width = 43200.0;
            preset._height = 43200.0;
            // startX1 and startY1 combine arc1's first out indices with the starting literals 3900
            // and 14370.
            ushort startX1 = guideStorage.Add(new ShapeGuide("startX1", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, arc1X1, 3900.0, 0.0));
            guides.Add(arc1X1);
            ushort startY1 = guideStorage.Add(new ShapeGuide("startY1", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, arc1Y1, 14370.0, 0.0));
            guides.Add(arc1Y1);
            preset.MoveTo(startX1, startY1);
            // This call shares 6753, 9190 and the final 1585770 with the arc1 guide call. Its
            // third literal plus its fourth gives that call's third: -13015019 + 1585770 =
            // -11429249.
            AddArcPath(6753.0, 9190.0, -13015019.0, 1585770.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY);
            ushort moveEX1 = guideStorage.Add(new ShapeGuide("moveEX1", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, 3900.0, arc1X2, 0.0));
            guides.Add(moveEX1);
            ushort moveEY1 = guideStorage.Add(new ShapeGuide("moveEY1", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, 14370.0, 0.0, arc1Y2));
            guides.Add(moveEY1);
            preset.MoveTo(moveEX1, moveEY1);
            // A second arc with arc1's 6753 and 9190 literals, drawn from the moveEX1/moveEY1
            // point.
            AddArcPath(6753.0, 9190.0, -4002417.0, 686848.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY);
            // From here on, each position guide takes the previous moveEX/moveEY guide as an
            // operand, so the points form a chain. moveEX2 depends on moveEX1 and arc2X2, moveEX3
            // on moveEX2 and arc3X2, and so on. A guide must be added after every guide it names.
            ushort moveEX2 = guideStorage.Add(new ShapeGuide("moveEX2", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEX1, arc2X2, 0.0));
            guides.Add(moveEX2);
            ushort moveEY2 = guideStorage.Add(new ShapeGuide("moveEY2", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEY1, 0.0, arc2Y2));
            guides.Add(moveEY2);
            // startX3 and startY3 set where the third arc begins, built from moveEX2/moveEY2 and
            // arc3's first out indices.
            ushort startX3 = guideStorage.Add(new ShapeGuide("startX3", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEX2, 0.0, arc3X1));
            guides.Add(startX3);
            ushort startY3 = guideStorage.Add(new ShapeGuide("startY3", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEY2, arc3Y1, 0.0));
            guides.Add(startY3);
            preset.MoveTo(startX3, startY3);
            // Same pattern as the first arc: -9593341 + 844866 = -8748475, the third literal of
            // the arc3 guide call, and 844866 is also that call's trailing literal.
            AddArcPath(4365.0, 5945.0, -9593341.0, 844866.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY);
            ushort moveEX3 = guideStorage.Add(new ShapeGuide("moveEX3", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEX2, arc3X2, 0.0));
            guides.Add(moveEX3);
            ushort moveEY3 = guideStorage.Add(new ShapeGuide("moveEY3", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEY2, 0.0, arc3Y2));
            guides.Add(moveEY3);
            ushort startX4 = guideStorage.Add(new ShapeGuide("startX4", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEX3, 0.0, arc4X1));
            guides.Add(startX4);
            ushort startY4 = guideStorage.Add(new ShapeGuide("startY4", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEY3, arc4Y1, 0.0));
            guides.Add(startY4);
            preset.MoveTo(startX4, startY4);
            // -9704030 + 1844866 = -7859164, matching the arc4 guide call's third literal.
            AddArcPath(4857.0, 6595.0, -9704030.0, 1844866.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY);
            ushort moveEX4 = guideStorage.Add(new ShapeGuide("moveEX4", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEX3, arc4X2, 0.0));
            guides.Add(moveEX4);
            ushort moveEY4 = guideStorage.Add(new ShapeGuide("moveEY4", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEY3, arc4Y2, 0.0));
            guides.Add(moveEY4);
            // A second arc with arc4's 4857 and 6595 literals, started from moveEX4/moveEY4, which
            // fold in arc4's second pair of out indices.
            preset.MoveTo(moveEX4, moveEY4);
            AddArcPath(4857.0, 6595.0, -824660.0, 1091722.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY);
            ushort moveEX5 = guideStorage.Add(new ShapeGuide("moveEX5", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEX4, arc5X2, 0.0));
            guides.Add(moveEX5);
            ushort moveEY5 = guideStorage.Add(new ShapeGuide("moveEY5", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEY4, arc5Y2, 0.0));
            guides.Add(moveEY5);
            preset.MoveTo(moveEX5, moveEY5);
            // Uses arc5's 5333 and 7273 literals, starting from moveEX5/moveEY5, which take arc5X2
            // and arc5Y2 as operands.
            AddArcPath(5333.0, 7273.0, 1819082.0, 1665090.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY);
            ushort moveEX6 = guideStorage.Add(new ShapeGuide("moveEX6", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEX5, 0.0, arc6X2));
            guides.Add(moveEX6);
            ushort moveEY6 = guideStorage.Add(new ShapeGuide("moveEY6", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEY5, arc6Y2, 0.0));
            guides.Add(moveEY6);
            // moveEX6 and moveEY6 serve here as a move target and then as operands of
            // startX7/startY7, which set the start of the seventh arc.
            preset.MoveTo(moveEX6, moveEY6);
            ushort startX7 = guideStorage.Add(new ShapeGuide("startX7", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEX6, 0.0, arc7X1));
            guides.Add(startX7);
            ushort startY7 = guideStorage.Add(new ShapeGuide("startY7", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEY6, 0.0, arc7Y1));
            guides.Add(startY7);
            preset.MoveTo(startX7, startY7);
            // -4217541 + 4255042 = 37501, the third literal of the arc7 guide call.
            AddArcPath(5785.0, 7867.0, -4217541.0, 4255042.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY);
            ushort moveEX7 = guideStorage.Add(new ShapeGuide("moveEX7", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEX6, 0.0, arc7X2));
            guides.Add(moveEX7);
            ushort moveEY7 = guideStorage.Add(new ShapeGuide("moveEY7", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEY6, arc7Y2, 0.0));
            guides.Add(moveEY7);
            preset.MoveTo(moveEX7, moveEY7);
            ushort startX8 = guideStorage.Add(new ShapeGuide("startX8", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEX7, arc8X1, 0.0));
            guides.Add(startX8);
            ushort startY8 = guideStorage.Add(new ShapeGuide("startY8", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEY7, 0.0, arc8Y1));
            guides.Add(startY8);
            preset.MoveTo(startX8, startY8);
            // 502230 + 844866 = 1347096, the third literal of the arc8 guide call.
            AddArcPath(6752.0, 9215.0, 502230.0, 844866.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY);
            ushort moveEX8 = guideStorage.Add(new ShapeGuide("moveEX8", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEX7, 0.0, arc8X2));
            guides.Add(moveEX8);
            ushort moveEY8 = guideStorage.Add(new ShapeGuide("moveEY8", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEY7, arc8Y2, 0.0));
            guides.Add(moveEY8);
            preset.MoveTo(moveEX8, moveEY8);
            // A second arc with arc8's 6752 and 9215 literals, drawn from moveEX8/moveEY8.
            AddArcPath(6752.0, 9215.0, 8257449.0, 959901.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY);
            ushort moveEX9 = guideStorage.Add(new ShapeGuide("moveEX9", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEX8, 0.0, arc9X2));
            guides.Add(moveEX9);
            ushort moveEY9 = guideStorage.Add(new ShapeGuide("moveEY9", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEY8, 0.0, arc9Y2));
            guides.Add(moveEY9);
            preset.MoveTo(moveEX9, moveEY9);
            ushort startX10 = guideStorage.Add(new ShapeGuide("startX10", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEX9, arc10X1, 0.0));
            guides.Add(startX10);
            ushort startY10 = guideStorage.Add(new ShapeGuide("startY10", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEY9, 0.0, arc10Y1));
            guides.Add(startY10);
            preset.MoveTo(startX10, startY10);
            // -17183373 + 686848 = -16496525, the third literal of the arc10 guide call.
            AddArcPath(4360.0, 5918.0, -17183373.0, 686848.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY);
            ushort moveEX10 = guideStorage.Add(new ShapeGuide("moveEX10", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEX9, 0.0, arc10X2));
            guides.Add(moveEX10);
            ushort moveEY10 = guideStorage.Add(new ShapeGuide("moveEY10", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEY9, 0.0, arc10Y2));
            guides.Add(moveEY10);
            preset.MoveTo(moveEX10, moveEY10);
            ushort startX11 = guideStorage.Add(new ShapeGuide("startX11", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEX10, arc11X1, 0.0));
            guides.Add(startX11);
            ushort startY11 = guideStorage.Add(new ShapeGuide("startY11", GrapeCity.Spreadsheet.Drawing.ShapeGuide.Formula.MultiplyDivide, moveEY10, arc11Y1, 0.0));
            guides.Add(startY11);
            preset.MoveTo(startX11, startY11);
            // -16395480 + 1585770 = -14809710, matching the arc11 guide call's third literal. This
            // closes the chain that started at moveEX1/moveEY1.
            AddArcPath(4345.0, 5945.0, -16395480.0, 1585770.0, ref guides, ref guideStorage, ref preset, scaleX, scaleY);
            // With extrusion off and fill mode None, this path is neither extruded nor filled,
            // whereas the first path keeps DefaultPreset's values for both.
            preset._3dExtrusion = false;
            preset._fillMode = GeometryFillMode.None;
            // Added after the first path, so it is the second of the two entries this method puts
            // into properties._paths.
            properties._paths.Add(ref preset);
        }
    }
}
