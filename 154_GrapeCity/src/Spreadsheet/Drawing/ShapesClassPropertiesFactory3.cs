/*
 * Builds preset shape definitions by filling a ShapeProperties instance. Each static builder adds
 * formula guides to the shared guide storage, records the returned indices in the guide or
 * adjust-value lists, then adds connection sites, sets the text rectangle and appends Geometry
 * paths. A guide must be added before any later guide, handle, rectangle or path uses its returned
 * ushort index as an operand. Each path starts from Geometry.DefaultPreset, is changed by path
 * commands and flag fields, and is then appended by ref; reassigning g starts the next path from
 * the same defaults.
 */
using GrapeCity.CalcEngine;
namespace GrapeCity.Spreadsheet.Drawing;
public partial class Shape
{
	/// <summary>
	/// Uses three paths built from the same diamond points: a filled path with stroke and extrusion
	/// off, a stroked horizontal line through the middle, and an unfilled outline, so fill and
	/// lines are drawn separately.
	/// </summary>
	private static void BuildDiamondStylePreset(ShapeProperties shp)
	{
		// Both locals are refs, so each Add acts on the storage and list held inside shp itself.
		ref ShapeGuideStorage shapeGuideStorage = ref shp._shapeGuideStorage;
		ref DynamicArray<ushort> shapeGuides = ref shp._shapeGuides;
		// MultiplyDivide with 3.0 and 4.0 scales its first operand by 3/4; for example, an operand
		// of 800 gives 600. The resulting ir and ib guides become the right and bottom edges of
		// the text rectangle.
		ushort a1 = shapeGuideStorage.Add(new ShapeGuide("ir", ShapeGuide.Formula.MultiplyDivide, 65534, 3.0, 4.0));
		shapeGuides.Add(a1);
		ushort a2 = shapeGuideStorage.Add(new ShapeGuide("ib", ShapeGuide.Formula.MultiplyDivide, 65533, 3.0, 4.0));
		shapeGuides.Add(a2);
		ref DynamicArray<ConnectionSite> connectionSites = ref shp._connectionSites;
		connectionSites.Add(new ConnectionSite(65526, 65527, 65531));
		connectionSites.Add(new ConnectionSite(65522, 65532, 65528));
		connectionSites.Add(new ConnectionSite(65520, 65527, 65529));
		connectionSites.Add(new ConnectionSite(0.0, 65530, 65528));
		shp._textRect = new AdjRect(65508, 65499, a1, a2);
		Geometry g = Geometry.DefaultPreset;
		// The literal points below are given in a 2-by-2 box: (0,1), (1,0), (2,1) and (1,2) are
		// the four diamond vertices.
		g._width = 2.0;
		g._height = 2.0;
		g.MoveTo(0.0, 1.0);
		g.LineTo(1.0, 0.0);
		g.LineTo(2.0, 1.0);
		g.LineTo(1.0, 2.0);
		g.Close();
		// This path only supplies the fill; the third path redraws the same outline with fill
		// turned off.
		g._stroke = false;
		g._3dExtrusion = false;
		shp._paths.Add(ref g);
		g = Geometry.DefaultPreset;
		g._width = 2.0;
		g._height = 2.0;
		g.MoveTo(0.0, 1.0);
		g.LineTo(2.0, 1.0);
		g._3dExtrusion = false;
		// The second path is a single open segment from (0,1) to (2,1) with no fill, so only its
		// stroke shows.
		g._fillMode = GeometryFillMode.None;
		shp._paths.Add(ref g);
		g = Geometry.DefaultPreset;
		g._width = 2.0;
		g._height = 2.0;
		g.MoveTo(0.0, 1.0);
		g.LineTo(1.0, 0.0);
		g.LineTo(2.0, 1.0);
		g.LineTo(1.0, 2.0);
		g.Close();
		g._fillMode = GeometryFillMode.None;
		shp._paths.Add(ref g);
	}

	private static void BuildArcedCrossPreset(ShapeProperties shp)
	{
		ref ShapeGuideStorage shapeGuideStorage = ref shp._shapeGuideStorage;
		ref DynamicArray<ushort> shapeGuides = ref shp._shapeGuides;
		// idx and idy apply cos and sin at the same fixed angle to two different operands. The
		// four guides that follow add or subtract them around a shared centre guide.
		ushort a1 = shapeGuideStorage.Add(new ShapeGuide("idx", ShapeGuide.Formula.cos, 65510, 2.7E+06));
		shapeGuides.Add(a1);
		ushort a2 = shapeGuideStorage.Add(new ShapeGuide("idy", ShapeGuide.Formula.sin, 65501, 2.7E+06));
		shapeGuides.Add(a2);
		// AddSubtract takes the first operand plus the second minus the third, so il and ir lie
		// symmetrically about 65527. For example, if 65527 resolves to 100 and idx to 30, il is 70
		// and ir is 130. it and ib do the same around 65528 with idy.
		ushort a3 = shapeGuideStorage.Add(new ShapeGuide("il", ShapeGuide.Formula.AddSubtract, 65527, 0.0, a1));
		shapeGuides.Add(a3);
		ushort a4 = shapeGuideStorage.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, 65527, a1, 0.0));
		shapeGuides.Add(a4);
		ushort a5 = shapeGuideStorage.Add(new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, 65528, 0.0, a2));
		shapeGuides.Add(a5);
		ushort a6 = shapeGuideStorage.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, 65528, a2, 0.0));
		shapeGuides.Add(a6);
		ref DynamicArray<ConnectionSite> connectionSites = ref shp._connectionSites;
		// There are eight sites: the four used by the other presets here, with one extra site at
		// each corner of the il/it/ir/ib rectangle between them.
		connectionSites.Add(new ConnectionSite(65526, 65527, 65531));
		connectionSites.Add(new ConnectionSite(65526, a3, a5));
		connectionSites.Add(new ConnectionSite(65522, 65532, 65528));
		connectionSites.Add(new ConnectionSite(65520, a3, a6));
		connectionSites.Add(new ConnectionSite(65520, 65527, 65529));
		connectionSites.Add(new ConnectionSite(65520, a4, a6));
		connectionSites.Add(new ConnectionSite(0.0, 65530, 65528));
		connectionSites.Add(new ConnectionSite(65526, a4, a5));
		shp._textRect = new AdjRect(a3, a5, a4, a6);
		// Four ArcTo calls with the same radii form the closed outline. This path is fill only;
		// the third path repeats it as an unfilled stroke.
		Geometry g = Geometry.DefaultPreset;
		g.MoveTo(65532, 65528);
		g.ArcTo(65510, 65501, 65522, 65520);
		g.ArcTo(65510, 65501, 65526, 65520);
		g.ArcTo(65510, 65501, 0.0, 65520);
		g.ArcTo(65510, 65501, 65520, 65520);
		g.Close();
		g._stroke = false;
		g._3dExtrusion = false;
		shp._paths.Add(ref g);
		g = Geometry.DefaultPreset;
		// The second MoveTo starts a separate segment, so this path strokes the two diagonals of
		// the inner rectangle as an X without joining them.
		g.MoveTo(a3, a5);
		g.LineTo(a4, a6);
		g.MoveTo(a4, a5);
		g.LineTo(a3, a6);
		g._3dExtrusion = false;
		g._fillMode = GeometryFillMode.None;
		shp._paths.Add(ref g);
		g = Geometry.DefaultPreset;
		g.MoveTo(65532, 65528);
		g.ArcTo(65510, 65501, 65522, 65520);
		g.ArcTo(65510, 65501, 65526, 65520);
		g.ArcTo(65510, 65501, 0.0, 65520);
		g.ArcTo(65510, 65501, 65520, 65520);
		g.Close();
		g._fillMode = GeometryFillMode.None;
		shp._paths.Add(ref g);
	}

	private static void BuildCutCornerPreset(ShapeProperties shp)
	{
		ref ShapeGuideStorage shapeGuideStorage = ref shp._shapeGuideStorage;
		ref DynamicArray<ushort> shapeGuides = ref shp._shapeGuides;
		// Each guide scales its operand by a fraction of 21600: an operand of 21600 gives il =
		// 1018 and ir = 20582, and likewise for it and ib. The text rectangle is set from these
		// four guides.
		ushort a1 = shapeGuideStorage.Add(new ShapeGuide("il", ShapeGuide.Formula.MultiplyDivide, 65534, 1018.0, 21600.0));
		shapeGuides.Add(a1);
		ushort a2 = shapeGuideStorage.Add(new ShapeGuide("ir", ShapeGuide.Formula.MultiplyDivide, 65534, 20582.0, 21600.0));
		shapeGuides.Add(a2);
		ushort a3 = shapeGuideStorage.Add(new ShapeGuide("it", ShapeGuide.Formula.MultiplyDivide, 65533, 3163.0, 21600.0));
		shapeGuides.Add(a3);
		ushort a4 = shapeGuideStorage.Add(new ShapeGuide("ib", ShapeGuide.Formula.MultiplyDivide, 65533, 18437.0, 21600.0));
		shapeGuides.Add(a4);
		ref DynamicArray<ConnectionSite> connectionSites = ref shp._connectionSites;
		connectionSites.Add(new ConnectionSite(65526, 65527, 65531));
		connectionSites.Add(new ConnectionSite(65522, 65532, 65528));
		connectionSites.Add(new ConnectionSite(65520, 65527, 65529));
		connectionSites.Add(new ConnectionSite(0.0, 65530, 65528));
		shp._textRect = new AdjRect(a1, a3, a2, a4);
		Geometry g = Geometry.DefaultPreset;
		// Coordinates are given in a 21600 by 21600 space. The top edge runs from 3475 to 18125,
		// and arcs with radii 3475 by 10800 join it to the bottom edge. This single path uses the
		// default fill and stroke.
		g._width = 21600.0;
		g._height = 21600.0;
		g.MoveTo(3475.0, 0.0);
		g.LineTo(18125.0, 0.0);
		g.ArcTo(3475.0, 10800.0, 65526, 65522);
		g.LineTo(3475.0, 21600.0);
		g.ArcTo(3475.0, 10800.0, 65520, 65522);
		g.Close();
		shp._paths.Add(ref g);
	}

	private static void BuildAdjustableSlashPreset(ShapeProperties shp)
	{
		ref ShapeGuideStorage shapeGuideStorage = ref shp._shapeGuideStorage;
		ref DynamicArray<ushort> adjustValues = ref shp._adjustValues;
		// The adjust value defaults to 16667 and is pinned to the range 0 to 50000, the same range
		// the handle below allows.
		ushort adj = shapeGuideStorage.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 16667.0));
		adjustValues.Add(adj);
		ref DynamicArray<ushort> shapeGuides = ref shp._shapeGuides;
		ushort a1 = shapeGuideStorage.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0.0, adj, 50000.0));
		shapeGuides.Add(a1);
		// dy2 = 65517 * a / 100000. For example, if 65517 resolves to 1000 and a is 16667, dy2 is
		// about 166.7, so dy1 = dy2 / 5 is about 33.3.
		ushort a20 = shapeGuideStorage.Add(new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, 65517, a1, 100000.0));
		shapeGuides.Add(a20);
		ushort a3 = shapeGuideStorage.Add(new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, a20, 1.0, 5.0));
		shapeGuides.Add(a3);
		// x1 and y2 sit dy2 in from 65530 and 65529. x2 and y1 then move dy1 back toward them,
		// giving the inner point of the triangle.
		ushort a4 = shapeGuideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, 65530, 0.0, a20));
		shapeGuides.Add(a4);
		ushort a5 = shapeGuideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, a4, a3, 0.0));
		shapeGuides.Add(a5);
		ushort a6 = shapeGuideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, 65529, 0.0, a20));
		shapeGuides.Add(a6);
		ushort a7 = shapeGuideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, a6, a3, 0.0));
		shapeGuides.Add(a7);
		ref DynamicArray<AdjustHandle> adjustHandles = ref shp._adjustHandles;
		// The XY handle edits adj within 0 to 50000 and is positioned at (x1, 65529), the point
		// where the body outline meets the triangle.
		adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0.0, 50000.0, a4, 65529, true));
		ref DynamicArray<ConnectionSite> connectionSites = ref shp._connectionSites;
		connectionSites.Add(new ConnectionSite(65526, 65527, 65531));
		connectionSites.Add(new ConnectionSite(65522, 65532, 65528));
		connectionSites.Add(new ConnectionSite(65520, 65527, 65529));
		connectionSites.Add(new ConnectionSite(0.0, 65530, 65528));
		// The text rectangle stops at y2, so text stays above the triangle.
		shp._textRect = new AdjRect(65532, 65531, 65530, a6);
		// The body is a five-point polygon: the full rectangle with the corner between (65530, y2)
		// and (x1, 65529) cut off.
		Geometry g = Geometry.DefaultPreset;
		g.MoveTo(65532, 65531);
		g.LineTo(65530, 65531);
		g.LineTo(65530, a6);
		g.LineTo(a4, 65529);
		g.LineTo(65532, 65529);
		g.Close();
		g._stroke = false;
		g._3dExtrusion = false;
		shp._paths.Add(ref g);
		g = Geometry.DefaultPreset;
		g.MoveTo(a4, 65529);
		g.LineTo(a5, a7);
		g.LineTo(65530, a6);
		g.Close();
		g._stroke = false;
		g._3dExtrusion = false;
		// The triangle is drawn as fill only, with the DarkenLess fill mode instead of the
		// default.
		g._fillMode = GeometryFillMode.DarkenLess;
		shp._paths.Add(ref g);
		// The outline is one open path with no Close. It traces the triangle edges and then the
		// body rectangle, ending back at (65530, y2) to finish the last edge.
		g = Geometry.DefaultPreset;
		g.MoveTo(a4, 65529);
		g.LineTo(a5, a7);
		g.LineTo(65530, a6);
		g.LineTo(a4, 65529);
		g.LineTo(65532, 65529);
		g.LineTo(65532, 65531);
		g.LineTo(65530, 65531);
		g.LineTo(65530, a6);
		g._3dExtrusion = false;
		g._fillMode = GeometryFillMode.None;
		shp._paths.Add(ref g);
	}

	private static void BuildTwoSquarePreset(ShapeProperties shp)
	{
		ref ShapeGuideStorage shapeGuideStorage = ref shp._shapeGuideStorage;
		ref DynamicArray<ushort> adjustValues = ref shp._adjustValues;
		// adj1 defaults to 12500 and is pinned to 0 to 50000. x1 = 65517 * a1 / 100000, so an
		// operand of 1000 gives an inset of 125.
		ushort adj1 = shapeGuideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 12500.0));
		adjustValues.Add(adj1);
		ref DynamicArray<ushort> shapeGuides = ref shp._shapeGuides;
		ushort a1 = shapeGuideStorage.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0.0, adj1, 50000.0));
		shapeGuides.Add(a1);
		ushort a2 = shapeGuideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, 65517, a1, 100000.0));
		shapeGuides.Add(a2);
		// x4 and y4 subtract the same x1 from 65530 and 65529, so the inner square is inset by x1
		// on every side. The text rectangle uses exactly that inner area.
		ushort a3 = shapeGuideStorage.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, 65530, 0.0, a2));
		shapeGuides.Add(a3);
		ushort a4 = shapeGuideStorage.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, 65529, 0.0, a2));
		shapeGuides.Add(a4);
		ref DynamicArray<AdjustHandle> adjustHandles = ref shp._adjustHandles;
		adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0.0, 50000.0, a2, 65531, true));
		ref DynamicArray<ConnectionSite> connectionSites = ref shp._connectionSites;
		connectionSites.Add(new ConnectionSite(65526, 65527, 65531));
		connectionSites.Add(new ConnectionSite(65522, 65532, 65528));
		connectionSites.Add(new ConnectionSite(65520, 65527, 65529));
		connectionSites.Add(new ConnectionSite(0.0, 65530, 65528));
		shp._textRect = new AdjRect(a2, a2, a3, a4);
		Geometry g = Geometry.DefaultPreset;
		g.MoveTo(65532, 65531);
		g.LineTo(65530, 65531);
		g.LineTo(65530, 65529);
		g.LineTo(65532, 65529);
		g.Close();
		// Both rectangles are closed subpaths of one Geometry, so they share its fill and stroke
		// settings.
		g.MoveTo(a2, a2);
		g.LineTo(a2, a4);
		g.LineTo(a3, a4);
		g.LineTo(a3, a2);
		g.Close();
		shp._paths.Add(ref g);
	}

	private static void BuildArcSegmentPreset(ShapeProperties shp)
	{
		ref ShapeGuideStorage shapeGuideStorage = ref shp._shapeGuideStorage;
		ref DynamicArray<ushort> shapeGuides = ref shp._shapeGuides;
		// d is 65517 / 20. rw2 and rh2 subtract d from the radius operands 65510 and 65499; they
		// serve as the radii of the second subpath.
		ushort a1 = shapeGuideStorage.Add(new ShapeGuide("d", ShapeGuide.Formula.MultiplyDivide, 65517, 1.0, 20.0));
		shapeGuides.Add(a1);
		ushort a2 = shapeGuideStorage.Add(new ShapeGuide("rw2", ShapeGuide.Formula.AddSubtract, 65510, 0.0, a1));
		shapeGuides.Add(a2);
		ushort a3 = shapeGuideStorage.Add(new ShapeGuide("rh2", ShapeGuide.Formula.AddSubtract, 65499, 0.0, a1));
		shapeGuides.Add(a3);
		ushort a4 = shapeGuideStorage.Add(new ShapeGuide("t1", ShapeGuide.Formula.cos, 65510, 480000.0));
		shapeGuides.Add(a4);
		ushort a5 = shapeGuideStorage.Add(new ShapeGuide("t2", ShapeGuide.Formula.sin, 65499, 480000.0));
		shapeGuides.Add(a5);
		// da is the arctangent of the cos and sin products t1 and t2. _2da doubles it, and the
		// start and sweep angles below shift 65522 by da or 2*da.
		ushort a6 = shapeGuideStorage.Add(new ShapeGuide("da", ShapeGuide.Formula.ArcTangent2, a4, a5));
		shapeGuides.Add(a6);
		ushort a7 = shapeGuideStorage.Add(new ShapeGuide("_2da", ShapeGuide.Formula.MultiplyDivide, a6, 2.0, 1.0));
		shapeGuides.Add(a7);
		ushort a8 = shapeGuideStorage.Add(new ShapeGuide("stAng1", ShapeGuide.Formula.AddSubtract, 65522, 0.0, a6));
		shapeGuides.Add(a8);
		ushort a9 = shapeGuideStorage.Add(new ShapeGuide("swAng1", ShapeGuide.Formula.AddSubtract, 65522, a7, 0.0));
		shapeGuides.Add(a9);
		ushort a10 = shapeGuideStorage.Add(new ShapeGuide("swAng3", ShapeGuide.Formula.AddSubtract, 65522, 0.0, a7));
		shapeGuides.Add(a10);
		ushort a11 = shapeGuideStorage.Add(new ShapeGuide("rw3", ShapeGuide.Formula.MultiplyDivide, 65510, 1.0, 4.0));
		shapeGuides.Add(a11);
		ushort a12 = shapeGuideStorage.Add(new ShapeGuide("rh3", ShapeGuide.Formula.MultiplyDivide, 65499, 1.0, 4.0));
		shapeGuides.Add(a12);
		// ct1 and st1 cross the radii (65499 with cos, 65510 with sin). n1 = 65510 * 65499 /
		// mod(ct1, st1) is then the distance from the centre to the ellipse along stAng1, which
		// dx1 and dy1 split into offsets.
		ushort a13 = shapeGuideStorage.Add(new ShapeGuide("ct1", ShapeGuide.Formula.cos, 65499, a8));
		shapeGuides.Add(a13);
		ushort a14 = shapeGuideStorage.Add(new ShapeGuide("st1", ShapeGuide.Formula.sin, 65510, a8));
		shapeGuides.Add(a14);
		ushort a15 = shapeGuideStorage.Add(new ShapeGuide("m1", ShapeGuide.Formula.mod, a13, a14, 0.0));
		shapeGuides.Add(a15);
		ushort a16 = shapeGuideStorage.Add(new ShapeGuide("n1", ShapeGuide.Formula.MultiplyDivide, 65510, 65499, a15));
		shapeGuides.Add(a16);
		ushort a17 = shapeGuideStorage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.cos, a16, a8));
		shapeGuides.Add(a17);
		ushort a18 = shapeGuideStorage.Add(new ShapeGuide("dy1", ShapeGuide.Formula.sin, a16, a8));
		shapeGuides.Add(a18);
		ushort a19 = shapeGuideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, 65527, a17, 0.0));
		shapeGuides.Add(a19);
		ushort a20 = shapeGuideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, 65499, a18, 0.0));
		shapeGuides.Add(a20);
		// The same ellipse-radius steps run for the inner ellipse, whose radii rw3 and rh3 are a
		// quarter of the outer ones, at angle da.
		ushort a21 = shapeGuideStorage.Add(new ShapeGuide("ct3", ShapeGuide.Formula.cos, a12, a6));
		shapeGuides.Add(a21);
		ushort a22 = shapeGuideStorage.Add(new ShapeGuide("st3", ShapeGuide.Formula.sin, a11, a6));
		shapeGuides.Add(a22);
		ushort a23 = shapeGuideStorage.Add(new ShapeGuide("m3", ShapeGuide.Formula.mod, a21, a22, 0.0));
		shapeGuides.Add(a23);
		ushort a24 = shapeGuideStorage.Add(new ShapeGuide("n3", ShapeGuide.Formula.MultiplyDivide, a11, a12, a23));
		shapeGuides.Add(a24);
		ushort a25 = shapeGuideStorage.Add(new ShapeGuide("dx3", ShapeGuide.Formula.cos, a24, a6));
		shapeGuides.Add(a25);
		ushort a26 = shapeGuideStorage.Add(new ShapeGuide("dy3", ShapeGuide.Formula.sin, a24, a6));
		shapeGuides.Add(a26);
		ushort a27 = shapeGuideStorage.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, 65527, a25, 0.0));
		shapeGuides.Add(a27);
		// vc3 = 65529 - rh3 serves as the inner ellipse's vertical reference; y2 adds dy3 to it.
		ushort a28 = shapeGuideStorage.Add(new ShapeGuide("vc3", ShapeGuide.Formula.AddSubtract, 65529, 0.0, a12));
		shapeGuides.Add(a28);
		ushort a29 = shapeGuideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, a28, a26, 0.0));
		shapeGuides.Add(a29);
		// x2 = 65510 - rw2, and since rw2 = 65510 - d, x2 works out to d itself.
		ushort a30 = shapeGuideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, 65510, 0.0, a2));
		shapeGuides.Add(a30);
		ushort a31 = shapeGuideStorage.Add(new ShapeGuide("cd", ShapeGuide.Formula.MultiplyDivide, 65522, 2.0, 1.0));
		shapeGuides.Add(a31);
		shp._textRect = new AdjRect(65532, 65531, 65530, 65529);
		Geometry g = Geometry.DefaultPreset;
		// The outer arc starts at (x1, y1) and sweeps swAng1. The path then moves inward to (x3,
		// y2), sweeps the inner arc by swAng3 and closes into one segment.
		g.MoveTo(a19, a20);
		g.ArcTo(65510, 65499, a8, a9);
		g.LineTo(a27, a29);
		g.ArcTo(a11, a12, a6, a10);
		g.Close();
		// A second closed subpath starts at (x2, 65499) with radii rw2 by rh2. Its sweep is
		// negative, unlike the other arcs here.
		g.MoveTo(a30, 65499);
		g.ArcTo(a2, a3, 65522, -21600000.0);
		g.Close();
		shp._paths.Add(ref g);
	}
}
