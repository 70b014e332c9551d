
/*
 * Builds the preset geometry for a rectangle and five related shapes by filling in a
 * ShapeProperties instance. Each static method appends guides to the shared guide storage and to
 * the guide index list, adds four connection sites, sets a text rectangle and adds one or more
 * paths. Guides are created in dependency order, because a guide can refer only to an index
 * returned by an earlier Add. Apart from the rectangle, each shape stacks its paths in layers: a
 * plain-filled path with stroke and extrusion off, one or two darkened fill layers, an unfilled
 * outline of the inner figures, and an unfilled outer rectangle.
 */
namespace GrapeCity.Spreadsheet.Drawing
{
    public partial class Shape
        : DrawingObject,
        IThreeDFormat,
        IShapeAdjustHandles,
        IShape,
        IShapeBase,
        IDrawingObject,
        IGroupShapes,
        IReadonlyArray<ConnectionShape>,
        IShapeConnectionSites,
        IControlFormat,
        IShapeAppearance
    {
        #region B
        /// <summary>
        /// Fills properties with the bevel layout. Ten chained guides locate two inner figures. The
        /// first is a triangle that starts at a point whose y is the constant 0xFFF8. The second is
        /// a quadrilateral on the g16/g11 columns and the g9/g10 rows. Both are drawn four times
        /// with different fill, stroke and extrusion settings. The caller supplies the
        /// ShapeProperties and owns it; nothing is returned.
        /// </summary>
        private static void AddBevelPresetGeometry(ShapeProperties properties)
        {
            // Both storages are bound by ref, so each Add below acts on the fields inside
            // properties rather than on separate local variables.
            ref ShapeGuideStorage __ref_sg = ref properties._shapeGuideStorage;
            ref GrapeCity.CalcEngine.DynamicArray<ushort> __ref_gl = ref properties._shapeGuides;
            // Every guide index returned here is also appended to _shapeGuides, so the list ends
            // up holding the guide indices in creation order. dx2 is the root guide that g9
            // through g12 all reference.
            ushort __idx_dx2_a = __ref_sg.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, 0xFFED, 3d, 8d));
            __ref_gl.Add(__idx_dx2_a);
            // g9 and g10 use the same first operand but swap the positions of 0d and dx2. g11 and
            // g12 repeat that pattern with 0xFFF7, which yields two pairs of guides that the paths
            // use as rows and columns.
            ushort __idx_g9_b = __ref_sg.Add(new ShapeGuide("g9", ShapeGuide.Formula.MultiplyDivide, 0xFFF8, 0d, __idx_dx2_a));
            __ref_gl.Add(__idx_g9_b);
            ushort __idx_g10_c = __ref_sg.Add(new ShapeGuide("g10", ShapeGuide.Formula.MultiplyDivide, 0xFFF8, __idx_dx2_a, 0d));
            __ref_gl.Add(__idx_g10_c);
            ushort __idx_g11_d = __ref_sg.Add(new ShapeGuide("g11", ShapeGuide.Formula.MultiplyDivide, 0xFFF7, 0d, __idx_dx2_a));
            __ref_gl.Add(__idx_g11_d);
            ushort __idx_g12_e = __ref_sg.Add(new ShapeGuide("g12", ShapeGuide.Formula.MultiplyDivide, 0xFFF7, __idx_dx2_a, 0d));
            __ref_gl.Add(__idx_g12_e);
            // g13 uses the same operands as dx2 except the final constant, 4 instead of 8. g14 and
            // g15 then apply the constant pairs (1, 8) and (1, 4) to g13. AddChamferGeometry
            // applies (3, 4) and (7, 8) instead.
            ushort __idx_g13_f = __ref_sg.Add(new ShapeGuide("g13", ShapeGuide.Formula.MultiplyDivide, 0xFFED, 3d, 4d));
            __ref_gl.Add(__idx_g13_f);
            ushort __idx_g14_g = __ref_sg.Add(new ShapeGuide("g14", ShapeGuide.Formula.MultiplyDivide, __idx_g13_f, 1d, 8d));
            __ref_gl.Add(__idx_g14_g);
            ushort __idx_g15_h = __ref_sg.Add(new ShapeGuide("g15", ShapeGuide.Formula.MultiplyDivide, __idx_g13_f, 1d, 4d));
            __ref_gl.Add(__idx_g15_h);
            // g16 and g17 combine g11 with g14 and g15. They must come after all three, since each
            // Add can only name indices that already exist. Moving these calls above g14 or g15
            // would leave the referenced variables unassigned.
            ushort __idx_g16_i = __ref_sg.Add(new ShapeGuide("g16", ShapeGuide.Formula.MultiplyDivide, __idx_g11_d, __idx_g14_g, 0d));
            __ref_gl.Add(__idx_g16_i);
            ushort __idx_g17_j = __ref_sg.Add(new ShapeGuide("g17", ShapeGuide.Formula.MultiplyDivide, __idx_g11_d, __idx_g15_h, 0d));
            __ref_gl.Add(__idx_g17_j);
            ref GrapeCity.CalcEngine.DynamicArray<ConnectionSite> __ref_cnSites_k = ref properties._connectionSites;
            __ref_cnSites_k.Add(new ConnectionSite(0d, 0xFFFA, 0xFFF8));
            __ref_cnSites_k.Add(new ConnectionSite(0xFFF0, 0xFFF7, 0xFFF9));
            __ref_cnSites_k.Add(new ConnectionSite(0xFFF2, 0xFFFC, 0xFFF8));
            __ref_cnSites_k.Add(new ConnectionSite(0xFFF6, 0xFFF7, 0xFFFB));
            properties._textRect = new AdjRect(0xFFFC, 0xFFFB, 0xFFFA, 0xFFF9);
            // Each layer starts from Geometry.DefaultPreset. Reassigning __path after each Add
            // discards the previous sub-paths, so later layers do not inherit earlier figures or
            // flag changes.
            Geometry __path = Geometry.DefaultPreset;
            // The first layer combines the outer rectangle with both inner figures in one path.
            // Stroke and extrusion are then switched off, so it contributes only the base fill.
            __path.MoveTo(0xFFFC, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFF9);
            __path.LineTo(0xFFFC, 0xFFF9);
            __path.Close();
            // The triangle runs from (g17, 0xFFF8) to the g12 column at rows g9 and g10, then
            // closes back to its start.
            __path.MoveTo(__idx_g17_j, 0xFFF8);
            __path.LineTo(__idx_g12_e, __idx_g9_b);
            __path.LineTo(__idx_g12_e, __idx_g10_c);
            __path.Close();
            // The quadrilateral runs clockwise in listing order: (g16,g9), (g11,g9), (g11,g10),
            // (g16,g10). The third layer lists the same corners in the opposite order.
            __path.MoveTo(__idx_g16_i, __idx_g9_b);
            __path.LineTo(__idx_g11_d, __idx_g9_b);
            __path.LineTo(__idx_g11_d, __idx_g10_c);
            __path.LineTo(__idx_g16_i, __idx_g10_c);
            __path.Close();
            __path._stroke = false;
            __path._3dExtrusion = false;
            properties._paths.Add(ref __path);
            // The second layer repeats only the two inner figures, with stroke and extrusion off
            // and fill mode Darken. Those regions are therefore filled a second time in the darker
            // mode on top of the base fill.
            __path = Geometry.DefaultPreset;
            __path.MoveTo(__idx_g17_j, 0xFFF8);
            __path.LineTo(__idx_g12_e, __idx_g9_b);
            __path.LineTo(__idx_g12_e, __idx_g10_c);
            __path.Close();
            __path.MoveTo(__idx_g16_i, __idx_g9_b);
            __path.LineTo(__idx_g11_d, __idx_g9_b);
            __path.LineTo(__idx_g11_d, __idx_g10_c);
            __path.LineTo(__idx_g16_i, __idx_g10_c);
            __path.Close();
            __path._stroke = false;
            __path._3dExtrusion = false;
            __path._fillMode = GeometryFillMode.Darken;
            properties._paths.Add(ref __path);
            // In the third layer the triangle keeps its vertex order, but the quadrilateral visits
            // (g16,g10) before (g11,g10) and (g11,g9), reversing its direction. Fill mode None and
            // the untouched stroke flag make this layer an outline of the inner figures with
            // extrusion off.
            __path = Geometry.DefaultPreset;
            __path.MoveTo(__idx_g17_j, 0xFFF8);
            __path.LineTo(__idx_g12_e, __idx_g9_b);
            __path.LineTo(__idx_g12_e, __idx_g10_c);
            __path.Close();
            __path.MoveTo(__idx_g16_i, __idx_g9_b);
            __path.LineTo(__idx_g16_i, __idx_g10_c);
            __path.LineTo(__idx_g11_d, __idx_g10_c);
            __path.LineTo(__idx_g11_d, __idx_g9_b);
            __path.Close();
            __path._3dExtrusion = false;
            __path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref __path);
            // The last layer is the outer rectangle alone, with fill None. Stroke and extrusion
            // are left at their DefaultPreset values, unlike every inner-figure layer.
            __path = Geometry.DefaultPreset;
            __path.MoveTo(0xFFFC, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFF9);
            __path.LineTo(0xFFFC, 0xFFF9);
            __path.Close();
            __path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref __path);
        }

        /// <summary>
        /// Fills properties with the plain rectangle. It adds no guides, only the shared connection
        /// sites and text rectangle, and a single closed four-corner path. The path keeps every
        /// DefaultPreset setting, including fill mode, stroke and extrusion.
        /// </summary>
        private static void AddRectangleGeometry(ShapeProperties properties)
        {
            ref ShapeGuideStorage __ref_sg = ref properties._shapeGuideStorage;
            ref GrapeCity.CalcEngine.DynamicArray<ConnectionSite> __ref_cnSites_a = ref properties._connectionSites;
            __ref_cnSites_a.Add(new ConnectionSite(0d, 0xFFFA, 0xFFF8));
            __ref_cnSites_a.Add(new ConnectionSite(0xFFF0, 0xFFF7, 0xFFF9));
            __ref_cnSites_a.Add(new ConnectionSite(0xFFF2, 0xFFFC, 0xFFF8));
            __ref_cnSites_a.Add(new ConnectionSite(0xFFF6, 0xFFF7, 0xFFFB));
            properties._textRect = new AdjRect(0xFFFC, 0xFFFB, 0xFFFA, 0xFFF9);
            // The corners are visited in the same order as the outer rectangle in the other
            // methods: (0xFFFC,0xFFFB), (0xFFFA,0xFFFB), (0xFFFA,0xFFF9), (0xFFFC,0xFFF9).
            Geometry __path = Geometry.DefaultPreset;
            __path.MoveTo(0xFFFC, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFF9);
            __path.LineTo(0xFFFC, 0xFFF9);
            __path.Close();
            properties._paths.Add(ref __path);

        }

        /// <summary>
        /// Fills properties with the cube layout. Nine guides define one inner figure, and five
        /// paths are added: a base fill, a DarkenLess region, a Darken triangle, an outline, and
        /// the outer rectangle. This is the only method here that uses two darkening modes.
        /// </summary>
        private static void AddCubeGeometry(ShapeProperties properties)
        {
            ref ShapeGuideStorage __ref_sg = ref properties._shapeGuideStorage;
            ref GrapeCity.CalcEngine.DynamicArray<ushort> __ref_gl = ref properties._shapeGuides;
            // dx2, g9 and g10 match the bevel guides. dx1 is a second root, with constants (9,
            // 32), and g11 and g12 are built from it on 0xFFF7. The columns therefore use a
            // different offset from the rows.
            ushort __idx_dx2_a = __ref_sg.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, 0xFFED, 3d, 8d));
            __ref_gl.Add(__idx_dx2_a);
            ushort __idx_g9_b = __ref_sg.Add(new ShapeGuide("g9", ShapeGuide.Formula.MultiplyDivide, 0xFFF8, 0d, __idx_dx2_a));
            __ref_gl.Add(__idx_g9_b);
            ushort __idx_g10_c = __ref_sg.Add(new ShapeGuide("g10", ShapeGuide.Formula.MultiplyDivide, 0xFFF8, __idx_dx2_a, 0d));
            __ref_gl.Add(__idx_g10_c);
            ushort __idx_dx1_d = __ref_sg.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, 0xFFED, 9d, 32d));
            __ref_gl.Add(__idx_dx1_d);
            ushort __idx_g11_e = __ref_sg.Add(new ShapeGuide("g11", ShapeGuide.Formula.MultiplyDivide, 0xFFF7, 0d, __idx_dx1_d));
            __ref_gl.Add(__idx_g11_e);
            ushort __idx_g12_f = __ref_sg.Add(new ShapeGuide("g12", ShapeGuide.Formula.MultiplyDivide, 0xFFF7, __idx_dx1_d, 0d));
            __ref_gl.Add(__idx_g12_f);
            // g13 reuses the dx2 operands with the constants (3, 16). g14 pairs g12 with g13, and
            // g15 pairs g9 with g13, so g14 and g15 can only be added after all of g9, g12 and
            // g13.
            ushort __idx_g13_g = __ref_sg.Add(new ShapeGuide("g13", ShapeGuide.Formula.MultiplyDivide, 0xFFED, 3d, 16d));
            __ref_gl.Add(__idx_g13_g);
            ushort __idx_g14_h = __ref_sg.Add(new ShapeGuide("g14", ShapeGuide.Formula.MultiplyDivide, __idx_g12_f, 0d, __idx_g13_g));
            __ref_gl.Add(__idx_g14_h);
            ushort __idx_g15_i = __ref_sg.Add(new ShapeGuide("g15", ShapeGuide.Formula.MultiplyDivide, __idx_g9_b, __idx_g13_g, 0d));
            __ref_gl.Add(__idx_g15_i);
            ref GrapeCity.CalcEngine.DynamicArray<ConnectionSite> __ref_cnSites_j = ref properties._connectionSites;
            __ref_cnSites_j.Add(new ConnectionSite(0d, 0xFFFA, 0xFFF8));
            __ref_cnSites_j.Add(new ConnectionSite(0xFFF0, 0xFFF7, 0xFFF9));
            __ref_cnSites_j.Add(new ConnectionSite(0xFFF2, 0xFFFC, 0xFFF8));
            __ref_cnSites_j.Add(new ConnectionSite(0xFFF6, 0xFFF7, 0xFFFB));
            properties._textRect = new AdjRect(0xFFFC, 0xFFFB, 0xFFFA, 0xFFF9);
            Geometry __path = Geometry.DefaultPreset;
            __path.MoveTo(0xFFFC, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFF9);
            __path.LineTo(0xFFFC, 0xFFF9);
            __path.Close();
            // The base figure is a five-point outline: (g11,g9), (g14,g9), (g12,g15), (g12,g10),
            // (g11,g10). It goes straight from (g14,g9) to (g12,g15) without passing through
            // (g14,g15).
            __path.MoveTo(__idx_g11_e, __idx_g9_b);
            __path.LineTo(__idx_g14_h, __idx_g9_b);
            __path.LineTo(__idx_g12_f, __idx_g15_i);
            __path.LineTo(__idx_g12_f, __idx_g10_c);
            __path.LineTo(__idx_g11_e, __idx_g10_c);
            __path.Close();
            __path._stroke = false;
            __path._3dExtrusion = false;
            properties._paths.Add(ref __path);
            // This DarkenLess outline is the five-point figure with the extra corner (g14,g15)
            // inserted between (g14,g9) and (g12,g15). It therefore differs from the base figure
            // only by the triangle on those three points.
            __path = Geometry.DefaultPreset;
            __path.MoveTo(__idx_g11_e, __idx_g9_b);
            __path.LineTo(__idx_g14_h, __idx_g9_b);
            __path.LineTo(__idx_g14_h, __idx_g15_i);
            __path.LineTo(__idx_g12_f, __idx_g15_i);
            __path.LineTo(__idx_g12_f, __idx_g10_c);
            __path.LineTo(__idx_g11_e, __idx_g10_c);
            __path.Close();
            __path._stroke = false;
            __path._3dExtrusion = false;
            __path._fillMode = GeometryFillMode.DarkenLess;
            properties._paths.Add(ref __path);
            // The Darken triangle is built from exactly the three points where the two previous
            // outlines differ, (g14,g9), (g14,g15) and (g12,g15). It gives that corner region a
            // fill mode of its own.
            __path = Geometry.DefaultPreset;
            __path.MoveTo(__idx_g14_h, __idx_g9_b);
            __path.LineTo(__idx_g14_h, __idx_g15_i);
            __path.LineTo(__idx_g12_f, __idx_g15_i);
            __path.Close();
            __path._stroke = false;
            __path._3dExtrusion = false;
            __path._fillMode = GeometryFillMode.Darken;
            properties._paths.Add(ref __path);
            // The outline layer closes the five-point figure, then adds a second sub-path from
            // (g12,g15) through (g14,g15) to (g14,g9). That second sub-path is not closed, so it
            // produces two line segments inside the figure rather than another filled area.
            __path = Geometry.DefaultPreset;
            __path.MoveTo(__idx_g11_e, __idx_g9_b);
            __path.LineTo(__idx_g14_h, __idx_g9_b);
            __path.LineTo(__idx_g12_f, __idx_g15_i);
            __path.LineTo(__idx_g12_f, __idx_g10_c);
            __path.LineTo(__idx_g11_e, __idx_g10_c);
            __path.Close();
            __path.MoveTo(__idx_g12_f, __idx_g15_i);
            __path.LineTo(__idx_g14_h, __idx_g15_i);
            __path.LineTo(__idx_g14_h, __idx_g9_b);
            __path._3dExtrusion = false;
            __path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref __path);
            // As in the other layered shapes, the final path is the outer rectangle with fill
            // None, and stroke and extrusion are left at their DefaultPreset values.
            __path = Geometry.DefaultPreset;
            __path.MoveTo(0xFFFC, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFF9);
            __path.LineTo(0xFFFC, 0xFFF9);
            __path.Close();
            __path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref __path);
        }

        /// <summary>
        /// Fills properties with the chamfer layout. It mirrors AddBevelGeometry: the guides have
        /// the same structure apart from the g14 and g15 constants. The triangle uses the g16 and
        /// g11 guides, and the quadrilateral uses the g17 and g12 guides, which swaps the roles
        /// these guides have in the bevel.
        /// </summary>
        private static void AddChamferGeometry(ShapeProperties properties)
        {
            ref ShapeGuideStorage __ref_sg = ref properties._shapeGuideStorage;
            ref GrapeCity.CalcEngine.DynamicArray<ushort> __ref_gl = ref properties._shapeGuides;
            // dx2 through g13 match the bevel guides exactly, so any change to one method's guides
            // needs to be repeated in the other to keep them in step.
            ushort __idx_dx2_a = __ref_sg.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, 0xFFED, 3d, 8d));
            __ref_gl.Add(__idx_dx2_a);
            ushort __idx_g9_b = __ref_sg.Add(new ShapeGuide("g9", ShapeGuide.Formula.MultiplyDivide, 0xFFF8, 0d, __idx_dx2_a));
            __ref_gl.Add(__idx_g9_b);
            ushort __idx_g10_c = __ref_sg.Add(new ShapeGuide("g10", ShapeGuide.Formula.MultiplyDivide, 0xFFF8, __idx_dx2_a, 0d));
            __ref_gl.Add(__idx_g10_c);
            ushort __idx_g11_d = __ref_sg.Add(new ShapeGuide("g11", ShapeGuide.Formula.MultiplyDivide, 0xFFF7, 0d, __idx_dx2_a));
            __ref_gl.Add(__idx_g11_d);
            ushort __idx_g12_e = __ref_sg.Add(new ShapeGuide("g12", ShapeGuide.Formula.MultiplyDivide, 0xFFF7, __idx_dx2_a, 0d));
            __ref_gl.Add(__idx_g12_e);
            ushort __idx_g13_f = __ref_sg.Add(new ShapeGuide("g13", ShapeGuide.Formula.MultiplyDivide, 0xFFED, 3d, 4d));
            __ref_gl.Add(__idx_g13_f);
            // g14 and g15 apply the constant pairs (3, 4) and (7, 8) to g13, where the bevel uses
            // (1, 8) and (1, 4). g16 and g17 then combine g11 with these, exactly as in the bevel.
            ushort __idx_g14_g = __ref_sg.Add(new ShapeGuide("g14", ShapeGuide.Formula.MultiplyDivide, __idx_g13_f, 3d, 4d));
            __ref_gl.Add(__idx_g14_g);
            ushort __idx_g15_h = __ref_sg.Add(new ShapeGuide("g15", ShapeGuide.Formula.MultiplyDivide, __idx_g13_f, 7d, 8d));
            __ref_gl.Add(__idx_g15_h);
            ushort __idx_g16_i = __ref_sg.Add(new ShapeGuide("g16", ShapeGuide.Formula.MultiplyDivide, __idx_g11_d, __idx_g14_g, 0d));
            __ref_gl.Add(__idx_g16_i);
            ushort __idx_g17_j = __ref_sg.Add(new ShapeGuide("g17", ShapeGuide.Formula.MultiplyDivide, __idx_g11_d, __idx_g15_h, 0d));
            __ref_gl.Add(__idx_g17_j);
            ref GrapeCity.CalcEngine.DynamicArray<ConnectionSite> __ref_cnSites_k = ref properties._connectionSites;
            __ref_cnSites_k.Add(new ConnectionSite(0d, 0xFFFA, 0xFFF8));
            __ref_cnSites_k.Add(new ConnectionSite(0xFFF0, 0xFFF7, 0xFFF9));
            __ref_cnSites_k.Add(new ConnectionSite(0xFFF2, 0xFFFC, 0xFFF8));
            __ref_cnSites_k.Add(new ConnectionSite(0xFFF6, 0xFFF7, 0xFFFB));
            properties._textRect = new AdjRect(0xFFFC, 0xFFFB, 0xFFFA, 0xFFF9);
            Geometry __path = Geometry.DefaultPreset;
            __path.MoveTo(0xFFFC, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFF9);
            __path.LineTo(0xFFFC, 0xFFF9);
            __path.Close();
            // The triangle starts at (g16, 0xFFF8) and goes to the g11 column at rows g9 and g10.
            // The quadrilateral occupies the g17 to g12 columns, mirroring the bevel, where the
            // triangle uses g17/g12 and the quadrilateral g16/g11.
            __path.MoveTo(__idx_g16_i, 0xFFF8);
            __path.LineTo(__idx_g11_d, __idx_g9_b);
            __path.LineTo(__idx_g11_d, __idx_g10_c);
            __path.Close();
            __path.MoveTo(__idx_g17_j, __idx_g9_b);
            __path.LineTo(__idx_g12_e, __idx_g9_b);
            __path.LineTo(__idx_g12_e, __idx_g10_c);
            __path.LineTo(__idx_g17_j, __idx_g10_c);
            __path.Close();
            __path._stroke = false;
            __path._3dExtrusion = false;
            properties._paths.Add(ref __path);
            // The Darken layer repeats both inner figures with stroke and extrusion off, as in the
            // bevel.
            __path = Geometry.DefaultPreset;
            __path.MoveTo(__idx_g16_i, 0xFFF8);
            __path.LineTo(__idx_g11_d, __idx_g9_b);
            __path.LineTo(__idx_g11_d, __idx_g10_c);
            __path.Close();
            __path.MoveTo(__idx_g17_j, __idx_g9_b);
            __path.LineTo(__idx_g12_e, __idx_g9_b);
            __path.LineTo(__idx_g12_e, __idx_g10_c);
            __path.LineTo(__idx_g17_j, __idx_g10_c);
            __path.Close();
            __path._stroke = false;
            __path._3dExtrusion = false;
            __path._fillMode = GeometryFillMode.Darken;
            properties._paths.Add(ref __path);
            // This time the triangle's vertex order is reversed, visiting (g11,g10) before
            // (g11,g9), while the quadrilateral keeps its order. This is the opposite of the
            // bevel's third layer, where the quadrilateral is the figure that reverses. With fill
            // None it serves as the outline layer.
            __path = Geometry.DefaultPreset;
            __path.MoveTo(__idx_g16_i, 0xFFF8);
            __path.LineTo(__idx_g11_d, __idx_g10_c);
            __path.LineTo(__idx_g11_d, __idx_g9_b);
            __path.Close();
            __path.MoveTo(__idx_g17_j, __idx_g9_b);
            __path.LineTo(__idx_g12_e, __idx_g9_b);
            __path.LineTo(__idx_g12_e, __idx_g10_c);
            __path.LineTo(__idx_g17_j, __idx_g10_c);
            __path.Close();
            __path._3dExtrusion = false;
            __path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref __path);
            // The outer rectangle is drawn again with fill None as the final layer.
            __path = Geometry.DefaultPreset;
            __path.MoveTo(0xFFFC, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFF9);
            __path.LineTo(0xFFFC, 0xFFF9);
            __path.Close();
            __path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref __path);
        }

        /// <summary>
        /// Fills properties with the simple frame layout. It uses only dx2 and the four guides g9
        /// to g12, and a single inner triangle drawn in the same base, Darken and outline layers as
        /// the bevel. These are followed by the outer rectangle.
        /// </summary>
        private static void AddSimpleFrameGeometry(ShapeProperties properties)
        {
            ref ShapeGuideStorage __ref_sg = ref properties._shapeGuideStorage;
            ref GrapeCity.CalcEngine.DynamicArray<ushort> __ref_gl = ref properties._shapeGuides;
            // These five guides are the same set the bevel and chamfer start with, and they are
            // created in the same order.
            ushort __idx_dx2_a = __ref_sg.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, 0xFFED, 3d, 8d));
            __ref_gl.Add(__idx_dx2_a);
            ushort __idx_g9_b = __ref_sg.Add(new ShapeGuide("g9", ShapeGuide.Formula.MultiplyDivide, 0xFFF8, 0d, __idx_dx2_a));
            __ref_gl.Add(__idx_g9_b);
            ushort __idx_g10_c = __ref_sg.Add(new ShapeGuide("g10", ShapeGuide.Formula.MultiplyDivide, 0xFFF8, __idx_dx2_a, 0d));
            __ref_gl.Add(__idx_g10_c);
            ushort __idx_g11_d = __ref_sg.Add(new ShapeGuide("g11", ShapeGuide.Formula.MultiplyDivide, 0xFFF7, 0d, __idx_dx2_a));
            __ref_gl.Add(__idx_g11_d);
            ushort __idx_g12_e = __ref_sg.Add(new ShapeGuide("g12", ShapeGuide.Formula.MultiplyDivide, 0xFFF7, __idx_dx2_a, 0d));
            __ref_gl.Add(__idx_g12_e);
            ref GrapeCity.CalcEngine.DynamicArray<ConnectionSite> __ref_cnSites_f = ref properties._connectionSites;
            __ref_cnSites_f.Add(new ConnectionSite(0d, 0xFFFA, 0xFFF8));
            __ref_cnSites_f.Add(new ConnectionSite(0xFFF0, 0xFFF7, 0xFFF9));
            __ref_cnSites_f.Add(new ConnectionSite(0xFFF2, 0xFFFC, 0xFFF8));
            __ref_cnSites_f.Add(new ConnectionSite(0xFFF6, 0xFFF7, 0xFFFB));
            properties._textRect = new AdjRect(0xFFFC, 0xFFFB, 0xFFFA, 0xFFF9);
            Geometry __path = Geometry.DefaultPreset;
            __path.MoveTo(0xFFFC, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFF9);
            __path.LineTo(0xFFFC, 0xFFF9);
            __path.Close();
            // The triangle runs from (g12, 0xFFF8) to (g11, g9) and (g11, g10), then closes.
            __path.MoveTo(__idx_g12_e, 0xFFF8);
            __path.LineTo(__idx_g11_d, __idx_g9_b);
            __path.LineTo(__idx_g11_d, __idx_g10_c);
            __path.Close();
            __path._stroke = false;
            __path._3dExtrusion = false;
            properties._paths.Add(ref __path);
            __path = Geometry.DefaultPreset;
            __path.MoveTo(__idx_g12_e, 0xFFF8);
            __path.LineTo(__idx_g11_d, __idx_g9_b);
            __path.LineTo(__idx_g11_d, __idx_g10_c);
            __path.Close();
            __path._stroke = false;
            __path._3dExtrusion = false;
            __path._fillMode = GeometryFillMode.Darken;
            properties._paths.Add(ref __path);
            // The outline layer visits the triangle's last two corners in reverse order. Fill is
            // None, and stroke is left at its DefaultPreset value.
            __path = Geometry.DefaultPreset;
            __path.MoveTo(__idx_g12_e, 0xFFF8);
            __path.LineTo(__idx_g11_d, __idx_g10_c);
            __path.LineTo(__idx_g11_d, __idx_g9_b);
            __path.Close();
            __path._3dExtrusion = false;
            __path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref __path);
            // The final outer rectangle again has fill None.
            __path = Geometry.DefaultPreset;
            __path.MoveTo(0xFFFC, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFF9);
            __path.LineTo(0xFFFC, 0xFFF9);
            __path.Close();
            __path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref __path);
        }

        /// <summary>
        /// Fills properties with the arced layout. It builds twenty-one guides and two inner
        /// sub-paths: a closed outline of lines and arcs, and a closed figure made of a single arc.
        /// These are drawn in the same base, Darken and outline layers as the bevel, followed by
        /// the outer rectangle.
        /// </summary>
        private static void AddArcedGeometry(ShapeProperties properties)
        {
            ref ShapeGuideStorage __ref_sg = ref properties._shapeGuideStorage;
            ref GrapeCity.CalcEngine.DynamicArray<ushort> __ref_gl = ref properties._shapeGuides;
            // dx2, g9 and g11 match the bevel guides. The names g10 and g12 are not created here,
            // so only these two pairs of guides exist for rows and columns.
            ushort __idx_dx2_a = __ref_sg.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, 0xFFED, 3d, 8d));
            __ref_gl.Add(__idx_dx2_a);
            ushort __idx_g9_b = __ref_sg.Add(new ShapeGuide("g9", ShapeGuide.Formula.MultiplyDivide, 0xFFF8, 0d, __idx_dx2_a));
            __ref_gl.Add(__idx_g9_b);
            ushort __idx_g11_c = __ref_sg.Add(new ShapeGuide("g11", ShapeGuide.Formula.MultiplyDivide, 0xFFF7, 0d, __idx_dx2_a));
            __ref_gl.Add(__idx_g11_c);
            // g13 matches the bevel's g13. Each guide from g14 to g24 applies a different constant
            // pair to g13, for example (1, 7), (3, 14) and (2, 7). Each therefore depends only on
            // g13 and has to follow it.
            ushort __idx_g13_d = __ref_sg.Add(new ShapeGuide("g13", ShapeGuide.Formula.MultiplyDivide, 0xFFED, 3d, 4d));
            __ref_gl.Add(__idx_g13_d);
            ushort __idx_g14_e = __ref_sg.Add(new ShapeGuide("g14", ShapeGuide.Formula.MultiplyDivide, __idx_g13_d, 1d, 7d));
            __ref_gl.Add(__idx_g14_e);
            ushort __idx_g15_f = __ref_sg.Add(new ShapeGuide("g15", ShapeGuide.Formula.MultiplyDivide, __idx_g13_d, 3d, 14d));
            __ref_gl.Add(__idx_g15_f);
            ushort __idx_g16_g = __ref_sg.Add(new ShapeGuide("g16", ShapeGuide.Formula.MultiplyDivide, __idx_g13_d, 2d, 7d));
            __ref_gl.Add(__idx_g16_g);
            ushort __idx_g19_h = __ref_sg.Add(new ShapeGuide("g19", ShapeGuide.Formula.MultiplyDivide, __idx_g13_d, 3d, 7d));
            __ref_gl.Add(__idx_g19_h);
            ushort __idx_g20_i = __ref_sg.Add(new ShapeGuide("g20", ShapeGuide.Formula.MultiplyDivide, __idx_g13_d, 4d, 7d));
            __ref_gl.Add(__idx_g20_i);
            ushort __idx_g21_j = __ref_sg.Add(new ShapeGuide("g21", ShapeGuide.Formula.MultiplyDivide, __idx_g13_d, 17d, 28d));
            __ref_gl.Add(__idx_g21_j);
            ushort __idx_g23_k = __ref_sg.Add(new ShapeGuide("g23", ShapeGuide.Formula.MultiplyDivide, __idx_g13_d, 21d, 28d));
            __ref_gl.Add(__idx_g23_k);
            ushort __idx_g24_l = __ref_sg.Add(new ShapeGuide("g24", ShapeGuide.Formula.MultiplyDivide, __idx_g13_d, 11d, 14d));
            __ref_gl.Add(__idx_g24_l);
            // g27 to g31 combine g9 with g16, g21, g23 and g24, and g33 to g37 combine g11 with
            // g15, g19 and g20. These must come after both operands. The resulting guides supply
            // the start point and the straight-line corners of the outline.
            ushort __idx_g27_m = __ref_sg.Add(new ShapeGuide("g27", ShapeGuide.Formula.MultiplyDivide, __idx_g9_b, __idx_g16_g, 0d));
            __ref_gl.Add(__idx_g27_m);
            ushort __idx_g29_n = __ref_sg.Add(new ShapeGuide("g29", ShapeGuide.Formula.MultiplyDivide, __idx_g9_b, __idx_g21_j, 0d));
            __ref_gl.Add(__idx_g29_n);
            ushort __idx_g30_o = __ref_sg.Add(new ShapeGuide("g30", ShapeGuide.Formula.MultiplyDivide, __idx_g9_b, __idx_g23_k, 0d));
            __ref_gl.Add(__idx_g30_o);
            ushort __idx_g31_p = __ref_sg.Add(new ShapeGuide("g31", ShapeGuide.Formula.MultiplyDivide, __idx_g9_b, __idx_g24_l, 0d));
            __ref_gl.Add(__idx_g31_p);
            ushort __idx_g33_q = __ref_sg.Add(new ShapeGuide("g33", ShapeGuide.Formula.MultiplyDivide, __idx_g11_c, __idx_g15_f, 0d));
            __ref_gl.Add(__idx_g33_q);
            ushort __idx_g36_r = __ref_sg.Add(new ShapeGuide("g36", ShapeGuide.Formula.MultiplyDivide, __idx_g11_c, __idx_g19_h, 0d));
            __ref_gl.Add(__idx_g36_r);
            ushort __idx_g37_s = __ref_sg.Add(new ShapeGuide("g37", ShapeGuide.Formula.MultiplyDivide, __idx_g11_c, __idx_g20_i, 0d));
            __ref_gl.Add(__idx_g37_s);
            // g41 and g42 also depend only on g13, but they are created last. They are used only
            // as the second and first arguments of ArcTo calls.
            ushort __idx_g41_t = __ref_sg.Add(new ShapeGuide("g41", ShapeGuide.Formula.MultiplyDivide, __idx_g13_d, 1d, 14d));
            __ref_gl.Add(__idx_g41_t);
            ushort __idx_g42_u = __ref_sg.Add(new ShapeGuide("g42", ShapeGuide.Formula.MultiplyDivide, __idx_g13_d, 3d, 28d));
            __ref_gl.Add(__idx_g42_u);
            ref GrapeCity.CalcEngine.DynamicArray<ConnectionSite> __ref_cnSites_v = ref properties._connectionSites;
            __ref_cnSites_v.Add(new ConnectionSite(0d, 0xFFFA, 0xFFF8));
            __ref_cnSites_v.Add(new ConnectionSite(0xFFF0, 0xFFF7, 0xFFF9));
            __ref_cnSites_v.Add(new ConnectionSite(0xFFF2, 0xFFFC, 0xFFF8));
            __ref_cnSites_v.Add(new ConnectionSite(0xFFF6, 0xFFF7, 0xFFFB));
            properties._textRect = new AdjRect(0xFFFC, 0xFFFB, 0xFFFA, 0xFFF9);
            Geometry __path = Geometry.DefaultPreset;
            __path.MoveTo(0xFFFC, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFF9);
            __path.LineTo(0xFFFC, 0xFFF9);
            __path.Close();
            // After the outer rectangle, the outline starts at (g33, g27) and chains three ArcTo
            // calls. It then draws three straight lines through (g37,g30), (g36,g30) and
            // (g36,g29), adds three more ArcTo calls and closes. Each ArcTo continues from the
            // previous end point, so reordering any of these steps changes the whole figure.
            __path.MoveTo(__idx_g33_q, __idx_g27_m);
            __path.ArcTo(__idx_g16_g, __idx_g16_g, 0xFFF2, 0xFFF2);
            __path.ArcTo(__idx_g14_e, __idx_g15_f, 0d, 0xFFF0);
            __path.ArcTo(__idx_g41_t, __idx_g42_u, 0xFFF6, -5400000);
            __path.LineTo(__idx_g37_s, __idx_g30_o);
            __path.LineTo(__idx_g36_r, __idx_g30_o);
            __path.LineTo(__idx_g36_r, __idx_g29_n);
            __path.ArcTo(__idx_g14_e, __idx_g15_f, 0xFFF2, 0xFFF0);
            __path.ArcTo(__idx_g41_t, __idx_g42_u, 0xFFF0, -5400000);
            __path.ArcTo(__idx_g14_e, __idx_g14_e, 0d, -10800000);
            __path.Close();
            // The second inner figure starts at (0xFFF7, g31) and is made of one ArcTo, using g42
            // for both of its first two arguments, followed by Close.
            __path.MoveTo(0xFFF7, __idx_g31_p);
            __path.ArcTo(__idx_g42_u, __idx_g42_u, 0xFFF6, 21600000);
            __path.Close();
            __path._stroke = false;
            __path._3dExtrusion = false;
            properties._paths.Add(ref __path);
            // The Darken layer repeats both inner sub-paths call for call, with stroke and
            // extrusion off. Any edit to the first layer's arcs must be copied here and into the
            // outline layer, or the fills will no longer line up.
            __path = Geometry.DefaultPreset;
            __path.MoveTo(__idx_g33_q, __idx_g27_m);
            __path.ArcTo(__idx_g16_g, __idx_g16_g, 0xFFF2, 0xFFF2);
            __path.ArcTo(__idx_g14_e, __idx_g15_f, 0d, 0xFFF0);
            __path.ArcTo(__idx_g41_t, __idx_g42_u, 0xFFF6, -5400000);
            __path.LineTo(__idx_g37_s, __idx_g30_o);
            __path.LineTo(__idx_g36_r, __idx_g30_o);
            __path.LineTo(__idx_g36_r, __idx_g29_n);
            __path.ArcTo(__idx_g14_e, __idx_g15_f, 0xFFF2, 0xFFF0);
            __path.ArcTo(__idx_g41_t, __idx_g42_u, 0xFFF0, -5400000);
            __path.ArcTo(__idx_g14_e, __idx_g14_e, 0d, -10800000);
            __path.Close();
            __path.MoveTo(0xFFF7, __idx_g31_p);
            __path.ArcTo(__idx_g42_u, __idx_g42_u, 0xFFF6, 21600000);
            __path.Close();
            __path._stroke = false;
            __path._3dExtrusion = false;
            __path._fillMode = GeometryFillMode.Darken;
            properties._paths.Add(ref __path);
            // Unlike the bevel, chamfer and frame, the arced outline layer keeps exactly the same
            // vertex and arc order as the fill layers. Only the fill mode changes to None and
            // extrusion is turned off.
            __path = Geometry.DefaultPreset;
            __path.MoveTo(__idx_g33_q, __idx_g27_m);
            __path.ArcTo(__idx_g16_g, __idx_g16_g, 0xFFF2, 0xFFF2);
            __path.ArcTo(__idx_g14_e, __idx_g15_f, 0d, 0xFFF0);
            __path.ArcTo(__idx_g41_t, __idx_g42_u, 0xFFF6, -5400000);
            __path.LineTo(__idx_g37_s, __idx_g30_o);
            __path.LineTo(__idx_g36_r, __idx_g30_o);
            __path.LineTo(__idx_g36_r, __idx_g29_n);
            __path.ArcTo(__idx_g14_e, __idx_g15_f, 0xFFF2, 0xFFF0);
            __path.ArcTo(__idx_g41_t, __idx_g42_u, 0xFFF0, -5400000);
            __path.ArcTo(__idx_g14_e, __idx_g14_e, 0d, -10800000);
            __path.Close();
            __path.MoveTo(0xFFF7, __idx_g31_p);
            __path.ArcTo(__idx_g42_u, __idx_g42_u, 0xFFF6, 21600000);
            __path.Close();
            __path._3dExtrusion = false;
            __path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref __path);
            // The outer rectangle closes the layer stack with fill None, and stroke and extrusion
            // are left at their DefaultPreset values.
            __path = Geometry.DefaultPreset;
            __path.MoveTo(0xFFFC, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFFB);
            __path.LineTo(0xFFFA, 0xFFF9);
            __path.LineTo(0xFFFC, 0xFFF9);
            __path.Close();
            __path._fillMode = GeometryFillMode.None;
            properties._paths.Add(ref __path);
        }

        #endregion
    }
}
