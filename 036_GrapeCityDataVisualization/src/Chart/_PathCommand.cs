/*
 * Defines immutable path-drawing commands: move, line, quadratic curve, cubic curve, two arc forms
 * and close. Each command fixes its PathCommandType in the constructor and exposes its coordinates
 * through read-only getters. clone() builds a new instance from the same values. equalsWith()
 * treats two commands as equal when the other is of the same class and every stored value matches
 * under ==. Both arc forms inherit their radii and rotation from one abstract base, and a comparer
 * class holds shared static comparers for single commands and for arrays of commands.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    #region ##代码  已完成
    /// <summary>
    /// Holds the radii and rotation common to both arc forms and leaves clone and equalsWith to
    /// subclasses. The type is Arc for both subclasses, so type alone cannot tell a canvas arc from
    /// an SVG arc; equalsWith tells them apart by class.
    /// </summary>
    public abstract class _ArcPathCommand : IArcPathCommand, IPathCommand, ICloneable<IPathCommand>, IEquatable<IPathCommand>
    {
        private readonly PathCommandType _type;
        private readonly double _rx;
        private readonly double _ry;
        private readonly double _rotation;

        public abstract IPathCommand clone();

        public abstract bool equalsWith(IPathCommand other);

        /// <summary>
        /// Sets the type here rather than taking it as an argument, so no arc command can report a
        /// type other than Arc.
        /// </summary>
        public _ArcPathCommand(double rx, double ry, double rotation)
        {
            _type = PathCommandType.Arc;
            _rx = rx;
            _ry = ry;
            _rotation = rotation;
        }

        public PathCommandType type
        {
            get { return _type; }
        }

        public double rx
        {
            get { return _rx; }
        }

        public double ry
        {
            get { return _ry; }
        }

        public double rotation
        {
            get { return _rotation; }
        }
    }

    /// <summary>
    /// Arc form defined by a stored point (cx, cy), a start angle and a sweep angle, on top of the
    /// shared radii and rotation.
    /// </summary>
    public class _CanvasArcPathCommand : _ArcPathCommand, ICanvasArcPathCommand, IArcPathCommand, IPathCommand, ICloneable<IPathCommand>, IEquatable<IPathCommand>
    {
        private readonly double _cx;
        private readonly double _cy;
        private readonly double _startAngle;
        private readonly double _sweepAngle;
        private readonly int _counterclockwise;

        /// <summary>
        /// The x and y arguments are stored as cx and cy. The other values are stored exactly as
        /// given, with no range or sign checks.
        /// </summary>
        public _CanvasArcPathCommand(double rx, double ry, double rotation, double x, double y, double startAngle, double sweepAngle, int counterclockwise)
            : base(rx, ry, rotation)
        {
            _cx = x;
            _cy = y;
            _startAngle = startAngle;
            _sweepAngle = sweepAngle;
            _counterclockwise = counterclockwise;
        }

        public double cx
        {
            get { return _cx; }
        }

        public double cy
        {
            get { return _cy; }
        }

        public double startAngle
        {
            get { return _startAngle; }
        }

        public double sweepAngle
        {
            get { return _sweepAngle; }
        }

        /// <summary>
        /// Kept as an int and compared by value in equalsWith, so 1 and 2 count as different
        /// commands even if both are read as true elsewhere.
        /// </summary>
        public int counterclockwise
        {
            get { return _counterclockwise; }
        }

        /// <summary>
        /// Passes every stored value back through the constructor, so the copy compares equal to
        /// this command unless a value is NaN.
        /// </summary>
        public override IPathCommand clone()
        {
            return new _CanvasArcPathCommand(rx, ry, rotation, cx, cy, startAngle, sweepAngle, counterclockwise);
        }

        /// <summary>
        /// Checks null first, then identity, then class. Values are compared with ==, so 0.0 and
        /// -0.0 match, but a NaN field makes a command unequal to its own clone, although it still
        /// equals itself through the identity check.
        /// </summary>
        public override bool equalsWith(IPathCommand other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // The as-cast rejects an _SvgArcPathCommand even when rx, ry and rotation match,
            // because the two arc forms store different geometry.
            var command = other as _CanvasArcPathCommand;
            if (command == null)
            {
                return false;
            }
            return rx == command.rx
                && ry == command.ry
                && cx == command.cx
                && cy == command.cy
                && rotation == command.rotation
                && startAngle == command.startAngle
                && sweepAngle == command.sweepAngle
                && counterclockwise == command.counterclockwise;
        }
    }

    /// <summary>
    /// Arc form defined by flags and an end point (x, y) instead of a stored point and angles.
    /// </summary>
    public class _SvgArcPathCommand : _ArcPathCommand, ISvgArcPathCommand, IArcPathCommand, IPathCommand, ICloneable<IPathCommand>, IEquatable<IPathCommand>
    {
        private readonly int _largeArcFlag;
        private readonly int _sweepFlag;
        private readonly double _x;
        private readonly double _y;

        /// <summary>
        /// The end point arrives as ex and ey and is exposed as x and y. The two flags are plain
        /// ints with no check that they are 0 or 1.
        /// </summary>
        public _SvgArcPathCommand(double rx, double ry, double rotation, int largeArcFlag, int sweepFlag, double ex, double ey)
            : base(rx, ry, rotation)
        {
            _largeArcFlag = largeArcFlag;
            _sweepFlag = sweepFlag;
            _x = ex;
            _y = ey;
        }

        public int largeArcFlag
        {
            get { return _largeArcFlag; }
        }

        public int sweepFlag
        {
            get { return _sweepFlag; }
        }

        public double x
        {
            get { return _x; }
        }

        public double y
        {
            get { return _y; }
        }

        public override IPathCommand clone()
        {
            return new _SvgArcPathCommand(rx, ry, rotation, largeArcFlag, sweepFlag, x, y);
        }

        /// <summary>
        /// Compares all seven stored values, including both flags. Two arcs whose flags are 1 and 2
        /// are therefore unequal.
        /// </summary>
        public override bool equalsWith(IPathCommand other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            var command = other as _SvgArcPathCommand;
            if (command == null)
            {
                return false;
            }
            return rx == command.rx
                && ry == command.ry
                && rotation == command.rotation
                && largeArcFlag == command.largeArcFlag
                && sweepFlag == command.sweepFlag
                && x == command.x
                && y == command.y;
        }
    }

    /// <summary>
    /// Carries no geometry, only its type.
    /// </summary>
    public class _ClosePathCommand : IClosePathCommand, IPathCommand, ICloneable<IPathCommand>, IEquatable<IPathCommand>
    {
        private readonly PathCommandType _type;

        public PathCommandType type
        {
            get { return _type; }
        }

        public _ClosePathCommand()
        {
            _type = PathCommandType.ClosePath;
        }

        /// <summary>
        /// Returns a new instance rather than this one, so a clone is never reference-equal to the
        /// original, though equalsWith still reports them equal.
        /// </summary>
        public IPathCommand clone()
        {
            return new _ClosePathCommand();
        }

        /// <summary>
        /// Any two close commands are equal, because the only test after the null and identity
        /// checks is the class test.
        /// </summary>
        public bool equalsWith(IPathCommand other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return other is _ClosePathCommand;
        }
    }

    /// <summary>
    /// Cubic curve command: two control points (cpx1, cpy1) and (cpx2, cpy2), then an end point (x,
    /// y).
    /// </summary>
    public class _CurveToPathCommand : ICurveToPathCommand, IPathCommand, ICloneable<IPathCommand>, IEquatable<IPathCommand>
    {
        private readonly PathCommandType _type;
        private readonly double _cpx1;
        private readonly double _cpy1;
        private readonly double _cpx2;
        private readonly double _cpy2;
        private readonly double _x;
        private readonly double _y;

        public _CurveToPathCommand(double cpx1, double cpy1, double cpx2, double cpy2, double x, double y)
        {
            _type = PathCommandType.CurveTo;
            _cpx1 = cpx1;
            _cpy1 = cpy1;
            _cpx2 = cpx2;
            _cpy2 = cpy2;
            _x = x;
            _y = y;
        }

        public PathCommandType type
        {
            get { return _type; }
        }

        public double cpx1
        {
            get { return _cpx1; }
        }

        public double cpy1
        {
            get { return _cpy1; }
        }

        public double cpx2
        {
            get { return _cpx2; }
        }

        public double cpy2
        {
            get { return _cpy2; }
        }

        public double x
        {
            get { return _x; }
        }

        public double y
        {
            get { return _y; }
        }

        public IPathCommand clone()
        {
            return new _CurveToPathCommand(cpx1, cpy1, cpx2, cpy2, x, y);
        }

        /// <summary>
        /// Compares both control points and the end point, pairing first with first and second with
        /// second. Swapping the two control points yields an unequal command.
        /// </summary>
        public bool equalsWith(IPathCommand other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            var command = other as _CurveToPathCommand;
            if (command == null)
            {
                return false;
            }
            return cpx1 == command.cpx1
                && cpy1 == command.cpy1
                && cpx2 == command.cpx2
                && cpy2 == command.cpy2
                && x == command.x
                && y == command.y;
        }
    }

    /// <summary>
    /// Straight-segment command holding only its target point.
    /// </summary>
    public class _LineToPathCommand : ILineToPathCommand, IPathCommand, ICloneable<IPathCommand>, IEquatable<IPathCommand>
    {
        private readonly PathCommandType _type;
        private readonly double _x;
        private readonly double _y;

        public _LineToPathCommand(double x, double y)
        {
            _type = PathCommandType.LineTo;
            _x = x;
            _y = y;
        }

        public PathCommandType type
        {
            get { return _type; }
        }

        public double x
        {
            get { return _x; }
        }

        public double y
        {
            get { return _y; }
        }

        public IPathCommand clone()
        {
            return new _LineToPathCommand(x, y);
        }

        /// <summary>
        /// Matches on class and exact coordinates. A _MoveToPathCommand at the same point is
        /// unequal, because the as-cast fails.
        /// </summary>
        public bool equalsWith(IPathCommand other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            var command = other as _LineToPathCommand;
            if (command == null)
            {
                return false;
            }
            return x == command.x && y == command.y;
        }
    }

    /// <summary>
    /// Holds only a target point. It stores the same two values as the line command and differs
    /// from it only by its type and class.
    /// </summary>
    public class _MoveToPathCommand : IMoveToPathCommand, IPathCommand, ICloneable<IPathCommand>, IEquatable<IPathCommand>
    {
        private readonly PathCommandType _type;
        private readonly double _x;
        private readonly double _y;

        public _MoveToPathCommand(double x, double y)
        {
            _type = PathCommandType.MoveTo;
            _x = x;
            _y = y;
        }

        public PathCommandType type
        {
            get { return _type; }
        }

        public double x
        {
            get { return _x; }
        }

        public double y
        {
            get { return _y; }
        }

        public IPathCommand clone()
        {
            return new _MoveToPathCommand(x, y);
        }

        /// <summary>
        /// For example, a move to (0, 0) equals another move to (0, 0) or to (-0.0, 0), but not a
        /// line to (0, 0).
        /// </summary>
        public bool equalsWith(IPathCommand other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            var command = other as _MoveToPathCommand;
            if (command == null)
            {
                return false;
            }
            return x == command.x && y == command.y;
        }
    }

    /// <summary>
    /// Quadratic curve command with a single control point (cpx, cpy) and an end point (x, y).
    /// </summary>
    public class _QuadraticCurveToPathCommand : IQuadraticCurveToPathCommand, IPathCommand, ICloneable<IPathCommand>, IEquatable<IPathCommand>
    {
        private readonly PathCommandType _type;
        private readonly double _cpx;
        private readonly double _cpy;
        private readonly double _x;
        private readonly double _y;

        public _QuadraticCurveToPathCommand(double cpx, double cpy, double x, double y)
        {
            _type = PathCommandType.QuadraticCurveTo;
            _cpx = cpx;
            _cpy = cpy;
            _x = x;
            _y = y;
        }

        public PathCommandType type
        {
            get { return _type; }
        }

        public double cpx
        {
            get { return _cpx; }
        }

        public double cpy
        {
            get { return _cpy; }
        }

        public double x
        {
            get { return _x; }
        }

        public double y
        {
            get { return _y; }
        }

        public IPathCommand clone()
        {
            return new _QuadraticCurveToPathCommand(cpx, cpy, x, y);
        }

        /// <summary>
        /// Compares the control point and the end point. A cubic curve whose control points both
        /// equal this control point is still unequal, because its class differs.
        /// </summary>
        public bool equalsWith(IPathCommand other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            var command = other as _QuadraticCurveToPathCommand;
            if (command == null)
            {
                return false;
            }
            return cpx == command.cpx
                && cpy == command.cpy
                && x == command.x
                && y == command.y;
        }
    }

    /// <summary>
    /// Adds no behaviour of its own to _ObjectEqualityComparer. It exists to supply the shared
    /// static comparer instances below.
    /// </summary>
    public class _PathCommandEqualityComparer : _ObjectEqualityComparer<IPathCommand>
    {
        public _PathCommandEqualityComparer()
        {
        }

        /// <summary>
        /// Declared before the array comparer on purpose. Static field initializers run in textual
        /// order, so this instance exists before the array comparer reads it. Moving it below would
        /// pass null to the array comparer.
        /// </summary>
        public static readonly _PathCommandEqualityComparer _pathCommandEqualityComparer = new _PathCommandEqualityComparer();

        /// <summary>
        /// Array comparer that uses the single-command comparer above for each element.
        /// </summary>
        public static readonly _ArrayEqualityComparer<IPathCommand> _pathCommandArrayEqualityComparer = new _ArrayEqualityComparer<IPathCommand>(_pathCommandEqualityComparer);
    }
    #endregion
}
