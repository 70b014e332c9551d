/*
 * Three private static initializers each fill a ShapeProperties with a fixed preset drawing:
 * calculated guides, four connection sites, a text rectangle and an ordered list of paths. Each
 * method first registers its guides in the shared guide storage. It keeps the handle that each
 * storage.Add returns so later guides and path commands can refer to it, and appends that handle
 * to _shapeGuides. The connection sites and the text rectangle are identical in all three methods.
 * Each path is built from commands on a fresh Geometry.DefaultPreset, given its stroke, extrusion
 * and fill-mode flags, and then appended to _paths.
 */
using GrapeCity.CalcEngine;
namespace GrapeCity.Spreadsheet.Drawing;

public partial class Shape : DrawingObject, IThreeDFormat, IShapeAdjustHandles, IShape, IShapeBase, IDrawingObject, IGroupShapes, IReadonlyArray<ConnectionShape>, IShapeConnectionSites, IControlFormat, IShapeAppearance
{
  /// <summary>
  /// Builds the first preset as five paths. An unstroked backdrop holds the outer rectangle and an
  /// inner figure, two shaded overlays cover parts of that figure, an unfilled path outlines it,
  /// and a last path repeats the outer rectangle.
  /// </summary>
  private static void InitializeBevelShapeGeometry(ShapeProperties properties)
  {
    // Both are ref locals, so every Add below changes the fields held by properties. Plain locals
    // of a struct type would be copies, and the additions would be lost.
    ref ShapeGuideStorage storage = ref properties._shapeGuideStorage;
    ref DynamicArray<ushort> shapeGuides = ref properties._shapeGuides;
    // Order matters because each storage.Add returns the handle of the new guide, and later guides
    // take that handle as an operand. Reading MultiplyDivide as a*b/c and AddSubtract as a+b-c, if
    // guide 65517 evaluates to 160, then dx2 is 160*3/8 = 60.
    ushort dx2 = storage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, (ushort) 65517, 3.0, 8.0));
    shapeGuides.Add(dx2);
    // g9 and g11 sit dx2 below their base guides, and g10 and g12 sit dx2 above them. With guide
    // 65528 at 200 and dx2 at 60, g9 = 200+0-60 = 140 and g10 = 200+60-0 = 260. In the paths, g9
    // and g10 serve as y values and g11 and g12 as x values.
    ushort g9 = storage.Add(new ShapeGuide("g9", ShapeGuide.Formula.AddSubtract, (ushort) 65528, 0.0, dx2));
    shapeGuides.Add(g9);
    ushort g10 = storage.Add(new ShapeGuide("g10", ShapeGuide.Formula.AddSubtract, (ushort) 65528, dx2, 0.0));
    shapeGuides.Add(g10);
    ushort g11 = storage.Add(new ShapeGuide("g11", ShapeGuide.Formula.AddSubtract, (ushort) 65527, 0.0, dx2));
    shapeGuides.Add(g11);
    ushort g12 = storage.Add(new ShapeGuide("g12", ShapeGuide.Formula.AddSubtract, (ushort) 65527, dx2, 0.0));
    shapeGuides.Add(g12);
    // g13 is a second size, three quarters of guide 65517 (120 in the running example), and g14 to
    // g23 take fixed fractions of it: g14 = 120*1/16 = 7.5, g15 = 15, g21 = 90 and g23 = 105.
    ushort g13 = storage.Add(new ShapeGuide("g13", ShapeGuide.Formula.MultiplyDivide, (ushort) 65517, 3.0, 4.0));
    shapeGuides.Add(g13);
    ushort g14 = storage.Add(new ShapeGuide("g14", ShapeGuide.Formula.MultiplyDivide, g13, 1.0, 16.0));
    shapeGuides.Add(g14);
    ushort g15 = storage.Add(new ShapeGuide("g15", ShapeGuide.Formula.MultiplyDivide, g13, 1.0, 8.0));
    shapeGuides.Add(g15);
    ushort g16 = storage.Add(new ShapeGuide("g16", ShapeGuide.Formula.MultiplyDivide, g13, 3.0, 16.0));
    shapeGuides.Add(g16);
    ushort g17 = storage.Add(new ShapeGuide("g17", ShapeGuide.Formula.MultiplyDivide, g13, 5.0, 16.0));
    shapeGuides.Add(g17);
    ushort g18 = storage.Add(new ShapeGuide("g18", ShapeGuide.Formula.MultiplyDivide, g13, 7.0, 16.0));
    shapeGuides.Add(g18);
    ushort g19 = storage.Add(new ShapeGuide("g19", ShapeGuide.Formula.MultiplyDivide, g13, 9.0, 16.0));
    shapeGuides.Add(g19);
    ushort g20 = storage.Add(new ShapeGuide("g20", ShapeGuide.Formula.MultiplyDivide, g13, 11.0, 16.0));
    shapeGuides.Add(g20);
    ushort g21 = storage.Add(new ShapeGuide("g21", ShapeGuide.Formula.MultiplyDivide, g13, 3.0, 4.0));
    shapeGuides.Add(g21);
    ushort g22 = storage.Add(new ShapeGuide("g22", ShapeGuide.Formula.MultiplyDivide, g13, 13.0, 16.0));
    shapeGuides.Add(g22);
    ushort g23 = storage.Add(new ShapeGuide("g23", ShapeGuide.Formula.MultiplyDivide, g13, 7.0, 8.0));
    shapeGuides.Add(g23);
    // g24 to g27 add those fractions to g9 and are used as y values. g28 to g33 add them to g11
    // and are used as x values. With g9 = 140 and g14 = 7.5, g24 = 147.5.
    ushort g24 = storage.Add(new ShapeGuide("g24", ShapeGuide.Formula.AddSubtract, g9, g14, 0.0));
    shapeGuides.Add(g24);
    ushort g25 = storage.Add(new ShapeGuide("g25", ShapeGuide.Formula.AddSubtract, g9, g16, 0.0));
    shapeGuides.Add(g25);
    ushort g26 = storage.Add(new ShapeGuide("g26", ShapeGuide.Formula.AddSubtract, g9, g17, 0.0));
    shapeGuides.Add(g26);
    ushort g27 = storage.Add(new ShapeGuide("g27", ShapeGuide.Formula.AddSubtract, g9, g21, 0.0));
    shapeGuides.Add(g27);
    ushort g28 = storage.Add(new ShapeGuide("g28", ShapeGuide.Formula.AddSubtract, g11, g15, 0.0));
    shapeGuides.Add(g28);
    ushort g29 = storage.Add(new ShapeGuide("g29", ShapeGuide.Formula.AddSubtract, g11, g18, 0.0));
    shapeGuides.Add(g29);
    ushort g30 = storage.Add(new ShapeGuide("g30", ShapeGuide.Formula.AddSubtract, g11, g19, 0.0));
    shapeGuides.Add(g30);
    ushort g31 = storage.Add(new ShapeGuide("g31", ShapeGuide.Formula.AddSubtract, g11, g20, 0.0));
    shapeGuides.Add(g31);
    ushort g32 = storage.Add(new ShapeGuide("g32", ShapeGuide.Formula.AddSubtract, g11, g22, 0.0));
    shapeGuides.Add(g32);
    ushort g33 = storage.Add(new ShapeGuide("g33", ShapeGuide.Formula.AddSubtract, g11, g23, 0.0));
    shapeGuides.Add(g33);
    // The four connection sites and the text rectangle match those in the other two initializers.
    // The rectangle's four handles are also the corners of the first subpath here and of the last
    // path.
    ref DynamicArray<ConnectionSite> connectionSites = ref properties._connectionSites;
    connectionSites.Add(new ConnectionSite(0.0, (ushort) 65530, (ushort) 65528));
    connectionSites.Add(new ConnectionSite((ushort) 65520, (ushort) 65527, (ushort) 65529));
    connectionSites.Add(new ConnectionSite((ushort) 65522, (ushort) 65532, (ushort) 65528));
    connectionSites.Add(new ConnectionSite((ushort) 65526, (ushort) 65527, (ushort) 65531));
    properties._textRect = new AdjRect((ushort) 65532, (ushort) 65531, (ushort) 65530, (ushort) 65529);
    // First path: the closed rectangle on those handles and the inner figure share one path.
    // Stroke and 3D extrusion are both turned off, and the fill mode stays whatever DefaultPreset
    // holds.
    Geometry geometry = Geometry.DefaultPreset;
    geometry.MoveTo((ushort) 65532, (ushort) 65531);
    geometry.LineTo((ushort) 65530, (ushort) 65531);
    geometry.LineTo((ushort) 65530, (ushort) 65529);
    geometry.LineTo((ushort) 65532, (ushort) 65529);
    geometry.Close();
    // The inner figure starts at (guide 65527, g9), runs along the rows at 65528 and g10, and
    // reaches the rows g24 to g26 before closing. The overlay paths below reuse pieces of this
    // same vertex list.
    geometry.MoveTo((ushort) 65527, g9);
    geometry.LineTo(g11, (ushort) 65528);
    geometry.LineTo(g28, (ushort) 65528);
    geometry.LineTo(g28, g10);
    geometry.LineTo(g33, g10);
    geometry.LineTo(g33, (ushort) 65528);
    geometry.LineTo(g12, (ushort) 65528);
    geometry.LineTo(g32, g26);
    geometry.LineTo(g32, g24);
    geometry.LineTo(g31, g24);
    geometry.LineTo(g31, g25);
    geometry.Close();
    geometry._stroke = false;
    geometry._3dExtrusion = false;
    properties._paths.Add(ref geometry);
    // Second path: two closed regions. One is the quadrilateral through g31 and g32 on rows g24 to
    // g26. The other is the body between g28 and g33, from row 65528 to g10, with a notch between
    // g29 and g30 that rises to g27. It is filled with DarkenLess, and neither stroked nor
    // extruded.
    geometry = Geometry.DefaultPreset;
    geometry.MoveTo(g32, g26);
    geometry.LineTo(g32, g24);
    geometry.LineTo(g31, g24);
    geometry.LineTo(g31, g25);
    geometry.Close();
    geometry.MoveTo(g28, (ushort) 65528);
    geometry.LineTo(g28, g10);
    geometry.LineTo(g29, g10);
    geometry.LineTo(g29, g27);
    geometry.LineTo(g30, g27);
    geometry.LineTo(g30, g10);
    geometry.LineTo(g33, g10);
    geometry.LineTo(g33, (ushort) 65528);
    geometry.Close();
    geometry._stroke = false;
    geometry._3dExtrusion = false;
    geometry._fillMode = GeometryFillMode.DarkenLess;
    properties._paths.Add(ref geometry);
    // Third path: the triangle from (65527, g9) to (g11, 65528) and (g12, 65528), plus the
    // rectangle from g29 to g30 and from g27 to g10. Both are filled with Darken.
    geometry = Geometry.DefaultPreset;
    geometry.MoveTo((ushort) 65527, g9);
    geometry.LineTo(g11, (ushort) 65528);
    geometry.LineTo(g12, (ushort) 65528);
    geometry.Close();
    geometry.MoveTo(g29, g27);
    geometry.LineTo(g30, g27);
    geometry.LineTo(g30, g10);
    geometry.LineTo(g29, g10);
    geometry.Close();
    geometry._stroke = false;
    geometry._3dExtrusion = false;
    geometry._fillMode = GeometryFillMode.Darken;
    properties._paths.Add(ref geometry);
    // Fourth path: the whole figure outline with fill mode None and stroke left at its preset
    // value. The MoveTo and LineTo runs after Close are never closed, so they add open inner
    // lines, such as the edge from (g31, g25) to (g32, g26), rather than regions.
    geometry = Geometry.DefaultPreset;
    geometry.MoveTo((ushort) 65527, g9);
    geometry.LineTo(g31, g25);
    geometry.LineTo(g31, g24);
    geometry.LineTo(g32, g24);
    geometry.LineTo(g32, g26);
    geometry.LineTo(g12, (ushort) 65528);
    geometry.LineTo(g33, (ushort) 65528);
    geometry.LineTo(g33, g10);
    geometry.LineTo(g28, g10);
    geometry.LineTo(g28, (ushort) 65528);
    geometry.LineTo(g11, (ushort) 65528);
    geometry.Close();
    geometry.MoveTo(g31, g25);
    geometry.LineTo(g32, g26);
    geometry.MoveTo(g33, (ushort) 65528);
    geometry.LineTo(g28, (ushort) 65528);
    geometry.MoveTo(g29, g10);
    geometry.LineTo(g29, g27);
    geometry.LineTo(g30, g27);
    geometry.LineTo(g30, g10);
    geometry._3dExtrusion = false;
    geometry._fillMode = GeometryFillMode.None;
    properties._paths.Add(ref geometry);
    // Last path repeats the outer rectangle with fill None and stroke at its preset. Unlike the
    // earlier paths, it does not clear the 3D extrusion flag.
    geometry = Geometry.DefaultPreset;
    geometry.MoveTo((ushort) 65532, (ushort) 65531);
    geometry.LineTo((ushort) 65530, (ushort) 65531);
    geometry.LineTo((ushort) 65530, (ushort) 65529);
    geometry.LineTo((ushort) 65532, (ushort) 65529);
    geometry.Close();
    geometry._fillMode = GeometryFillMode.None;
    properties._paths.Add(ref geometry);
  }

  /// <summary>
  /// Builds the second preset as five paths from the same dx2, g9, g11 and g13 guides as the first
  /// method. It adds an arc sized by dx2, a smaller arc sized by g38 and a stepped figure.
  /// </summary>
  private static void InitializeArcShapeGeometry(ShapeProperties properties)
  {
    ref ShapeGuideStorage storage = ref properties._shapeGuideStorage;
    ref DynamicArray<ushort> shapeGuides = ref properties._shapeGuides;
    ushort dx2 = storage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, (ushort) 65517, 3.0, 8.0));
    shapeGuides.Add(dx2);
    ushort g9 = storage.Add(new ShapeGuide("g9", ShapeGuide.Formula.AddSubtract, (ushort) 65528, 0.0, dx2));
    shapeGuides.Add(g9);
    ushort g11 = storage.Add(new ShapeGuide("g11", ShapeGuide.Formula.AddSubtract, (ushort) 65527, 0.0, dx2));
    shapeGuides.Add(g11);
    ushort g13 = storage.Add(new ShapeGuide("g13", ShapeGuide.Formula.MultiplyDivide, (ushort) 65517, 3.0, 4.0));
    shapeGuides.Add(g13);
    // Here g13 is split into finer steps. With g13 = 120: g14 = 120*1/32 = 3.75, g19 = 48.75 and
    // g20 = 71.25. g25 and g28 to g31 add such fractions to g9 for y values, and g32 to g37 add
    // them to g11 for x values.
    ushort g14 = storage.Add(new ShapeGuide("g14", ShapeGuide.Formula.MultiplyDivide, g13, 1.0, 32.0));
    shapeGuides.Add(g14);
    ushort g17 = storage.Add(new ShapeGuide("g17", ShapeGuide.Formula.MultiplyDivide, g13, 5.0, 16.0));
    shapeGuides.Add(g17);
    ushort g18 = storage.Add(new ShapeGuide("g18", ShapeGuide.Formula.MultiplyDivide, g13, 3.0, 8.0));
    shapeGuides.Add(g18);
    ushort g19 = storage.Add(new ShapeGuide("g19", ShapeGuide.Formula.MultiplyDivide, g13, 13.0, 32.0));
    shapeGuides.Add(g19);
    ushort g20 = storage.Add(new ShapeGuide("g20", ShapeGuide.Formula.MultiplyDivide, g13, 19.0, 32.0));
    shapeGuides.Add(g20);
    ushort g22 = storage.Add(new ShapeGuide("g22", ShapeGuide.Formula.MultiplyDivide, g13, 11.0, 16.0));
    shapeGuides.Add(g22);
    ushort g23 = storage.Add(new ShapeGuide("g23", ShapeGuide.Formula.MultiplyDivide, g13, 13.0, 16.0));
    shapeGuides.Add(g23);
    ushort g24 = storage.Add(new ShapeGuide("g24", ShapeGuide.Formula.MultiplyDivide, g13, 7.0, 8.0));
    shapeGuides.Add(g24);
    ushort g25 = storage.Add(new ShapeGuide("g25", ShapeGuide.Formula.AddSubtract, g9, g14, 0.0));
    shapeGuides.Add(g25);
    ushort g28 = storage.Add(new ShapeGuide("g28", ShapeGuide.Formula.AddSubtract, g9, g17, 0.0));
    shapeGuides.Add(g28);
    ushort g29 = storage.Add(new ShapeGuide("g29", ShapeGuide.Formula.AddSubtract, g9, g18, 0.0));
    shapeGuides.Add(g29);
    ushort g30 = storage.Add(new ShapeGuide("g30", ShapeGuide.Formula.AddSubtract, g9, g23, 0.0));
    shapeGuides.Add(g30);
    ushort g31 = storage.Add(new ShapeGuide("g31", ShapeGuide.Formula.AddSubtract, g9, g24, 0.0));
    shapeGuides.Add(g31);
    ushort g32 = storage.Add(new ShapeGuide("g32", ShapeGuide.Formula.AddSubtract, g11, g17, 0.0));
    shapeGuides.Add(g32);
    ushort g34 = storage.Add(new ShapeGuide("g34", ShapeGuide.Formula.AddSubtract, g11, g19, 0.0));
    shapeGuides.Add(g34);
    ushort g35 = storage.Add(new ShapeGuide("g35", ShapeGuide.Formula.AddSubtract, g11, g20, 0.0));
    shapeGuides.Add(g35);
    ushort g37 = storage.Add(new ShapeGuide("g37", ShapeGuide.Formula.AddSubtract, g11, g22, 0.0));
    shapeGuides.Add(g37);
    // g38 is added last, and no other guide takes it as an operand. Its only use is as both size
    // arguments of the smaller arc; with g13 = 120 it is 11.25.
    ushort g38 = storage.Add(new ShapeGuide("g38", ShapeGuide.Formula.MultiplyDivide, g13, 3.0, 32.0));
    shapeGuides.Add(g38);
    ref DynamicArray<ConnectionSite> connectionSites = ref properties._connectionSites;
    connectionSites.Add(new ConnectionSite(0.0, (ushort) 65530, (ushort) 65528));
    connectionSites.Add(new ConnectionSite((ushort) 65520, (ushort) 65527, (ushort) 65529));
    connectionSites.Add(new ConnectionSite((ushort) 65522, (ushort) 65532, (ushort) 65528));
    connectionSites.Add(new ConnectionSite((ushort) 65526, (ushort) 65527, (ushort) 65531));
    properties._textRect = new AdjRect((ushort) 65532, (ushort) 65531, (ushort) 65530, (ushort) 65529);
    // First path: the rectangle plus a closed arc that starts at (65527, g9) with dx2 for both of
    // its size arguments. It is unstroked and not extruded.
    Geometry geometry = Geometry.DefaultPreset;
    geometry.MoveTo((ushort) 65532, (ushort) 65531);
    geometry.LineTo((ushort) 65530, (ushort) 65531);
    geometry.LineTo((ushort) 65530, (ushort) 65529);
    geometry.LineTo((ushort) 65532, (ushort) 65529);
    geometry.Close();
    geometry.MoveTo((ushort) 65527, g9);
    geometry.ArcTo(dx2, dx2, (ushort) 65526, 2.16E+07);
    geometry.Close();
    geometry._stroke = false;
    geometry._3dExtrusion = false;
    properties._paths.Add(ref geometry);
    // Second path: the large arc again, then the smaller arc starting on row g25. The smaller arc
    // has no Close of its own, and a new MoveTo begins the closed stepped figure between columns
    // g32 and g37. Everything is filled with Darken.
    geometry = Geometry.DefaultPreset;
    geometry.MoveTo((ushort) 65527, g9);
    geometry.ArcTo(dx2, dx2, (ushort) 65526, 2.16E+07);
    geometry.Close();
    geometry.MoveTo((ushort) 65527, g25);
    geometry.ArcTo(g38, g38, (ushort) 65526, 2.16E+07);
    geometry.MoveTo(g32, g28);
    geometry.LineTo(g32, g29);
    geometry.LineTo(g34, g29);
    geometry.LineTo(g34, g30);
    geometry.LineTo(g32, g30);
    geometry.LineTo(g32, g31);
    geometry.LineTo(g37, g31);
    geometry.LineTo(g37, g30);
    geometry.LineTo(g35, g30);
    geometry.LineTo(g35, g28);
    geometry.Close();
    geometry._stroke = false;
    geometry._3dExtrusion = false;
    geometry._fillMode = GeometryFillMode.Darken;
    properties._paths.Add(ref geometry);
    // Third path: the small arc and the same stepped figure, traced in the opposite vertex order
    // and filled with Lighten. The large arc is left out, so only these parts get this fill mode.
    geometry = Geometry.DefaultPreset;
    geometry.MoveTo((ushort) 65527, g25);
    geometry.ArcTo(g38, g38, (ushort) 65526, 2.16E+07);
    geometry.MoveTo(g32, g28);
    geometry.LineTo(g35, g28);
    geometry.LineTo(g35, g30);
    geometry.LineTo(g37, g30);
    geometry.LineTo(g37, g31);
    geometry.LineTo(g32, g31);
    geometry.LineTo(g32, g30);
    geometry.LineTo(g34, g30);
    geometry.LineTo(g34, g29);
    geometry.LineTo(g32, g29);
    geometry.Close();
    geometry._stroke = false;
    geometry._3dExtrusion = false;
    geometry._fillMode = GeometryFillMode.Lighten;
    properties._paths.Add(ref geometry);
    // Fourth path: the large arc, the small arc and the stepped figure together, with fill None
    // and stroke at its preset, so they are outlined rather than filled.
    geometry = Geometry.DefaultPreset;
    geometry.MoveTo((ushort) 65527, g9);
    geometry.ArcTo(dx2, dx2, (ushort) 65526, 2.16E+07);
    geometry.Close();
    geometry.MoveTo((ushort) 65527, g25);
    geometry.ArcTo(g38, g38, (ushort) 65526, 2.16E+07);
    geometry.MoveTo(g32, g28);
    geometry.LineTo(g35, g28);
    geometry.LineTo(g35, g30);
    geometry.LineTo(g37, g30);
    geometry.LineTo(g37, g31);
    geometry.LineTo(g32, g31);
    geometry.LineTo(g32, g30);
    geometry.LineTo(g34, g30);
    geometry.LineTo(g34, g29);
    geometry.LineTo(g32, g29);
    geometry.Close();
    geometry._3dExtrusion = false;
    geometry._fillMode = GeometryFillMode.None;
    properties._paths.Add(ref geometry);
    // Last path: the outer rectangle with fill None, as in the first initializer.
    geometry = Geometry.DefaultPreset;
    geometry.MoveTo((ushort) 65532, (ushort) 65531);
    geometry.LineTo((ushort) 65530, (ushort) 65531);
    geometry.LineTo((ushort) 65530, (ushort) 65529);
    geometry.LineTo((ushort) 65532, (ushort) 65529);
    geometry.Close();
    geometry._fillMode = GeometryFillMode.None;
    properties._paths.Add(ref geometry);
  }

  /// <summary>
  /// Builds the third preset as four paths around one nineteen-vertex outline. Its x values come
  /// from g11, g12 and offsets of g11, and its y values come from offsets of g9.
  /// </summary>
  private static void InitializeScaledShapeGeometry(ShapeProperties properties)
  {
    ref ShapeGuideStorage storage = ref properties._shapeGuideStorage;
    ref DynamicArray<ushort> shapeGuides = ref properties._shapeGuides;
    ushort dx2 = storage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, (ushort) 65517, 3.0, 8.0));
    shapeGuides.Add(dx2);
    ushort g9 = storage.Add(new ShapeGuide("g9", ShapeGuide.Formula.AddSubtract, (ushort) 65528, 0.0, dx2));
    shapeGuides.Add(g9);
    ushort g10 = storage.Add(new ShapeGuide("g10", ShapeGuide.Formula.AddSubtract, (ushort) 65528, dx2, 0.0));
    shapeGuides.Add(g10);
    ushort g11 = storage.Add(new ShapeGuide("g11", ShapeGuide.Formula.AddSubtract, (ushort) 65527, 0.0, dx2));
    shapeGuides.Add(g11);
    ushort g12 = storage.Add(new ShapeGuide("g12", ShapeGuide.Formula.AddSubtract, (ushort) 65527, dx2, 0.0));
    shapeGuides.Add(g12);
    ushort g13 = storage.Add(new ShapeGuide("g13", ShapeGuide.Formula.MultiplyDivide, (ushort) 65517, 3.0, 4.0));
    shapeGuides.Add(g13);
    // g14 to g30 scale g13 by numerator/21600. With g13 = 120, g14 = 120*1455/21600 ≈ 8.08 and g30
    // = 120*15592/21600 ≈ 86.6. g14 to g21 feed the x offsets g31 to g38, added to g11, and g22 to
    // g30 feed the y offsets g39 to g47, added to g9.
    ushort g14 = storage.Add(new ShapeGuide("g14", ShapeGuide.Formula.MultiplyDivide, g13, 1455.0, 21600.0));
    shapeGuides.Add(g14);
    ushort g15 = storage.Add(new ShapeGuide("g15", ShapeGuide.Formula.MultiplyDivide, g13, 1905.0, 21600.0));
    shapeGuides.Add(g15);
    ushort g16 = storage.Add(new ShapeGuide("g16", ShapeGuide.Formula.MultiplyDivide, g13, 2325.0, 21600.0));
    shapeGuides.Add(g16);
    ushort g17 = storage.Add(new ShapeGuide("g17", ShapeGuide.Formula.MultiplyDivide, g13, 16155.0, 21600.0));
    shapeGuides.Add(g17);
    ushort g18 = storage.Add(new ShapeGuide("g18", ShapeGuide.Formula.MultiplyDivide, g13, 17010.0, 21600.0));
    shapeGuides.Add(g18);
    ushort g19 = storage.Add(new ShapeGuide("g19", ShapeGuide.Formula.MultiplyDivide, g13, 19335.0, 21600.0));
    shapeGuides.Add(g19);
    ushort g20 = storage.Add(new ShapeGuide("g20", ShapeGuide.Formula.MultiplyDivide, g13, 19725.0, 21600.0));
    shapeGuides.Add(g20);
    ushort g21 = storage.Add(new ShapeGuide("g21", ShapeGuide.Formula.MultiplyDivide, g13, 20595.0, 21600.0));
    shapeGuides.Add(g21);
    ushort g22 = storage.Add(new ShapeGuide("g22", ShapeGuide.Formula.MultiplyDivide, g13, 5280.0, 21600.0));
    shapeGuides.Add(g22);
    ushort g23 = storage.Add(new ShapeGuide("g23", ShapeGuide.Formula.MultiplyDivide, g13, 5730.0, 21600.0));
    shapeGuides.Add(g23);
    ushort g24 = storage.Add(new ShapeGuide("g24", ShapeGuide.Formula.MultiplyDivide, g13, 6630.0, 21600.0));
    shapeGuides.Add(g24);
    ushort g25 = storage.Add(new ShapeGuide("g25", ShapeGuide.Formula.MultiplyDivide, g13, 7492.0, 21600.0));
    shapeGuides.Add(g25);
    ushort g26 = storage.Add(new ShapeGuide("g26", ShapeGuide.Formula.MultiplyDivide, g13, 9067.0, 21600.0));
    shapeGuides.Add(g26);
    ushort g27 = storage.Add(new ShapeGuide("g27", ShapeGuide.Formula.MultiplyDivide, g13, 9555.0, 21600.0));
    shapeGuides.Add(g27);
    ushort g28 = storage.Add(new ShapeGuide("g28", ShapeGuide.Formula.MultiplyDivide, g13, 13342.0, 21600.0));
    shapeGuides.Add(g28);
    ushort g29 = storage.Add(new ShapeGuide("g29", ShapeGuide.Formula.MultiplyDivide, g13, 14580.0, 21600.0));
    shapeGuides.Add(g29);
    ushort g30 = storage.Add(new ShapeGuide("g30", ShapeGuide.Formula.MultiplyDivide, g13, 15592.0, 21600.0));
    shapeGuides.Add(g30);
    ushort g31 = storage.Add(new ShapeGuide("g31", ShapeGuide.Formula.AddSubtract, g11, g14, 0.0));
    shapeGuides.Add(g31);
    ushort g32 = storage.Add(new ShapeGuide("g32", ShapeGuide.Formula.AddSubtract, g11, g15, 0.0));
    shapeGuides.Add(g32);
    ushort g33 = storage.Add(new ShapeGuide("g33", ShapeGuide.Formula.AddSubtract, g11, g16, 0.0));
    shapeGuides.Add(g33);
    ushort g34 = storage.Add(new ShapeGuide("g34", ShapeGuide.Formula.AddSubtract, g11, g17, 0.0));
    shapeGuides.Add(g34);
    ushort g35 = storage.Add(new ShapeGuide("g35", ShapeGuide.Formula.AddSubtract, g11, g18, 0.0));
    shapeGuides.Add(g35);
    ushort g36 = storage.Add(new ShapeGuide("g36", ShapeGuide.Formula.AddSubtract, g11, g19, 0.0));
    shapeGuides.Add(g36);
    ushort g37 = storage.Add(new ShapeGuide("g37", ShapeGuide.Formula.AddSubtract, g11, g20, 0.0));
    shapeGuides.Add(g37);
    ushort g38 = storage.Add(new ShapeGuide("g38", ShapeGuide.Formula.AddSubtract, g11, g21, 0.0));
    shapeGuides.Add(g38);
    ushort g39 = storage.Add(new ShapeGuide("g39", ShapeGuide.Formula.AddSubtract, g9, g22, 0.0));
    shapeGuides.Add(g39);
    ushort g40 = storage.Add(new ShapeGuide("g40", ShapeGuide.Formula.AddSubtract, g9, g23, 0.0));
    shapeGuides.Add(g40);
    ushort g41 = storage.Add(new ShapeGuide("g41", ShapeGuide.Formula.AddSubtract, g9, g24, 0.0));
    shapeGuides.Add(g41);
    ushort g42 = storage.Add(new ShapeGuide("g42", ShapeGuide.Formula.AddSubtract, g9, g25, 0.0));
    shapeGuides.Add(g42);
    ushort g43 = storage.Add(new ShapeGuide("g43", ShapeGuide.Formula.AddSubtract, g9, g26, 0.0));
    shapeGuides.Add(g43);
    ushort g44 = storage.Add(new ShapeGuide("g44", ShapeGuide.Formula.AddSubtract, g9, g27, 0.0));
    shapeGuides.Add(g44);
    ushort g45 = storage.Add(new ShapeGuide("g45", ShapeGuide.Formula.AddSubtract, g9, g28, 0.0));
    shapeGuides.Add(g45);
    ushort g46 = storage.Add(new ShapeGuide("g46", ShapeGuide.Formula.AddSubtract, g9, g29, 0.0));
    shapeGuides.Add(g46);
    ushort g47 = storage.Add(new ShapeGuide("g47", ShapeGuide.Formula.AddSubtract, g9, g30, 0.0));
    shapeGuides.Add(g47);
    ushort g48 = storage.Add(new ShapeGuide("g48", ShapeGuide.Formula.AddSubtract, g9, g31, 0.0));
    shapeGuides.Add(g48);
    ref DynamicArray<ConnectionSite> connectionSites = ref properties._connectionSites;
    connectionSites.Add(new ConnectionSite(0.0, (ushort) 65530, (ushort) 65528));
    connectionSites.Add(new ConnectionSite((ushort) 65520, (ushort) 65527, (ushort) 65529));
    connectionSites.Add(new ConnectionSite((ushort) 65522, (ushort) 65532, (ushort) 65528));
    connectionSites.Add(new ConnectionSite((ushort) 65526, (ushort) 65527, (ushort) 65531));
    properties._textRect = new AdjRect((ushort) 65532, (ushort) 65531, (ushort) 65530, (ushort) 65529);
    // First path: the rectangle plus the closed outline, with stroke and 3D extrusion turned off.
    Geometry geometry = Geometry.DefaultPreset;
    geometry.MoveTo((ushort) 65532, (ushort) 65531);
    geometry.LineTo((ushort) 65530, (ushort) 65531);
    geometry.LineTo((ushort) 65530, (ushort) 65529);
    geometry.LineTo((ushort) 65532, (ushort) 65529);
    geometry.Close();
    geometry.MoveTo(g11, g39);
    geometry.LineTo(g11, g44);
    geometry.LineTo(g31, g44);
    geometry.LineTo(g32, g43);
    geometry.LineTo(g33, g43);
    geometry.LineTo(g33, g47);
    geometry.LineTo(g35, g47);
    geometry.LineTo(g35, g45);
    geometry.LineTo(g36, g45);
    geometry.LineTo(g38, g46);
    geometry.LineTo(g12, g46);
    geometry.LineTo(g12, g41);
    geometry.LineTo(g38, g41);
    geometry.LineTo(g37, g42);
    geometry.LineTo(g35, g42);
    geometry.LineTo(g35, g41);
    geometry.LineTo(g34, g40);
    geometry.LineTo(g32, g40);
    geometry.LineTo(g31, g39);
    geometry.Close();
    geometry._stroke = false;
    geometry._3dExtrusion = false;
    properties._paths.Add(ref geometry);
    // Second path: the same outline in the same vertex order, filled with Darken. Unlike the other
    // two initializers, no further shaded layer follows.
    geometry = Geometry.DefaultPreset;
    geometry.MoveTo(g11, g39);
    geometry.LineTo(g11, g44);
    geometry.LineTo(g31, g44);
    geometry.LineTo(g32, g43);
    geometry.LineTo(g33, g43);
    geometry.LineTo(g33, g47);
    geometry.LineTo(g35, g47);
    geometry.LineTo(g35, g45);
    geometry.LineTo(g36, g45);
    geometry.LineTo(g38, g46);
    geometry.LineTo(g12, g46);
    geometry.LineTo(g12, g41);
    geometry.LineTo(g38, g41);
    geometry.LineTo(g37, g42);
    geometry.LineTo(g35, g42);
    geometry.LineTo(g35, g41);
    geometry.LineTo(g34, g40);
    geometry.LineTo(g32, g40);
    geometry.LineTo(g31, g39);
    geometry.Close();
    geometry._stroke = false;
    geometry._3dExtrusion = false;
    geometry._fillMode = GeometryFillMode.Darken;
    properties._paths.Add(ref geometry);
    // Third path: the outline traced in reverse order, with fill None and stroke at its preset.
    // Its closing edge therefore runs from (g11, g44) back to (g11, g39).
    geometry = Geometry.DefaultPreset;
    geometry.MoveTo(g11, g39);
    geometry.LineTo(g31, g39);
    geometry.LineTo(g32, g40);
    geometry.LineTo(g34, g40);
    geometry.LineTo(g35, g41);
    geometry.LineTo(g35, g42);
    geometry.LineTo(g37, g42);
    geometry.LineTo(g38, g41);
    geometry.LineTo(g12, g41);
    geometry.LineTo(g12, g46);
    geometry.LineTo(g38, g46);
    geometry.LineTo(g36, g45);
    geometry.LineTo(g35, g45);
    geometry.LineTo(g35, g47);
    geometry.LineTo(g33, g47);
    geometry.LineTo(g33, g43);
    geometry.LineTo(g32, g43);
    geometry.LineTo(g31, g44);
    geometry.LineTo(g11, g44);
    geometry.Close();
    geometry._3dExtrusion = false;
    geometry._fillMode = GeometryFillMode.None;
    properties._paths.Add(ref geometry);
    // Last path: the outer rectangle again with fill None, completing the list of four paths.
    geometry = Geometry.DefaultPreset;
    geometry.MoveTo((ushort) 65532, (ushort) 65531);
    geometry.LineTo((ushort) 65530, (ushort) 65531);
    geometry.LineTo((ushort) 65530, (ushort) 65529);
    geometry.LineTo((ushort) 65532, (ushort) 65529);
    geometry.Close();
    geometry._fillMode = GeometryFillMode.None;
    properties._paths.Add(ref geometry);
  }
}
