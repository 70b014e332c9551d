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
        static void PresetGeometry准备Octagon(ShapeProperties properties)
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
        static void PresetGeometry准备Chevron(ShapeProperties properties)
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
        static void PresetGeometry准备Pentagon(ShapeProperties properties)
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
        static void PresetGeometry准备LeftArrow(ShapeProperties properties)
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
        static void PresetGeometry准备LeftRightArrow(ShapeProperties properties)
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
        static void PresetGeometry准备MathPlus(ShapeProperties properties)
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
        static void PresetGeometry准备LeftBracket(ShapeProperties properties)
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
        static void PresetGeometry准备LeftBrace(ShapeProperties properties)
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
        static void PresetGeometry准备Cube(ShapeProperties properties)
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
        static void PresetGeometry准备NonIsoscelesTrapezoid(ShapeProperties properties)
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
        static void PresetGeometry准备Can(ShapeProperties properties)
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
        static void PresetGeometry准备Chord(ShapeProperties properties)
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
    }
}
