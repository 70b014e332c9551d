/*
 * Draws one straight error bar for a rectangular plot: a stem of length barLen along x or y, plus
 * an optional cap segment across its far end. The isYRelated and isPlus flags pick one of four
 * layouts. In each layout _junction returns the stem's start point through the matrix, while the
 * cap sits at the stem's other end. _renderRefresh builds both paths and copies the render's
 * stroke width, and _draw, _paths and _contain then work on those cached paths, so a change to
 * barLen shows only after the next refresh.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RectangularErrorBarPrototype : _PathPrototype, IErrorBarPrototype, IShapePrototype
    {
        /// <summary>
        /// isYRelated: false lays the stem along x, true lays it along y.
        /// </summary>
        private readonly bool ab;
        /// <summary>
        /// isPlus: chooses which end of the stem is the start returned by _junction.
        /// </summary>
        private readonly bool s;
        private double ac;
        /// <summary>
        /// hasCap: when false the cap is built but never drawn.
        /// </summary>
        private readonly bool t;
        /// <summary>
        /// Stem path (x) and cap path (y), both null until the first _renderRefresh.
        /// </summary>
        private IPath x;
        private IPath y;

        /// <summary>
        /// Cap length, also used as the box's thickness across the stem.
        /// </summary>
        private double a()
        {
            return NumeralLiteral.n80 / 15 * 11;
        }

        public double barLen
        {
            get { return this.ac; }
            set
            {
                // NaN and negative lengths are ignored, so barLen stays at zero or above.
                if (!Functions.isNaN(value) && value >= NumeralLiteral.n0)
                {
                    this.ac = value;
                }
            }
        }

        /// <summary>
        /// The size is barLen along the stem and the cap length across it, anchored at the origin;
        /// e.g. barLen 20 on the y axis gives width equal to the cap length and height 20.
        /// </summary>
        public override IRectangle _box()
        {
            if (this.ab == false)
            {
                return new _Rectangle(NumeralLiteral.n0, NumeralLiteral.n0, barLen, this.a());
            }


            return new _Rectangle(NumeralLiteral.n0, NumeralLiteral.n0, this.a(), barLen);
        }

        /// <summary>
        /// Maps the stem's start through the matrix: plus along x (0, 0), plus along y (0, barLen),
        /// minus along x (barLen, 0), minus along y (0, 0). These match the move-to points in
        /// _renderRefresh. info is not used.
        /// </summary>
        public override IPoint _junction(IMatrix matrix, PointAttachInfo info)
        {
            if (this.s)
            {
                if (this.ab == false)
                {
                    return _MatrixUtility._transformPoint(matrix, new _Point(x: NumeralLiteral.n0, y: NumeralLiteral.n0), null);
                }


                return _MatrixUtility._transformPoint(matrix, new _Point(x: NumeralLiteral.n0, y: barLen), null);
            }


            if (this.ab == false)
            {
                return _MatrixUtility._transformPoint(matrix, new _Point(x: barLen, y: NumeralLiteral.n0), null);
            }


            return _MatrixUtility._transformPoint(matrix, new _Point(x: NumeralLiteral.n0, y: NumeralLiteral.n0), null);
        }

        public _RectangularErrorBarPrototype(bool isYRelated, bool isPlus, bool hasCap)
        {
            this.ac = NumeralLiteral.n0;
            this.ab = isYRelated;
            this.s = isPlus;
            this.t = hasCap;
        }

        protected override List<IPath> _paths()
        {
            var paths = new List<IPath>();

            if (this.x != null)
            {
                paths.push(this.x);
            }


            if (this.y == null)
            {
                return paths;
            }


            paths.push(this.y);

            return paths;
        }

        public override void _renderRefresh(IRender render)
        {
            // These locals shadow the path fields and end up holding the stem's far end, where the
            // cap is centred. Every branch below assigns both of them before the cap code reads
            // them.
            double x;
            double y;

            var pathCommandBuilder = _PathCommandBuilder._defaultPathCommandBuilder;
            var pathCommands = new List<IPathCommand>();
            var pathCommands1 = new List<IPathCommand>();

            // All four branches draw a segment between the origin and barLen on one axis, but in
            // different directions. E.g. plus along y with barLen 20 goes from (0, 20) to (0, 0),
            // which leaves x = 0, y = 0 for the cap.
            if (this.s)
            {
                if (this.ab == false)
                {
                    x = barLen;
                    y = NumeralLiteral.n0;

                    pathCommands.push(pathCommandBuilder._buildMoveToPathCommand(
                        x: NumeralLiteral.n0,
                        y: NumeralLiteral.n0,
                        isRelative: false,
                        currentX: NumeralLiteral.n0,
                        currentY: NumeralLiteral.n0));

                    pathCommands.push(pathCommandBuilder._buildLineToPathCommand(
                        x: x,
                        y: y,
                        isRelative: false,
                        currentX: NumeralLiteral.n0,
                        currentY: NumeralLiteral.n0));
                }
                else
                {
                    x = NumeralLiteral.n0;
                    y = NumeralLiteral.n0;

                    pathCommands.push(pathCommandBuilder._buildMoveToPathCommand(
                        x: NumeralLiteral.n0,
                        y: barLen,
                        isRelative: false,
                        currentX: NumeralLiteral.n0,
                        currentY: NumeralLiteral.n0));

                    pathCommands.push(pathCommandBuilder._buildLineToPathCommand(
                        x: NumeralLiteral.n0,
                        y: NumeralLiteral.n0,
                        isRelative: false,
                        currentX: NumeralLiteral.n0,
                        currentY: NumeralLiteral.n0));
                }
            }
            else
            {
                if (this.ab == false)
                {
                    x = NumeralLiteral.n0;
                    y = NumeralLiteral.n0;

                    pathCommands.push(pathCommandBuilder._buildMoveToPathCommand(
                        x: barLen,
                        y: NumeralLiteral.n0,
                        isRelative: false,
                        currentX: NumeralLiteral.n0,
                        currentY: NumeralLiteral.n0));

                    pathCommands.push(pathCommandBuilder._buildLineToPathCommand(
                        x: NumeralLiteral.n0,
                        y: NumeralLiteral.n0,
                        isRelative: false,
                        currentX: NumeralLiteral.n0,
                        currentY: NumeralLiteral.n0));
                }
                else
                {
                    x = NumeralLiteral.n0;
                    y = barLen;

                    pathCommands.push(pathCommandBuilder._buildMoveToPathCommand(
                        x: NumeralLiteral.n0,
                        y: NumeralLiteral.n0,
                        isRelative: false,
                        currentX: NumeralLiteral.n0,
                        currentY: NumeralLiteral.n0));

                    pathCommands.push(pathCommandBuilder._buildLineToPathCommand(
                        x: x,
                        y: y,
                        isRelative: false,
                        currentX: NumeralLiteral.n0,
                        currentY: NumeralLiteral.n0));
                }
            }

            // this.x is the stem path field, not the local x.
            this.x = _PathBuilder._defaultPathBuilder._buildPath(pathCommands);

            var capWidth = this.a();

            // A stem along x gets a vertical cap centred on its end: with end (20, 0) and cap
            // length w, the cap runs from (20, -w/2) to (20, w/2).
            if (this.ab == false)
            {
                y -= capWidth / 2;

                pathCommands1.push(pathCommandBuilder._buildMoveToPathCommand(
                    x: x,
                    y: y,
                    isRelative: false,
                    currentX: NumeralLiteral.n0,
                    currentY: NumeralLiteral.n0));

                pathCommands1.push(pathCommandBuilder._buildLineToPathCommand(
                    x: x,
                    y: y + capWidth,
                    isRelative: false,
                    currentX: NumeralLiteral.n0,
                    currentY: NumeralLiteral.n0));
            }
            else
            {
                // A stem along y gets a horizontal cap centred on its end, running from x - w/2 to
                // x + w/2.
                x -= capWidth / 2;

                pathCommands1.push(pathCommandBuilder._buildMoveToPathCommand(
                    x: x,
                    y: y,
                    isRelative: false,
                    currentX: NumeralLiteral.n0,
                    currentY: NumeralLiteral.n0));

                pathCommands1.push(pathCommandBuilder._buildLineToPathCommand(
                    x: x + capWidth,
                    y: y,
                    isRelative: false,
                    currentX: NumeralLiteral.n0,
                    currentY: NumeralLiteral.n0));
            }

            this.y = _PathBuilder._defaultPathBuilder._buildPath(pathCommands1);

            // The stroke width is read from the render at every refresh, so it follows the
            // render's current setting.
            var strokeWidth = render.strokeWidth.Value;
            this.strokeWidth = strokeWidth;
        }

        public override void _refresh(IRender render)
        {
        }

        public override void _draw(IRender render)
        {
            if (this.x != null)
            {
                render.drawPath(this.x, PathFillType.None, LineCap.Butt, LineJoin.Miter, null, null);
            }

            // Without a cap only the stem is drawn.
            if (!(this.t))
            {
                return;
            }


            render.drawPath(this.y,
                PathFillType.None,
                LineCap.Butt,
                LineJoin.Miter,
                null,
                null);
        }

        /// <summary>
        /// Hit-testing uses the stroked paths, not the box.
        /// </summary>
        public override bool _contain(IPoint p)
        {
            return this._containStroke(p);
        }
    }
}
