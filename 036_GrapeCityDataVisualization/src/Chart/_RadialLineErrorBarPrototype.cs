/*
 * Draws one radial error bar: a stem runs from the local origin to a point at distance len along
 * angle z, or the opposite way for a minus bar, and an optional cap crosses its far end at a right
 * angle. Callers set the angle and the length, and then _renderRefresh rebuilds both paths from
 * them and copies the render's stroke width. _draw, _paths and the stroke hit-test in _contain
 * only read those cached paths. _box and d() use the same endpoint formula, so the bounds follow
 * the angle and length that were set last.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RadialLineErrorBarPrototype : _PathPrototype, IRadialLineErrorBarPrototype, IShapePrototype
    {
        /// <summary>
        /// isPlus: true draws along the angle, false draws along its opposite.
        /// </summary>
        private readonly bool s;
        /// <summary>
        /// hasCap: when false the cap path is still built but is never drawn.
        /// </summary>
        private readonly bool t;
        /// <summary>
        /// Angle in radians, as fed to Math.cos and Math.sin; it starts at zero.
        /// </summary>
        private double z;
        private double aa;
        /// <summary>
        /// Stem path (x) and cap path (y); both stay null until the first _renderRefresh.
        /// </summary>
        private IPath x;
        private IPath y;

        /// <summary>
        /// Cap length across the stem; half of it lies on each side of the stem's end.
        /// </summary>
        private double a()
        {
            return NumeralLiteral.n80 / 15 * 11;
        }

        public _RadialLineErrorBarPrototype(bool isPlus, bool hasCap)
        {
            this.z = NumeralLiteral.n0;
            this.s = isPlus;
            this.aa = NumeralLiteral.n0;
            this.t = hasCap;
        }

        public double len
        {
            get { return this.aa; }
            // NaN or negative values are ignored and the previous length is kept, so len never
            // drops below zero.
            set
            {
                if (!Functions.isNaN(value) && value >= NumeralLiteral.n0)
                {
                    this.aa = value;
                }
            }
        }

        /// <summary>
        /// Bounds span the origin and the stem end, e.g. angle 0, len 10, minus bar: end (-10, 0)
        /// gives x -10, width 10, height 0. The cap's width is not added.
        /// </summary>
        public override IRectangle _box()
        {
            var p = this.d();
            var xMin = Math.min(p.x, NumeralLiteral.n0);
            var yMin = Math.min(p.y, NumeralLiteral.n0);
            return new _Rectangle(xMin,
                yMin,
                Math.max(p.x, NumeralLiteral.n0) - xMin,
                Math.max(p.y, NumeralLiteral.n0) - yMin);
        }

        /// <summary>
        /// The attach point is the stem's start, the local origin, mapped through the matrix; info
        /// is not used.
        /// </summary>
        public override IPoint _junction(IMatrix matrix, PointAttachInfo info)
        {
            return _MatrixUtility._transformPoint(matrix, new _Point(x: NumeralLiteral.n0, y: NumeralLiteral.n0), null);
        }

        /// <summary>
        /// Lists the stem and then the cap, skipping any that is null, so the list is empty before
        /// the first _renderRefresh.
        /// </summary>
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

        public override void _refresh(IRender render)
        {
        }
        
        /// <summary>
        /// Paths are rebuilt only here, so changes to the angle or length show only after the next
        /// call.
        /// </summary>
        public override void _renderRefresh(IRender render)
        {
            this.x = this.b();
            this.y = this.c();
            this.strokeWidth = render.strokeWidth.Value;
        }

        private IPath b()
        {
            var pathCommandBuilder = _PathCommandBuilder._defaultPathCommandBuilder;
            var pathCommands = new List<IPathCommand>();

            var p = this.d();

            pathCommands.push(pathCommandBuilder._buildMoveToPathCommand(
                x: NumeralLiteral.n0,
                y: NumeralLiteral.n0,
                isRelative: false,
                currentX: NumeralLiteral.n0,
                currentY: NumeralLiteral.n0));

            pathCommands.push(pathCommandBuilder._buildLineToPathCommand(
                x: p.x,
                y: p.y,
                isRelative: false,
                currentX: NumeralLiteral.n0,
                currentY: NumeralLiteral.n0));

            return _PathBuilder._defaultPathBuilder._buildPath(pathCommands);
        }

        private IPath c()
        {
            var pathCommandBuilder = _PathCommandBuilder._defaultPathCommandBuilder;
            var pathCommands = new List<IPathCommand>();

            var len = this.len;

            // Unit vector along the angle, reversed for a minus bar so that p matches the endpoint
            // from d().
            var v = new Vector(Math.cos(this.z), Math.sin(this.z));

            if (this.s == false)
            {
                v = v.reverse();
            }

            var p = new _Point(x: v.x * len, y: v.y * len);

            // The cap runs along the perpendicular and is centred on p: p1 and p2 lie half the cap
            // length to each side.
            var v1 = Vector.getPerp(v, false);

            var p1 = Vector.endPoint(p, v1, this.a() / 2);
            var p2 = Vector.endPoint(p, v1.reverse(), this.a() / 2);

            pathCommands.push(pathCommandBuilder._buildMoveToPathCommand(
                x: p1.x,
                y: p1.y,
                isRelative: false,
                currentX: NumeralLiteral.n0,
                currentY: NumeralLiteral.n0));

            pathCommands.push(pathCommandBuilder._buildLineToPathCommand(
                x: p2.x,
                y: p2.y,
                isRelative: false,
                currentX: NumeralLiteral.n0,
                currentY: NumeralLiteral.n0));

            return _PathBuilder._defaultPathBuilder._buildPath(pathCommands);
        }

        /// <summary>
        /// End of the stem, e.g. angle 0, len 10: (10, 0) for a plus bar, (-10, 0) for a minus bar.
        /// </summary>
        private IPoint d()
        {
            if (this.s)
            {
                return new _Point(Math.cos(this.z) * len, Math.sin(this.z) * len);
            }


            return new _Point(-Math.cos(this.z) * len, -Math.sin(this.z) * len);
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

        public override bool _contain(IPoint p)
        {
            return this._containStroke(p);
        }

        public double _getAngle()
        {
            return this.z;
        }

        /// <summary>
        /// NaN is ignored, so the angle keeps its last value.
        /// </summary>
        public void _setAngle(double value)
        {
            if (!Functions.isNaN(value))
            {
                this.z = value;
            }
        }
    }
}
