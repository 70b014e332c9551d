using GrapeCity.CalcEngine;
using static GrapeCity.Spreadsheet.Drawing.ShapeGuideStorage;

namespace GrapeCity.Spreadsheet.Drawing
{
    // The preset builders GetBuiltinShapeProperties (Shape.cs) names, each the shape's definition in the DrawingML preset
    // shape definitions: adjust values, guides, handles, connection sites, text rectangle and paths, in that order.
    public partial class Shape
    {
        static ushort Guide(ShapeProperties properties, ShapeGuide guide)
        {
            ushort id = properties._shapeGuideStorage.Add(guide);
            properties._shapeGuides.Add(id);
            return id;
        }

        static ushort Adjust(ShapeProperties properties, string name, double value)
        {
            ushort id = properties._shapeGuideStorage.Add(new ShapeGuide(name, ShapeGuide.Formula.val, value));
            properties._adjustValues.Add(id);
            return id;
        }

        /// <summary>octagon: the corners cut by adj of the short side.</summary>
        static void PrepareOctagonPresetGeometry(ShapeProperties properties)
        {
            ushort adj = Adjust(properties, "adj", 29289d);
            ushort a = Guide(properties, new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, adj, BLOCK_ARC_SIZE_ADJUSTMENT));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a, SHAPE_GUIDE_ADJUSTMENT));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, x1));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, 0d, x1));
            ushort il = Guide(properties, new ShapeGuide("il", ShapeGuide.Formula.MultiplyDivide, x1, 1d, 2d));
            ushort ir = Guide(properties, new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, il));
            ushort ib = Guide(properties, new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, 0d, il));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, x1, SHAPE_GUIDE_T, true));

            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, x1));
            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, y2));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, x2, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, x1, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, y2));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, x1));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, x1, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, x2, SHAPE_GUIDE_T));
            properties._textRect = new AdjRect(il, il, ir, ib);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, x1);
            path.LineTo(x1, SHAPE_GUIDE_T);
            path.LineTo(x2, SHAPE_GUIDE_T);
            path.LineTo(SHAPE_GUIDE_R, x1);
            path.LineTo(SHAPE_GUIDE_R, y2);
            path.LineTo(x2, SHAPE_GUIDE_B);
            path.LineTo(x1, SHAPE_GUIDE_B);
            path.LineTo(SHAPE_GUIDE_L, y2);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>chevron: the point and the notch adj of the short side deep.</summary>
        static void PrepareChevronPresetGeometry(ShapeProperties properties)
        {
            ushort adj = Adjust(properties, "adj", BLOCK_ARC_SIZE_ADJUSTMENT);
            ushort maxAdj = Guide(properties, new ShapeGuide("maxAdj", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_ADJUSTMENT, SHAPE_GUIDE_W, SHAPE_GUIDE_SS));
            ushort a = Guide(properties, new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, adj, maxAdj));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a, SHAPE_GUIDE_ADJUSTMENT));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, x1));
            ushort x3 = Guide(properties, new ShapeGuide("x3", ShapeGuide.Formula.MultiplyDivide, x2, 1d, 2d));
            ushort dx = Guide(properties, new ShapeGuide("dx", ShapeGuide.Formula.AddSubtract, x2, 0d, x1));
            ushort il = Guide(properties, new ShapeGuide("il", ShapeGuide.Formula.IfElse, dx, x1, SHAPE_GUIDE_L));
            ushort ir = Guide(properties, new ShapeGuide("ir", ShapeGuide.Formula.IfElse, dx, x2, SHAPE_GUIDE_R));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0d, maxAdj, x2, SHAPE_GUIDE_T, true));

            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, x3, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, x1, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, x3, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, SHAPE_GUIDE_VC));
            properties._textRect = new AdjRect(il, SHAPE_GUIDE_T, ir, SHAPE_GUIDE_B);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, SHAPE_GUIDE_T);
            path.LineTo(x2, SHAPE_GUIDE_T);
            path.LineTo(SHAPE_GUIDE_R, SHAPE_GUIDE_VC);
            path.LineTo(x2, SHAPE_GUIDE_B);
            path.LineTo(SHAPE_GUIDE_L, SHAPE_GUIDE_B);
            path.LineTo(x1, SHAPE_GUIDE_VC);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>pentagon: the regular pentagon, hf and vf stretching it to fill the box.</summary>
        static void PreparePentagonPresetGeometry(ShapeProperties properties)
        {
            ushort hf = Adjust(properties, "hf", 105146d);
            ushort vf = Adjust(properties, "vf", 110557d);
            ushort swd2 = Guide(properties, new ShapeGuide("swd2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_WD2, hf, SHAPE_GUIDE_ADJUSTMENT));
            ushort shd2 = Guide(properties, new ShapeGuide("shd2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_HD2, vf, SHAPE_GUIDE_ADJUSTMENT));
            ushort svc = Guide(properties, new ShapeGuide("svc", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_VC, vf, SHAPE_GUIDE_ADJUSTMENT));
            ushort dx1 = Guide(properties, new ShapeGuide("dx1", ShapeGuide.Formula.cos, swd2, 1080000d));
            ushort dx2 = Guide(properties, new ShapeGuide("dx2", ShapeGuide.Formula.cos, swd2, 18360000d));
            ushort dy1 = Guide(properties, new ShapeGuide("dy1", ShapeGuide.Formula.sin, shd2, 1080000d));
            ushort dy2 = Guide(properties, new ShapeGuide("dy2", ShapeGuide.Formula.sin, shd2, 18360000d));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, 0d, dx1));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, 0d, dx2));
            ushort x3 = Guide(properties, new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, dx2, 0d));
            ushort x4 = Guide(properties, new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, dx1, 0d));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, svc, 0d, dy1));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, svc, 0d, dy2));
            ushort it = Guide(properties, new ShapeGuide("it", ShapeGuide.Formula.MultiplyDivide, y1, dx2, dx1));

            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, SHAPE_GUIDE_HC, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, x1, y1));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, x2, y2));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, x3, y2));
            properties._connectionSites.Add(new ConnectionSite(0d, x4, y1));
            properties._textRect = new AdjRect(x2, it, x3, y2);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(x1, y1);
            path.LineTo(SHAPE_GUIDE_HC, SHAPE_GUIDE_T);
            path.LineTo(x4, y1);
            path.LineTo(x3, y2);
            path.LineTo(x2, y2);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>leftArrow: the shaft adj1 of the height thick, the head adj2 of the short side long.</summary>
        static void PrepareLeftArrowPresetGeometry(ShapeProperties properties)
        {
            ushort adj1 = Adjust(properties, "adj1", BLOCK_ARC_SIZE_ADJUSTMENT);
            ushort adj2 = Adjust(properties, "adj2", BLOCK_ARC_SIZE_ADJUSTMENT);
            ushort maxAdj2 = Guide(properties, new ShapeGuide("maxAdj2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_ADJUSTMENT, SHAPE_GUIDE_W, SHAPE_GUIDE_SS));
            ushort a1 = Guide(properties, new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, SHAPE_GUIDE_ADJUSTMENT));
            ushort a2 = Guide(properties, new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, maxAdj2));
            ushort dx2 = Guide(properties, new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a2, SHAPE_GUIDE_ADJUSTMENT));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_L, dx2, 0d));
            ushort dy1 = Guide(properties, new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, a1, 200000d));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, 0d, dy1));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, dy1, 0d));
            ushort dx1 = Guide(properties, new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, y1, dx2, SHAPE_GUIDE_HD2));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, x2, 0d, dx1));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, SHAPE_GUIDE_ADJUSTMENT, SHAPE_GUIDE_R, y1, false));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, maxAdj2, x2, SHAPE_GUIDE_T, true));

            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, x2, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, x2, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, SHAPE_GUIDE_VC));
            properties._textRect = new AdjRect(x1, y1, SHAPE_GUIDE_R, y2);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, SHAPE_GUIDE_VC);
            path.LineTo(x2, SHAPE_GUIDE_T);
            path.LineTo(x2, y1);
            path.LineTo(SHAPE_GUIDE_R, y1);
            path.LineTo(SHAPE_GUIDE_R, y2);
            path.LineTo(x2, y2);
            path.LineTo(x2, SHAPE_GUIDE_B);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>leftRightArrow: a head at each end, adj2 of the short side long, the shaft adj1 of the height thick.</summary>
        static void PrepareLeftRightArrowPresetGeometry(ShapeProperties properties)
        {
            ushort adj1 = Adjust(properties, "adj1", BLOCK_ARC_SIZE_ADJUSTMENT);
            ushort adj2 = Adjust(properties, "adj2", BLOCK_ARC_SIZE_ADJUSTMENT);
            ushort maxAdj2 = Guide(properties, new ShapeGuide("maxAdj2", ShapeGuide.Formula.MultiplyDivide, BLOCK_ARC_SIZE_ADJUSTMENT, SHAPE_GUIDE_W, SHAPE_GUIDE_SS));
            ushort a1 = Guide(properties, new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, SHAPE_GUIDE_ADJUSTMENT));
            ushort a2 = Guide(properties, new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, maxAdj2));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a2, SHAPE_GUIDE_ADJUSTMENT));
            ushort x3 = Guide(properties, new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, x2));
            ushort dy = Guide(properties, new ShapeGuide("dy", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, a1, 200000d));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, 0d, dy));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, dy, 0d));
            ushort dx1 = Guide(properties, new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, y1, x2, SHAPE_GUIDE_HD2));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, x2, 0d, dx1));
            ushort x4 = Guide(properties, new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, x3, dx1, 0d));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, SHAPE_GUIDE_ADJUSTMENT, x3, y1, false));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, maxAdj2, x2, SHAPE_GUIDE_T, true));

            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, SHAPE_GUIDE_HC, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, SHAPE_GUIDE_HC, SHAPE_GUIDE_T));
            properties._textRect = new AdjRect(x1, y1, x4, y2);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, SHAPE_GUIDE_VC);
            path.LineTo(x2, SHAPE_GUIDE_T);
            path.LineTo(x2, y1);
            path.LineTo(x3, y1);
            path.LineTo(x3, SHAPE_GUIDE_T);
            path.LineTo(SHAPE_GUIDE_R, SHAPE_GUIDE_VC);
            path.LineTo(x3, SHAPE_GUIDE_B);
            path.LineTo(x3, y2);
            path.LineTo(x2, y2);
            path.LineTo(x2, SHAPE_GUIDE_B);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>mathPlus: arms adj1 of the short side thick, reaching 73490/100000 of the width and height.</summary>
        static void PrepareMathPlusPresetGeometry(ShapeProperties properties)
        {
            ushort adj1 = Adjust(properties, "adj1", 23520d);
            ushort a1 = Guide(properties, new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, 73490d));
            ushort dx1 = Guide(properties, new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, 73490d, 200000d));
            ushort dy1 = Guide(properties, new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, 73490d, 200000d));
            ushort dx2 = Guide(properties, new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a1, 200000d));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, 0d, dx1));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, 0d, dx2));
            ushort x3 = Guide(properties, new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, dx2, 0d));
            ushort x4 = Guide(properties, new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, dx1, 0d));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, 0d, dy1));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, 0d, dx2));
            ushort y3 = Guide(properties, new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, dx2, 0d));
            ushort y4 = Guide(properties, new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, dy1, 0d));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, 73490d, SHAPE_GUIDE_L, y2, true));

            properties._connectionSites.Add(new ConnectionSite(0d, x4, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, SHAPE_GUIDE_HC, y4));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, x1, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, SHAPE_GUIDE_HC, y1));
            properties._textRect = new AdjRect(x1, y2, x4, y3);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(x1, y2);
            path.LineTo(x2, y2);
            path.LineTo(x2, y1);
            path.LineTo(x3, y1);
            path.LineTo(x3, y2);
            path.LineTo(x4, y2);
            path.LineTo(x4, y3);
            path.LineTo(x3, y3);
            path.LineTo(x3, y4);
            path.LineTo(x2, y4);
            path.LineTo(x2, y3);
            path.LineTo(x1, y3);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>leftBracket: the ends rounded adj of the short side; filled unstroked, then the open outline.</summary>
        static void PrepareLeftBracketPresetGeometry(ShapeProperties properties)
        {
            ushort adj = Adjust(properties, "adj", 8333d);
            ushort maxAdj = Guide(properties, new ShapeGuide("maxAdj", ShapeGuide.Formula.MultiplyDivide, BLOCK_ARC_SIZE_ADJUSTMENT, SHAPE_GUIDE_H, SHAPE_GUIDE_SS));
            ushort a = Guide(properties, new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, adj, maxAdj));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a, SHAPE_GUIDE_ADJUSTMENT));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, 0d, y1));
            ushort dx1 = Guide(properties, new ShapeGuide("dx1", ShapeGuide.Formula.cos, SHAPE_GUIDE_W, 2700000d));
            ushort dy1 = Guide(properties, new ShapeGuide("dy1", ShapeGuide.Formula.sin, y1, 2700000d));
            ushort il = Guide(properties, new ShapeGuide("il", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, dx1));
            ushort it = Guide(properties, new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, y1, 0d, dy1));
            ushort ib = Guide(properties, new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, dy1, y1));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0d, maxAdj, SHAPE_GUIDE_L, y1, false));

            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, SHAPE_GUIDE_R, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, SHAPE_GUIDE_R, SHAPE_GUIDE_B));
            properties._textRect = new AdjRect(il, it, SHAPE_GUIDE_R, ib);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_R, SHAPE_GUIDE_B);
            path.ArcTo(SHAPE_GUIDE_W, y1, SHAPE_GUIDE_CD4, SHAPE_GUIDE_CD4);
            path.LineTo(SHAPE_GUIDE_L, y1);
            path.ArcTo(SHAPE_GUIDE_W, y1, SHAPE_GUIDE_CD2, SHAPE_GUIDE_CD4);
            path.Close();
            path._stroke = false;
            path._3dExtrusion = false;
            properties._paths.Add(ref path);

            path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_R, SHAPE_GUIDE_B);
            path.ArcTo(SHAPE_GUIDE_W, y1, SHAPE_GUIDE_CD4, SHAPE_GUIDE_CD4);
            path.LineTo(SHAPE_GUIDE_L, y1);
            path.ArcTo(SHAPE_GUIDE_W, y1, SHAPE_GUIDE_CD2, SHAPE_GUIDE_CD4);
            path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref path);
        }

        /// <summary>leftBrace: the ends rounded adj1 of the short side, the point at adj2 of the height; filled unstroked, then the open outline.</summary>
        static void PrepareLeftBracePresetGeometry(ShapeProperties properties)
        {
            ushort adj1 = Adjust(properties, "adj1", 8333d);
            ushort adj2 = Adjust(properties, "adj2", BLOCK_ARC_SIZE_ADJUSTMENT);
            ushort a2 = Guide(properties, new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, SHAPE_GUIDE_ADJUSTMENT));
            ushort q1 = Guide(properties, new ShapeGuide("q1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0d, a2));
            ushort q2 = Guide(properties, new ShapeGuide("q2", ShapeGuide.Formula.min, q1, a2));
            ushort q3 = Guide(properties, new ShapeGuide("q3", ShapeGuide.Formula.MultiplyDivide, q2, 1d, 2d));
            ushort maxAdj1 = Guide(properties, new ShapeGuide("maxAdj1", ShapeGuide.Formula.MultiplyDivide, q3, SHAPE_GUIDE_H, SHAPE_GUIDE_SS));
            ushort a1 = Guide(properties, new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, maxAdj1));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a1, SHAPE_GUIDE_ADJUSTMENT));
            ushort y3 = Guide(properties, new ShapeGuide("y3", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, a2, SHAPE_GUIDE_ADJUSTMENT));
            ushort y4 = Guide(properties, new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, y3, y1, 0d));
            ushort dx1 = Guide(properties, new ShapeGuide("dx1", ShapeGuide.Formula.cos, SHAPE_GUIDE_WD2, 2700000d));
            ushort dy1 = Guide(properties, new ShapeGuide("dy1", ShapeGuide.Formula.sin, y1, 2700000d));
            ushort il = Guide(properties, new ShapeGuide("il", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, dx1));
            ushort it = Guide(properties, new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, y1, 0d, dy1));
            ushort ib = Guide(properties, new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, dy1, y1));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, maxAdj1, SHAPE_GUIDE_HC, y1, false));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, SHAPE_GUIDE_ADJUSTMENT, SHAPE_GUIDE_L, y3, false));

            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, SHAPE_GUIDE_R, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, y3));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, SHAPE_GUIDE_R, SHAPE_GUIDE_B));
            properties._textRect = new AdjRect(il, it, SHAPE_GUIDE_R, ib);

            for (int i = 0; i < 2; i++)
            {
                Geometry path = Geometry.DefaultPreset;
                path.MoveTo(SHAPE_GUIDE_R, SHAPE_GUIDE_B);
                path.ArcTo(SHAPE_GUIDE_WD2, y1, SHAPE_GUIDE_CD4, SHAPE_GUIDE_CD4);
                path.LineTo(SHAPE_GUIDE_HC, y4);
                path.ArcTo(SHAPE_GUIDE_WD2, y1, 0d, -5400000d);
                path.ArcTo(SHAPE_GUIDE_WD2, y1, SHAPE_GUIDE_CD4, -5400000d);
                path.LineTo(SHAPE_GUIDE_HC, y1);
                path.ArcTo(SHAPE_GUIDE_WD2, y1, SHAPE_GUIDE_CD2, SHAPE_GUIDE_CD4);
                if (i == 0)
                {
                    // The first path fills the brace's inside unstroked; the second strokes the open outline.
                    path.Close();
                    path._stroke = false;
                    path._3dExtrusion = false;
                }
                else
                {
                    path._fillMode = GeometryFillMode.None;
                }
                properties._paths.Add(ref path);
            }
        }

        /// <summary>cube: the depth adj of the short side; the front face, the darker side, the lighter top, then the outline.</summary>
        static void PrepareCubePresetGeometry(ShapeProperties properties)
        {
            ushort adj = Adjust(properties, "adj", 25000d);
            ushort a = Guide(properties, new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, adj, SHAPE_GUIDE_ADJUSTMENT));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a, SHAPE_GUIDE_ADJUSTMENT));
            ushort y4 = Guide(properties, new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, 0d, y1));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, y4, 1d, 2d));
            ushort y3 = Guide(properties, new ShapeGuide("y3", ShapeGuide.Formula.AddDivide, y1, SHAPE_GUIDE_B, 2d));
            ushort x4 = Guide(properties, new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, y1));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, x4, 1d, 2d));
            ushort x3 = Guide(properties, new ShapeGuide("x3", ShapeGuide.Formula.AddDivide, y1, SHAPE_GUIDE_R, 2d));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0d, SHAPE_GUIDE_ADJUSTMENT, SHAPE_GUIDE_L, y1, false));

            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, x3, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, x2, y1));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, y3));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, x2, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(0d, x4, y3));
            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, y2));
            properties._textRect = new AdjRect(SHAPE_GUIDE_L, y1, x4, SHAPE_GUIDE_B);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, y1);
            path.LineTo(x4, y1);
            path.LineTo(x4, SHAPE_GUIDE_B);
            path.LineTo(SHAPE_GUIDE_L, SHAPE_GUIDE_B);
            path.Close();
            path._stroke = false;
            path._3dExtrusion = false;
            properties._paths.Add(ref path);

            path = Geometry.DefaultPreset;
            path.MoveTo(x4, y1);
            path.LineTo(SHAPE_GUIDE_R, SHAPE_GUIDE_T);
            path.LineTo(SHAPE_GUIDE_R, y4);
            path.LineTo(x4, SHAPE_GUIDE_B);
            path.Close();
            path._stroke = false;
            path._3dExtrusion = false;
            path._fillMode = GeometryFillMode.DarkenLess;
            properties._paths.Add(ref path);

            path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, y1);
            path.LineTo(y1, SHAPE_GUIDE_T);
            path.LineTo(SHAPE_GUIDE_R, SHAPE_GUIDE_T);
            path.LineTo(x4, y1);
            path.Close();
            path._stroke = false;
            path._3dExtrusion = false;
            path._fillMode = GeometryFillMode.LightenLess;
            properties._paths.Add(ref path);

            path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, y1);
            path.LineTo(y1, SHAPE_GUIDE_T);
            path.LineTo(SHAPE_GUIDE_R, SHAPE_GUIDE_T);
            path.LineTo(SHAPE_GUIDE_R, y4);
            path.LineTo(x4, SHAPE_GUIDE_B);
            path.LineTo(SHAPE_GUIDE_L, SHAPE_GUIDE_B);
            path.Close();
            path.MoveTo(SHAPE_GUIDE_L, y1);
            path.LineTo(x4, y1);
            path.LineTo(SHAPE_GUIDE_R, SHAPE_GUIDE_T);
            path.MoveTo(x4, y1);
            path.LineTo(x4, SHAPE_GUIDE_B);
            path._3dExtrusion = false;
            path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref path);
        }

        /// <summary>nonIsoscelesTrapezoid: the top corners inset adj1 (left) and adj2 (right) of the short side.</summary>
        static void PrepareNonIsoscelesTrapezoidPresetGeometry(ShapeProperties properties)
        {
            ushort adj1 = Adjust(properties, "adj1", 25000d);
            ushort adj2 = Adjust(properties, "adj2", 25000d);
            ushort maxAdj = Guide(properties, new ShapeGuide("maxAdj", ShapeGuide.Formula.MultiplyDivide, BLOCK_ARC_SIZE_ADJUSTMENT, SHAPE_GUIDE_W, SHAPE_GUIDE_SS));
            ushort a1 = Guide(properties, new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, maxAdj));
            ushort a2 = Guide(properties, new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, maxAdj));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a1, 200000d));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a1, SHAPE_GUIDE_ADJUSTMENT));
            ushort dx3 = Guide(properties, new ShapeGuide("dx3", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a2, SHAPE_GUIDE_ADJUSTMENT));
            ushort x3 = Guide(properties, new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, dx3));
            ushort x4 = Guide(properties, new ShapeGuide("x4", ShapeGuide.Formula.AddDivide, SHAPE_GUIDE_R, x3, 2d));
            ushort il = Guide(properties, new ShapeGuide("il", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_WD3, a1, maxAdj));
            ushort adjm = Guide(properties, new ShapeGuide("adjm", ShapeGuide.Formula.max, a1, a2));
            ushort it = Guide(properties, new ShapeGuide("it", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_HD3, adjm, maxAdj));
            ushort irt = Guide(properties, new ShapeGuide("irt", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_WD3, a2, maxAdj));
            ushort ir = Guide(properties, new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, irt));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, maxAdj, x2, SHAPE_GUIDE_T, true));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, maxAdj, x3, SHAPE_GUIDE_T, true));

            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, SHAPE_GUIDE_HC, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, x1, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, SHAPE_GUIDE_HC, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(0d, x4, SHAPE_GUIDE_VC));
            properties._textRect = new AdjRect(il, it, ir, SHAPE_GUIDE_B);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, SHAPE_GUIDE_B);
            path.LineTo(x2, SHAPE_GUIDE_T);
            path.LineTo(x3, SHAPE_GUIDE_T);
            path.LineTo(SHAPE_GUIDE_R, SHAPE_GUIDE_B);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>can: the ends ellipses adj of the short side high; the body, the lighter top, then the outline.</summary>
        static void PrepareCanPresetGeometry(ShapeProperties properties)
        {
            ushort adj = Adjust(properties, "adj", 25000d);
            ushort maxAdj = Guide(properties, new ShapeGuide("maxAdj", ShapeGuide.Formula.MultiplyDivide, BLOCK_ARC_SIZE_ADJUSTMENT, SHAPE_GUIDE_H, SHAPE_GUIDE_SS));
            ushort a = Guide(properties, new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, adj, maxAdj));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a, 200000d));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, y1, y1, 0d));
            ushort y3 = Guide(properties, new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, 0d, y1));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0d, maxAdj, SHAPE_GUIDE_HC, y2, false));

            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, SHAPE_GUIDE_HC, y2));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, SHAPE_GUIDE_HC, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, SHAPE_GUIDE_VC));
            properties._textRect = new AdjRect(SHAPE_GUIDE_L, y2, SHAPE_GUIDE_R, y3);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, y1);
            path.ArcTo(SHAPE_GUIDE_WD2, y1, SHAPE_GUIDE_CD2, -10800000d);
            path.LineTo(SHAPE_GUIDE_R, y3);
            path.ArcTo(SHAPE_GUIDE_WD2, y1, 0d, SHAPE_GUIDE_CD2);
            path.Close();
            path._stroke = false;
            properties._paths.Add(ref path);

            path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, y1);
            path.ArcTo(SHAPE_GUIDE_WD2, y1, SHAPE_GUIDE_CD2, SHAPE_GUIDE_CD2);
            path.ArcTo(SHAPE_GUIDE_WD2, y1, 0d, SHAPE_GUIDE_CD2);
            path.Close();
            path._stroke = false;
            path._fillMode = GeometryFillMode.Lighten;
            properties._paths.Add(ref path);

            path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_R, y1);
            path.ArcTo(SHAPE_GUIDE_WD2, y1, 0d, SHAPE_GUIDE_CD2);
            path.ArcTo(SHAPE_GUIDE_WD2, y1, SHAPE_GUIDE_CD2, SHAPE_GUIDE_CD2);
            path.LineTo(SHAPE_GUIDE_R, y3);
            path.ArcTo(SHAPE_GUIDE_WD2, y1, 0d, SHAPE_GUIDE_CD2);
            path.LineTo(SHAPE_GUIDE_L, y1);
            path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref path);
        }

        /// <summary>chord: the ellipse cut by the line between the points at angles adj1 and adj2.</summary>
        static void PrepareChordPresetGeometry(ShapeProperties properties)
        {
            ushort adj1 = Adjust(properties, "adj1", 2700000d);
            ushort adj2 = Adjust(properties, "adj2", 16200000d);
            ushort stAng = Guide(properties, new ShapeGuide("stAng", ShapeGuide.Formula.pin, 0d, adj1, 21599999d));
            ushort enAng = Guide(properties, new ShapeGuide("enAng", ShapeGuide.Formula.pin, 0d, adj2, 21599999d));
            ushort sw1 = Guide(properties, new ShapeGuide("sw1", ShapeGuide.Formula.AddSubtract, enAng, 0d, stAng));
            ushort sw2 = Guide(properties, new ShapeGuide("sw2", ShapeGuide.Formula.AddSubtract, sw1, PIE_360_DEGREE_ADJUSTMENT, 0d));
            ushort swAng = Guide(properties, new ShapeGuide("swAng", ShapeGuide.Formula.IfElse, sw1, sw1, sw2));
            ushort wt1 = Guide(properties, new ShapeGuide("wt1", ShapeGuide.Formula.sin, SHAPE_GUIDE_WD2, stAng));
            ushort ht1 = Guide(properties, new ShapeGuide("ht1", ShapeGuide.Formula.cos, SHAPE_GUIDE_HD2, stAng));
            ushort dx1 = Guide(properties, new ShapeGuide("dx1", ShapeGuide.Formula.CosAtan2, SHAPE_GUIDE_WD2, ht1, wt1));
            ushort dy1 = Guide(properties, new ShapeGuide("dy1", ShapeGuide.Formula.SinAtan2, SHAPE_GUIDE_HD2, ht1, wt1));
            ushort wt2 = Guide(properties, new ShapeGuide("wt2", ShapeGuide.Formula.sin, SHAPE_GUIDE_WD2, enAng));
            ushort ht2 = Guide(properties, new ShapeGuide("ht2", ShapeGuide.Formula.cos, SHAPE_GUIDE_HD2, enAng));
            ushort dx2 = Guide(properties, new ShapeGuide("dx2", ShapeGuide.Formula.CosAtan2, SHAPE_GUIDE_WD2, ht2, wt2));
            ushort dy2 = Guide(properties, new ShapeGuide("dy2", ShapeGuide.Formula.SinAtan2, SHAPE_GUIDE_HD2, ht2, wt2));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, dx1, 0d));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, dy1, 0d));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, dx2, 0d));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, dy2, 0d));
            ushort x3 = Guide(properties, new ShapeGuide("x3", ShapeGuide.Formula.AddDivide, x1, x2, 2d));
            ushort y3 = Guide(properties, new ShapeGuide("y3", ShapeGuide.Formula.AddDivide, y1, y2, 2d));
            ushort midAng0 = Guide(properties, new ShapeGuide("midAng0", ShapeGuide.Formula.MultiplyDivide, swAng, 1d, 2d));
            ushort midAng = Guide(properties, new ShapeGuide("midAng", ShapeGuide.Formula.AddSubtract, stAng, midAng0, SHAPE_GUIDE_CD2));
            ushort idx = Guide(properties, new ShapeGuide("idx", ShapeGuide.Formula.cos, SHAPE_GUIDE_WD2, 2700000d));
            ushort idy = Guide(properties, new ShapeGuide("idy", ShapeGuide.Formula.sin, SHAPE_GUIDE_HD2, 2700000d));
            ushort il = Guide(properties, new ShapeGuide("il", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, 0d, idx));
            ushort ir = Guide(properties, new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, idx, 0d));
            ushort it = Guide(properties, new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, 0d, idy));
            ushort ib = Guide(properties, new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, idy, 0d));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.Polar, adj1, 0d, 21599999d, x1, y1, false));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.Polar, adj2, 0d, 21599999d, x2, y2, false));

            properties._connectionSites.Add(new ConnectionSite(stAng, x1, y1));
            properties._connectionSites.Add(new ConnectionSite(enAng, x2, y2));
            properties._connectionSites.Add(new ConnectionSite(midAng, x3, y3));
            properties._textRect = new AdjRect(il, it, ir, ib);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(x1, y1);
            path.ArcTo(SHAPE_GUIDE_WD2, SHAPE_GUIDE_HD2, stAng, swAng);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>parallelogram: the top and bottom edges slanted adj of the short side.</summary>
        static void PrepareParallelogramPresetGeometry(ShapeProperties properties)
        {
            ushort adj = Adjust(properties, "adj", 25000d);
            ushort maxAdj = Guide(properties, new ShapeGuide("maxAdj", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_ADJUSTMENT, SHAPE_GUIDE_W, SHAPE_GUIDE_SS));
            ushort a = Guide(properties, new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, adj, maxAdj));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a, 200000d));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a, SHAPE_GUIDE_ADJUSTMENT));
            ushort x6 = Guide(properties, new ShapeGuide("x6", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, x1));
            ushort x5 = Guide(properties, new ShapeGuide("x5", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, x2));
            ushort x3 = Guide(properties, new ShapeGuide("x3", ShapeGuide.Formula.MultiplyDivide, x5, 1d, 2d));
            ushort x4 = Guide(properties, new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, x3));
            // The definitions name "il" twice; no guide reads the first before the second replaces it.
            ushort q1 = Guide(properties, new ShapeGuide("q1", ShapeGuide.Formula.MultiplyDivide, 5d, a, maxAdj));
            ushort q2 = Guide(properties, new ShapeGuide("q2", ShapeGuide.Formula.AddDivide, 1d, q1, 12d));
            ushort il = Guide(properties, new ShapeGuide("il", ShapeGuide.Formula.MultiplyDivide, q2, SHAPE_GUIDE_W, 1d));
            ushort it = Guide(properties, new ShapeGuide("it", ShapeGuide.Formula.MultiplyDivide, q2, SHAPE_GUIDE_H, 1d));
            ushort ir = Guide(properties, new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, il));
            ushort ib = Guide(properties, new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, 0d, it));
            ushort q3 = Guide(properties, new ShapeGuide("q3", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, SHAPE_GUIDE_HC, x2));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.pin, 0d, q3, SHAPE_GUIDE_H));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, 0d, y1));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0d, maxAdj, x2, SHAPE_GUIDE_T, true));

            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, SHAPE_GUIDE_HC, y2));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, x4, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(0d, x6, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, x3, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, SHAPE_GUIDE_HC, y1));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, x1, SHAPE_GUIDE_VC));
            properties._textRect = new AdjRect(il, it, ir, ib);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, SHAPE_GUIDE_B);
            path.LineTo(x2, SHAPE_GUIDE_T);
            path.LineTo(SHAPE_GUIDE_R, SHAPE_GUIDE_T);
            path.LineTo(x5, SHAPE_GUIDE_B);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>pieWedge: the quarter ellipse around the bottom right corner.</summary>
        static void PreparePieWedgePresetGeometry(ShapeProperties properties)
        {
            ushort g1 = Guide(properties, new ShapeGuide("g1", ShapeGuide.Formula.cos, SHAPE_GUIDE_W, 13500000d));
            ushort g2 = Guide(properties, new ShapeGuide("g2", ShapeGuide.Formula.sin, SHAPE_GUIDE_H, 13500000d));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, g1, 0d));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, g2, 0d));

            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, SHAPE_GUIDE_HC, SHAPE_GUIDE_B));
            properties._textRect = new AdjRect(x1, y1, SHAPE_GUIDE_R, SHAPE_GUIDE_B);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, SHAPE_GUIDE_B);
            path.ArcTo(SHAPE_GUIDE_W, SHAPE_GUIDE_H, SHAPE_GUIDE_CD2, SHAPE_GUIDE_CD4);
            path.LineTo(SHAPE_GUIDE_R, SHAPE_GUIDE_B);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>pie: the ellipse sector from angle adj1 to adj2.</summary>
        static void PreparePiePresetGeometry(ShapeProperties properties)
        {
            ushort adj1 = Adjust(properties, "adj1", 0d);
            ushort adj2 = Adjust(properties, "adj2", 16200000d);
            ushort stAng = Guide(properties, new ShapeGuide("stAng", ShapeGuide.Formula.pin, 0d, adj1, 21599999d));
            ushort enAng = Guide(properties, new ShapeGuide("enAng", ShapeGuide.Formula.pin, 0d, adj2, 21599999d));
            ushort sw1 = Guide(properties, new ShapeGuide("sw1", ShapeGuide.Formula.AddSubtract, enAng, 0d, stAng));
            ushort sw2 = Guide(properties, new ShapeGuide("sw2", ShapeGuide.Formula.AddSubtract, sw1, PIE_360_DEGREE_ADJUSTMENT, 0d));
            ushort swAng = Guide(properties, new ShapeGuide("swAng", ShapeGuide.Formula.IfElse, sw1, sw1, sw2));
            ushort wt1 = Guide(properties, new ShapeGuide("wt1", ShapeGuide.Formula.sin, SHAPE_GUIDE_WD2, stAng));
            ushort ht1 = Guide(properties, new ShapeGuide("ht1", ShapeGuide.Formula.cos, SHAPE_GUIDE_HD2, stAng));
            ushort dx1 = Guide(properties, new ShapeGuide("dx1", ShapeGuide.Formula.CosAtan2, SHAPE_GUIDE_WD2, ht1, wt1));
            ushort dy1 = Guide(properties, new ShapeGuide("dy1", ShapeGuide.Formula.SinAtan2, SHAPE_GUIDE_HD2, ht1, wt1));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, dx1, 0d));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, dy1, 0d));
            ushort wt2 = Guide(properties, new ShapeGuide("wt2", ShapeGuide.Formula.sin, SHAPE_GUIDE_WD2, enAng));
            ushort ht2 = Guide(properties, new ShapeGuide("ht2", ShapeGuide.Formula.cos, SHAPE_GUIDE_HD2, enAng));
            ushort dx2 = Guide(properties, new ShapeGuide("dx2", ShapeGuide.Formula.CosAtan2, SHAPE_GUIDE_WD2, ht2, wt2));
            ushort dy2 = Guide(properties, new ShapeGuide("dy2", ShapeGuide.Formula.SinAtan2, SHAPE_GUIDE_HD2, ht2, wt2));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, dx2, 0d));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, dy2, 0d));
            ushort idx = Guide(properties, new ShapeGuide("idx", ShapeGuide.Formula.cos, SHAPE_GUIDE_WD2, 2700000d));
            ushort idy = Guide(properties, new ShapeGuide("idy", ShapeGuide.Formula.sin, SHAPE_GUIDE_HD2, 2700000d));
            ushort il = Guide(properties, new ShapeGuide("il", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, 0d, idx));
            ushort ir = Guide(properties, new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, idx, 0d));
            ushort it = Guide(properties, new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, 0d, idy));
            ushort ib = Guide(properties, new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, idy, 0d));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.Polar, adj1, 0d, 21599999d, x1, y1, false));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.Polar, adj2, 0d, 21599999d, x2, y2, false));

            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, SHAPE_GUIDE_HC, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, SHAPE_GUIDE_HC, SHAPE_GUIDE_T));
            properties._textRect = new AdjRect(il, it, ir, ib);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(x1, y1);
            path.ArcTo(SHAPE_GUIDE_WD2, SHAPE_GUIDE_HD2, stAng, swAng);
            path.LineTo(SHAPE_GUIDE_HC, SHAPE_GUIDE_VC);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>noSmoking: the ring adj of the short side thick, crossed by the diagonal bar.</summary>
        static void PrepareNoSmokingPresetGeometry(ShapeProperties properties)
        {
            ushort adj = Adjust(properties, "adj", 18750d);
            ushort a = Guide(properties, new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, adj, BLOCK_ARC_SIZE_ADJUSTMENT));
            ushort dr = Guide(properties, new ShapeGuide("dr", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a, SHAPE_GUIDE_ADJUSTMENT));
            ushort iwd2 = Guide(properties, new ShapeGuide("iwd2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_WD2, 0d, dr));
            ushort ihd2 = Guide(properties, new ShapeGuide("ihd2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HD2, 0d, dr));
            ushort ang = Guide(properties, new ShapeGuide("ang", ShapeGuide.Formula.ArcTangent2, SHAPE_GUIDE_W, SHAPE_GUIDE_H));
            ushort ct = Guide(properties, new ShapeGuide("ct", ShapeGuide.Formula.cos, ihd2, ang));
            ushort st = Guide(properties, new ShapeGuide("st", ShapeGuide.Formula.sin, iwd2, ang));
            ushort m = Guide(properties, new ShapeGuide("m", ShapeGuide.Formula.mod, ct, st, 0d));
            ushort n = Guide(properties, new ShapeGuide("n", ShapeGuide.Formula.MultiplyDivide, iwd2, ihd2, m));
            ushort drd2 = Guide(properties, new ShapeGuide("drd2", ShapeGuide.Formula.MultiplyDivide, dr, 1d, 2d));
            ushort dang = Guide(properties, new ShapeGuide("dang", ShapeGuide.Formula.ArcTangent2, n, drd2));
            ushort _2dang = Guide(properties, new ShapeGuide("2dang", ShapeGuide.Formula.MultiplyDivide, dang, 2d, 1d));
            ushort swAng = Guide(properties, new ShapeGuide("swAng", ShapeGuide.Formula.AddSubtract, -10800000d, _2dang, 0d));
            ushort t3 = Guide(properties, new ShapeGuide("t3", ShapeGuide.Formula.ArcTangent2, SHAPE_GUIDE_W, SHAPE_GUIDE_H));
            ushort stAng1 = Guide(properties, new ShapeGuide("stAng1", ShapeGuide.Formula.AddSubtract, t3, 0d, dang));
            ushort stAng2 = Guide(properties, new ShapeGuide("stAng2", ShapeGuide.Formula.AddSubtract, stAng1, 0d, SHAPE_GUIDE_CD2));
            ushort ct1 = Guide(properties, new ShapeGuide("ct1", ShapeGuide.Formula.cos, ihd2, stAng1));
            ushort st1 = Guide(properties, new ShapeGuide("st1", ShapeGuide.Formula.sin, iwd2, stAng1));
            ushort m1 = Guide(properties, new ShapeGuide("m1", ShapeGuide.Formula.mod, ct1, st1, 0d));
            ushort n1 = Guide(properties, new ShapeGuide("n1", ShapeGuide.Formula.MultiplyDivide, iwd2, ihd2, m1));
            ushort dx1 = Guide(properties, new ShapeGuide("dx1", ShapeGuide.Formula.cos, n1, stAng1));
            ushort dy1 = Guide(properties, new ShapeGuide("dy1", ShapeGuide.Formula.sin, n1, stAng1));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, dx1, 0d));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, dy1, 0d));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, 0d, dx1));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, 0d, dy1));
            ushort idx = Guide(properties, new ShapeGuide("idx", ShapeGuide.Formula.cos, SHAPE_GUIDE_WD2, 2700000d));
            ushort idy = Guide(properties, new ShapeGuide("idy", ShapeGuide.Formula.sin, SHAPE_GUIDE_HD2, 2700000d));
            ushort il = Guide(properties, new ShapeGuide("il", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, 0d, idx));
            ushort ir = Guide(properties, new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, idx, 0d));
            ushort it = Guide(properties, new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, 0d, idy));
            ushort ib = Guide(properties, new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, idy, 0d));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.Polar, adj, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, dr, SHAPE_GUIDE_VC, true));

            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, SHAPE_GUIDE_HC, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, il, it));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, il, ib));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, SHAPE_GUIDE_HC, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, ir, ib));
            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, ir, it));
            properties._textRect = new AdjRect(il, it, ir, ib);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, SHAPE_GUIDE_VC);
            path.ArcTo(SHAPE_GUIDE_WD2, SHAPE_GUIDE_HD2, SHAPE_GUIDE_CD2, SHAPE_GUIDE_CD4);
            path.ArcTo(SHAPE_GUIDE_WD2, SHAPE_GUIDE_HD2, SHAPE_GUIDE_3CD4, SHAPE_GUIDE_CD4);
            path.ArcTo(SHAPE_GUIDE_WD2, SHAPE_GUIDE_HD2, 0d, SHAPE_GUIDE_CD4);
            path.ArcTo(SHAPE_GUIDE_WD2, SHAPE_GUIDE_HD2, SHAPE_GUIDE_CD4, SHAPE_GUIDE_CD4);
            path.Close();
            path.MoveTo(x1, y1);
            path.ArcTo(iwd2, ihd2, stAng1, swAng);
            path.Close();
            path.MoveTo(x2, y2);
            path.ArcTo(iwd2, ihd2, stAng2, swAng);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>notchedRightArrow: the right arrow with a notch at its tail, as deep as the head slopes.</summary>
        static void PrepareNotchedRightArrowPresetGeometry(ShapeProperties properties)
        {
            ushort adj1 = Adjust(properties, "adj1", BLOCK_ARC_SIZE_ADJUSTMENT);
            ushort adj2 = Adjust(properties, "adj2", BLOCK_ARC_SIZE_ADJUSTMENT);
            ushort maxAdj2 = Guide(properties, new ShapeGuide("maxAdj2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_ADJUSTMENT, SHAPE_GUIDE_W, SHAPE_GUIDE_SS));
            ushort a1 = Guide(properties, new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, SHAPE_GUIDE_ADJUSTMENT));
            ushort a2 = Guide(properties, new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, maxAdj2));
            ushort dx2 = Guide(properties, new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a2, SHAPE_GUIDE_ADJUSTMENT));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, dx2));
            ushort dy1 = Guide(properties, new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, a1, 200000d));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, 0d, dy1));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, dy1, 0d));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, dy1, dx2, SHAPE_GUIDE_HD2));
            ushort x3 = Guide(properties, new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, x1));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, SHAPE_GUIDE_ADJUSTMENT, SHAPE_GUIDE_R, y1, false));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, maxAdj2, x2, SHAPE_GUIDE_T, true));

            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, x2, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, x1, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, x2, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, SHAPE_GUIDE_VC));
            properties._textRect = new AdjRect(x1, y1, x3, y2);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, y1);
            path.LineTo(x2, y1);
            path.LineTo(x2, SHAPE_GUIDE_T);
            path.LineTo(SHAPE_GUIDE_R, SHAPE_GUIDE_VC);
            path.LineTo(x2, SHAPE_GUIDE_B);
            path.LineTo(x2, y2);
            path.LineTo(SHAPE_GUIDE_L, y2);
            path.LineTo(x1, SHAPE_GUIDE_VC);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>leftUpArrow: heads pointing left and up joined at the bottom right corner.</summary>
        static void PrepareLeftUpArrowPresetGeometry(ShapeProperties properties)
        {
            ushort adj1 = Adjust(properties, "adj1", 25000d);
            ushort adj2 = Adjust(properties, "adj2", 25000d);
            ushort adj3 = Adjust(properties, "adj3", 25000d);
            ushort a2 = Guide(properties, new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, BLOCK_ARC_SIZE_ADJUSTMENT));
            ushort maxAdj1 = Guide(properties, new ShapeGuide("maxAdj1", ShapeGuide.Formula.MultiplyDivide, a2, 2d, 1d));
            ushort a1 = Guide(properties, new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, maxAdj1));
            ushort maxAdj3 = Guide(properties, new ShapeGuide("maxAdj3", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0d, maxAdj1));
            ushort a3 = Guide(properties, new ShapeGuide("a3", ShapeGuide.Formula.pin, 0d, adj3, maxAdj3));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a3, SHAPE_GUIDE_ADJUSTMENT));
            ushort dx2 = Guide(properties, new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a2, BLOCK_ARC_SIZE_ADJUSTMENT));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, dx2));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, 0d, dx2));
            ushort dx4 = Guide(properties, new ShapeGuide("dx4", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a2, SHAPE_GUIDE_ADJUSTMENT));
            ushort x4 = Guide(properties, new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, dx4));
            ushort y4 = Guide(properties, new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, 0d, dx4));
            ushort dx3 = Guide(properties, new ShapeGuide("dx3", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a1, 200000d));
            ushort x3 = Guide(properties, new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, x4, 0d, dx3));
            ushort x5 = Guide(properties, new ShapeGuide("x5", ShapeGuide.Formula.AddSubtract, x4, dx3, 0d));
            ushort y3 = Guide(properties, new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, y4, 0d, dx3));
            ushort y5 = Guide(properties, new ShapeGuide("y5", ShapeGuide.Formula.AddSubtract, y4, dx3, 0d));
            ushort il = Guide(properties, new ShapeGuide("il", ShapeGuide.Formula.MultiplyDivide, dx3, x1, dx4));
            ushort cx1 = Guide(properties, new ShapeGuide("cx1", ShapeGuide.Formula.AddDivide, x1, x5, 2d));
            ushort cy1 = Guide(properties, new ShapeGuide("cy1", ShapeGuide.Formula.AddDivide, x1, y5, 2d));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, maxAdj1, x3, y3, false));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, x2, SHAPE_GUIDE_T, true));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj3, 0d, maxAdj3, x3, x1, false));

            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, x4, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, x2, x1));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, x1, y2));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, y4));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, x1, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, cx1, y5));
            properties._connectionSites.Add(new ConnectionSite(0d, x5, cy1));
            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, x1));
            properties._textRect = new AdjRect(il, y3, x4, y5);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, y4);
            path.LineTo(x1, y2);
            path.LineTo(x1, y3);
            path.LineTo(x3, y3);
            path.LineTo(x3, x1);
            path.LineTo(x2, x1);
            path.LineTo(x4, SHAPE_GUIDE_T);
            path.LineTo(SHAPE_GUIDE_R, x1);
            path.LineTo(x5, x1);
            path.LineTo(x5, y5);
            path.LineTo(x1, y5);
            path.LineTo(x1, SHAPE_GUIDE_B);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>leftRightUpArrow: heads pointing left, right and up.</summary>
        static void PrepareLeftRightUpArrowPresetGeometry(ShapeProperties properties)
        {
            ushort adj1 = Adjust(properties, "adj1", 25000d);
            ushort adj2 = Adjust(properties, "adj2", 25000d);
            ushort adj3 = Adjust(properties, "adj3", 25000d);
            ushort a2 = Guide(properties, new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, BLOCK_ARC_SIZE_ADJUSTMENT));
            ushort maxAdj1 = Guide(properties, new ShapeGuide("maxAdj1", ShapeGuide.Formula.MultiplyDivide, a2, 2d, 1d));
            ushort a1 = Guide(properties, new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, maxAdj1));
            ushort q1 = Guide(properties, new ShapeGuide("q1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0d, maxAdj1));
            ushort maxAdj3 = Guide(properties, new ShapeGuide("maxAdj3", ShapeGuide.Formula.MultiplyDivide, q1, 1d, 2d));
            ushort a3 = Guide(properties, new ShapeGuide("a3", ShapeGuide.Formula.pin, 0d, adj3, maxAdj3));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a3, SHAPE_GUIDE_ADJUSTMENT));
            ushort dx2 = Guide(properties, new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a2, SHAPE_GUIDE_ADJUSTMENT));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, 0d, dx2));
            ushort x5 = Guide(properties, new ShapeGuide("x5", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, dx2, 0d));
            ushort dx3 = Guide(properties, new ShapeGuide("dx3", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a1, 200000d));
            ushort x3 = Guide(properties, new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, 0d, dx3));
            ushort x4 = Guide(properties, new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, dx3, 0d));
            ushort x6 = Guide(properties, new ShapeGuide("x6", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, x1));
            ushort dy2 = Guide(properties, new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a2, BLOCK_ARC_SIZE_ADJUSTMENT));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, 0d, dy2));
            ushort y4 = Guide(properties, new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, 0d, dx2));
            ushort y3 = Guide(properties, new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, y4, 0d, dx3));
            ushort y5 = Guide(properties, new ShapeGuide("y5", ShapeGuide.Formula.AddSubtract, y4, dx3, 0d));
            ushort il = Guide(properties, new ShapeGuide("il", ShapeGuide.Formula.MultiplyDivide, dx3, x1, dx2));
            ushort ir = Guide(properties, new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, il));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, maxAdj1, x3, x1, true));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, x2, SHAPE_GUIDE_T, true));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj3, 0d, maxAdj3, SHAPE_GUIDE_R, x1, false));

            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, SHAPE_GUIDE_HC, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, y4));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, SHAPE_GUIDE_HC, y5));
            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, y4));
            properties._textRect = new AdjRect(il, y3, ir, y5);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, y4);
            path.LineTo(x1, y2);
            path.LineTo(x1, y3);
            path.LineTo(x3, y3);
            path.LineTo(x3, x1);
            path.LineTo(x2, x1);
            path.LineTo(SHAPE_GUIDE_HC, SHAPE_GUIDE_T);
            path.LineTo(x5, x1);
            path.LineTo(x4, x1);
            path.LineTo(x4, y3);
            path.LineTo(x6, y3);
            path.LineTo(x6, y2);
            path.LineTo(SHAPE_GUIDE_R, y4);
            path.LineTo(x6, SHAPE_GUIDE_B);
            path.LineTo(x6, y5);
            path.LineTo(x1, y5);
            path.LineTo(x1, SHAPE_GUIDE_B);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>leftArrowCallout: a box on the right, adj4 of the width, with a left arrow.</summary>
        static void PrepareLeftArrowCalloutPresetGeometry(ShapeProperties properties)
        {
            ushort adj1 = Adjust(properties, "adj1", 25000d);
            ushort adj2 = Adjust(properties, "adj2", 25000d);
            ushort adj3 = Adjust(properties, "adj3", 25000d);
            ushort adj4 = Adjust(properties, "adj4", 64977d);
            ushort maxAdj2 = Guide(properties, new ShapeGuide("maxAdj2", ShapeGuide.Formula.MultiplyDivide, BLOCK_ARC_SIZE_ADJUSTMENT, SHAPE_GUIDE_H, SHAPE_GUIDE_SS));
            ushort a2 = Guide(properties, new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, maxAdj2));
            ushort maxAdj1 = Guide(properties, new ShapeGuide("maxAdj1", ShapeGuide.Formula.MultiplyDivide, a2, 2d, 1d));
            ushort a1 = Guide(properties, new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, maxAdj1));
            ushort maxAdj3 = Guide(properties, new ShapeGuide("maxAdj3", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_ADJUSTMENT, SHAPE_GUIDE_W, SHAPE_GUIDE_SS));
            ushort a3 = Guide(properties, new ShapeGuide("a3", ShapeGuide.Formula.pin, 0d, adj3, maxAdj3));
            ushort q2 = Guide(properties, new ShapeGuide("q2", ShapeGuide.Formula.MultiplyDivide, a3, SHAPE_GUIDE_SS, SHAPE_GUIDE_W));
            ushort maxAdj4 = Guide(properties, new ShapeGuide("maxAdj4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0d, q2));
            ushort a4 = Guide(properties, new ShapeGuide("a4", ShapeGuide.Formula.pin, 0d, adj4, maxAdj4));
            ushort dy1 = Guide(properties, new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a2, SHAPE_GUIDE_ADJUSTMENT));
            ushort dy2 = Guide(properties, new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a1, 200000d));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, 0d, dy1));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, 0d, dy2));
            ushort y3 = Guide(properties, new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, dy2, 0d));
            ushort y4 = Guide(properties, new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, dy1, 0d));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a3, SHAPE_GUIDE_ADJUSTMENT));
            ushort dx2 = Guide(properties, new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, a4, SHAPE_GUIDE_ADJUSTMENT));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, dx2));
            ushort x3 = Guide(properties, new ShapeGuide("x3", ShapeGuide.Formula.AddDivide, x2, SHAPE_GUIDE_R, 2d));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, maxAdj1, x1, y2, false));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, maxAdj2, SHAPE_GUIDE_L, y1, false));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj3, 0d, maxAdj3, x1, SHAPE_GUIDE_T, true));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj4, 0d, maxAdj4, x2, SHAPE_GUIDE_B, true));

            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, x3, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, x3, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, SHAPE_GUIDE_VC));
            properties._textRect = new AdjRect(x2, SHAPE_GUIDE_T, SHAPE_GUIDE_R, SHAPE_GUIDE_B);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, SHAPE_GUIDE_VC);
            path.LineTo(x1, y1);
            path.LineTo(x1, y2);
            path.LineTo(x2, y2);
            path.LineTo(x2, SHAPE_GUIDE_T);
            path.LineTo(SHAPE_GUIDE_R, SHAPE_GUIDE_T);
            path.LineTo(SHAPE_GUIDE_R, SHAPE_GUIDE_B);
            path.LineTo(x2, SHAPE_GUIDE_B);
            path.LineTo(x2, y3);
            path.LineTo(x1, y3);
            path.LineTo(x1, y4);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>leftRightArrowCallout: a box in the middle, adj4 of the width, with arrows to both sides.</summary>
        static void PrepareLeftRightArrowCalloutPresetGeometry(ShapeProperties properties)
        {
            ushort adj1 = Adjust(properties, "adj1", 25000d);
            ushort adj2 = Adjust(properties, "adj2", 25000d);
            ushort adj3 = Adjust(properties, "adj3", 25000d);
            ushort adj4 = Adjust(properties, "adj4", 48123d);
            ushort maxAdj2 = Guide(properties, new ShapeGuide("maxAdj2", ShapeGuide.Formula.MultiplyDivide, BLOCK_ARC_SIZE_ADJUSTMENT, SHAPE_GUIDE_H, SHAPE_GUIDE_SS));
            ushort a2 = Guide(properties, new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, maxAdj2));
            ushort maxAdj1 = Guide(properties, new ShapeGuide("maxAdj1", ShapeGuide.Formula.MultiplyDivide, a2, 2d, 1d));
            ushort a1 = Guide(properties, new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, maxAdj1));
            ushort maxAdj3 = Guide(properties, new ShapeGuide("maxAdj3", ShapeGuide.Formula.MultiplyDivide, BLOCK_ARC_SIZE_ADJUSTMENT, SHAPE_GUIDE_W, SHAPE_GUIDE_SS));
            ushort a3 = Guide(properties, new ShapeGuide("a3", ShapeGuide.Formula.pin, 0d, adj3, maxAdj3));
            ushort q2 = Guide(properties, new ShapeGuide("q2", ShapeGuide.Formula.MultiplyDivide, a3, SHAPE_GUIDE_SS, SHAPE_GUIDE_WD2));
            ushort maxAdj4 = Guide(properties, new ShapeGuide("maxAdj4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0d, q2));
            ushort a4 = Guide(properties, new ShapeGuide("a4", ShapeGuide.Formula.pin, 0d, adj4, maxAdj4));
            ushort dy1 = Guide(properties, new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a2, SHAPE_GUIDE_ADJUSTMENT));
            ushort dy2 = Guide(properties, new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a1, 200000d));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, 0d, dy1));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, 0d, dy2));
            ushort y3 = Guide(properties, new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, dy2, 0d));
            ushort y4 = Guide(properties, new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, dy1, 0d));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a3, SHAPE_GUIDE_ADJUSTMENT));
            ushort x4 = Guide(properties, new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, x1));
            ushort dx2 = Guide(properties, new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, a4, 200000d));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, 0d, dx2));
            ushort x3 = Guide(properties, new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, dx2, 0d));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, maxAdj1, x1, y2, false));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, maxAdj2, SHAPE_GUIDE_L, y1, false));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj3, 0d, maxAdj3, x1, SHAPE_GUIDE_T, true));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj4, 0d, maxAdj4, x2, SHAPE_GUIDE_B, true));

            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, SHAPE_GUIDE_HC, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, SHAPE_GUIDE_HC, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, SHAPE_GUIDE_VC));
            properties._textRect = new AdjRect(x2, SHAPE_GUIDE_T, x3, SHAPE_GUIDE_B);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, SHAPE_GUIDE_VC);
            path.LineTo(x1, y1);
            path.LineTo(x1, y2);
            path.LineTo(x2, y2);
            path.LineTo(x2, SHAPE_GUIDE_T);
            path.LineTo(x3, SHAPE_GUIDE_T);
            path.LineTo(x3, y2);
            path.LineTo(x4, y2);
            path.LineTo(x4, y1);
            path.LineTo(SHAPE_GUIDE_R, SHAPE_GUIDE_VC);
            path.LineTo(x4, y4);
            path.LineTo(x4, y3);
            path.LineTo(x3, y3);
            path.LineTo(x3, SHAPE_GUIDE_B);
            path.LineTo(x2, SHAPE_GUIDE_B);
            path.LineTo(x2, y3);
            path.LineTo(x1, y3);
            path.LineTo(x1, y4);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>curvedDownArrow: the arched band turning down into a head; the band, its darker underside, then the outline.</summary>
        static void PrepareCurvedDownArrowPresetGeometry(ShapeProperties properties)
        {
            ushort adj1 = Adjust(properties, "adj1", 25000d);
            ushort adj2 = Adjust(properties, "adj2", BLOCK_ARC_SIZE_ADJUSTMENT);
            ushort adj3 = Adjust(properties, "adj3", 25000d);
            ushort maxAdj2 = Guide(properties, new ShapeGuide("maxAdj2", ShapeGuide.Formula.MultiplyDivide, BLOCK_ARC_SIZE_ADJUSTMENT, SHAPE_GUIDE_W, SHAPE_GUIDE_SS));
            ushort a2 = Guide(properties, new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, maxAdj2));
            ushort a1 = Guide(properties, new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, SHAPE_GUIDE_ADJUSTMENT));
            ushort th = Guide(properties, new ShapeGuide("th", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a1, SHAPE_GUIDE_ADJUSTMENT));
            ushort aw = Guide(properties, new ShapeGuide("aw", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a2, SHAPE_GUIDE_ADJUSTMENT));
            ushort q1 = Guide(properties, new ShapeGuide("q1", ShapeGuide.Formula.AddDivide, th, aw, 4d));
            ushort wR = Guide(properties, new ShapeGuide("wR", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_WD2, 0d, q1));
            ushort q7 = Guide(properties, new ShapeGuide("q7", ShapeGuide.Formula.MultiplyDivide, wR, 2d, 1d));
            ushort q8 = Guide(properties, new ShapeGuide("q8", ShapeGuide.Formula.MultiplyDivide, q7, q7, 1d));
            ushort q9 = Guide(properties, new ShapeGuide("q9", ShapeGuide.Formula.MultiplyDivide, th, th, 1d));
            ushort q10 = Guide(properties, new ShapeGuide("q10", ShapeGuide.Formula.AddSubtract, q8, 0d, q9));
            ushort q11 = Guide(properties, new ShapeGuide("q11", ShapeGuide.Formula.SquareRoot, q10));
            ushort idy = Guide(properties, new ShapeGuide("idy", ShapeGuide.Formula.MultiplyDivide, q11, SHAPE_GUIDE_H, q7));
            ushort maxAdj3 = Guide(properties, new ShapeGuide("maxAdj3", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_ADJUSTMENT, idy, SHAPE_GUIDE_SS));
            ushort a3 = Guide(properties, new ShapeGuide("a3", ShapeGuide.Formula.pin, 0d, adj3, maxAdj3));
            ushort ah = Guide(properties, new ShapeGuide("ah", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, adj3, SHAPE_GUIDE_ADJUSTMENT));
            ushort x3 = Guide(properties, new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, wR, th, 0d));
            ushort q2 = Guide(properties, new ShapeGuide("q2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, SHAPE_GUIDE_H, 1d));
            ushort q3 = Guide(properties, new ShapeGuide("q3", ShapeGuide.Formula.MultiplyDivide, ah, ah, 1d));
            ushort q4 = Guide(properties, new ShapeGuide("q4", ShapeGuide.Formula.AddSubtract, q2, 0d, q3));
            ushort q5 = Guide(properties, new ShapeGuide("q5", ShapeGuide.Formula.SquareRoot, q4));
            ushort dx = Guide(properties, new ShapeGuide("dx", ShapeGuide.Formula.MultiplyDivide, q5, wR, SHAPE_GUIDE_H));
            ushort x5 = Guide(properties, new ShapeGuide("x5", ShapeGuide.Formula.AddSubtract, wR, dx, 0d));
            ushort x7 = Guide(properties, new ShapeGuide("x7", ShapeGuide.Formula.AddSubtract, x3, dx, 0d));
            ushort q6 = Guide(properties, new ShapeGuide("q6", ShapeGuide.Formula.AddSubtract, aw, 0d, th));
            ushort dh = Guide(properties, new ShapeGuide("dh", ShapeGuide.Formula.MultiplyDivide, q6, 1d, 2d));
            ushort x4 = Guide(properties, new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, x5, 0d, dh));
            ushort x8 = Guide(properties, new ShapeGuide("x8", ShapeGuide.Formula.AddSubtract, x7, dh, 0d));
            ushort aw2 = Guide(properties, new ShapeGuide("aw2", ShapeGuide.Formula.MultiplyDivide, aw, 1d, 2d));
            ushort x6 = Guide(properties, new ShapeGuide("x6", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, aw2));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, 0d, ah));
            ushort swAng = Guide(properties, new ShapeGuide("swAng", ShapeGuide.Formula.ArcTangent2, ah, dx));
            ushort mswAng = Guide(properties, new ShapeGuide("mswAng", ShapeGuide.Formula.AddSubtract, 0d, 0d, swAng));
            ushort iy = Guide(properties, new ShapeGuide("iy", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, 0d, idy));
            ushort ix = Guide(properties, new ShapeGuide("ix", ShapeGuide.Formula.AddDivide, wR, x3, 2d));
            ushort q12 = Guide(properties, new ShapeGuide("q12", ShapeGuide.Formula.MultiplyDivide, th, 1d, 2d));
            ushort dang2 = Guide(properties, new ShapeGuide("dang2", ShapeGuide.Formula.ArcTangent2, idy, q12));
            ushort stAng = Guide(properties, new ShapeGuide("stAng", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_3CD4, swAng, 0d));
            ushort stAng2 = Guide(properties, new ShapeGuide("stAng2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_3CD4, 0d, dang2));
            ushort swAng2 = Guide(properties, new ShapeGuide("swAng2", ShapeGuide.Formula.AddSubtract, dang2, 0d, SHAPE_GUIDE_CD4));
            ushort swAng3 = Guide(properties, new ShapeGuide("swAng3", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_CD4, dang2, 0d));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, adj2, x7, y1, true));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, maxAdj2, x4, SHAPE_GUIDE_B, true));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj3, 0d, maxAdj3, SHAPE_GUIDE_R, y1, false));

            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, ix, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, q12, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, x4, y1));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, x6, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(0d, x8, y1));
            properties._textRect = new AdjRect(SHAPE_GUIDE_L, SHAPE_GUIDE_T, SHAPE_GUIDE_R, SHAPE_GUIDE_B);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(x6, SHAPE_GUIDE_B);
            path.LineTo(x4, y1);
            path.LineTo(x5, y1);
            path.ArcTo(wR, SHAPE_GUIDE_H, stAng, mswAng);
            path.LineTo(x3, SHAPE_GUIDE_T);
            path.ArcTo(wR, SHAPE_GUIDE_H, SHAPE_GUIDE_3CD4, swAng);
            path.LineTo(x8, y1);
            path.Close();
            path._stroke = false;
            path._3dExtrusion = false;
            properties._paths.Add(ref path);

            path = Geometry.DefaultPreset;
            path.MoveTo(ix, iy);
            path.ArcTo(wR, SHAPE_GUIDE_H, stAng2, swAng2);
            path.LineTo(SHAPE_GUIDE_L, SHAPE_GUIDE_B);
            path.ArcTo(wR, SHAPE_GUIDE_H, SHAPE_GUIDE_CD2, swAng3);
            path.Close();
            path._stroke = false;
            path._3dExtrusion = false;
            path._fillMode = GeometryFillMode.DarkenLess;
            properties._paths.Add(ref path);

            path = Geometry.DefaultPreset;
            path.MoveTo(ix, iy);
            path.ArcTo(wR, SHAPE_GUIDE_H, stAng2, swAng2);
            path.LineTo(SHAPE_GUIDE_L, SHAPE_GUIDE_B);
            path.ArcTo(wR, SHAPE_GUIDE_H, SHAPE_GUIDE_CD2, SHAPE_GUIDE_CD4);
            path.LineTo(x3, SHAPE_GUIDE_T);
            path.ArcTo(wR, SHAPE_GUIDE_H, SHAPE_GUIDE_3CD4, swAng);
            path.LineTo(x8, y1);
            path.LineTo(x6, SHAPE_GUIDE_B);
            path.LineTo(x4, y1);
            path.LineTo(x5, y1);
            path.ArcTo(wR, SHAPE_GUIDE_H, stAng, mswAng);
            path._3dExtrusion = false;
            path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref path);
        }

        /// <summary>lightningBolt: the fixed bolt in a 21600 square path.</summary>
        static void PrepareLightningPresetGeometry(ShapeProperties properties)
        {
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, 5022d, 21600d));
            ushort x3 = Guide(properties, new ShapeGuide("x3", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, 8472d, 21600d));
            ushort x4 = Guide(properties, new ShapeGuide("x4", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, 8757d, 21600d));
            ushort x5 = Guide(properties, new ShapeGuide("x5", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, 10012d, 21600d));
            ushort x8 = Guide(properties, new ShapeGuide("x8", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, 12860d, 21600d));
            ushort x9 = Guide(properties, new ShapeGuide("x9", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, 13917d, 21600d));
            ushort x11 = Guide(properties, new ShapeGuide("x11", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, 16577d, 21600d));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, 3890d, 21600d));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, 6080d, 21600d));
            ushort y4 = Guide(properties, new ShapeGuide("y4", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, 7437d, 21600d));
            ushort y6 = Guide(properties, new ShapeGuide("y6", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, 9705d, 21600d));
            ushort y7 = Guide(properties, new ShapeGuide("y7", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, 12007d, 21600d));
            ushort y10 = Guide(properties, new ShapeGuide("y10", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, 14277d, 21600d));
            ushort y11 = Guide(properties, new ShapeGuide("y11", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, 14915d, 21600d));

            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, x3, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, SHAPE_GUIDE_L, y1));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, x1, y6));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, x5, y11));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, SHAPE_GUIDE_R, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(0d, x11, y7));
            properties._connectionSites.Add(new ConnectionSite(0d, x8, y2));
            properties._textRect = new AdjRect(x4, y4, x9, y10);

            Geometry path = Geometry.DefaultPreset;
            path._width = 21600d;
            path._height = 21600d;
            path.MoveTo(8472d, 0d);
            path.LineTo(12860d, 6080d);
            path.LineTo(11050d, 6797d);
            path.LineTo(16577d, 12007d);
            path.LineTo(14767d, 12877d);
            path.LineTo(21600d, 21600d);
            path.LineTo(10012d, 14915d);
            path.LineTo(12222d, 13987d);
            path.LineTo(5022d, 9705d);
            path.LineTo(7602d, 8382d);
            path.LineTo(0d, 3890d);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>moon: the crescent, its inner arc adj of the short side from the left.</summary>
        static void PrepareMoonPresetGeometry(ShapeProperties properties)
        {
            ushort adj = Adjust(properties, "adj", BLOCK_ARC_SIZE_ADJUSTMENT);
            ushort a = Guide(properties, new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, adj, 87500d));
            ushort g0 = Guide(properties, new ShapeGuide("g0", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a, SHAPE_GUIDE_ADJUSTMENT));
            ushort g0w = Guide(properties, new ShapeGuide("g0w", ShapeGuide.Formula.MultiplyDivide, g0, SHAPE_GUIDE_W, SHAPE_GUIDE_SS));
            ushort g1 = Guide(properties, new ShapeGuide("g1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_SS, 0d, g0));
            ushort g2 = Guide(properties, new ShapeGuide("g2", ShapeGuide.Formula.MultiplyDivide, g0, g0, g1));
            ushort g3 = Guide(properties, new ShapeGuide("g3", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, SHAPE_GUIDE_SS, g1));
            ushort g4 = Guide(properties, new ShapeGuide("g4", ShapeGuide.Formula.MultiplyDivide, g3, 2d, 1d));
            ushort g5 = Guide(properties, new ShapeGuide("g5", ShapeGuide.Formula.AddSubtract, g4, 0d, g2));
            ushort g6 = Guide(properties, new ShapeGuide("g6", ShapeGuide.Formula.AddSubtract, g5, 0d, g0));
            ushort g6w = Guide(properties, new ShapeGuide("g6w", ShapeGuide.Formula.MultiplyDivide, g6, SHAPE_GUIDE_W, SHAPE_GUIDE_SS));
            ushort g7 = Guide(properties, new ShapeGuide("g7", ShapeGuide.Formula.MultiplyDivide, g5, 1d, 2d));
            ushort g8 = Guide(properties, new ShapeGuide("g8", ShapeGuide.Formula.AddSubtract, g7, 0d, g0));
            ushort dy1 = Guide(properties, new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, g8, SHAPE_GUIDE_HD2, SHAPE_GUIDE_SS));
            ushort g10h = Guide(properties, new ShapeGuide("g10h", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, 0d, dy1));
            ushort g11h = Guide(properties, new ShapeGuide("g11h", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, dy1, 0d));
            ushort g12 = Guide(properties, new ShapeGuide("g12", ShapeGuide.Formula.MultiplyDivide, g0, 9598d, 32768d));
            ushort g12w = Guide(properties, new ShapeGuide("g12w", ShapeGuide.Formula.MultiplyDivide, g12, SHAPE_GUIDE_W, SHAPE_GUIDE_SS));
            ushort g13 = Guide(properties, new ShapeGuide("g13", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_SS, 0d, g12));
            ushort q1 = Guide(properties, new ShapeGuide("q1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, SHAPE_GUIDE_SS, 1d));
            ushort q2 = Guide(properties, new ShapeGuide("q2", ShapeGuide.Formula.MultiplyDivide, g13, g13, 1d));
            ushort q3 = Guide(properties, new ShapeGuide("q3", ShapeGuide.Formula.AddSubtract, q1, 0d, q2));
            ushort q4 = Guide(properties, new ShapeGuide("q4", ShapeGuide.Formula.SquareRoot, q3));
            ushort dy4 = Guide(properties, new ShapeGuide("dy4", ShapeGuide.Formula.MultiplyDivide, q4, SHAPE_GUIDE_HD2, SHAPE_GUIDE_SS));
            ushort g15h = Guide(properties, new ShapeGuide("g15h", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, 0d, dy4));
            ushort g16h = Guide(properties, new ShapeGuide("g16h", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, dy4, 0d));
            ushort g17w = Guide(properties, new ShapeGuide("g17w", ShapeGuide.Formula.AddSubtract, g6w, 0d, g0w));
            ushort g18w = Guide(properties, new ShapeGuide("g18w", ShapeGuide.Formula.MultiplyDivide, g17w, 1d, 2d));
            ushort dx2p = Guide(properties, new ShapeGuide("dx2p", ShapeGuide.Formula.AddSubtract, g0w, g18w, SHAPE_GUIDE_W));
            ushort dx2 = Guide(properties, new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, dx2p, -1d, 1d));
            ushort dy2 = Guide(properties, new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_HD2, -1d, 1d));
            ushort stAng1 = Guide(properties, new ShapeGuide("stAng1", ShapeGuide.Formula.ArcTangent2, dx2, dy2));
            ushort enAngp1 = Guide(properties, new ShapeGuide("enAngp1", ShapeGuide.Formula.ArcTangent2, dx2, SHAPE_GUIDE_HD2));
            ushort enAng1 = Guide(properties, new ShapeGuide("enAng1", ShapeGuide.Formula.AddSubtract, enAngp1, 0d, PIE_360_DEGREE_ADJUSTMENT));
            ushort swAng1 = Guide(properties, new ShapeGuide("swAng1", ShapeGuide.Formula.AddSubtract, enAng1, 0d, stAng1));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0d, 87500d, g0w, SHAPE_GUIDE_VC, true));

            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, SHAPE_GUIDE_R, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, SHAPE_GUIDE_R, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(0d, g0w, SHAPE_GUIDE_VC));
            properties._textRect = new AdjRect(g12w, g15h, g0w, g16h);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_R, SHAPE_GUIDE_B);
            path.ArcTo(SHAPE_GUIDE_W, SHAPE_GUIDE_HD2, SHAPE_GUIDE_CD4, SHAPE_GUIDE_CD2);
            path.ArcTo(g18w, dy1, stAng1, swAng1);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>irregularSeal2: the fixed second explosion outline in a 21600 square path.</summary>
        static void PrepareIrregularSeal2PresetGeometry(ShapeProperties properties)
        {
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, 9722d, 21600d));
            ushort x5 = Guide(properties, new ShapeGuide("x5", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, 5372d, 21600d));
            ushort x16 = Guide(properties, new ShapeGuide("x16", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, 11612d, 21600d));
            ushort x19 = Guide(properties, new ShapeGuide("x19", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, 14640d, 21600d));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, 1887d, 21600d));
            ushort y3 = Guide(properties, new ShapeGuide("y3", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, 6382d, 21600d));
            ushort y8 = Guide(properties, new ShapeGuide("y8", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, 12877d, 21600d));
            ushort y14 = Guide(properties, new ShapeGuide("y14", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, 19712d, 21600d));
            ushort y16 = Guide(properties, new ShapeGuide("y16", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, 18842d, 21600d));
            ushort y17 = Guide(properties, new ShapeGuide("y17", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, 15935d, 21600d));
            ushort y24 = Guide(properties, new ShapeGuide("y24", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, 6645d, 21600d));

            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, x2, y2));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, y8));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, x16, y16));
            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, y24));
            properties._textRect = new AdjRect(x5, y3, x19, y17);

            Geometry path = Geometry.DefaultPreset;
            path._width = 21600d;
            path._height = 21600d;
            path.MoveTo(11462d, 4342d);
            path.LineTo(14790d, 0d);
            path.LineTo(14525d, 5777d);
            path.LineTo(18007d, 3172d);
            path.LineTo(16380d, 6532d);
            path.LineTo(21600d, 6645d);
            path.LineTo(16985d, 9402d);
            path.LineTo(18270d, 11290d);
            path.LineTo(16380d, 12310d);
            path.LineTo(18877d, 15632d);
            path.LineTo(14640d, 14350d);
            path.LineTo(14942d, 17370d);
            path.LineTo(12180d, 15935d);
            path.LineTo(11612d, 18842d);
            path.LineTo(9872d, 17370d);
            path.LineTo(8700d, 19712d);
            path.LineTo(7527d, 18125d);
            path.LineTo(4917d, 21600d);
            path.LineTo(4805d, 18240d);
            path.LineTo(1285d, 17825d);
            path.LineTo(3330d, 15370d);
            path.LineTo(0d, 12877d);
            path.LineTo(3935d, 11592d);
            path.LineTo(1172d, 8270d);
            path.LineTo(5372d, 7817d);
            path.LineTo(4502d, 3625d);
            path.LineTo(8550d, 6382d);
            path.LineTo(9722d, 1887d);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>corner: the L shape, the foot adj1 of the short side high and the upright adj2 wide.</summary>
        static void PrepareCornerPresetGeometry(ShapeProperties properties)
        {
            ushort adj1 = Adjust(properties, "adj1", BLOCK_ARC_SIZE_ADJUSTMENT);
            ushort adj2 = Adjust(properties, "adj2", BLOCK_ARC_SIZE_ADJUSTMENT);
            ushort maxAdj1 = Guide(properties, new ShapeGuide("maxAdj1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_ADJUSTMENT, SHAPE_GUIDE_H, SHAPE_GUIDE_SS));
            ushort maxAdj2 = Guide(properties, new ShapeGuide("maxAdj2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_ADJUSTMENT, SHAPE_GUIDE_W, SHAPE_GUIDE_SS));
            ushort a1 = Guide(properties, new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, maxAdj1));
            ushort a2 = Guide(properties, new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, maxAdj2));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a2, SHAPE_GUIDE_ADJUSTMENT));
            ushort dy1 = Guide(properties, new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a1, SHAPE_GUIDE_ADJUSTMENT));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, 0d, dy1));
            ushort cx1 = Guide(properties, new ShapeGuide("cx1", ShapeGuide.Formula.MultiplyDivide, x1, 1d, 2d));
            ushort cy1 = Guide(properties, new ShapeGuide("cy1", ShapeGuide.Formula.AddDivide, y1, SHAPE_GUIDE_B, 2d));
            ushort d = Guide(properties, new ShapeGuide("d", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_W, 0d, SHAPE_GUIDE_H));
            ushort it = Guide(properties, new ShapeGuide("it", ShapeGuide.Formula.IfElse, d, y1, SHAPE_GUIDE_T));
            ushort ir = Guide(properties, new ShapeGuide("ir", ShapeGuide.Formula.IfElse, d, SHAPE_GUIDE_R, x1));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, maxAdj1, SHAPE_GUIDE_L, y1, false));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, maxAdj2, x1, SHAPE_GUIDE_T, true));

            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, cy1));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, SHAPE_GUIDE_HC, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, cx1, SHAPE_GUIDE_T));
            properties._textRect = new AdjRect(SHAPE_GUIDE_L, it, ir, SHAPE_GUIDE_B);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, SHAPE_GUIDE_T);
            path.LineTo(x1, SHAPE_GUIDE_T);
            path.LineTo(x1, y1);
            path.LineTo(SHAPE_GUIDE_R, y1);
            path.LineTo(SHAPE_GUIDE_R, SHAPE_GUIDE_B);
            path.LineTo(SHAPE_GUIDE_L, SHAPE_GUIDE_B);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>curvedConnector2: one curve from the top left to the bottom right corner; stroked only.</summary>
        static void PrepareCurvedConnector2PresetGeometry(ShapeProperties properties)
        {
            properties._textRect = new AdjRect(SHAPE_GUIDE_L, SHAPE_GUIDE_T, SHAPE_GUIDE_R, SHAPE_GUIDE_B);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, SHAPE_GUIDE_T);
            path.CubicBezierTo(SHAPE_GUIDE_WD2, SHAPE_GUIDE_T, SHAPE_GUIDE_R, SHAPE_GUIDE_HD2, SHAPE_GUIDE_R, SHAPE_GUIDE_B);
            path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref path);
        }

        /// <summary>curvedConnector3: two curves meeting at adj1 of the width; stroked only.</summary>
        static void PrepareCurvedConnector3PresetGeometry(ShapeProperties properties)
        {
            ushort adj1 = Adjust(properties, "adj1", BLOCK_ARC_SIZE_ADJUSTMENT);
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, adj1, SHAPE_GUIDE_ADJUSTMENT));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.AddDivide, SHAPE_GUIDE_L, x2, 2d));
            ushort x3 = Guide(properties, new ShapeGuide("x3", ShapeGuide.Formula.AddDivide, SHAPE_GUIDE_R, x2, 2d));
            ushort y3 = Guide(properties, new ShapeGuide("y3", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, 3d, 4d));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, -2147483647d, 2147483647d, x2, SHAPE_GUIDE_VC, true));

            properties._textRect = new AdjRect(SHAPE_GUIDE_L, SHAPE_GUIDE_T, SHAPE_GUIDE_R, SHAPE_GUIDE_B);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, SHAPE_GUIDE_T);
            path.CubicBezierTo(x1, SHAPE_GUIDE_T, x2, SHAPE_GUIDE_HD4, x2, SHAPE_GUIDE_VC);
            path.CubicBezierTo(x2, y3, x3, SHAPE_GUIDE_B, SHAPE_GUIDE_R, SHAPE_GUIDE_B);
            path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref path);
        }

        /// <summary>curvedConnector4: three curves through adj1 of the width and adj2 of the height; stroked only.</summary>
        static void PrepareCurvedConnector4PresetGeometry(ShapeProperties properties)
        {
            ushort adj1 = Adjust(properties, "adj1", BLOCK_ARC_SIZE_ADJUSTMENT);
            ushort adj2 = Adjust(properties, "adj2", BLOCK_ARC_SIZE_ADJUSTMENT);
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, adj1, SHAPE_GUIDE_ADJUSTMENT));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.AddDivide, SHAPE_GUIDE_L, x2, 2d));
            ushort x3 = Guide(properties, new ShapeGuide("x3", ShapeGuide.Formula.AddDivide, SHAPE_GUIDE_R, x2, 2d));
            ushort x4 = Guide(properties, new ShapeGuide("x4", ShapeGuide.Formula.AddDivide, x2, x3, 2d));
            ushort x5 = Guide(properties, new ShapeGuide("x5", ShapeGuide.Formula.AddDivide, x3, SHAPE_GUIDE_R, 2d));
            ushort y4 = Guide(properties, new ShapeGuide("y4", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, adj2, SHAPE_GUIDE_ADJUSTMENT));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.AddDivide, SHAPE_GUIDE_T, y4, 2d));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.AddDivide, SHAPE_GUIDE_T, y1, 2d));
            ushort y3 = Guide(properties, new ShapeGuide("y3", ShapeGuide.Formula.AddDivide, y1, y4, 2d));
            ushort y5 = Guide(properties, new ShapeGuide("y5", ShapeGuide.Formula.AddDivide, SHAPE_GUIDE_B, y4, 2d));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, -2147483647d, 2147483647d, x2, y1, true));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, -2147483647d, 2147483647d, x3, y4, false));

            properties._textRect = new AdjRect(SHAPE_GUIDE_L, SHAPE_GUIDE_T, SHAPE_GUIDE_R, SHAPE_GUIDE_B);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, SHAPE_GUIDE_T);
            path.CubicBezierTo(x1, SHAPE_GUIDE_T, x2, y2, x2, y1);
            path.CubicBezierTo(x2, y3, x4, y4, x3, y4);
            path.CubicBezierTo(x5, y4, SHAPE_GUIDE_R, y5, SHAPE_GUIDE_R, SHAPE_GUIDE_B);
            path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref path);
        }

        /// <summary>curvedConnector5: four curves through adj1, adj2 and adj3; stroked only.</summary>
        static void PrepareCurvedConnector5PresetGeometry(ShapeProperties properties)
        {
            ushort adj1 = Adjust(properties, "adj1", BLOCK_ARC_SIZE_ADJUSTMENT);
            ushort adj2 = Adjust(properties, "adj2", BLOCK_ARC_SIZE_ADJUSTMENT);
            ushort adj3 = Adjust(properties, "adj3", BLOCK_ARC_SIZE_ADJUSTMENT);
            ushort x3 = Guide(properties, new ShapeGuide("x3", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, adj1, SHAPE_GUIDE_ADJUSTMENT));
            ushort x6 = Guide(properties, new ShapeGuide("x6", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, adj3, SHAPE_GUIDE_ADJUSTMENT));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.AddDivide, x3, x6, 2d));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.AddDivide, SHAPE_GUIDE_L, x3, 2d));
            ushort x4 = Guide(properties, new ShapeGuide("x4", ShapeGuide.Formula.AddDivide, x3, x1, 2d));
            ushort x5 = Guide(properties, new ShapeGuide("x5", ShapeGuide.Formula.AddDivide, x6, x1, 2d));
            ushort x7 = Guide(properties, new ShapeGuide("x7", ShapeGuide.Formula.AddDivide, x6, SHAPE_GUIDE_R, 2d));
            ushort y4 = Guide(properties, new ShapeGuide("y4", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, adj2, SHAPE_GUIDE_ADJUSTMENT));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.AddDivide, SHAPE_GUIDE_T, y4, 2d));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.AddDivide, SHAPE_GUIDE_T, y1, 2d));
            ushort y3 = Guide(properties, new ShapeGuide("y3", ShapeGuide.Formula.AddDivide, y1, y4, 2d));
            ushort y5 = Guide(properties, new ShapeGuide("y5", ShapeGuide.Formula.AddDivide, SHAPE_GUIDE_B, y4, 2d));
            ushort y6 = Guide(properties, new ShapeGuide("y6", ShapeGuide.Formula.AddDivide, y5, y4, 2d));
            ushort y7 = Guide(properties, new ShapeGuide("y7", ShapeGuide.Formula.AddDivide, y5, SHAPE_GUIDE_B, 2d));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, -2147483647d, 2147483647d, x3, y1, true));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, -2147483647d, 2147483647d, x1, y4, false));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj3, -2147483647d, 2147483647d, x6, y5, true));

            properties._textRect = new AdjRect(SHAPE_GUIDE_L, SHAPE_GUIDE_T, SHAPE_GUIDE_R, SHAPE_GUIDE_B);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, SHAPE_GUIDE_T);
            path.CubicBezierTo(x2, SHAPE_GUIDE_T, x3, y2, x3, y1);
            path.CubicBezierTo(x3, y3, x4, y4, x1, y4);
            path.CubicBezierTo(x5, y4, x6, y6, x6, y5);
            path.CubicBezierTo(x6, y7, x7, SHAPE_GUIDE_B, SHAPE_GUIDE_R, SHAPE_GUIDE_B);
            path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref path);
        }

        /// <summary>callout3: the box without border and the three-segment callout line.</summary>
        static void PrepareCallout3PresetGeometry(ShapeProperties properties)
        {
            ushort adj1 = Adjust(properties, "adj1", 18750d);
            ushort adj2 = Adjust(properties, "adj2", -8333d);
            ushort adj3 = Adjust(properties, "adj3", 18750d);
            ushort adj4 = Adjust(properties, "adj4", -16667d);
            ushort adj5 = Adjust(properties, "adj5", 112500d);
            ushort adj6 = Adjust(properties, "adj6", -46667d);
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, adj1, SHAPE_GUIDE_ADJUSTMENT));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, adj2, SHAPE_GUIDE_ADJUSTMENT));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, adj3, SHAPE_GUIDE_ADJUSTMENT));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, adj4, SHAPE_GUIDE_ADJUSTMENT));
            ushort y3 = Guide(properties, new ShapeGuide("y3", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, adj5, SHAPE_GUIDE_ADJUSTMENT));
            ushort x3 = Guide(properties, new ShapeGuide("x3", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, adj6, SHAPE_GUIDE_ADJUSTMENT));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, -2147483647d, 2147483647d, adj1, -2147483647d, 2147483647d, x1, y1));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj4, -2147483647d, 2147483647d, adj3, -2147483647d, 2147483647d, x2, y2));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj6, -2147483647d, 2147483647d, adj5, -2147483647d, 2147483647d, x3, y3));

            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, SHAPE_GUIDE_HC, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, SHAPE_GUIDE_HC, SHAPE_GUIDE_T));
            properties._textRect = new AdjRect(SHAPE_GUIDE_L, SHAPE_GUIDE_T, SHAPE_GUIDE_R, SHAPE_GUIDE_B);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, SHAPE_GUIDE_T);
            path.LineTo(SHAPE_GUIDE_R, SHAPE_GUIDE_T);
            path.LineTo(SHAPE_GUIDE_R, SHAPE_GUIDE_B);
            path.LineTo(SHAPE_GUIDE_L, SHAPE_GUIDE_B);
            path.Close();
            path._stroke = false;
            path._3dExtrusion = false;
            properties._paths.Add(ref path);

            path = Geometry.DefaultPreset;
            path.MoveTo(x1, y1);
            path.LineTo(x2, y2);
            path.LineTo(x3, y3);
            path._3dExtrusion = false;
            path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref path);
        }

        /// <summary>wedgeRoundRectCallout: the rounded box with its wedge pointing to (adj1, adj2).</summary>
        static void PrepareWedgeRoundRectCalloutPresetGeometry(ShapeProperties properties)
        {
            ushort adj1 = Adjust(properties, "adj1", -20833d);
            ushort adj2 = Adjust(properties, "adj2", 62500d);
            ushort adj3 = Adjust(properties, "adj3", 16667d);
            ushort dxPos = Guide(properties, new ShapeGuide("dxPos", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, adj1, SHAPE_GUIDE_ADJUSTMENT));
            ushort dyPos = Guide(properties, new ShapeGuide("dyPos", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, adj2, SHAPE_GUIDE_ADJUSTMENT));
            ushort xPos = Guide(properties, new ShapeGuide("xPos", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, dxPos, 0d));
            ushort yPos = Guide(properties, new ShapeGuide("yPos", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, dyPos, 0d));
            ushort dq = Guide(properties, new ShapeGuide("dq", ShapeGuide.Formula.MultiplyDivide, dxPos, SHAPE_GUIDE_H, SHAPE_GUIDE_W));
            ushort ady = Guide(properties, new ShapeGuide("ady", ShapeGuide.Formula.abs, dyPos));
            ushort adq = Guide(properties, new ShapeGuide("adq", ShapeGuide.Formula.abs, dq));
            ushort dz = Guide(properties, new ShapeGuide("dz", ShapeGuide.Formula.AddSubtract, ady, 0d, adq));
            ushort xg1 = Guide(properties, new ShapeGuide("xg1", ShapeGuide.Formula.IfElse, dxPos, 7d, 2d));
            ushort xg2 = Guide(properties, new ShapeGuide("xg2", ShapeGuide.Formula.IfElse, dxPos, 10d, 5d));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, xg1, 12d));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, xg2, 12d));
            ushort yg1 = Guide(properties, new ShapeGuide("yg1", ShapeGuide.Formula.IfElse, dyPos, 7d, 2d));
            ushort yg2 = Guide(properties, new ShapeGuide("yg2", ShapeGuide.Formula.IfElse, dyPos, 10d, 5d));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, yg1, 12d));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, yg2, 12d));
            ushort t1 = Guide(properties, new ShapeGuide("t1", ShapeGuide.Formula.IfElse, dxPos, SHAPE_GUIDE_L, xPos));
            ushort xl = Guide(properties, new ShapeGuide("xl", ShapeGuide.Formula.IfElse, dz, SHAPE_GUIDE_L, t1));
            ushort t2 = Guide(properties, new ShapeGuide("t2", ShapeGuide.Formula.IfElse, dyPos, x1, xPos));
            ushort xt = Guide(properties, new ShapeGuide("xt", ShapeGuide.Formula.IfElse, dz, t2, x1));
            ushort t3 = Guide(properties, new ShapeGuide("t3", ShapeGuide.Formula.IfElse, dxPos, xPos, SHAPE_GUIDE_R));
            ushort xr = Guide(properties, new ShapeGuide("xr", ShapeGuide.Formula.IfElse, dz, SHAPE_GUIDE_R, t3));
            ushort t4 = Guide(properties, new ShapeGuide("t4", ShapeGuide.Formula.IfElse, dyPos, xPos, x1));
            ushort xb = Guide(properties, new ShapeGuide("xb", ShapeGuide.Formula.IfElse, dz, t4, x1));
            ushort t5 = Guide(properties, new ShapeGuide("t5", ShapeGuide.Formula.IfElse, dxPos, y1, yPos));
            ushort yl = Guide(properties, new ShapeGuide("yl", ShapeGuide.Formula.IfElse, dz, y1, t5));
            ushort t6 = Guide(properties, new ShapeGuide("t6", ShapeGuide.Formula.IfElse, dyPos, SHAPE_GUIDE_T, yPos));
            ushort yt = Guide(properties, new ShapeGuide("yt", ShapeGuide.Formula.IfElse, dz, t6, SHAPE_GUIDE_T));
            ushort t7 = Guide(properties, new ShapeGuide("t7", ShapeGuide.Formula.IfElse, dxPos, yPos, y1));
            ushort yr = Guide(properties, new ShapeGuide("yr", ShapeGuide.Formula.IfElse, dz, y1, t7));
            ushort t8 = Guide(properties, new ShapeGuide("t8", ShapeGuide.Formula.IfElse, dyPos, yPos, SHAPE_GUIDE_B));
            ushort yb = Guide(properties, new ShapeGuide("yb", ShapeGuide.Formula.IfElse, dz, t8, SHAPE_GUIDE_B));
            ushort u1 = Guide(properties, new ShapeGuide("u1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, adj3, SHAPE_GUIDE_ADJUSTMENT));
            ushort u2 = Guide(properties, new ShapeGuide("u2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, u1));
            ushort v2 = Guide(properties, new ShapeGuide("v2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, 0d, u1));
            ushort il = Guide(properties, new ShapeGuide("il", ShapeGuide.Formula.MultiplyDivide, u1, 29289d, SHAPE_GUIDE_ADJUSTMENT));
            ushort ir = Guide(properties, new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, il));
            ushort ib = Guide(properties, new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, 0d, il));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, -2147483647d, 2147483647d, adj2, -2147483647d, 2147483647d, xPos, yPos));

            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, SHAPE_GUIDE_HC, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, SHAPE_GUIDE_HC, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, SHAPE_GUIDE_VC));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, xPos, yPos));
            properties._textRect = new AdjRect(il, il, ir, ib);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, u1);
            path.ArcTo(u1, u1, SHAPE_GUIDE_CD2, SHAPE_GUIDE_CD4);
            path.LineTo(x1, SHAPE_GUIDE_T);
            path.LineTo(xt, yt);
            path.LineTo(x2, SHAPE_GUIDE_T);
            path.LineTo(u2, SHAPE_GUIDE_T);
            path.ArcTo(u1, u1, SHAPE_GUIDE_3CD4, SHAPE_GUIDE_CD4);
            path.LineTo(SHAPE_GUIDE_R, y1);
            path.LineTo(xr, yr);
            path.LineTo(SHAPE_GUIDE_R, y2);
            path.LineTo(SHAPE_GUIDE_R, v2);
            path.ArcTo(u1, u1, 0d, SHAPE_GUIDE_CD4);
            path.LineTo(x2, SHAPE_GUIDE_B);
            path.LineTo(xb, yb);
            path.LineTo(x1, SHAPE_GUIDE_B);
            path.LineTo(u1, SHAPE_GUIDE_B);
            path.ArcTo(u1, u1, SHAPE_GUIDE_CD4, SHAPE_GUIDE_CD4);
            path.LineTo(SHAPE_GUIDE_L, y2);
            path.LineTo(xl, yl);
            path.LineTo(SHAPE_GUIDE_L, y1);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>leftRightRibbon: the ribbon pointing both ways with its fold; the band, the darker fold, then the outline.</summary>
        static void PrepareLeftRightRibbonPresetGeometry(ShapeProperties properties)
        {
            ushort adj1 = Adjust(properties, "adj1", BLOCK_ARC_SIZE_ADJUSTMENT);
            ushort adj2 = Adjust(properties, "adj2", BLOCK_ARC_SIZE_ADJUSTMENT);
            ushort adj3 = Adjust(properties, "adj3", 16667d);
            ushort a3 = Guide(properties, new ShapeGuide("a3", ShapeGuide.Formula.pin, 0d, adj3, 33333d));
            ushort maxAdj1 = Guide(properties, new ShapeGuide("maxAdj1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0d, a3));
            ushort a1 = Guide(properties, new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, maxAdj1));
            ushort w1 = Guide(properties, new ShapeGuide("w1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_WD2, 0d, SHAPE_GUIDE_WD32));
            ushort maxAdj2 = Guide(properties, new ShapeGuide("maxAdj2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_ADJUSTMENT, w1, SHAPE_GUIDE_SS));
            ushort a2 = Guide(properties, new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, maxAdj2));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_SS, a2, SHAPE_GUIDE_ADJUSTMENT));
            ushort x4 = Guide(properties, new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_R, 0d, x1));
            ushort dy1 = Guide(properties, new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, a1, 200000d));
            ushort dy2 = Guide(properties, new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, a3, -200000d));
            ushort ly1 = Guide(properties, new ShapeGuide("ly1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, dy2, dy1));
            ushort ry4 = Guide(properties, new ShapeGuide("ry4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, dy1, dy2));
            ushort ly2 = Guide(properties, new ShapeGuide("ly2", ShapeGuide.Formula.AddSubtract, ly1, dy1, 0d));
            ushort ry3 = Guide(properties, new ShapeGuide("ry3", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, 0d, ly2));
            ushort ly4 = Guide(properties, new ShapeGuide("ly4", ShapeGuide.Formula.MultiplyDivide, ly2, 2d, 1d));
            ushort ry1 = Guide(properties, new ShapeGuide("ry1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, 0d, ly4));
            ushort ly3 = Guide(properties, new ShapeGuide("ly3", ShapeGuide.Formula.AddSubtract, ly4, 0d, ly1));
            ushort ry2 = Guide(properties, new ShapeGuide("ry2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_B, 0d, ly3));
            ushort hR = Guide(properties, new ShapeGuide("hR", ShapeGuide.Formula.MultiplyDivide, a3, SHAPE_GUIDE_SS, 400000d));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, 0d, SHAPE_GUIDE_WD32));
            ushort x3 = Guide(properties, new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, SHAPE_GUIDE_WD32, 0d));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, ly1, hR, 0d));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, ry2, 0d, hR));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, maxAdj1, x4, ry2, false));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, maxAdj2, x1, SHAPE_GUIDE_T, true));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj3, 0d, 33333d, x3, ry2, false));

            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, ry3));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, x4, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, x1, ly4));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, ly2));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, x1, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, x4, ry1));
            properties._textRect = new AdjRect(x1, ly1, x4, ry4);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, ly2);
            path.LineTo(x1, SHAPE_GUIDE_T);
            path.LineTo(x1, ly1);
            path.LineTo(SHAPE_GUIDE_HC, ly1);
            path.ArcTo(SHAPE_GUIDE_WD32, hR, SHAPE_GUIDE_3CD4, SHAPE_GUIDE_CD2);
            path.ArcTo(SHAPE_GUIDE_WD32, hR, SHAPE_GUIDE_3CD4, -10800000d);
            path.LineTo(x4, ry2);
            path.LineTo(x4, ry1);
            path.LineTo(SHAPE_GUIDE_R, ry3);
            path.LineTo(x4, SHAPE_GUIDE_B);
            path.LineTo(x4, ry4);
            path.LineTo(SHAPE_GUIDE_HC, ry4);
            path.ArcTo(SHAPE_GUIDE_WD32, hR, SHAPE_GUIDE_CD4, SHAPE_GUIDE_CD4);
            path.LineTo(x2, ly3);
            path.LineTo(x1, ly3);
            path.LineTo(x1, ly4);
            path.Close();
            path._stroke = false;
            path._3dExtrusion = false;
            properties._paths.Add(ref path);

            path = Geometry.DefaultPreset;
            path.MoveTo(x3, y1);
            path.ArcTo(SHAPE_GUIDE_WD32, hR, 0d, SHAPE_GUIDE_CD4);
            path.ArcTo(SHAPE_GUIDE_WD32, hR, SHAPE_GUIDE_3CD4, -10800000d);
            path.LineTo(x3, ry2);
            path.Close();
            path._stroke = false;
            path._3dExtrusion = false;
            path._fillMode = GeometryFillMode.DarkenLess;
            properties._paths.Add(ref path);

            path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, ly2);
            path.LineTo(x1, SHAPE_GUIDE_T);
            path.LineTo(x1, ly1);
            path.LineTo(SHAPE_GUIDE_HC, ly1);
            path.ArcTo(SHAPE_GUIDE_WD32, hR, SHAPE_GUIDE_3CD4, SHAPE_GUIDE_CD2);
            path.ArcTo(SHAPE_GUIDE_WD32, hR, SHAPE_GUIDE_3CD4, -10800000d);
            path.LineTo(x4, ry2);
            path.LineTo(x4, ry1);
            path.LineTo(SHAPE_GUIDE_R, ry3);
            path.LineTo(x4, SHAPE_GUIDE_B);
            path.LineTo(x4, ry4);
            path.LineTo(SHAPE_GUIDE_HC, ry4);
            path.ArcTo(SHAPE_GUIDE_WD32, hR, SHAPE_GUIDE_CD4, SHAPE_GUIDE_CD4);
            path.LineTo(x2, ly3);
            path.LineTo(x1, ly3);
            path.LineTo(x1, ly4);
            path.Close();
            path.MoveTo(x3, y1);
            path.LineTo(x3, ry2);
            path.MoveTo(x2, y2);
            path.LineTo(x2, ly3);
            path._3dExtrusion = false;
            path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref path);
        }

        /// <summary>mathNotEqual: the equal sign crossed by the slanted bar at angle adj2.</summary>
        static void PrepareMathNotEqualPresetGeometry(ShapeProperties properties)
        {
            ushort adj1 = Adjust(properties, "adj1", 23520d);
            ushort adj2 = Adjust(properties, "adj2", 6600000d);
            ushort adj3 = Adjust(properties, "adj3", 11760d);
            ushort a1 = Guide(properties, new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, BLOCK_ARC_SIZE_ADJUSTMENT));
            ushort crAng = Guide(properties, new ShapeGuide("crAng", ShapeGuide.Formula.pin, 4200000d, adj2, 6600000d));
            ushort _2a1 = Guide(properties, new ShapeGuide("2a1", ShapeGuide.Formula.MultiplyDivide, a1, 2d, 1d));
            ushort maxAdj3 = Guide(properties, new ShapeGuide("maxAdj3", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0d, _2a1));
            ushort a3 = Guide(properties, new ShapeGuide("a3", ShapeGuide.Formula.pin, 0d, adj3, maxAdj3));
            ushort dy1 = Guide(properties, new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, a1, SHAPE_GUIDE_ADJUSTMENT));
            ushort dy2 = Guide(properties, new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_H, a3, 200000d));
            ushort dx1 = Guide(properties, new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_W, 73490d, 200000d));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, 0d, dx1));
            ushort x8 = Guide(properties, new ShapeGuide("x8", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, dx1, 0d));
            ushort y2 = Guide(properties, new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, 0d, dy2));
            ushort y3 = Guide(properties, new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_VC, dy2, 0d));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, y2, 0d, dy1));
            ushort y4 = Guide(properties, new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, y3, dy1, 0d));
            ushort cadj2 = Guide(properties, new ShapeGuide("cadj2", ShapeGuide.Formula.AddSubtract, crAng, 0d, SHAPE_GUIDE_CD4));
            ushort xadj2 = Guide(properties, new ShapeGuide("xadj2", ShapeGuide.Formula.tan, SHAPE_GUIDE_HD2, cadj2));
            ushort len = Guide(properties, new ShapeGuide("len", ShapeGuide.Formula.mod, xadj2, SHAPE_GUIDE_HD2, 0d));
            ushort bhw = Guide(properties, new ShapeGuide("bhw", ShapeGuide.Formula.MultiplyDivide, len, dy1, SHAPE_GUIDE_HD2));
            ushort bhw2 = Guide(properties, new ShapeGuide("bhw2", ShapeGuide.Formula.MultiplyDivide, bhw, 1d, 2d));
            ushort x7 = Guide(properties, new ShapeGuide("x7", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_HC, xadj2, bhw2));
            ushort dx67 = Guide(properties, new ShapeGuide("dx67", ShapeGuide.Formula.MultiplyDivide, xadj2, y1, SHAPE_GUIDE_HD2));
            ushort x6 = Guide(properties, new ShapeGuide("x6", ShapeGuide.Formula.AddSubtract, x7, 0d, dx67));
            ushort dx57 = Guide(properties, new ShapeGuide("dx57", ShapeGuide.Formula.MultiplyDivide, xadj2, y2, SHAPE_GUIDE_HD2));
            ushort x5 = Guide(properties, new ShapeGuide("x5", ShapeGuide.Formula.AddSubtract, x7, 0d, dx57));
            ushort dx47 = Guide(properties, new ShapeGuide("dx47", ShapeGuide.Formula.MultiplyDivide, xadj2, y3, SHAPE_GUIDE_HD2));
            ushort x4 = Guide(properties, new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, x7, 0d, dx47));
            ushort dx37 = Guide(properties, new ShapeGuide("dx37", ShapeGuide.Formula.MultiplyDivide, xadj2, y4, SHAPE_GUIDE_HD2));
            ushort x3 = Guide(properties, new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, x7, 0d, dx37));
            ushort dx27 = Guide(properties, new ShapeGuide("dx27", ShapeGuide.Formula.MultiplyDivide, xadj2, 2d, 1d));
            ushort x2 = Guide(properties, new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, x7, 0d, dx27));
            ushort rx7 = Guide(properties, new ShapeGuide("rx7", ShapeGuide.Formula.AddSubtract, x7, bhw, 0d));
            ushort rx6 = Guide(properties, new ShapeGuide("rx6", ShapeGuide.Formula.AddSubtract, x6, bhw, 0d));
            ushort rx5 = Guide(properties, new ShapeGuide("rx5", ShapeGuide.Formula.AddSubtract, x5, bhw, 0d));
            ushort rx4 = Guide(properties, new ShapeGuide("rx4", ShapeGuide.Formula.AddSubtract, x4, bhw, 0d));
            ushort rx3 = Guide(properties, new ShapeGuide("rx3", ShapeGuide.Formula.AddSubtract, x3, bhw, 0d));
            ushort rx2 = Guide(properties, new ShapeGuide("rx2", ShapeGuide.Formula.AddSubtract, x2, bhw, 0d));
            ushort dx7 = Guide(properties, new ShapeGuide("dx7", ShapeGuide.Formula.MultiplyDivide, dy1, SHAPE_GUIDE_HD2, len));
            ushort rxt = Guide(properties, new ShapeGuide("rxt", ShapeGuide.Formula.AddSubtract, x7, dx7, 0d));
            ushort lxt = Guide(properties, new ShapeGuide("lxt", ShapeGuide.Formula.AddSubtract, rx7, 0d, dx7));
            ushort rx = Guide(properties, new ShapeGuide("rx", ShapeGuide.Formula.IfElse, cadj2, rxt, rx7));
            ushort lx = Guide(properties, new ShapeGuide("lx", ShapeGuide.Formula.IfElse, cadj2, x7, lxt));
            ushort dy3 = Guide(properties, new ShapeGuide("dy3", ShapeGuide.Formula.MultiplyDivide, dy1, xadj2, len));
            ushort dy4 = Guide(properties, new ShapeGuide("dy4", ShapeGuide.Formula.AddSubtract, 0d, 0d, dy3));
            ushort ry = Guide(properties, new ShapeGuide("ry", ShapeGuide.Formula.IfElse, cadj2, dy3, SHAPE_GUIDE_T));
            ushort ly = Guide(properties, new ShapeGuide("ly", ShapeGuide.Formula.IfElse, cadj2, SHAPE_GUIDE_T, dy4));
            ushort dlx = Guide(properties, new ShapeGuide("dlx", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_W, 0d, rx));
            ushort drx = Guide(properties, new ShapeGuide("drx", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_W, 0d, lx));
            ushort dly = Guide(properties, new ShapeGuide("dly", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_H, 0d, ry));
            ushort dry = Guide(properties, new ShapeGuide("dry", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_H, 0d, ly));
            ushort xC1 = Guide(properties, new ShapeGuide("xC1", ShapeGuide.Formula.AddDivide, rx, lx, 2d));
            ushort xC2 = Guide(properties, new ShapeGuide("xC2", ShapeGuide.Formula.AddDivide, drx, dlx, 2d));
            ushort yC1 = Guide(properties, new ShapeGuide("yC1", ShapeGuide.Formula.AddDivide, ry, ly, 2d));
            ushort yC2 = Guide(properties, new ShapeGuide("yC2", ShapeGuide.Formula.AddDivide, y1, y2, 2d));
            ushort yC3 = Guide(properties, new ShapeGuide("yC3", ShapeGuide.Formula.AddDivide, y3, y4, 2d));
            ushort yC4 = Guide(properties, new ShapeGuide("yC4", ShapeGuide.Formula.AddDivide, dry, dly, 2d));

            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, SHAPE_GUIDE_L, y1, false));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.Polar, adj2, 4200000d, 6600000d, lx, SHAPE_GUIDE_T, false));
            properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj3, 0d, maxAdj3, SHAPE_GUIDE_R, y2, false));

            properties._connectionSites.Add(new ConnectionSite(0d, x8, yC2));
            properties._connectionSites.Add(new ConnectionSite(0d, x8, yC3));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, xC2, yC4));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, x1, yC2));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, x1, yC3));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, xC1, yC1));
            properties._textRect = new AdjRect(x1, y1, x8, y4);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(x1, y1);
            path.LineTo(x6, y1);
            path.LineTo(lx, ly);
            path.LineTo(rx, ry);
            path.LineTo(rx6, y1);
            path.LineTo(x8, y1);
            path.LineTo(x8, y2);
            path.LineTo(rx5, y2);
            path.LineTo(rx4, y3);
            path.LineTo(x8, y3);
            path.LineTo(x8, y4);
            path.LineTo(rx3, y4);
            path.LineTo(drx, dry);
            path.LineTo(dlx, dly);
            path.LineTo(x3, y4);
            path.LineTo(x1, y4);
            path.LineTo(x1, y3);
            path.LineTo(x4, y3);
            path.LineTo(x5, y2);
            path.LineTo(x1, y2);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>cornerTabs: the four corner triangles.</summary>
        static void PrepareCornerTabsPresetGeometry(ShapeProperties properties)
        {
            ushort md = Guide(properties, new ShapeGuide("md", ShapeGuide.Formula.mod, SHAPE_GUIDE_W, SHAPE_GUIDE_H, 0d));
            ushort dx = Guide(properties, new ShapeGuide("dx", ShapeGuide.Formula.MultiplyDivide, 1d, md, 20d));
            ushort y1 = Guide(properties, new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, 0d, SHAPE_GUIDE_B, dx));
            ushort x1 = Guide(properties, new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, 0d, SHAPE_GUIDE_R, dx));

            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, dx));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, y1));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD2, SHAPE_GUIDE_L, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, dx, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_3CD4, x1, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, dx, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(SHAPE_GUIDE_CD4, x1, SHAPE_GUIDE_B));
            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, SHAPE_GUIDE_T));
            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, dx));
            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, y1));
            properties._connectionSites.Add(new ConnectionSite(0d, SHAPE_GUIDE_R, SHAPE_GUIDE_B));
            properties._textRect = new AdjRect(dx, dx, x1, y1);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, SHAPE_GUIDE_T);
            path.LineTo(dx, SHAPE_GUIDE_T);
            path.LineTo(SHAPE_GUIDE_L, dx);
            path.Close();
            properties._paths.Add(ref path);

            path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_L, y1);
            path.LineTo(dx, SHAPE_GUIDE_B);
            path.LineTo(SHAPE_GUIDE_L, SHAPE_GUIDE_B);
            path.Close();
            properties._paths.Add(ref path);

            path = Geometry.DefaultPreset;
            path.MoveTo(x1, SHAPE_GUIDE_T);
            path.LineTo(SHAPE_GUIDE_R, SHAPE_GUIDE_T);
            path.LineTo(SHAPE_GUIDE_R, dx);
            path.Close();
            properties._paths.Add(ref path);

            path = Geometry.DefaultPreset;
            path.MoveTo(SHAPE_GUIDE_R, y1);
            path.LineTo(SHAPE_GUIDE_R, SHAPE_GUIDE_B);
            path.LineTo(x1, SHAPE_GUIDE_B);
            path.Close();
            properties._paths.Add(ref path);
        }

        /// <summary>chartX: in a 10 unit square, the box filled unstroked, then the diagonals stroked only.</summary>
        static void PrepareChartXPresetGeometry(ShapeProperties properties)
        {
            Geometry path = Geometry.DefaultPreset;
            path._width = 10d;
            path._height = 10d;
            path.MoveTo(0d, 0d);
            path.LineTo(0d, 10d);
            path.LineTo(10d, 10d);
            path.LineTo(10d, 0d);
            path.Close();
            path._stroke = false;
            properties._paths.Add(ref path);

            path = Geometry.DefaultPreset;
            path._width = 10d;
            path._height = 10d;
            path.MoveTo(0d, 0d);
            path.LineTo(10d, 10d);
            path.MoveTo(0d, 10d);
            path.LineTo(10d, 0d);
            path._3dExtrusion = false;
            path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref path);
        }

        /// <summary>chartStar: in a 10 unit square, the box filled unstroked, then the diagonals and the vertical stroked only.</summary>
        static void PrepareChartStarPresetGeometry(ShapeProperties properties)
        {
            Geometry path = Geometry.DefaultPreset;
            path._width = 10d;
            path._height = 10d;
            path.MoveTo(0d, 0d);
            path.LineTo(0d, 10d);
            path.LineTo(10d, 10d);
            path.LineTo(10d, 0d);
            path.Close();
            path._stroke = false;
            properties._paths.Add(ref path);

            path = Geometry.DefaultPreset;
            path._width = 10d;
            path._height = 10d;
            path.MoveTo(0d, 0d);
            path.LineTo(10d, 10d);
            path.MoveTo(0d, 10d);
            path.LineTo(10d, 0d);
            path.MoveTo(5d, 0d);
            path.LineTo(5d, 10d);
            path._3dExtrusion = false;
            path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref path);
        }

        /// <summary>chartPlus: in a 10 unit square, the box filled unstroked, then the two middle lines stroked only.</summary>
        static void PrepareChartPlusPresetGeometry(ShapeProperties properties)
        {
            Geometry path = Geometry.DefaultPreset;
            path._width = 10d;
            path._height = 10d;
            path.MoveTo(0d, 0d);
            path.LineTo(0d, 10d);
            path.LineTo(10d, 10d);
            path.LineTo(10d, 0d);
            path.Close();
            path._stroke = false;
            properties._paths.Add(ref path);

            path = Geometry.DefaultPreset;
            path._width = 10d;
            path._height = 10d;
            path.MoveTo(5d, 0d);
            path.LineTo(5d, 10d);
            path.MoveTo(0d, 5d);
            path.LineTo(10d, 5d);
            path._3dExtrusion = false;
            path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref path);
        }
    }
}
