/*
 * Fills a ShapeProperties object with one preset shape per method: default adjust values, a chain
 * of guide formulas, drag handles, connection sites, a text rectangle and one or more outline
 * paths. Every formula goes into the shared ShapeGuideStorage, whose Add returns a ushort handle.
 * That handle is appended to either the adjust-value list or the guide list. Later formulas,
 * handles, sites, rectangles and path points refer to earlier results through these handles.
 * Guides are appended in the order they are created, so each one follows every guide whose handle
 * it takes as an operand. The collections are taken by ref, so each Add acts on the field held by
 * the given properties.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Drawing
{
	public partial class Shape{
		
		/// <summary>
		/// Two adjust values feed one dependent chain. adj2 is clamped first, and its result x1
		/// sets maxAdj1, the upper bound for adj1. So the second adjustment limits the first, and
		/// the guides must be created in this order.
		/// </summary>
		static void SetupCornerPreset(ShapeProperties properties){
		ref DynamicArray<ushort> adjustValues=ref properties._adjustValues;
		ref DynamicArray<ushort> guides=ref properties._shapeGuides;
		ref ShapeGuideStorage storage=ref properties._shapeGuideStorage;
		ushort adj1=storage.Add(new ShapeGuide("adj1",ShapeGuide.Formula.val,33333d));
		adjustValues.Add(adj1);
		ushort adj2=storage.Add(new ShapeGuide("adj2",ShapeGuide.Formula.val,33333d));
		adjustValues.Add(adj2);
		// maxAdj2 and x1 cancel each other's scaling. Reading MultiplyDivide as first times second
		// over third, with a2 pinned at maxAdj2, x1 = 65517 * (SHAPE_GUIDE_ADJUSTMENT * 65534 /
		// 65517) / SHAPE_GUIDE_ADJUSTMENT. That is exactly the 65534 operand, so x1 cannot exceed
		// it.
		ushort maxAdj2=storage.Add(new ShapeGuide("maxAdj2",ShapeGuide.Formula.MultiplyDivide,SHAPE_GUIDE_ADJUSTMENT,65534,65517));
		guides.Add(maxAdj2);
		// pin keeps adj2 between 0 and maxAdj2, so a stored adjust value outside that range still
		// yields a bounded a2.
		ushort a2=storage.Add(new ShapeGuide("a2",ShapeGuide.Formula.pin,0d,adj2,maxAdj2));
		guides.Add(a2);
		ushort x1=storage.Add(new ShapeGuide("x1",ShapeGuide.Formula.MultiplyDivide,65517,a2,SHAPE_GUIDE_ADJUSTMENT));
		guides.Add(x1);
		// g1 is x1 rescaled by 65533/65534, and g2 is what remains of the 65533 operand after
		// subtracting g1. maxAdj1 is built from g2, so a larger a2 leaves a smaller range for
		// adj1.
		ushort g1=storage.Add(new ShapeGuide("g1",ShapeGuide.Formula.MultiplyDivide,65533,x1,65534));
		guides.Add(g1);
		ushort g2=storage.Add(new ShapeGuide("g2",ShapeGuide.Formula.AddSubtract,65533,0d,g1));
		guides.Add(g2);
		ushort maxAdj1=storage.Add(new ShapeGuide("maxAdj1",ShapeGuide.Formula.MultiplyDivide,SHAPE_GUIDE_ADJUSTMENT,g2,65517));
		guides.Add(maxAdj1);
		ushort a1=storage.Add(new ShapeGuide("a1",ShapeGuide.Formula.pin,0d,adj1,maxAdj1));
		guides.Add(a1);
		// As with x1, when a1 equals maxAdj1 the factors cancel and y1 equals g2.
		ushort y1=storage.Add(new ShapeGuide("y1",ShapeGuide.Formula.MultiplyDivide,65517,a1,SHAPE_GUIDE_ADJUSTMENT));
		guides.Add(y1);
		// dx2 and dy2 swap the factors used for g1, carrying y1 and x1 across to the other axis.
		// x2 and y2 then subtract them from the 65530 and 65529 operands.
		ushort dx2=storage.Add(new ShapeGuide("dx2",ShapeGuide.Formula.MultiplyDivide,y1,65534,65533));
		guides.Add(dx2);
		ushort x2=storage.Add(new ShapeGuide("x2",ShapeGuide.Formula.AddSubtract,65530,0d,dx2));
		guides.Add(x2);
		ushort dy2=storage.Add(new ShapeGuide("dy2",ShapeGuide.Formula.MultiplyDivide,x1,65533,65534));
		guides.Add(dy2);
		ushort y2=storage.Add(new ShapeGuide("y2",ShapeGuide.Formula.AddSubtract,65529,0d,dy2));
		guides.Add(y2);
		// cx1 and cy2 are half of x1 and half of y1.
		ushort cx1=storage.Add(new ShapeGuide("cx1",ShapeGuide.Formula.MultiplyDivide,x1,1d,2d));
		guides.Add(cx1);
		ushort cy1=storage.Add(new ShapeGuide("cy1",ShapeGuide.Formula.AddSubtract,y2,65529,2d));
		guides.Add(cy1);
		ushort cx2=storage.Add(new ShapeGuide("cx2",ShapeGuide.Formula.AddSubtract,x2,65530,2d));
		guides.Add(cx2);
		ushort cy2=storage.Add(new ShapeGuide("cy2",ShapeGuide.Formula.MultiplyDivide,y1,1d,2d));
		guides.Add(cy2);
		ref DynamicArray<AdjustHandle> handles=ref properties._adjustHandles;
		// Each handle moves one adjust value within the same 0-to-maximum range its pin guide
		// uses. Each is placed on a guide it controls: the adj1 handle at y1, the adj2 handle at
		// x1.
		handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY,adj1,0d,maxAdj1,65532,y1,false));
		handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY,adj2,0d,maxAdj2,x1,65531,true));
		ref DynamicArray<ConnectionSite> sites=ref properties._connectionSites;
		sites.Add(new ConnectionSite(0d,cx2,cy2));
		sites.Add(new ConnectionSite(65520,cx1,cy1));
		sites.Add(new ConnectionSite(65522,65532,65528));
		sites.Add(new ConnectionSite(65526,65527,65531));
		properties._textRect=new AdjRect(65532,65531,65530,65529);
		Geometry path=Geometry.DefaultPreset;
		// The outline visits six points, and Close joins the last back to the first. At x1,y1 the
		// segment along y1 turns onto the segment along x1.
		path.MoveTo(65532,65531);
		path.LineTo(65530,65531);
		path.LineTo(x2,y1);
		path.LineTo(x1,y1);
		path.LineTo(x1,y2);
		path.LineTo(65532,65529);
		path.Close();
		properties._paths.Add(ref path);
	}
		/// <summary>
		/// No adjust values or handles are created here, so every guide depends only on fixed
		/// operands.
		/// </summary>
		static void SetupWavePreset(ShapeProperties properties){
		ref DynamicArray<ushort> guides=ref properties._shapeGuides;
		ref ShapeGuideStorage storage=ref properties._shapeGuideStorage;
		ushort dx1=storage.Add(new ShapeGuide("dx1",ShapeGuide.Formula.MultiplyDivide,65534,49d,48d));
		guides.Add(dx1);
		ushort dx2=storage.Add(new ShapeGuide("dx2",ShapeGuide.Formula.MultiplyDivide,65534,10d,48d));
		guides.Add(dx2);
		// x1 to x4 form two mirrored pairs around the 65527 operand. x1 and x4 sit dx1 either side
		// of it, and x2 and x3 sit dx2 either side. dx1 is 49/48 and dx2 is 10/48 of the 65534
		// operand.
		ushort x1=storage.Add(new ShapeGuide("x1",ShapeGuide.Formula.AddSubtract,65527,0d,dx1));
		guides.Add(x1);
		ushort x2=storage.Add(new ShapeGuide("x2",ShapeGuide.Formula.AddSubtract,65527,0d,dx2));
		guides.Add(x2);
		ushort x3=storage.Add(new ShapeGuide("x3",ShapeGuide.Formula.AddSubtract,65527,dx2,0d));
		guides.Add(x3);
		ushort x4=storage.Add(new ShapeGuide("x4",ShapeGuide.Formula.AddSubtract,65527,dx1,0d));
		guides.Add(x4);
		// y1 is the 65531 operand minus 65500. It is the single level used by the inner control
		// points of both curves.
		ushort y1=storage.Add(new ShapeGuide("y1",ShapeGuide.Formula.AddSubtract,65531,0d,65500));
		guides.Add(y1);
		// il, ir and ib place the text rectangle at 1/6 and 5/6 of the 65534 operand horizontally
		// and at 2/3 of the 65533 operand vertically.
		ushort il=storage.Add(new ShapeGuide("il",ShapeGuide.Formula.MultiplyDivide,65534,1d,6d));
		guides.Add(il);
		ushort ir=storage.Add(new ShapeGuide("ir",ShapeGuide.Formula.MultiplyDivide,65534,5d,6d));
		guides.Add(ir);
		ushort ib=storage.Add(new ShapeGuide("ib",ShapeGuide.Formula.MultiplyDivide,65533,2d,3d));
		guides.Add(ib);
		ref DynamicArray<ConnectionSite> sites=ref properties._connectionSites;
		sites.Add(new ConnectionSite(65526,65527,65499));
		sites.Add(new ConnectionSite(65520,65527,65529));
		properties._textRect=new AdjRect(il,65499,ir,ib);
		Geometry path=Geometry.DefaultPreset;
		path.MoveTo(65527,65499);
		// The first curve runs from the 65499 level to 65529 and the second returns, both in the
		// 65527 column. The outbound curve uses controls x3 then x4, and the return uses x1 then
		// x2. Since x1 mirrors x4 and x2 mirrors x3, the two curves are mirror images about that
		// column.
		path.CubicBezierTo(x3,y1,x4,65499,65527,65529);
		path.CubicBezierTo(x1,65499,x2,y1,65527,65499);
		path.Close();
		properties._paths.Add(ref path);
	}
		/// <summary>
		/// Two adjust values, hf and vf, scale three base lengths. No AdjustHandle is added for
		/// either.
		/// </summary>
		static void SetupFlipPreset(ShapeProperties properties){
		ref DynamicArray<ushort> adjustValues=ref properties._adjustValues;
		ref DynamicArray<ushort> guides=ref properties._shapeGuides;
		ref ShapeGuideStorage storage=ref properties._shapeGuideStorage;
		ushort hf=storage.Add(new ShapeGuide("hf",ShapeGuide.Formula.val,102572));
		adjustValues.Add(hf);
		ushort vf=storage.Add(new ShapeGuide("vf",ShapeGuide.Formula.val,105210));
		adjustValues.Add(vf);
		// swd2, shd2 and svc each scale an operand by hf or vf over SHAPE_GUIDE_ADJUSTMENT. Every
		// later offset derives from these three.
		ushort swd2=storage.Add(new ShapeGuide("swd2",ShapeGuide.Formula.MultiplyDivide,65510,hf,SHAPE_GUIDE_ADJUSTMENT));
		guides.Add(swd2);
		ushort shd2=storage.Add(new ShapeGuide("shd2",ShapeGuide.Formula.MultiplyDivide,65501,vf,SHAPE_GUIDE_ADJUSTMENT));
		guides.Add(shd2);
		ushort svc=storage.Add(new ShapeGuide("svc",ShapeGuide.Formula.MultiplyDivide,65528,vf,SHAPE_GUIDE_ADJUSTMENT));
		guides.Add(svc);
		// dx1 to dx3 scale swd2, and dy1 to dy3 scale shd2, each by a fixed factor over the same
		// divisor.
		ushort dx1=storage.Add(new ShapeGuide("dx1",ShapeGuide.Formula.MultiplyDivide,swd2,97493,SHAPE_GUIDE_ADJUSTMENT));
		guides.Add(dx1);
		ushort dx2=storage.Add(new ShapeGuide("dx2",ShapeGuide.Formula.MultiplyDivide,swd2,78183,SHAPE_GUIDE_ADJUSTMENT));
		guides.Add(dx2);
		ushort dx3=storage.Add(new ShapeGuide("dx3",ShapeGuide.Formula.MultiplyDivide,swd2,43388d,SHAPE_GUIDE_ADJUSTMENT));
		guides.Add(dx3);
		ushort dy1=storage.Add(new ShapeGuide("dy1",ShapeGuide.Formula.MultiplyDivide,shd2,62349d,SHAPE_GUIDE_ADJUSTMENT));
		guides.Add(dy1);
		ushort dy2=storage.Add(new ShapeGuide("dy2",ShapeGuide.Formula.MultiplyDivide,shd2,22252d,SHAPE_GUIDE_ADJUSTMENT));
		guides.Add(dy2);
		ushort dy3=storage.Add(new ShapeGuide("dy3",ShapeGuide.Formula.MultiplyDivide,shd2,90097,SHAPE_GUIDE_ADJUSTMENT));
		guides.Add(dy3);
		// The six x guides are three mirrored pairs around the 65527 operand: x1/x6 at distance
		// dx1, x2/x5 at dx2, and x3/x4 at dx3.
		ushort x1=storage.Add(new ShapeGuide("x1",ShapeGuide.Formula.AddSubtract,65527,0d,dx1));
		guides.Add(x1);
		ushort x2=storage.Add(new ShapeGuide("x2",ShapeGuide.Formula.AddSubtract,65527,0d,dx2));
		guides.Add(x2);
		ushort x3=storage.Add(new ShapeGuide("x3",ShapeGuide.Formula.AddSubtract,65527,0d,dx3));
		guides.Add(x3);
		ushort x4=storage.Add(new ShapeGuide("x4",ShapeGuide.Formula.AddSubtract,65527,dx3,0d));
		guides.Add(x4);
		ushort x5=storage.Add(new ShapeGuide("x5",ShapeGuide.Formula.AddSubtract,65527,dx2,0d));
		guides.Add(x5);
		ushort x6=storage.Add(new ShapeGuide("x6",ShapeGuide.Formula.AddSubtract,65527,dx1,0d));
		guides.Add(x6);
		// y1 lies dy1 on one side of svc, while y2 and y3 lie dy2 and dy3 on the other. ib is the
		// 65529 operand minus y1.
		ushort y1=storage.Add(new ShapeGuide("y1",ShapeGuide.Formula.AddSubtract,svc,0d,dy1));
		guides.Add(y1);
		ushort y2=storage.Add(new ShapeGuide("y2",ShapeGuide.Formula.AddSubtract,svc,dy2,0d));
		guides.Add(y2);
		ushort y3=storage.Add(new ShapeGuide("y3",ShapeGuide.Formula.AddSubtract,svc,dy3,0d));
		guides.Add(y3);
		ushort ib=storage.Add(new ShapeGuide("ib",ShapeGuide.Formula.AddSubtract,65529,0d,y1));
		guides.Add(ib);
		ref DynamicArray<ConnectionSite> sites=ref properties._connectionSites;
		// Every site except the last sits on an outline vertex, in mirrored pairs: x5,y1 with
		// x2,y1; x6,y2 with x1,y2; and x4,y3 with x3,y3.
		sites.Add(new ConnectionSite(0d,x5,y1));
		sites.Add(new ConnectionSite(0d,x6,y2));
		sites.Add(new ConnectionSite(65520,x4,y3));
		sites.Add(new ConnectionSite(65520,x3,y3));
		sites.Add(new ConnectionSite(65522,x1,y2));
		sites.Add(new ConnectionSite(65522,x2,y1));
		sites.Add(new ConnectionSite(65526,65527,65531));
		properties._textRect=new AdjRect(x2,y1,x5,ib);
		Geometry path=Geometry.DefaultPreset;
		// The seven-point outline starts at x1,y2 and passes x2,y1 to reach 65527,65531, the only
		// vertex not on a guide pair. It then follows the mirrored side through x5, x6 and x4, and
		// x3 plus Close return to the start.
		path.MoveTo(x1,y2);
		path.LineTo(x2,y1);
		path.LineTo(65527,65531);
		path.LineTo(x5,y1);
		path.LineTo(x6,y2);
		path.LineTo(x4,y3);
		path.LineTo(x3,y3);
		path.Close();
		properties._paths.Add(ref path);
	}
		/// <summary>
		/// The guides combine one pinned size adjustment (adj) with vf, which scales shd2 and so
		/// the vertical offset dy1.
		/// </summary>
		static void SetupBlockArcPreset(ShapeProperties properties){
		ref DynamicArray<ushort> adjustValues=ref properties._adjustValues;
		ref DynamicArray<ushort> guides=ref properties._shapeGuides;
		ref ShapeGuideStorage storage=ref properties._shapeGuideStorage;
		ushort adj=storage.Add(new ShapeGuide("adj",ShapeGuide.Formula.val,25000d));
		adjustValues.Add(adj);
		ushort vf=storage.Add(new ShapeGuide("vf",ShapeGuide.Formula.val,115470));
		adjustValues.Add(vf);
		// maxAdj bounds adj through the pin in a, and both the single handle and x1 depend on it.
		ushort maxAdj=storage.Add(new ShapeGuide("maxAdj",ShapeGuide.Formula.MultiplyDivide,BLOCK_ARC_SIZE_ADJUSTMENT,65534,65517));
		guides.Add(maxAdj);
		ushort a=storage.Add(new ShapeGuide("a",ShapeGuide.Formula.pin,0d,adj,maxAdj));
		guides.Add(a);
		ushort shd2=storage.Add(new ShapeGuide("shd2",ShapeGuide.Formula.MultiplyDivide,65501,vf,SHAPE_GUIDE_ADJUSTMENT));
		guides.Add(shd2);
		ushort x1=storage.Add(new ShapeGuide("x1",ShapeGuide.Formula.MultiplyDivide,65517,a,SHAPE_GUIDE_ADJUSTMENT));
		guides.Add(x1);
		ushort x2=storage.Add(new ShapeGuide("x2",ShapeGuide.Formula.AddSubtract,65530,0d,x1));
		guides.Add(x2);
		// dy1 comes from the sin formula applied to shd2. y1 and y2 lie dy1 either side of the
		// 65528 operand, so the outline is symmetric about that level.
		ushort dy1=storage.Add(new ShapeGuide("dy1",ShapeGuide.Formula.sin,shd2,3600000d));
		guides.Add(dy1);
		ushort y1=storage.Add(new ShapeGuide("y1",ShapeGuide.Formula.AddSubtract,65528,0d,dy1));
		guides.Add(y1);
		ushort y2=storage.Add(new ShapeGuide("y2",ShapeGuide.Formula.AddSubtract,65528,dy1,0d));
		guides.Add(y2);
		// q1 is minus half of maxAdj, so q2 = a minus half of maxAdj. The IfElse guides q3, q4 and
		// q5 choose between their two operands according to q2, that is, by where a sits relative
		// to the middle of its range.
		ushort q1=storage.Add(new ShapeGuide("q1",ShapeGuide.Formula.MultiplyDivide,maxAdj,-1d,2d));
		guides.Add(q1);
		ushort q2=storage.Add(new ShapeGuide("q2",ShapeGuide.Formula.AddSubtract,a,q1,0d));
		guides.Add(q2);
		ushort q3=storage.Add(new ShapeGuide("q3",ShapeGuide.Formula.IfElse,q2,4d,2d));
		guides.Add(q3);
		ushort q4=storage.Add(new ShapeGuide("q4",ShapeGuide.Formula.IfElse,q2,3d,2d));
		guides.Add(q4);
		ushort q5=storage.Add(new ShapeGuide("q5",ShapeGuide.Formula.IfElse,q2,q1,0d));
		guides.Add(q5);
		// q6 = a + q5 - q1. When q5 takes q1, q6 is simply a; when q5 is 0, q6 is a plus half of
		// maxAdj. q7 is -(q6 * q4), and q8 = q3 + q7 sets the text inset. il and it are q8/24 of
		// their operands, and ir and ib are the matching distances back from 65530 and 65529.
		ushort q6=storage.Add(new ShapeGuide("q6",ShapeGuide.Formula.AddSubtract,a,q5,q1));
		guides.Add(q6);
		ushort q7=storage.Add(new ShapeGuide("q7",ShapeGuide.Formula.MultiplyDivide,q6,q4,-1d));
		guides.Add(q7);
		ushort q8=storage.Add(new ShapeGuide("q8",ShapeGuide.Formula.AddSubtract,q3,q7,0d));
		guides.Add(q8);
		ushort il=storage.Add(new ShapeGuide("il",ShapeGuide.Formula.MultiplyDivide,65534,q8,24d));
		guides.Add(il);
		ushort it=storage.Add(new ShapeGuide("it",ShapeGuide.Formula.MultiplyDivide,65533,q8,24d));
		guides.Add(it);
		ushort ir=storage.Add(new ShapeGuide("ir",ShapeGuide.Formula.AddSubtract,65530,0d,il));
		guides.Add(ir);
		ushort ib=storage.Add(new ShapeGuide("ib",ShapeGuide.Formula.AddSubtract,65529,0d,it));
		guides.Add(ib);
		ref DynamicArray<AdjustHandle> handles=ref properties._adjustHandles;
		// The handle drags adj over 0 to maxAdj, matching the pin in a, and is drawn at x1, which
		// grows with a.
		handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY,adj,0d,maxAdj,x1,65531,true));
		ref DynamicArray<ConnectionSite> sites=ref properties._connectionSites;
		sites.Add(new ConnectionSite(0d,65530,65528));
		sites.Add(new ConnectionSite(65520,x2,y2));
		sites.Add(new ConnectionSite(65520,x1,y2));
		sites.Add(new ConnectionSite(65522,65532,65528));
		sites.Add(new ConnectionSite(65526,x1,y1));
		sites.Add(new ConnectionSite(65526,x2,y1));
		properties._textRect=new AdjRect(il,it,ir,ib);
		Geometry path=Geometry.DefaultPreset;
		// The six-point outline runs from 65532,65528 across the y1 pair to 65530,65528, then back
		// along the y2 pair.
		path.MoveTo(65532,65528);
		path.LineTo(x1,y1);
		path.LineTo(x2,y1);
		path.LineTo(65530,65528);
		path.LineTo(x2,y2);
		path.LineTo(x1,y2);
		path.Close();
		properties._paths.Add(ref path);
	}
		/// <summary>
		/// One adjust value sets how far x1 sits back from the 65530 operand. Everything else in
		/// the outline is fixed.
		/// </summary>
		static void SetupArrowPreset(ShapeProperties properties){
		ref DynamicArray<ushort> adjustValues=ref properties._adjustValues;
		ref DynamicArray<ushort> guides=ref properties._shapeGuides;
		ref ShapeGuideStorage storage=ref properties._shapeGuideStorage;
		// The default for adj is BLOCK_ARC_SIZE_ADJUSTMENT, while the pin and the handle limit it
		// to 0 to maxAdj, which is built from SHAPE_GUIDE_ADJUSTMENT.
		ushort adj=storage.Add(new ShapeGuide("adj",ShapeGuide.Formula.val,BLOCK_ARC_SIZE_ADJUSTMENT));
		adjustValues.Add(adj);
		ushort maxAdj=storage.Add(new ShapeGuide("maxAdj",ShapeGuide.Formula.MultiplyDivide,SHAPE_GUIDE_ADJUSTMENT,65534,65517));
		guides.Add(maxAdj);
		ushort a=storage.Add(new ShapeGuide("a",ShapeGuide.Formula.pin,0d,adj,maxAdj));
		guides.Add(a);
		// dx1 is 65517 times a over SHAPE_GUIDE_ADJUSTMENT, so at a = maxAdj it equals the 65534
		// operand. x1 sits dx1 back from 65530, where the edges at 65531 and 65529 turn toward
		// 65530,65528.
		ushort dx1=storage.Add(new ShapeGuide("dx1",ShapeGuide.Formula.MultiplyDivide,65517,a,SHAPE_GUIDE_ADJUSTMENT));
		guides.Add(dx1);
		ushort x1=storage.Add(new ShapeGuide("x1",ShapeGuide.Formula.AddSubtract,65530,0d,dx1));
		guides.Add(x1);
		ushort ir=storage.Add(new ShapeGuide("ir",ShapeGuide.Formula.AddSubtract,x1,65530,2d));
		guides.Add(ir);
		// x2 is half of x1, and two connection sites sit at x2 on the 65531 and 65529 edges.
		ushort x2=storage.Add(new ShapeGuide("x2",ShapeGuide.Formula.MultiplyDivide,x1,1d,2d));
		guides.Add(x2);
		ref DynamicArray<AdjustHandle> handles=ref properties._adjustHandles;
		handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY,adj,0d,maxAdj,x1,65531,true));
		ref DynamicArray<ConnectionSite> sites=ref properties._connectionSites;
		sites.Add(new ConnectionSite(65526,x2,65531));
		sites.Add(new ConnectionSite(65522,65532,65528));
		sites.Add(new ConnectionSite(65526,x2,65529));
		sites.Add(new ConnectionSite(0d,65530,65528));
		properties._textRect=new AdjRect(65532,65531,ir,65529);
		Geometry path=Geometry.DefaultPreset;
		// Five points: along the 65531 edge to x1, to 65530,65528, back to x1 on the 65529 edge,
		// and to the 65532 column before Close.
		path.MoveTo(65532,65531);
		path.LineTo(x1,65531);
		path.LineTo(65530,65528);
		path.LineTo(x1,65529);
		path.LineTo(65532,65529);
		path.Close();
		properties._paths.Add(ref path);
	}
		/// <summary>
		/// Builds three geometries over the same guides. The first is unstroked, and the second is
		/// unstroked with DarkenLess fill. The last has no fill and carries the drawn lines,
		/// including sub-paths left open.
		/// </summary>
		static void SetupChordPreset(ShapeProperties properties){
		ref DynamicArray<ushort> adjustValues=ref properties._adjustValues;
		ref DynamicArray<ushort> guides=ref properties._shapeGuides;
		ref ShapeGuideStorage storage=ref properties._shapeGuideStorage;
		ushort adj=storage.Add(new ShapeGuide("adj",ShapeGuide.Formula.val,12500d));
		adjustValues.Add(adj);
		// Here the upper bound is the literal 25000 rather than a guide, and the handle uses the
		// same 0 to 25000 range.
		ushort a=storage.Add(new ShapeGuide("a",ShapeGuide.Formula.pin,0d,adj,25000d));
		guides.Add(a);
		ushort ch=storage.Add(new ShapeGuide("ch",ShapeGuide.Formula.MultiplyDivide,65517,a,SHAPE_GUIDE_ADJUSTMENT));
		guides.Add(ch);
		// ch2, ch4, y3 and y4 are fixed multiples of ch: with ch = 100, ch2 = 50, ch4 = 25, y3 =
		// 150 and y4 = 200. y6 and y7 step ch and ch2 back from the 65529 operand, y5 is a further
		// ch2 below y6, and x3 and x4 step ch and ch2 back from 65530.
		ushort ch2=storage.Add(new ShapeGuide("ch2",ShapeGuide.Formula.MultiplyDivide,ch,1d,2d));
		guides.Add(ch2);
		ushort ch4=storage.Add(new ShapeGuide("ch4",ShapeGuide.Formula.MultiplyDivide,ch,1d,4d));
		guides.Add(ch4);
		ushort y3=storage.Add(new ShapeGuide("y3",ShapeGuide.Formula.AddSubtract,ch,ch2,0d));
		guides.Add(y3);
		ushort y4=storage.Add(new ShapeGuide("y4",ShapeGuide.Formula.AddSubtract,ch,ch,0d));
		guides.Add(y4);
		ushort y6=storage.Add(new ShapeGuide("y6",ShapeGuide.Formula.AddSubtract,65529,0d,ch));
		guides.Add(y6);
		ushort y7=storage.Add(new ShapeGuide("y7",ShapeGuide.Formula.AddSubtract,65529,0d,ch2));
		guides.Add(y7);
		ushort y5=storage.Add(new ShapeGuide("y5",ShapeGuide.Formula.AddSubtract,y6,0d,ch2));
		guides.Add(y5);
		ushort x3=storage.Add(new ShapeGuide("x3",ShapeGuide.Formula.AddSubtract,65530,0d,ch));
		guides.Add(x3);
		ushort x4=storage.Add(new ShapeGuide("x4",ShapeGuide.Formula.AddSubtract,65530,0d,ch2));
		guides.Add(x4);
		ref DynamicArray<AdjustHandle> handles=ref properties._adjustHandles;
		handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY,adj,0d,25000d,ch,65531,true));
		ref DynamicArray<ConnectionSite> sites=ref properties._connectionSites;
		sites.Add(new ConnectionSite(65520,65527,ch));
		sites.Add(new ConnectionSite(65522,65532,65528));
		sites.Add(new ConnectionSite(65526,65527,y6));
		sites.Add(new ConnectionSite(0d,65530,65528));
		properties._textRect=new AdjRect(ch,ch,x4,y6);
		Geometry path=Geometry.DefaultPreset;
		// The first sub-path traces the outer outline from 65530,ch2 using arcs of radius ch2 and
		// ch4. A second closed sub-path starts at ch2,y4.
		path.MoveTo(65530,ch2);
		path.ArcTo(ch2,ch2,0d,65520);
		path.LineTo(x4,ch2);
		path.ArcTo(ch4,ch4,0d,65522);
		path.LineTo(x3,ch);
		path.LineTo(ch2,ch);
		path.ArcTo(ch2,ch2,65526,-5400000);
		path.LineTo(65532,y7);
		path.ArcTo(ch2,ch2,65522,-10800000);
		path.LineTo(ch,y6);
		path.LineTo(x4,y6);
		path.ArcTo(ch2,ch2,65520,-5400000);
		path.Close();
		path.MoveTo(ch2,y4);
		path.ArcTo(ch2,ch2,65520,-5400000);
		path.ArcTo(ch4,ch4,0d,-10800000);
		path.Close();
		// With stroke and extrusion both off, this layer adds only fill.
		path._stroke=false;
		path._3dExtrusion=false;
		properties._paths.Add(ref path);
		// path is reassigned from Geometry.DefaultPreset before the second layer is built.
		path=Geometry.DefaultPreset;
		path.MoveTo(ch2,y4);
		path.ArcTo(ch2,ch2,65520,-5400000);
		path.ArcTo(ch4,ch4,0d,-10800000);
		path.Close();
		path.MoveTo(x4,ch);
		path.ArcTo(ch2,ch2,65520,-16200000);
		path.ArcTo(ch4,ch4,65522,-10800000);
		path.Close();
		path._stroke=false;
		path._3dExtrusion=false;
		// This layer repeats the ch2,y4 sub-path, adds one starting at x4,ch, and differs from the
		// first in its DarkenLess fill mode.
		path._fillMode=GeometryFillMode.DarkenLess;
		properties._paths.Add(ref path);
		path=Geometry.DefaultPreset;
		// The last layer keeps the default stroke but has fill mode None, so it contributes
		// outlines only. After its closed outline, the MoveTo calls at x3,ch, x4,ch, ch2,y4 and
		// ch,y3 start sub-paths that are never closed.
		path.MoveTo(65532,y3);
		path.ArcTo(ch2,ch2,65522,65520);
		path.LineTo(x3,ch);
		path.LineTo(x3,ch2);
		path.ArcTo(ch2,ch2,65522,65522);
		path.LineTo(65530,y5);
		path.ArcTo(ch2,ch2,0d,65520);
		path.LineTo(ch,y6);
		path.LineTo(ch,y7);
		path.ArcTo(ch2,ch2,0d,65522);
		path.Close();
		path.MoveTo(x3,ch);
		path.LineTo(x4,ch);
		path.ArcTo(ch2,ch2,65520,-5400000);
		path.MoveTo(x4,ch);
		path.LineTo(x4,ch2);
		path.ArcTo(ch4,ch4,0d,65522);
		path.MoveTo(ch2,y4);
		path.LineTo(ch2,y3);
		path.ArcTo(ch4,ch4,65522,65522);
		path.ArcTo(ch2,ch2,0d,65522);
		path.MoveTo(ch,y3);
		path.LineTo(ch,y6);
		path._3dExtrusion=false;
		path._fillMode=GeometryFillMode.None;
		properties._paths.Add(ref path);
	}
		/// <summary>
		/// No adjust values or handles are created. The guides serve only the connection sites and
		/// text rectangle, while the outline uses literal coordinates.
		/// </summary>
		static void SetupStar24Preset(ShapeProperties properties){
		ref DynamicArray<ushort> guides=ref properties._shapeGuides;
		ref ShapeGuideStorage storage=ref properties._shapeGuideStorage;
		// Each guide scales a 65534 or 65533 operand by a path coordinate over 21600, so sites and
		// rectangle edges line up with path vertices. x24 at 14522 matches vertex 14522,0; y18 at
		// 13290 matches 21600,13290; x12 at 8485 matches 8485,21600; and y6 at 8615 matches
		// 0,8615.
		ushort x5=storage.Add(new ShapeGuide("x5",ShapeGuide.Formula.MultiplyDivide,65534,4627d,21600d));
		guides.Add(x5);
		ushort x12=storage.Add(new ShapeGuide("x12",ShapeGuide.Formula.MultiplyDivide,65534,8485d,21600d));
		guides.Add(x12);
		ushort x21=storage.Add(new ShapeGuide("x21",ShapeGuide.Formula.MultiplyDivide,65534,16702d,21600d));
		guides.Add(x21);
		ushort x24=storage.Add(new ShapeGuide("x24",ShapeGuide.Formula.MultiplyDivide,65534,14522d,21600d));
		guides.Add(x24);
		ushort y3=storage.Add(new ShapeGuide("y3",ShapeGuide.Formula.MultiplyDivide,65533,6320d,21600d));
		guides.Add(y3);
		ushort y6=storage.Add(new ShapeGuide("y6",ShapeGuide.Formula.MultiplyDivide,65533,8615d,21600d));
		guides.Add(y6);
		ushort y9=storage.Add(new ShapeGuide("y9",ShapeGuide.Formula.MultiplyDivide,65533,13937d,21600d));
		guides.Add(y9);
		ushort y18=storage.Add(new ShapeGuide("y18",ShapeGuide.Formula.MultiplyDivide,65533,13290d,21600d));
		guides.Add(y18);
		ref DynamicArray<ConnectionSite> sites=ref properties._connectionSites;
		sites.Add(new ConnectionSite(65526,x24,65531));
		sites.Add(new ConnectionSite(65522,65532,y6));
		sites.Add(new ConnectionSite(65520,x12,65529));
		sites.Add(new ConnectionSite(0d,65530,y18));
		properties._textRect=new AdjRect(x5,y3,x21,y9);
		Geometry path=Geometry.DefaultPreset;
		// The path declares its own 21600 by 21600 coordinate space, so the literal points below
		// are in those units rather than guide handles.
		path._width=21600d;
		path._height=21600d;
		// The outline has 24 vertices counting this starting point, and Close joins 8352,2295 back
		// to 10800,5800.
		path.MoveTo(10800d,5800d);
		path.LineTo(14522d,0d);
		path.LineTo(14155d,5325d);
		path.LineTo(18380d,4457d);
		path.LineTo(16702d,7315d);
		path.LineTo(21097d,8137d);
		path.LineTo(17607d,10475d);
		path.LineTo(21600d,13290d);
		path.LineTo(16837d,12942d);
		path.LineTo(18145d,18095d);
		path.LineTo(14020d,14457d);
		path.LineTo(13247d,19737d);
		path.LineTo(10532d,14935d);
		path.LineTo(8485d,21600d);
		path.LineTo(7715d,15627d);
		path.LineTo(4762d,17617d);
		path.LineTo(5667d,13937d);
		path.LineTo(135d,14587d);
		path.LineTo(3722d,11775d);
		path.LineTo(0d,8615d);
		path.LineTo(4627d,7617d);
		path.LineTo(370d,2295d);
		path.LineTo(7312d,6320d);
		path.LineTo(8352d,2295d);
		path.Close();
		properties._paths.Add(ref path);
	}
	}
}
