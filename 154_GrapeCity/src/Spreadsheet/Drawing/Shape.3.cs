/*
 * Builds the guides, adjust handle, connection sites, text rectangle and five paths of a preset
 * shape whose outline is a chain of elliptical arcs, drawn in a 43200 by 43200 path space, plus
 * three small closed ellipses placed along a line from the outline to a draggable point.
 * InitializePresetGuides writes everything into one ShapeProperties through refs to its storage
 * and lists. Every ShapeGuide goes into the shared ShapeGuideStorage and its ushort index goes
 * into the guide list, and later guides refer to earlier ones by that index. AddSwingArcGuides and
 * AddArcPath append per-arc guides to the same storage and list and then add the arc to the
 * Geometry being built. CalcAngle supplies the ellipse points that these arc guides are computed
 * from.
 */
using GrapeCity.CalcEngine;
using System;

namespace GrapeCity.Spreadsheet.Drawing
{
    public partial class Shape : DrawingObject, IThreeDFormat, IShapeAdjustHandles, IShape, IShapeBase, IDrawingObject, IGroupShapes, IReadonlyArray<ConnectionShape>, IShapeConnectionSites, IControlFormat, IShapeAppearance
    {
        /// <summary>
        /// Fills props in place and must run on a ShapeProperties whose guide lists the arc helpers
        /// can keep appending to. Each guide is stored before any guide that names it, so every
        /// index a formula uses already exists. Any mix of ushort arguments (guide references) and
        /// double arguments (literal values) picks a different ShapeGuide constructor, so the cast
        /// on each number decides whether it is read as a reference or as a constant.
        /// </summary>
        private static void InitializePresetGuides(ShapeProperties props)
        {
            // Taken by ref so that storage.Add and the list Add calls change the fields inside
            // props rather than copies of them.
            ref var storage = ref props._shapeGuideStorage;
            ref var adj = ref props._adjustValues;

            // The two adjust values take their defaults from val guides: -20833 for adj1 and 62500
            // for adj2. Both are moved by the XY handle added further down.
            var adj1 = (ushort)storage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, -20833d));
            adj.Add(adj1);
            var adj2 = (ushort)storage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 62500d));
            adj.Add(adj2);

            ref var gd = ref props._shapeGuides;
            // dxPos and dyPos scale adj1 and adj2 by SHAPE_GUIDE_ADJUSTMENT. These two offsets set
            // the draggable point (xPos, yPos) and, through pang, the angle of the last connection
            // site.
            var dxPos = (ushort)storage.Add(new ShapeGuide("dxPos", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, adj1, SHAPE_GUIDE_ADJUSTMENT));
            gd.Add(dxPos);
            var dyPos = (ushort)storage.Add(new ShapeGuide("dyPos", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, adj2, SHAPE_GUIDE_ADJUSTMENT));
            gd.Add(dyPos);
            var xPos = (ushort)storage.Add(new ShapeGuide("xPos", ShapeGuide.Formula.AddSubtract, (ushort)65527, dxPos, 0d));
            gd.Add(xPos);
            var yPos = (ushort)storage.Add(new ShapeGuide("yPos", ShapeGuide.Formula.AddSubtract, (ushort)65528, dyPos, 0d));
            gd.Add(yPos);
            var ht = (ushort)storage.Add(new ShapeGuide("ht", ShapeGuide.Formula.abs, (ushort)65501, dxPos, dyPos));
            gd.Add(ht);
            var wt = (ushort)storage.Add(new ShapeGuide("wt", ShapeGuide.Formula.pin, (ushort)65510, dxPos, dyPos));
            gd.Add(wt);
            var g2 = (ushort)storage.Add(new ShapeGuide("g2", ShapeGuide.Formula.abs, (ushort)65510, ht, wt));
            gd.Add(g2);
            var g3 = (ushort)storage.Add(new ShapeGuide("g3", ShapeGuide.Formula.pin, (ushort)65501, ht, wt));
            gd.Add(g3);
            var g4 = (ushort)storage.Add(new ShapeGuide("g4", ShapeGuide.Formula.AddSubtract, (ushort)65527, g2, 0d));
            gd.Add(g4);
            var g5 = (ushort)storage.Add(new ShapeGuide("g5", ShapeGuide.Formula.AddSubtract, (ushort)65528, g3, 0d));
            gd.Add(g5);
            // g6 and g7 are the x and y offsets from xPos/yPos back to g4/g5, and g8 combines them
            // into a length. The chain down to g24 places the ellipses' centres along that offset
            // by the ratios g13/g8 and g20/g8.
            var g6 = (ushort)storage.Add(new ShapeGuide("g6", ShapeGuide.Formula.AddSubtract, g4, 0d, xPos));
            gd.Add(g6);
            var g7 = (ushort)storage.Add(new ShapeGuide("g7", ShapeGuide.Formula.AddSubtract, g5, 0d, yPos));
            gd.Add(g7);
            var g8 = (ushort)storage.Add(new ShapeGuide("g8", ShapeGuide.Formula.mod, g6, g7, 0d));
            gd.Add(g8);
            // g9, g12, g18, g25 and g26 are fixed fractions of 21600 applied to the same guide.
            // g12, g25 and g26 are also the radii of the three small closed ellipses.
            var g9 = (ushort)storage.Add(new ShapeGuide("g9", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, 6600d, 21600d));
            gd.Add(g9);
            var g10 = (ushort)storage.Add(new ShapeGuide("g10", ShapeGuide.Formula.AddSubtract, g8, 0d, g9));
            gd.Add(g10);
            var g11 = (ushort)storage.Add(new ShapeGuide("g11", ShapeGuide.Formula.MultiplyDivide, g10, 1d, 3d));
            gd.Add(g11);
            var g12 = (ushort)storage.Add(new ShapeGuide("g12", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, 1800d, 21600d));
            gd.Add(g12);
            var g13 = (ushort)storage.Add(new ShapeGuide("g13", ShapeGuide.Formula.AddSubtract, g11, g12, 0d));
            gd.Add(g13);
            var g14 = (ushort)storage.Add(new ShapeGuide("g14", ShapeGuide.Formula.MultiplyDivide, g13, g6, g8));
            gd.Add(g14);
            var g15 = (ushort)storage.Add(new ShapeGuide("g15", ShapeGuide.Formula.MultiplyDivide, g13, g7, g8));
            gd.Add(g15);
            var g16 = (ushort)storage.Add(new ShapeGuide("g16", ShapeGuide.Formula.AddSubtract, g14, xPos, 0d));
            gd.Add(g16);
            var g17 = (ushort)storage.Add(new ShapeGuide("g17", ShapeGuide.Formula.AddSubtract, g15, yPos, 0d));
            gd.Add(g17);
            var g18 = (ushort)storage.Add(new ShapeGuide("g18", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, 4800d, 21600d));
            gd.Add(g18);
            var g19 = (ushort)storage.Add(new ShapeGuide("g19", ShapeGuide.Formula.MultiplyDivide, g11, 2d, 1d));
            gd.Add(g19);
            var g20 = (ushort)storage.Add(new ShapeGuide("g20", ShapeGuide.Formula.AddSubtract, g18, g19, 0d));
            gd.Add(g20);
            var g21 = (ushort)storage.Add(new ShapeGuide("g21", ShapeGuide.Formula.MultiplyDivide, g20, g6, g8));
            gd.Add(g21);
            var g22 = (ushort)storage.Add(new ShapeGuide("g22", ShapeGuide.Formula.MultiplyDivide, g20, g7, g8));
            gd.Add(g22);
            var g23 = (ushort)storage.Add(new ShapeGuide("g23", ShapeGuide.Formula.AddSubtract, g21, xPos, 0d));
            gd.Add(g23);
            var g24 = (ushort)storage.Add(new ShapeGuide("g24", ShapeGuide.Formula.AddSubtract, g22, yPos, 0d));
            gd.Add(g24);
            var g25 = (ushort)storage.Add(new ShapeGuide("g25", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, 1200d, 21600d));
            gd.Add(g25);
            var g26 = (ushort)storage.Add(new ShapeGuide("g26", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, 600d, 21600d));
            gd.Add(g26);
            // x23, x24 and x25 are the start points of the three ellipse paths. Each adds a radius
            // to a centre x, so the full-turn arc that follows goes around that centre.
            var x23 = (ushort)storage.Add(new ShapeGuide("x23", ShapeGuide.Formula.AddSubtract, xPos, g26, 0d));
            gd.Add(x23);
            var x24 = (ushort)storage.Add(new ShapeGuide("x24", ShapeGuide.Formula.AddSubtract, g16, g25, 0d));
            gd.Add(x24);
            var x25 = (ushort)storage.Add(new ShapeGuide("x25", ShapeGuide.Formula.AddSubtract, g23, g12, 0d));
            gd.Add(x25);
            // The four guides il, it, ir and ib become the text rectangle set on props._textRect
            // below.
            var il = (ushort)storage.Add(new ShapeGuide("il", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, 2977d, 21600d));
            gd.Add(il);
            var it = (ushort)storage.Add(new ShapeGuide("it", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, 3262d, 21600d));
            gd.Add(it);
            var ir = (ushort)storage.Add(new ShapeGuide("ir", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, 17087d, 21600d));
            gd.Add(ir);
            var ib = (ushort)storage.Add(new ShapeGuide("ib", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, 17337d, 21600d));
            gd.Add(ib);

            // g27 through g30 give positions on the outline for the first four connection sites.
            var g27 = (ushort)storage.Add(new ShapeGuide("g27", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, 67d, 21600d));
            gd.Add(g27);
            var g28 = (ushort)storage.Add(new ShapeGuide("g28", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, 21577d, 21600d));
            gd.Add(g28);
            var g29 = (ushort)storage.Add(new ShapeGuide("g29", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, 21582d, 21600d));
            gd.Add(g29);
            var g30 = (ushort)storage.Add(new ShapeGuide("g30", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, 1235d, 21600d));
            gd.Add(g30);
            // pang is the angle of the dxPos/dyPos offset. It is used as the direction of the
            // connection site at the draggable point.
            var pang = (ushort)storage.Add(new ShapeGuide("pang", ShapeGuide.Formula.ArcTangent2, dxPos, dyPos));
            gd.Add(pang);
            // scaleX and scaleY divide by 43200, the path width and height set on the outline
            // geometry. Arc points computed in path units are multiplied by them to follow the
            // shape's size.
            var scaleX = (ushort)storage.Add(new ShapeGuide("scaleX", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, 1d, 43200d));
            gd.Add(scaleX);
            var scaleY = (ushort)storage.Add(new ShapeGuide("scaleY", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, 1d, 43200d));
            gd.Add(scaleY);

            ref var ah = ref props._adjustHandles;
            // A single XY handle moves adj1 and adj2 together, each limited to
            // ±CALLOUT_LOCATION_LIMIT, and is drawn at (xPos, yPos).
            ah.Add(new AdjustHandle(
                ShapeAdjustHandleType.XY,
                adj1, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT,
                adj2, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT,
                xPos, yPos
            ));

            ref var connections = ref props._connectionSites;
            // Five connection sites are defined: four at fixed spots on the outline and one at the
            // draggable point, oriented by pang.
            connections.Add(new ConnectionSite((ushort)65522, g27, (ushort)65528));
            connections.Add(new ConnectionSite((ushort)65520, (ushort)65527, g28));
            connections.Add(new ConnectionSite(0d, g29, (ushort)65528));
            connections.Add(new ConnectionSite((ushort)65526, (ushort)65527, g30));
            connections.Add(new ConnectionSite(pang, xPos, yPos));

            props._textRect = new AdjRect(il, it, ir, ib);


            // The first path is the filled outline. Its eleven arcs run one after another from
            // (3900, 14370), each starting where the previous one ended, and Close joins the last
            // arc back to the start.
            var g = Geometry.DefaultPreset;
            g._width = 43200d;
            g._height = 43200d;
            g.MoveTo(3900d, 14370d);
            // The arguments are the ellipse width and height, then the start angle and swing in
            // 60000ths of a degree. The final argument is an end offset used only to compute the
            // moveX/moveY outputs. Most of those outputs are read again by the fifth path to place
            // its short arcs.
            AddSwingArcGuides(6753d, 9190d, -11429249d, 7426832d, ref gd, ref storage, ref g, scaleX, scaleY, out var moveX1, out var moveY1, out var distanceX1, out var distanceY1, 1585770d);
            AddSwingArcGuides(5333d, 7267d, -8646143d, 5396714d, ref gd, ref storage, ref g, scaleX, scaleY, out var moveX2, out var moveY2, out var distanceX2, out var distanceY2, 0d);
            AddSwingArcGuides(4365d, 5945d, -8748475d, 5983381d, ref gd, ref storage, ref g, scaleX, scaleY, out var moveX3, out var moveY3, out var distanceX3, out var distanceY3, 844866d);
            AddSwingArcGuides(4857d, 6595d, -7859164d, 7034504d, ref gd, ref storage, ref g, scaleX, scaleY, out var moveX4, out var moveY4, out var distanceX4, out var distanceY4, 1844866d);
            AddSwingArcGuides(5333d, 7273d, -4722533d, 6541615d, ref gd, ref storage, ref g, scaleX, scaleY, out var moveX5, out var moveY5, out var distanceX5, out var distanceY5, 0d);
            AddSwingArcGuides(6775d, 9220d, -2776035d, 7816140d, ref gd, ref storage, ref g, scaleX, scaleY, out var moveX6, out var moveY6, out var distanceX6, out var distanceY6, 0d);
            AddSwingArcGuides(5785d, 7867d, 37501d, 6842000d, ref gd, ref storage, ref g, scaleX, scaleY, out var moveX7, out var moveY7, out var distanceX7, out var distanceY7, 4255042d);
            AddSwingArcGuides(6752d, 9215d, 1347096d, 6910353d, ref gd, ref storage, ref g, scaleX, scaleY, out var moveX8, out var moveY8, out var distanceX8, out var distanceY8, 844866d);
            AddSwingArcGuides(7720d, 10543d, 3974558d, 4542661d, ref gd, ref storage, ref g, scaleX, scaleY, out var moveX9, out var moveY9, out var distanceX9, out var distanceY9, 0d);
            AddSwingArcGuides(4360d, 5918d, -16496525d, 8804134d, ref gd, ref storage, ref g, scaleX, scaleY, out var moveX10, out var moveY10, out var distanceX10, out var distanceY10, 686848d);
            AddSwingArcGuides(4345d, 5945d, -14809710d, 9151131d, ref gd, ref storage, ref g, scaleX, scaleY, out var moveX11, out var moveY11, out var distanceX11, out var distanceY11, 1585770d);
            // Close must come before the Add. After Add, g is overwritten with a fresh
            // DefaultPreset for the next path.
            g.Close();
            props._paths.Add(ref g);

            // Each of these three paths is a single closed ellipse. It starts at centre x plus the
            // radius and sweeps 21600000, which is 360 degrees in 60000ths, so the arc returns to
            // its starting point.
            g = Geometry.DefaultPreset;
            g.MoveTo(x23, yPos);
            g.ArcTo(g26, g26, 0d, 21600000d);
            g.Close();
            props._paths.Add(ref g);

            g = Geometry.DefaultPreset;
            g.MoveTo(x24, g17);
            g.ArcTo(g25, g25, 0d, 21600000d);
            g.Close();
            props._paths.Add(ref g);

            g = Geometry.DefaultPreset;
            g.MoveTo(x25, g24);
            g.ArcTo(g12, g12, 0d, 21600000d);
            g.Close();
            props._paths.Add(ref g);

            // The fifth path draws short separate arcs over the outline, each beginning with its
            // own MoveTo. It uses the same 43200 space so that its fixed coordinates line up with
            // the first path.
            g = Geometry.DefaultPreset;
            g._width = 43200d;
            g._height = 43200d;
            // startX1/startY1 shift the outline's start point (3900, 14370) by the first arc's
            // moveX1/moveY1 outputs.
            var startX1 = (ushort)storage.Add(new ShapeGuide("startX1", ShapeGuide.Formula.AddSubtract, moveX1, 3900d, 0d));
            gd.Add(startX1);
            var startY1 = (ushort)storage.Add(new ShapeGuide("startY1", ShapeGuide.Formula.AddSubtract, moveY1, 14370d, 0d));
            gd.Add(startY1);
            g.MoveTo(startX1, startY1);
            AddArcPath(6753d, 9190d, -13015019d, 1585770d, ref gd, ref storage, ref g, scaleX, scaleY);
            // moveEX1/moveEY1 is the end point of the first outline arc, which is the start point
            // plus or minus its distance outputs. Because distanceX and distanceY are absolute
            // values, the sign of each step is fixed here: the first argument is added when the
            // second is used and subtracted when the third is used.
            var moveEX1 = (ushort)storage.Add(new ShapeGuide("moveEX1", ShapeGuide.Formula.AddSubtract, 3900d, distanceX1, 0d));
            gd.Add(moveEX1);
            var moveEY1 = (ushort)storage.Add(new ShapeGuide("moveEY1", ShapeGuide.Formula.AddSubtract, 14370d, 0d, distanceY1));
            gd.Add(moveEY1);
            g.MoveTo(moveEX1, moveEY1);
            AddArcPath(6753d, 9190d, -4002417d, 686848d, ref gd, ref storage, ref g, scaleX, scaleY);
            // The moveEX chain follows the outline arc by arc by accumulating distance guides.
            // Reordering these lines or changing one arc's angles shifts every later short arc.
            var moveEX2 = (ushort)storage.Add(new ShapeGuide("moveEX2", ShapeGuide.Formula.AddSubtract, moveEX1, distanceX2, 0d));
            gd.Add(moveEX2);
            var moveEY2 = (ushort)storage.Add(new ShapeGuide("moveEY2", ShapeGuide.Formula.AddSubtract, moveEY1, 0d, distanceY2));
            gd.Add(moveEY2);
            // startX3/startY3 offset the accumulated end point by arc 3's moveX3/moveY3. The signs
            // are again chosen per arc, so they must be kept in step with the arc's direction.
            var startX3 = (ushort)storage.Add(new ShapeGuide("startX3", ShapeGuide.Formula.AddSubtract, moveEX2, 0d, moveX3));
            gd.Add(startX3);
            var startY3 = (ushort)storage.Add(new ShapeGuide("startY3", ShapeGuide.Formula.AddSubtract, moveEY2, moveY3, 0d));
            gd.Add(startY3);
            g.MoveTo(startX3, startY3);
            AddArcPath(4365d, 5945d, -9593341d, 844866d, ref gd, ref storage, ref g, scaleX, scaleY);
            var moveEX3 = (ushort)storage.Add(new ShapeGuide("moveEX3", ShapeGuide.Formula.AddSubtract, moveEX2, distanceX3, 0d));
            gd.Add(moveEX3);
            var moveEY3 = (ushort)storage.Add(new ShapeGuide("moveEY3", ShapeGuide.Formula.AddSubtract, moveEY2, 0d, distanceY3));
            gd.Add(moveEY3);
            var startX4 = (ushort)storage.Add(new ShapeGuide("startX4", ShapeGuide.Formula.AddSubtract, moveEX3, 0d, moveX4));
            gd.Add(startX4);
            var startY4 = (ushort)storage.Add(new ShapeGuide("startY4", ShapeGuide.Formula.AddSubtract, moveEY3, moveY4, 0d));
            gd.Add(startY4);
            g.MoveTo(startX4, startY4);
            AddArcPath(4857d, 6595d, -9704030d, 1844866d, ref gd, ref storage, ref g, scaleX, scaleY);
            var moveEX4 = (ushort)storage.Add(new ShapeGuide("moveEX4", ShapeGuide.Formula.AddSubtract, moveEX3, distanceX4, 0d));
            gd.Add(moveEX4);
            // Unlike the earlier steps, y grows here, so distanceY4 is added rather than
            // subtracted.
            var moveEY4 = (ushort)storage.Add(new ShapeGuide("moveEY4", ShapeGuide.Formula.AddSubtract, moveEY3, distanceY4, 0d));
            gd.Add(moveEY4);
            g.MoveTo(moveEX4, moveEY4);
            AddArcPath(4857d, 6595d, -824660d, 1091722d, ref gd, ref storage, ref g, scaleX, scaleY);
            var moveEX5 = (ushort)storage.Add(new ShapeGuide("moveEX5", ShapeGuide.Formula.AddSubtract, moveEX4, distanceX5, 0d));
            gd.Add(moveEX5);
            var moveEY5 = (ushort)storage.Add(new ShapeGuide("moveEY5", ShapeGuide.Formula.AddSubtract, moveEY4, distanceY5, 0d));
            gd.Add(moveEY5);
            g.MoveTo(moveEX5, moveEY5);
            AddArcPath(5333d, 7273d, 1819082d, 1665090d, ref gd, ref storage, ref g, scaleX, scaleY);
            // The sixth outline arc gets no short arc of its own. Only its end point is carried
            // forward, through moveEX6/moveEY6.
            var moveEX6 = (ushort)storage.Add(new ShapeGuide("moveEX6", ShapeGuide.Formula.AddSubtract, moveEX5, 0d, distanceX6));
            gd.Add(moveEX6);
            var moveEY6 = (ushort)storage.Add(new ShapeGuide("moveEY6", ShapeGuide.Formula.AddSubtract, moveEY5, distanceY6, 0d));
            gd.Add(moveEY6);
            g.MoveTo(moveEX6, moveEY6);

            // Start guides are built only for arcs 3, 4, 7, 8, 10 and 11. The other short arcs
            // begin at the previous end point with no offset.
            var startX7 = (ushort)storage.Add(new ShapeGuide("startX7", ShapeGuide.Formula.AddSubtract, moveEX6, 0d, moveX7));
            gd.Add(startX7);
            var startY7 = (ushort)storage.Add(new ShapeGuide("startY7", ShapeGuide.Formula.AddSubtract, moveEY6, 0d, moveY7));
            gd.Add(startY7);
            g.MoveTo(startX7, startY7);
            AddArcPath(5785d, 7867d, -4217541d, 4255042d, ref gd, ref storage, ref g, scaleX, scaleY);
            var moveEX7 = (ushort)storage.Add(new ShapeGuide("moveEX7", ShapeGuide.Formula.AddSubtract, moveEX6, 0d, distanceX7));
            gd.Add(moveEX7);
            var moveEY7 = (ushort)storage.Add(new ShapeGuide("moveEY7", ShapeGuide.Formula.AddSubtract, moveEY6, distanceY7, 0d));
            gd.Add(moveEY7);
            g.MoveTo(moveEX7, moveEY7);

            var startX8 = (ushort)storage.Add(new ShapeGuide("startX8", ShapeGuide.Formula.AddSubtract, moveEX7, moveX8, 0d));
            gd.Add(startX8);
            var startY8 = (ushort)storage.Add(new ShapeGuide("startY8", ShapeGuide.Formula.AddSubtract, moveEY7, 0d, moveY8));
            gd.Add(startY8);
            g.MoveTo(startX8, startY8);
            AddArcPath(6752d, 9215d, 502230d, 844866d, ref gd, ref storage, ref g, scaleX, scaleY);
            var moveEX8 = (ushort)storage.Add(new ShapeGuide("moveEX8", ShapeGuide.Formula.AddSubtract, moveEX7, 0d, distanceX8));
            gd.Add(moveEX8);
            var moveEY8 = (ushort)storage.Add(new ShapeGuide("moveEY8", ShapeGuide.Formula.AddSubtract, moveEY7, distanceY8, 0d));
            gd.Add(moveEY8);
            g.MoveTo(moveEX8, moveEY8);
            AddArcPath(6752d, 9215d, 8257449d, 959901d, ref gd, ref storage, ref g, scaleX, scaleY);
            var moveEX9 = (ushort)storage.Add(new ShapeGuide("moveEX9", ShapeGuide.Formula.AddSubtract, moveEX8, 0d, distanceX9));
            gd.Add(moveEX9);
            var moveEY9 = (ushort)storage.Add(new ShapeGuide("moveEY9", ShapeGuide.Formula.AddSubtract, moveEY8, 0d, distanceY9));
            gd.Add(moveEY9);
            // The ninth outline arc also has no short arc. Only its distance is accumulated.
            g.MoveTo(moveEX9, moveEY9);

            var startX10 = (ushort)storage.Add(new ShapeGuide("startX10", ShapeGuide.Formula.AddSubtract, moveEX9, moveX10, 0d));
            gd.Add(startX10);
            var startY10 = (ushort)storage.Add(new ShapeGuide("startY10", ShapeGuide.Formula.AddSubtract, moveEY9, 0d, moveY10));
            gd.Add(startY10);
            g.MoveTo(startX10, startY10);
            AddArcPath(4360d, 5918d, -17183373d, 686848d, ref gd, ref storage, ref g, scaleX, scaleY);
            var moveEX10 = (ushort)storage.Add(new ShapeGuide("moveEX10", ShapeGuide.Formula.AddSubtract, moveEX9, 0d, distanceX10));
            gd.Add(moveEX10);
            var moveEY10 = (ushort)storage.Add(new ShapeGuide("moveEY10", ShapeGuide.Formula.AddSubtract, moveEY9, 0d, distanceY10));
            gd.Add(moveEY10);
            g.MoveTo(moveEX10, moveEY10);
            var startX11 = (ushort)storage.Add(new ShapeGuide("startX11", ShapeGuide.Formula.AddSubtract, moveEX10, moveX11, 0d));
            gd.Add(startX11);
            var startY11 = (ushort)storage.Add(new ShapeGuide("startY11", ShapeGuide.Formula.AddSubtract, moveEY10, moveY11, 0d));
            gd.Add(startY11);
            // startX11/startY11 place the last short arc by offsetting from the end point of arc
            // 10 rather than from the outline's start.
            g.MoveTo(startX11, startY11);
            AddArcPath(4345d, 5945d, -16395480d, 1585770d, ref gd, ref storage, ref g, scaleX, scaleY);
            // This path is stroke only: it has no fill and no 3D extrusion, so the short arcs show
            // as lines on top of the filled outline.
            g._3dExtrusion = false;
            g._fillMode = GeometryFillMode.None;
            props._paths.Add(ref g);
        }

        /// <summary>
        /// Uses the same steps as AddSwingArcGuides but discards its four outputs and passes
        /// endOffset 0. It still appends all fifteen guides of a call to storage and gd.
        /// </summary>
        private static void AddArcPath(double width, double height, double moveX, double moveY, ref DynamicArray<ushort> gd, ref ShapeGuideStorage storage, ref Geometry g, ushort scaleX, ushort scaleY)
        {
            AddSwingArcGuides(width, height, moveX, moveY, ref gd, ref storage, ref g, scaleX, scaleY, out _, out _, out _, out _, 0d);
        }

        /// <summary>
        /// The point of the ellipse with radii <paramref name="radiusX"/> and <paramref name="radiusY"/>,
        /// relative to its centre, in the direction <paramref name="angle"/> + <paramref name="swing"/>
        /// (60000ths of a degree, DrawingML's arc angles: the direction from the centre, not the
        /// ellipse parameter).
        /// </summary>
        private static void CalcAngle(double radiusX, double radiusY, double angle, out double x, out double y, double swing)
        {
            // The angle is converted from 60000ths of a degree to radians. For example, angle
            // 5400000 with swing 0 gives 90 degrees, or π/2.
            double direction = (angle + swing) / 60000d * Math.PI / 180d;
            // A point (rx·cos t, ry·sin t) lies in direction θ from the centre when tan t =
            // rx·tanθ / ry, and Atan2 solves this while keeping the quadrant. For θ = π/2, cos is
            // about 0, so t = π/2, and the result is x ≈ 0, y = radiusY.
            double t = Math.Atan2(radiusX * Math.Sin(direction), radiusY * Math.Cos(direction));
            x = radiusX * Math.Cos(t);
            y = radiusY * Math.Sin(t);
        }

        /// <summary>
        /// Appends fifteen guides per call, so gd.Length grows by fifteen each time. The start
        /// point, end point and start angle are computed once here from the double inputs. Only x,
        /// y, xE and yE are multiplied by scaleX/scaleY. The moveEX/moveEY and distanceX/distanceY
        /// outputs are fixed numbers in path units.
        /// </summary>
        private static void AddSwingArcGuides(double width, double height, double moveX, double moveY, ref DynamicArray<ushort> gd, ref ShapeGuideStorage storage, ref Geometry g, ushort scaleX, ushort scaleY, out ushort moveEX, out ushort moveEY, out ushort distanceX, out ushort distanceY, double endOffset = 0d)
        {
            // The half width and half height are the ellipse radii. The start point lies in
            // direction moveX from the centre.
            CalcAngle(width * 0.5, height * 0.5, moveX, out double startX1, out double startY1, 0d);
            // gd.Length differs on every call because each call adds guides, so the suffix keeps
            // guide names unique. For example, a call made when gd holds 60 entries names its
            // guides "x.60", "y.60" and so on.
            var mid = "." + gd.Length.ToString();
            var x = (ushort)storage.Add(new ShapeGuide("x" + mid, ShapeGuide.Formula.MultiplyDivide, scaleX, startX1, 1d));
            gd.Add(x);
            var y = (ushort)storage.Add(new ShapeGuide("y" + mid, ShapeGuide.Formula.MultiplyDivide, scaleY, startY1, 1d));
            gd.Add(y);

            // The point at angle moveX - endOffset gives the moveEX/moveEY outputs, which are
            // twice the change in x and y. With endOffset 0, as in AddArcPath, both outputs are 0.
            CalcAngle(width * 0.5, height * 0.5, moveX - endOffset, out double endX, out double endY, 0d);
            moveEX = (ushort)storage.Add(new ShapeGuide("moveX" + mid, ShapeGuide.Formula.MultiplyDivide, Math.Abs(startX1 - endX), 2d, 1d));
            gd.Add(moveEX);
            moveEY = (ushort)storage.Add(new ShapeGuide("moveY" + mid, ShapeGuide.Formula.MultiplyDivide, Math.Abs(startY1 - endY), 2d, 1d));
            gd.Add(moveEY);

            var cala = (ushort)storage.Add(new ShapeGuide("cala" + mid, ShapeGuide.Formula.ArcTangent2, x, y));
            gd.Add(cala);
            var cala2 = (ushort)storage.Add(new ShapeGuide("cala2" + mid, ShapeGuide.Formula.AddSubtract, cala, 21600000d, 0d));
            gd.Add(cala2);
            var add1 = (ushort)storage.Add(new ShapeGuide("ang1" + mid, ShapeGuide.Formula.mod, cala, cala, cala2));
            gd.Add(add1);

            // The end point lies in direction moveX + moveY, treating moveY as the swing. Its
            // scaled coordinates give angE.
            CalcAngle(width * 0.5, height * 0.5, moveX, out double xEnd, out double yEnd, moveY);
            var xE = (ushort)storage.Add(new ShapeGuide("xE" + mid, ShapeGuide.Formula.MultiplyDivide, scaleX, xEnd, 1d));
            gd.Add(xE);
            var yE = (ushort)storage.Add(new ShapeGuide("yE" + mid, ShapeGuide.Formula.MultiplyDivide, scaleY, yEnd, 1d));
            gd.Add(yE);
            var angE = (ushort)storage.Add(new ShapeGuide("angE" + mid, ShapeGuide.Formula.ArcTangent2, xE, yE));
            gd.Add(angE);
            // calsw is the end angle minus the start angle guide ang1. It then goes through the
            // same +21600000 and mod steps used for the start angle to form the swing passed to
            // ArcTo.
            var calsw = (ushort)storage.Add(new ShapeGuide("calsw" + mid, ShapeGuide.Formula.AddSubtract, angE, 0d, add1));
            gd.Add(calsw);
            var calsw2 = (ushort)storage.Add(new ShapeGuide("calsw2" + mid, ShapeGuide.Formula.AddSubtract, calsw, 21600000d, 0d));
            gd.Add(calsw2);
            var swing = (ushort)storage.Add(new ShapeGuide("swing" + mid, ShapeGuide.Formula.mod, calsw, calsw, calsw2));
            gd.Add(swing);

            // The 0.5·width and 0.5·height terms cancel, so each distance is twice the absolute
            // difference between the end and start coordinates. The caller applies the sign when
            // it chains end points.
            distanceX = (ushort)storage.Add(new ShapeGuide("distanceX" + mid, ShapeGuide.Formula.MultiplyDivide, Math.Abs(xEnd + 0.5 * width - (startX1 + 0.5 * width)) * 2d, 1d, 1d));
            gd.Add(distanceX);
            distanceY = (ushort)storage.Add(new ShapeGuide("distanceY" + mid, ShapeGuide.Formula.MultiplyDivide, Math.Abs(yEnd + 0.5 * height - (startY1 + 0.5 * height)) * 2d, 1d, 1d));
            gd.Add(distanceY);

            // The arc uses ang1 as its start angle and the swing guide as its sweep, and it
            // continues from the geometry's current point. The caller must therefore have placed
            // that point with MoveTo or a previous arc.
            g.ArcTo(width, height, add1, swing);
        }
    }
}
