/*
 * Builds preset outlines for Shape by filling a ShapeProperties instance with guides, adjust
 * handles, connection sites, a text rectangle and paths. Each Setup method first registers adjust
 * values and derived guides in the shared guide storage, and uses the ushort id that
 * ShapeGuideStorage.Add returns wherever that guide is needed. Handles, sites, the text rectangle
 * and every path command then name points only through those ids or through AdjCoord frame
 * references. Within each method a guide refers only to adjust values, guides created above it or
 * frame references, so the order of the Add calls follows the order of dependency.
 */
using System.Windows;
using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine;
using GrapeCity.Common;
using GrapeCity.Spreadsheet.Data;

namespace GrapeCity.Spreadsheet.Drawing
{
	public partial class Shape : DrawingObject, IThreeDFormat, IShapeAdjustHandles, IShape, IShapeBase, IDrawingObject, IGroupShapes, IReadonlyArray<ConnectionShape>, IShapeConnectionSites, IControlFormat, IShapeAppearance
	{
		/// <summary>
		/// Reserved references to the shape frame and to fixed angles, placed at the top of the
		/// ushort range and passed in the same slots as guide ids returned by
		/// ShapeGuideStorage.Add.
		/// </summary>
		private static class AdjCoord
		{
			public const ushort WIDTH = 65534;
			public const ushort HEIGHT = 65533;
			public const ushort LEFT = 65532;
			public const ushort TOP = 65531;
			public const ushort RIGHT = 65530;
			public const ushort BOTTOM = 65529;
			public const ushort VCENTER = 65528;
			public const ushort HCENTER = 65527;
			/// <summary>
			/// The three angle references are used both as connection-site directions and, in
			/// SetupArcOutlinePreset and SetupSplitLinePreset, as ArcTo start or sweep angles.
			/// </summary>
			public const ushort ANGLE_270 = 65526;
			public const ushort ANGLE_180 = 65522;
			public const ushort ANGLE_90 = 65520;
			/// <summary>
			/// Only ever used as the first factor of a MultiplyDivide guide, so the corner sizes,
			/// arrow heads and shaft widths built from it grow with that frame measure.
			/// </summary>
			public const ushort SHORT_SIDE = 65517;
		}

		/// <summary>
		/// Registers one adjust value, derives a corner size x1 from it, and traces a closed
		/// outline whose four corners are quarter arcs of radius x1, plus one drag handle, four
		/// edge-midpoint sites and an inset text rectangle.
		/// </summary>
		private static void SetupArcOutlinePreset(ShapeProperties properties)
		{
			// Every guide and adjust value below is added to this storage; the ids it returns are
			// what the rest of the method refers to.
			ref ShapeGuideStorage shapeGuides = ref properties._shapeGuideStorage;
			//adjust value container
			ref DynamicArray<ushort> adjustValues = ref properties._adjustValues;
			// The default 16667 becomes the adjust value; it is listed in _adjustValues and not in
			// _shapeGuides, so it stays apart from the derived guides.
			ushort VT_Adjust = shapeGuides.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 16667d));
			adjustValues.Add(VT_Adjust);
			//shape guides
			ref DynamicArray<ushort> shapeGuide = ref properties._shapeGuides;
			// A pin guide keeps the adjust value between 0 and BLOCK_ARC_SIZE_ADJUSTMENT, so x1
			// and every guide built on it stay inside that range even for an out-of-range input.
			ushort SHAPE_A = shapeGuides.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, VT_Adjust, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuide.Add(SHAPE_A);
			// x1 = SHORT_SIDE * a / SHAPE_GUIDE_ADJUSTMENT; it serves as the arc radius on both
			// axes and as the inset from the left and top edges.
			ushort SHAPE_X1 = shapeGuides.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, AdjCoord.SHORT_SIDE, SHAPE_A, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(SHAPE_X1);
			// AddSubtract computes first + second - third, so x2 = RIGHT - x1, the point x1 in
			// from the right edge; y2 below is the same inset from the bottom.
			ushort SHAPE_X2 = shapeGuides.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, AdjCoord.RIGHT, 0d, SHAPE_X1));
			shapeGuide.Add(SHAPE_X2);
			ushort SHAPE_Y2 = shapeGuides.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, AdjCoord.BOTTOM, 0d, SHAPE_X1));
			shapeGuide.Add(SHAPE_Y2);
			// The text inset il scales x1 by 70711 / SHAPE_GUIDE_ADJUSTMENT, and ir and ib mirror
			// it from the right and bottom edges, giving a text rectangle (il, il, ir, ib) that
			// shrinks as the corners grow.
			ushort SHAPE_IL = shapeGuides.Add(new ShapeGuide("il", ShapeGuide.Formula.MultiplyDivide, SHAPE_X1, 70711d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(SHAPE_IL);
			ushort SHAPE_IR = shapeGuides.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, AdjCoord.RIGHT, 0d, SHAPE_IL));
			shapeGuide.Add(SHAPE_IR);
			ushort SHAPE_IB = shapeGuides.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, AdjCoord.BOTTOM, 0d, SHAPE_IL));
			shapeGuide.Add(SHAPE_IB);

			//adjust handles
			ref DynamicArray<AdjustHandle> adjustHandles = ref properties._adjustHandles;
			// The handle drives the single adjust value within 0..BLOCK_ARC_SIZE_ADJUSTMENT and is
			// drawn at (x1, TOP), the point where the top edge meets the first arc.
			adjustHandles.Add(
				new AdjustHandle(
					ShapeAdjustHandleType.XY,
					VT_Adjust,
					0d,
					BLOCK_ARC_SIZE_ADJUSTMENT,
					SHAPE_X1,
					AdjCoord.TOP,
					true
				)
			);
			//connection sites
			ref DynamicArray<ConnectionSite> connectionSites = ref properties._connectionSites;
			// Sites sit at the midpoint of each frame edge, each paired with an angle reference:
			// top with ANGLE_270, left with ANGLE_180, bottom with ANGLE_90 and right with 0.
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_270, AdjCoord.HCENTER, AdjCoord.TOP));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_180, AdjCoord.LEFT, AdjCoord.VCENTER));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_90, AdjCoord.HCENTER, AdjCoord.BOTTOM));
			connectionSites.Add(new ConnectionSite(0d, AdjCoord.RIGHT, AdjCoord.VCENTER));

			//text rects
			properties._textRect = new AdjRect(SHAPE_IL, SHAPE_IL, SHAPE_IR, SHAPE_IB);

			//shape paths
			Geometry path = Geometry.DefaultPreset;
			// The outline starts on the left edge at height x1, just below the top-left corner
			// arc, and runs clockwise round the frame.
			path.MoveTo(AdjCoord.LEFT, SHAPE_X1);
			// Read as a DrawingML arcTo, the ellipse is placed so the current point sits at the
			// start angle; from (LEFT, x1) a start of ANGLE_90 and a sweep of -5400000 put the
			// centre at the top-left corner and end the curve at (x1, TOP), where the next LineTo
			// continues.
			path.ArcTo(SHAPE_X1, SHAPE_X1, AdjCoord.ANGLE_90, -5400000d);
			path.LineTo(SHAPE_X2, AdjCoord.TOP);
			// Each later arc repeats the pattern with the start angle turned one step, ANGLE_180
			// then ANGLE_270 then 0, so each corner curve is centred on its own frame corner and
			// ends where the following straight edge begins.
			path.ArcTo(SHAPE_X1, SHAPE_X1, AdjCoord.ANGLE_180, -5400000d);
			path.LineTo(AdjCoord.RIGHT, SHAPE_Y2);
			path.ArcTo(SHAPE_X1, SHAPE_X1, AdjCoord.ANGLE_270, -5400000d);
			path.LineTo(SHAPE_X1, AdjCoord.BOTTOM);
			// This last arc, from (x1, BOTTOM) with start 0, ends at (LEFT, y2), and Close then
			// runs the left edge back up to the starting point.
			path.ArcTo(SHAPE_X1, SHAPE_X1, 0d, -5400000d);
			path.Close();
			properties._paths.Add(ref path);
		}
		/// <summary>
		/// Builds four separate corner pieces, each a quarter disc whose radius dx depends on the
		/// frame diagonal, with no adjust values or handles, twelve connection sites and a text
		/// rectangle inset by dx.
		/// </summary>
		private static void SetupSplitLinePreset(ShapeProperties properties)
		{
			ref ShapeGuideStorage shapeGuides = ref properties._shapeGuideStorage;
			//shape guides
			ref DynamicArray<ushort> shapeGuide = ref properties._shapeGuides;
			// Under the DrawingML mod formula this is sqrt(WIDTH² + HEIGHT² + 0²), the frame
			// diagonal; for a 300 by 400 frame, md = 500.
			ushort SHAPE_MD = shapeGuides.Add(new ShapeGuide("md", ShapeGuide.Formula.mod, AdjCoord.WIDTH, AdjCoord.HEIGHT, 0d));
			shapeGuide.Add(SHAPE_MD);
			// dx = 1 * md / 20, so the 500 diagonal above gives dx = 25; it is the corner radius
			// and also the text inset on the left and top.
			ushort SHAPE_DX = shapeGuides.Add(new ShapeGuide("dx", ShapeGuide.Formula.MultiplyDivide, 1d, SHAPE_MD, 20d));
			shapeGuide.Add(SHAPE_DX);
			// y1 = 0 + BOTTOM - dx and x1 = 0 + RIGHT - dx; with a bottom of 400 and dx 25, y1 =
			// 375. The text rectangle is (dx, dx, x1, y1).
			ushort SHAPE_Y1 = shapeGuides.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, 0d, AdjCoord.BOTTOM, SHAPE_DX));
			shapeGuide.Add(SHAPE_Y1);
			ushort SHAPE_X1 = shapeGuides.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, 0d, AdjCoord.RIGHT, SHAPE_DX));
			shapeGuide.Add(SHAPE_X1);

			//connection sites
			ref DynamicArray<ConnectionSite> connectionSites = ref properties._connectionSites;
			// Twelve sites: four down the left edge and four down the right, at the frame corners
			// and at the dx and y1 heights, plus two on the top and two on the bottom at the dx
			// and x1 positions.
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_180, AdjCoord.LEFT, AdjCoord.TOP));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_180, AdjCoord.LEFT, SHAPE_DX));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_180, AdjCoord.LEFT, SHAPE_Y1));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_180, AdjCoord.LEFT, AdjCoord.BOTTOM));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_270, SHAPE_DX, AdjCoord.TOP));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_270, SHAPE_X1, AdjCoord.TOP));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_90, SHAPE_DX, AdjCoord.BOTTOM));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_90, SHAPE_X1, AdjCoord.BOTTOM));
			connectionSites.Add(new ConnectionSite(0d, AdjCoord.RIGHT, AdjCoord.TOP));
			connectionSites.Add(new ConnectionSite(0d, AdjCoord.RIGHT, SHAPE_DX));
			connectionSites.Add(new ConnectionSite(0d, AdjCoord.RIGHT, SHAPE_Y1));
			connectionSites.Add(new ConnectionSite(0d, AdjCoord.RIGHT, AdjCoord.BOTTOM));

			//text rects
			properties._textRect = new AdjRect(SHAPE_DX, SHAPE_DX, SHAPE_X1, SHAPE_Y1);

			//shape paths
			Geometry path = Geometry.DefaultPreset;
			// Top-left piece: along the top edge to (dx, TOP), then an arc from start 0 with sweep
			// ANGLE_90, centred on the corner, down to (LEFT, dx); Close returns along the left
			// edge.
			path.MoveTo(AdjCoord.LEFT, AdjCoord.TOP);
			path.LineTo(SHAPE_DX, AdjCoord.TOP);
			path.ArcTo(SHAPE_DX, SHAPE_DX, 0d, AdjCoord.ANGLE_90);
			path.Close();
			properties._paths.Add(ref path);
			// Each corner piece starts from a fresh DefaultPreset and is added as its own path
			// instead of continuing the previous one.
			path = Geometry.DefaultPreset;
			// Bottom-left piece: from (LEFT, y1) the arc starts at ANGLE_270, is centred on the
			// bottom-left corner and ends at (dx, BOTTOM); the LineTo then reaches the corner.
			path.MoveTo(AdjCoord.LEFT, SHAPE_Y1);
			path.ArcTo(SHAPE_DX, SHAPE_DX, AdjCoord.ANGLE_270, AdjCoord.ANGLE_90);
			path.LineTo(AdjCoord.LEFT, AdjCoord.BOTTOM);
			path.Close();
			properties._paths.Add(ref path);
			path = Geometry.DefaultPreset;
			// Top-right piece: down the right edge to (RIGHT, dx), then an arc from ANGLE_90
			// centred on the top-right corner that ends at (x1, TOP).
			path.MoveTo(AdjCoord.RIGHT, AdjCoord.TOP);
			path.LineTo(AdjCoord.RIGHT, SHAPE_DX);
			path.ArcTo(SHAPE_DX, SHAPE_DX, AdjCoord.ANGLE_90, AdjCoord.ANGLE_90);
			path.Close();
			properties._paths.Add(ref path);
			path = Geometry.DefaultPreset;
			// Bottom-right piece: from (x1, BOTTOM) the arc starts at ANGLE_180, centred on the
			// bottom-right corner, and ends at (RIGHT, y1) before the LineTo reaches the corner.
			path.MoveTo(SHAPE_X1, AdjCoord.BOTTOM);
			path.ArcTo(SHAPE_DX, SHAPE_DX, AdjCoord.ANGLE_180, AdjCoord.ANGLE_90);
			path.LineTo(AdjCoord.RIGHT, AdjCoord.BOTTOM);
			path.Close();
			properties._paths.Add(ref path);
		}
		/// <summary>
		/// Builds a plus-shaped outline of twelve straight edges whose arm thickness follows one
		/// adjust value, with one handle, four edge-midpoint sites and a text rectangle that takes
		/// the wider of the two arms.
		/// </summary>
		private static void SetupCrossShapePreset(ShapeProperties properties)
		{
			ref ShapeGuideStorage shapeGuides = ref properties._shapeGuideStorage;
			//adjust value container
			ref DynamicArray<ushort> adjustValues = ref properties._adjustValues;
			// The default 25000 is pinned to 0..BLOCK_ARC_SIZE_ADJUSTMENT and scaled into x1, the
			// inset that cuts each corner out of the frame.
			ushort VT_Adjust = shapeGuides.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 25000d));
			adjustValues.Add(VT_Adjust);
			//shape guides
			ref DynamicArray<ushort> shapeGuide = ref properties._shapeGuides;
			ushort SHAPE_A = shapeGuides.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, VT_Adjust, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuide.Add(SHAPE_A);
			ushort SHAPE_X1 = shapeGuides.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, AdjCoord.SHORT_SIDE, SHAPE_A, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(SHAPE_X1);
			ushort SHAPE_X2 = shapeGuides.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, AdjCoord.RIGHT, 0d, SHAPE_X1));
			shapeGuide.Add(SHAPE_X2);
			ushort SHAPE_Y2 = shapeGuides.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, AdjCoord.BOTTOM, 0d, SHAPE_X1));
			shapeGuide.Add(SHAPE_Y2);
			// d = WIDTH + 0 - HEIGHT, positive only when the frame is wider than it is tall; the
			// four IfElse guides below switch on it.
			ushort SHAPE_D = shapeGuides.Add(new ShapeGuide("d", ShapeGuide.Formula.AddSubtract, AdjCoord.WIDTH, 0d, AdjCoord.HEIGHT));
			shapeGuide.Add(SHAPE_D);
			// IfElse picks its second operand when the first is above zero and the third
			// otherwise; for a 200 by 100 frame d = 100, so il = LEFT, ir = RIGHT, it = x1 and ib
			// = y2, and the text runs along the horizontal arm, while for a 100 by 200 frame the
			// vertical arm is used.
			ushort SHAPE_IL = shapeGuides.Add(new ShapeGuide("il", ShapeGuide.Formula.IfElse, SHAPE_D, AdjCoord.LEFT, SHAPE_X1));
			shapeGuide.Add(SHAPE_IL);
			ushort SHAPE_IR = shapeGuides.Add(new ShapeGuide("ir", ShapeGuide.Formula.IfElse, SHAPE_D, AdjCoord.RIGHT, SHAPE_X2));
			shapeGuide.Add(SHAPE_IR);
			ushort SHAPE_IT = shapeGuides.Add(new ShapeGuide("it", ShapeGuide.Formula.IfElse, SHAPE_D, SHAPE_X1, AdjCoord.TOP));
			shapeGuide.Add(SHAPE_IT);
			ushort SHAPE_IB = shapeGuides.Add(new ShapeGuide("ib", ShapeGuide.Formula.IfElse, SHAPE_D, SHAPE_Y2, AdjCoord.BOTTOM));
			shapeGuide.Add(SHAPE_IB);

			//adjust handles
			ref DynamicArray<AdjustHandle> adjustHandles = ref properties._adjustHandles;
			// The handle drives the adjust value within 0..BLOCK_ARC_SIZE_ADJUSTMENT and is drawn
			// at (x1, TOP), the top-left corner of the upper arm.
			adjustHandles.Add(
				new AdjustHandle(
					ShapeAdjustHandleType.XY,
					VT_Adjust,
					0d,
					BLOCK_ARC_SIZE_ADJUSTMENT,
					SHAPE_X1,
					AdjCoord.TOP,
					true
				)
			);

			//connection sites
			ref DynamicArray<ConnectionSite> connectionSites = ref properties._connectionSites;
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_270, AdjCoord.HCENTER, AdjCoord.TOP));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_180, AdjCoord.LEFT, AdjCoord.VCENTER));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_90, AdjCoord.HCENTER, AdjCoord.BOTTOM));
			connectionSites.Add(new ConnectionSite(0d, AdjCoord.RIGHT, AdjCoord.VCENTER));

			//text rects
			properties._textRect = new AdjRect(SHAPE_IL, SHAPE_IT, SHAPE_IR, SHAPE_IB);

			//shape paths
			Geometry path = Geometry.DefaultPreset;
			// Starting on the left edge at height x1, the path steps in to (x1, x1), up to the
			// top, across the top arm and round the right, bottom and left arms, leaving a square
			// notch of side x1 at each frame corner.
			path.MoveTo(AdjCoord.LEFT, SHAPE_X1);
			path.LineTo(SHAPE_X1, SHAPE_X1);
			path.LineTo(SHAPE_X1, AdjCoord.TOP);
			path.LineTo(SHAPE_X2, AdjCoord.TOP);
			path.LineTo(SHAPE_X2, SHAPE_X1);
			path.LineTo(AdjCoord.RIGHT, SHAPE_X1);
			path.LineTo(AdjCoord.RIGHT, SHAPE_Y2);
			path.LineTo(SHAPE_X2, SHAPE_Y2);
			path.LineTo(SHAPE_X2, AdjCoord.BOTTOM);
			path.LineTo(SHAPE_X1, AdjCoord.BOTTOM);
			path.LineTo(SHAPE_X1, SHAPE_Y2);
			path.LineTo(AdjCoord.LEFT, SHAPE_Y2);
			path.Close();
			properties._paths.Add(ref path);
		}
		/// <summary>
		/// Builds a four-headed arrow driven by three adjust values: shaft width, head width and
		/// head length, each pinned to a range derived from the others, with three handles and four
		/// sites at the arrow tips.
		/// </summary>
		private static void SetupThreeAdjustArrowPreset(ShapeProperties properties)
		{
			ref ShapeGuideStorage shapeGuides = ref properties._shapeGuideStorage;
			//adjust value container
			ref DynamicArray<ushort> adjustValues = ref properties._adjustValues;
			// All three adjust values default to 22500 and are listed in _adjustValues in order
			// adj1, adj2, adj3, which is the order the handles below refer to.
			ushort VT_Adjust1 = shapeGuides.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 22500d));
			adjustValues.Add(VT_Adjust1);
			ushort VT_Adjust2 = shapeGuides.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 22500d));
			adjustValues.Add(VT_Adjust2);
			ushort VT_Adjust3 = shapeGuides.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 22500d));
			adjustValues.Add(VT_Adjust3);
			//shape guides
			ref DynamicArray<ushort> shapeGuide = ref properties._shapeGuides;
			// adj2 is pinned first because the limits of the other two depend on it.
			ushort SHAPE_A2 = shapeGuides.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, VT_Adjust2, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuide.Add(SHAPE_A2);
			// maxAdj1 = a2 * 2 / 1; with a2 at 22500, maxAdj1 is 45000, so an adj1 of 22500 passes
			// the next pin unchanged.
			ushort SHAPE_maxAdj1 = shapeGuides.Add(new ShapeGuide("maxAdj1", ShapeGuide.Formula.MultiplyDivide, SHAPE_A2, 2d, 1d));
			shapeGuide.Add(SHAPE_maxAdj1);
			ushort SHAPE_A1 = shapeGuides.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, VT_Adjust1, SHAPE_maxAdj1));
			shapeGuide.Add(SHAPE_A1);
			// q1 = SHAPE_GUIDE_ADJUSTMENT - maxAdj1 and maxAdj3 = q1 * 1 / 2, so a wider head
			// leaves less room for head length.
			ushort SHAPE_q1 = shapeGuides.Add(new ShapeGuide("q1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0d, SHAPE_maxAdj1));
			shapeGuide.Add(SHAPE_q1);
			ushort SHAPE_maxAdj3 = shapeGuides.Add(new ShapeGuide("maxAdj3", ShapeGuide.Formula.MultiplyDivide, SHAPE_q1, 1d, 2d));
			shapeGuide.Add(SHAPE_maxAdj3);
			ushort SHAPE_A3 = shapeGuides.Add(new ShapeGuide("a3", ShapeGuide.Formula.pin, 0d, VT_Adjust3, SHAPE_maxAdj3));
			shapeGuide.Add(SHAPE_A3);
			// x1 is the head length measured in from each frame edge; dx2 is half the head width
			// and dx3 = SHORT_SIDE * a1 / 200000 is half the shaft width, each offset from HCENTER
			// and VCENTER to give x2..x5 and y2..y5.
			ushort SHAPE_X1 = shapeGuides.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, AdjCoord.SHORT_SIDE, SHAPE_A3, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(SHAPE_X1);
			ushort SHAPE_dx2 = shapeGuides.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, AdjCoord.SHORT_SIDE, SHAPE_A2, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(SHAPE_dx2);
			ushort SHAPE_X2 = shapeGuides.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, AdjCoord.HCENTER, 0d, SHAPE_dx2));
			shapeGuide.Add(SHAPE_X2);
			ushort SHAPE_X5 = shapeGuides.Add(new ShapeGuide("x5", ShapeGuide.Formula.AddSubtract, AdjCoord.HCENTER, SHAPE_dx2, 0d));
			shapeGuide.Add(SHAPE_X5);
			ushort SHAPE_dx3 = shapeGuides.Add(new ShapeGuide("dx3", ShapeGuide.Formula.MultiplyDivide, AdjCoord.SHORT_SIDE, SHAPE_A1, 200000d));
			shapeGuide.Add(SHAPE_dx3);
			ushort SHAPE_X3 = shapeGuides.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, AdjCoord.HCENTER, 0d, SHAPE_dx3));
			shapeGuide.Add(SHAPE_X3);
			ushort SHAPE_X4 = shapeGuides.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, AdjCoord.HCENTER, SHAPE_dx3, 0d));
			shapeGuide.Add(SHAPE_X4);
			// x6 and y6 mirror x1 from the right and bottom edges; the same x1 guide also marks
			// the top head's base, since the path uses it as a y value.
			ushort SHAPE_X6 = shapeGuides.Add(new ShapeGuide("x6", ShapeGuide.Formula.AddSubtract, AdjCoord.RIGHT, 0d, SHAPE_X1));
			shapeGuide.Add(SHAPE_X6);
			ushort SHAPE_y2 = shapeGuides.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, AdjCoord.VCENTER, 0d, SHAPE_dx2));
			shapeGuide.Add(SHAPE_y2);
			ushort SHAPE_y5 = shapeGuides.Add(new ShapeGuide("y5", ShapeGuide.Formula.AddSubtract, AdjCoord.VCENTER, SHAPE_dx2, 0d));
			shapeGuide.Add(SHAPE_y5);
			ushort SHAPE_y3 = shapeGuides.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, AdjCoord.VCENTER, 0d, SHAPE_dx3));
			shapeGuide.Add(SHAPE_y3);
			ushort SHAPE_y4 = shapeGuides.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, AdjCoord.VCENTER, SHAPE_dx3, 0d));
			shapeGuide.Add(SHAPE_y4);
			ushort SHAPE_y6 = shapeGuides.Add(new ShapeGuide("y6", ShapeGuide.Formula.AddSubtract, AdjCoord.BOTTOM, 0d, SHAPE_X1));
			shapeGuide.Add(SHAPE_y6);
			// il = dx3 * x1 / dx2 sets how far the text rectangle starts in from the left edge; ir
			// mirrors it from the right, and the text spans vertically from y3 to y4, the top and
			// bottom of the horizontal shaft.
			ushort SHAPE_IL = shapeGuides.Add(new ShapeGuide("il", ShapeGuide.Formula.MultiplyDivide, SHAPE_dx3, SHAPE_X1, SHAPE_dx2));
			shapeGuide.Add(SHAPE_IL);
			ushort SHAPE_IR = shapeGuides.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, AdjCoord.RIGHT, 0d, SHAPE_IL));
			shapeGuide.Add(SHAPE_IR);

			//adjust handles
			ref DynamicArray<AdjustHandle> adjustHandles = ref properties._adjustHandles;
			// First handle: adj1 within 0..maxAdj1, drawn at (x3, x1), the left side of the
			// vertical shaft where it meets the top head.
			adjustHandles.Add(
				new AdjustHandle(
					ShapeAdjustHandleType.XY,
					VT_Adjust1,
					0d,
					SHAPE_maxAdj1,
					SHAPE_X3,
					SHAPE_X1,
					true
				)
			);
			// Second handle: adj2 within 0..BLOCK_ARC_SIZE_ADJUSTMENT, drawn at (x2, TOP), level
			// with the top tip at the left end of the top head's base.
			adjustHandles.Add(
				new AdjustHandle(
					ShapeAdjustHandleType.XY,
					VT_Adjust2,
					0d,
					BLOCK_ARC_SIZE_ADJUSTMENT,
					SHAPE_X2,
					AdjCoord.TOP,
					true
				)
			);
			// Third handle: adj3 within 0..maxAdj3, drawn at (RIGHT, x1) on the right edge.
			adjustHandles.Add(
				new AdjustHandle(
					ShapeAdjustHandleType.XY,
					VT_Adjust3,
					0d,
					SHAPE_maxAdj3,
					AdjCoord.RIGHT,
					SHAPE_X1,
					false
				)
			);

			//connection sites
			ref DynamicArray<ConnectionSite> connectionSites = ref properties._connectionSites;
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_270, AdjCoord.HCENTER, AdjCoord.TOP));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_180, AdjCoord.LEFT, AdjCoord.VCENTER));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_90, AdjCoord.HCENTER, AdjCoord.BOTTOM));
			connectionSites.Add(new ConnectionSite(0d, AdjCoord.RIGHT, AdjCoord.VCENTER));

			//text rects
			properties._textRect = new AdjRect(SHAPE_IL, SHAPE_y3, SHAPE_IR, SHAPE_y4);

			//shape paths
			Geometry path = Geometry.DefaultPreset;
			// The outline starts at the left tip and goes clockwise, visiting the top, right and
			// bottom tips at the frame edge midpoints; between tips it steps out to the head edge,
			// in to the shaft edge and along the shaft.
			path.MoveTo(AdjCoord.LEFT, AdjCoord.VCENTER);
			path.LineTo(SHAPE_X1, SHAPE_y2);
			path.LineTo(SHAPE_X1, SHAPE_y3);
			path.LineTo(SHAPE_X3, SHAPE_y3);
			path.LineTo(SHAPE_X3, SHAPE_X1);
			path.LineTo(SHAPE_X2, SHAPE_X1);
			path.LineTo(AdjCoord.HCENTER, AdjCoord.TOP);
			path.LineTo(SHAPE_X5, SHAPE_X1);
			path.LineTo(SHAPE_X4, SHAPE_X1);
			path.LineTo(SHAPE_X4, SHAPE_y3);
			path.LineTo(SHAPE_X6, SHAPE_y3);
			path.LineTo(SHAPE_X6, SHAPE_y2);
			path.LineTo(AdjCoord.RIGHT, AdjCoord.VCENTER);
			path.LineTo(SHAPE_X6, SHAPE_y5);
			path.LineTo(SHAPE_X6, SHAPE_y4);
			path.LineTo(SHAPE_X4, SHAPE_y4);
			path.LineTo(SHAPE_X4, SHAPE_y6);
			path.LineTo(SHAPE_X5, SHAPE_y6);
			path.LineTo(AdjCoord.HCENTER, AdjCoord.BOTTOM);
			path.LineTo(SHAPE_X2, SHAPE_y6);
			path.LineTo(SHAPE_X3, SHAPE_y6);
			path.LineTo(SHAPE_X3, SHAPE_y4);
			path.LineTo(SHAPE_X1, SHAPE_y4);
			path.LineTo(SHAPE_X1, SHAPE_y5);
			path.Close();
			properties._paths.Add(ref path);
		}
		/// <summary>
		/// Builds a four-headed arrow around a central box, driven by four adjust values; the heads
		/// and shafts use the frame's shorter measure while the box scales with width and height
		/// separately.
		/// </summary>
		private static void SetupFourAdjustArrowPreset(ShapeProperties properties)
		{
			ref ShapeGuideStorage shapeGuides = ref properties._shapeGuideStorage;
			//adjust value container
			ref DynamicArray<ushort> adjustValues = ref properties._adjustValues;
			ushort VT_Adjust1 = shapeGuides.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 18515d));
			adjustValues.Add(VT_Adjust1);
			ushort VT_Adjust2 = shapeGuides.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 18515d));
			adjustValues.Add(VT_Adjust2);
			ushort VT_Adjust3 = shapeGuides.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 18515d));
			adjustValues.Add(VT_Adjust3);
			// adj4 defaults to 48123 while the other three default to 18515; adj4 sets the size of
			// the central box.
			ushort VT_Adjust4 = shapeGuides.Add(new ShapeGuide("adj4", ShapeGuide.Formula.val, 48123d));
			adjustValues.Add(VT_Adjust4);
			//shape guides
			ref DynamicArray<ushort> shapeGuide = ref properties._shapeGuides;
			ushort SHAPE_A2 = shapeGuides.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, VT_Adjust2, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuide.Add(SHAPE_A2);
			ushort SHAPE_maxAdj1 = shapeGuides.Add(new ShapeGuide("maxAdj1", ShapeGuide.Formula.MultiplyDivide, SHAPE_A2, 2d, 1d));
			shapeGuide.Add(SHAPE_maxAdj1);
			ushort SHAPE_A1 = shapeGuides.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, VT_Adjust1, SHAPE_maxAdj1));
			shapeGuide.Add(SHAPE_A1);
			// maxAdj3 = BLOCK_ARC_SIZE_ADJUSTMENT - a2, so the head length gets less room as the
			// head width grows.
			ushort SHAPE_maxAdj3 = shapeGuides.Add(new ShapeGuide("maxAdj3", ShapeGuide.Formula.AddSubtract, BLOCK_ARC_SIZE_ADJUSTMENT, 0d, SHAPE_A2));
			shapeGuide.Add(SHAPE_maxAdj3);
			ushort SHAPE_A3 = shapeGuides.Add(new ShapeGuide("a3", ShapeGuide.Formula.pin, 0d, VT_Adjust3, SHAPE_maxAdj3));
			shapeGuide.Add(SHAPE_A3);
			// q2 = a3 * 2 and maxAdj4 = SHAPE_GUIDE_ADJUSTMENT - q2, which keeps the box from
			// overlapping the two heads on each axis.
			ushort SHAPE_Q2 = shapeGuides.Add(new ShapeGuide("q2", ShapeGuide.Formula.MultiplyDivide, SHAPE_A3, 2d, 1d));
			shapeGuide.Add(SHAPE_Q2);
			ushort SHAPE_maxAdj4 = shapeGuides.Add(new ShapeGuide("maxAdj4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0d, SHAPE_Q2));
			shapeGuide.Add(SHAPE_maxAdj4);
			// a4 is pinned between a1 and maxAdj4, so the box is never narrower than the shaft;
			// this is the only pin here whose lower bound is a guide rather than 0.
			ushort SHAPE_A4 = shapeGuides.Add(new ShapeGuide("a4", ShapeGuide.Formula.pin, SHAPE_A1, VT_Adjust4, SHAPE_maxAdj4));
			shapeGuide.Add(SHAPE_A4);
			ushort SHAPE_dx2 = shapeGuides.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, AdjCoord.SHORT_SIDE, SHAPE_A2, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(SHAPE_dx2);
			ushort SHAPE_dx3 = shapeGuides.Add(new ShapeGuide("dx3", ShapeGuide.Formula.MultiplyDivide, AdjCoord.SHORT_SIDE, SHAPE_A1, 200000d));
			shapeGuide.Add(SHAPE_dx3);
			// ah is the head length in from each edge, used for x coordinates on the left and y
			// coordinates at the top, with x8 and y8 mirroring it from the right and bottom.
			ushort SHAPE_ah = shapeGuides.Add(new ShapeGuide("ah", ShapeGuide.Formula.MultiplyDivide, AdjCoord.SHORT_SIDE, SHAPE_A3, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(SHAPE_ah);
			// dx1 and dy1 are half the box width and height; because they use WIDTH and HEIGHT
			// rather than SHORT_SIDE, a wide frame gives a wide box while the heads keep one size.
			ushort SHAPE_dx1 = shapeGuides.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, AdjCoord.WIDTH, SHAPE_A4, 200000d));
			shapeGuide.Add(SHAPE_dx1);
			ushort SHAPE_dy1 = shapeGuides.Add(new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, AdjCoord.HEIGHT, SHAPE_A4, 200000d));
			shapeGuide.Add(SHAPE_dy1);
			ushort SHAPE_x8 = shapeGuides.Add(new ShapeGuide("x8", ShapeGuide.Formula.AddSubtract, AdjCoord.RIGHT, 0d, SHAPE_ah));
			shapeGuide.Add(SHAPE_x8);
			// x2/x7 and y2/y7 bound the central box, which also serves as the text rectangle;
			// x3/x6 and y3/y6 bound the heads, and x4/x5 and y4/y5 the shafts.
			ushort SHAPE_x2 = shapeGuides.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, AdjCoord.HCENTER, 0d, SHAPE_dx1));
			shapeGuide.Add(SHAPE_x2);
			ushort SHAPE_x7 = shapeGuides.Add(new ShapeGuide("x7", ShapeGuide.Formula.AddSubtract, AdjCoord.HCENTER, SHAPE_dx1, 0d));
			shapeGuide.Add(SHAPE_x7);
			ushort SHAPE_x3 = shapeGuides.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, AdjCoord.HCENTER, 0d, SHAPE_dx2));
			shapeGuide.Add(SHAPE_x3);
			ushort SHAPE_x6 = shapeGuides.Add(new ShapeGuide("x6", ShapeGuide.Formula.AddSubtract, AdjCoord.HCENTER, SHAPE_dx2, 0d));
			shapeGuide.Add(SHAPE_x6);
			ushort SHAPE_x4 = shapeGuides.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, AdjCoord.HCENTER, 0d, SHAPE_dx3));
			shapeGuide.Add(SHAPE_x4);
			ushort SHAPE_x5 = shapeGuides.Add(new ShapeGuide("x5", ShapeGuide.Formula.AddSubtract, AdjCoord.HCENTER, SHAPE_dx3, 0d));
			shapeGuide.Add(SHAPE_x5);
			ushort SHAPE_y8 = shapeGuides.Add(new ShapeGuide("y8", ShapeGuide.Formula.AddSubtract, AdjCoord.BOTTOM, 0d, SHAPE_ah));
			shapeGuide.Add(SHAPE_y8);
			ushort SHAPE_y2 = shapeGuides.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, AdjCoord.VCENTER, 0d, SHAPE_dy1));
			shapeGuide.Add(SHAPE_y2);
			ushort SHAPE_y7 = shapeGuides.Add(new ShapeGuide("y7", ShapeGuide.Formula.AddSubtract, AdjCoord.VCENTER, SHAPE_dy1, 0d));
			shapeGuide.Add(SHAPE_y7);
			ushort SHAPE_y3 = shapeGuides.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, AdjCoord.VCENTER, 0d, SHAPE_dx2));
			shapeGuide.Add(SHAPE_y3);
			ushort SHAPE_y6 = shapeGuides.Add(new ShapeGuide("y6", ShapeGuide.Formula.AddSubtract, AdjCoord.VCENTER, SHAPE_dx2, 0d));
			shapeGuide.Add(SHAPE_y6);
			ushort SHAPE_y4 = shapeGuides.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, AdjCoord.VCENTER, 0d, SHAPE_dx3));
			shapeGuide.Add(SHAPE_y4);
			ushort SHAPE_y5 = shapeGuides.Add(new ShapeGuide("y5", ShapeGuide.Formula.AddSubtract, AdjCoord.VCENTER, SHAPE_dx3, 0d));
			shapeGuide.Add(SHAPE_y5);

			//adjust handles
			ref DynamicArray<AdjustHandle> adjustHandles = ref properties._adjustHandles;
			// The handles follow the order of the adjust values: adj1 at (x4, ah) on the top
			// shaft, adj2 at (x3, TOP) level with the top tip, and adj3 at (RIGHT, ah).
			adjustHandles.Add(
				new AdjustHandle(
					ShapeAdjustHandleType.XY,
					VT_Adjust1,
					0d,
					SHAPE_maxAdj1,
					SHAPE_x4,
					SHAPE_ah,
					true
				)
			);
			adjustHandles.Add(
				new AdjustHandle(
					ShapeAdjustHandleType.XY,
					VT_Adjust2,
					0d,
					BLOCK_ARC_SIZE_ADJUSTMENT,
					SHAPE_x3,
					AdjCoord.TOP,
					true
				)
			);
			adjustHandles.Add(
				new AdjustHandle(
					ShapeAdjustHandleType.XY,
					VT_Adjust3,
					0d,
					SHAPE_maxAdj3,
					AdjCoord.RIGHT,
					SHAPE_ah,
					false
				)
			);
			// The adj4 handle uses the guide a1 as its lower limit, matching the pin on a4, and is
			// drawn at (LEFT, y2), level with the top of the box.
			adjustHandles.Add(
				new AdjustHandle(
					ShapeAdjustHandleType.XY,
					VT_Adjust4,
					SHAPE_A1,
					SHAPE_maxAdj4,
					AdjCoord.LEFT,
					SHAPE_y2,
					false
				)
			);

			//connection sites
			ref DynamicArray<ConnectionSite> connectionSites = ref properties._connectionSites;
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_270, AdjCoord.HCENTER, AdjCoord.TOP));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_180, AdjCoord.LEFT, AdjCoord.VCENTER));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_90, AdjCoord.HCENTER, AdjCoord.BOTTOM));
			connectionSites.Add(new ConnectionSite(0d, AdjCoord.RIGHT, AdjCoord.VCENTER));

			//text rects
			properties._textRect = new AdjRect(SHAPE_x2, SHAPE_y2, SHAPE_x7, SHAPE_y7);

			//shape paths
			Geometry path = Geometry.DefaultPreset;
			// The outline starts at the left tip and goes clockwise; each arm runs from the box
			// corner along the shaft to the head base, out to the head edge and to the tip, with
			// the box corners at (x2, y2), (x7, y2), (x7, y7) and (x2, y7).
			path.MoveTo(AdjCoord.LEFT, AdjCoord.VCENTER);
			path.LineTo(SHAPE_ah, SHAPE_y3);
			path.LineTo(SHAPE_ah, SHAPE_y4);
			path.LineTo(SHAPE_x2, SHAPE_y4);
			path.LineTo(SHAPE_x2, SHAPE_y2);
			path.LineTo(SHAPE_x4, SHAPE_y2);
			path.LineTo(SHAPE_x4, SHAPE_ah);
			path.LineTo(SHAPE_x3, SHAPE_ah);
			path.LineTo(AdjCoord.HCENTER, AdjCoord.TOP);
			path.LineTo(SHAPE_x6, SHAPE_ah);
			path.LineTo(SHAPE_x5, SHAPE_ah);
			path.LineTo(SHAPE_x5, SHAPE_y2);
			path.LineTo(SHAPE_x7, SHAPE_y2);
			path.LineTo(SHAPE_x7, SHAPE_y4);
			path.LineTo(SHAPE_x8, SHAPE_y4);
			path.LineTo(SHAPE_x8, SHAPE_y3);
			path.LineTo(AdjCoord.RIGHT, AdjCoord.VCENTER);
			path.LineTo(SHAPE_x8, SHAPE_y6);
			path.LineTo(SHAPE_x8, SHAPE_y5);
			path.LineTo(SHAPE_x7, SHAPE_y5);
			path.LineTo(SHAPE_x7, SHAPE_y7);
			path.LineTo(SHAPE_x5, SHAPE_y7);
			path.LineTo(SHAPE_x5, SHAPE_y8);
			path.LineTo(SHAPE_x6, SHAPE_y8);
			path.LineTo(AdjCoord.HCENTER, AdjCoord.BOTTOM);
			path.LineTo(SHAPE_x3, SHAPE_y8);
			path.LineTo(SHAPE_x4, SHAPE_y8);
			path.LineTo(SHAPE_x4, SHAPE_y7);
			path.LineTo(SHAPE_x2, SHAPE_y7);
			path.LineTo(SHAPE_x2, SHAPE_y5);
			path.LineTo(SHAPE_ah, SHAPE_y5);
			path.LineTo(SHAPE_ah, SHAPE_y6);
			path.Close();
			properties._paths.Add(ref path);
		}
		/// <summary>
		/// Builds a plain rectangle using frame references alone: no adjust values, guides or
		/// handles, four edge-midpoint sites, a text rectangle covering the whole frame, and a
		/// four-corner closed path.
		/// </summary>
		private static void SetupRectanglePreset(ShapeProperties properties)
		{
			//connection sites
			ref DynamicArray<ConnectionSite> connectionSites = ref properties._connectionSites;
			// These four sites are the same as those given by the arc, cross and arrow presets
			// above: top midpoint with ANGLE_270, left with ANGLE_180, bottom with ANGLE_90 and
			// right with 0.
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_270, AdjCoord.HCENTER, AdjCoord.TOP));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_180, AdjCoord.LEFT, AdjCoord.VCENTER));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_90, AdjCoord.HCENTER, AdjCoord.BOTTOM));
			connectionSites.Add(new ConnectionSite(0d, AdjCoord.RIGHT, AdjCoord.VCENTER));

			//text rects
			properties._textRect = new AdjRect(AdjCoord.LEFT, AdjCoord.TOP, AdjCoord.RIGHT, AdjCoord.BOTTOM);

			//shape paths
			Geometry path = Geometry.DefaultPreset;
			// The path runs clockwise from the top-left corner through the other three corners,
			// and Close adds the left edge.
			path.MoveTo(AdjCoord.LEFT, AdjCoord.TOP);
			path.LineTo(AdjCoord.RIGHT, AdjCoord.TOP);
			path.LineTo(AdjCoord.RIGHT, AdjCoord.BOTTOM);
			path.LineTo(AdjCoord.LEFT, AdjCoord.BOTTOM);
			path.Close();
			properties._paths.Add(ref path);
		}
	}
}
