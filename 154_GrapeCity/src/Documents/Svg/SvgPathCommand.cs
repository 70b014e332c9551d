using GrapeCity.Documents.Drawing;

using static GrapeCity.Documents.OpenType.NumberFormatter;

namespace GrapeCity.Documents.Svg
{
    /// <summary>
    /// Provides the base class for SVG path commands.
    /// </summary>
    internal abstract class SvgPathCommand
    {
        private readonly SvgPathCommandType commandType;

        /// <summary>
        /// Mutable, so the relative or absolute form can be changed after the command is built.
        /// </summary>
        private bool relative;

        /// <summary>
        /// Gets a value that indicates whether the given parameter count is valid for the command.
        /// </summary>
        /// <param name="parameterCount">The parameter count.</param>
        /// <returns>
        /// <c>true</c> if the given parameter count is valid for the command;
        /// otherwise, <c>false</c>.
        /// </returns>
        internal abstract bool IsValidArgumentIndex(int parameterCount);

        /// <summary>
        /// Sets the specified parameter for the command.
        /// </summary>
        /// <param name="parameterIndex">Index of the parameter to set.</param>
        /// <param name="s">The string representation of the parameter.</param>
        /// <exception cref="SvgException">Can't parse the specified parameter.</exception>
        internal abstract void SetArgument(int parameterIndex, string s);

        /// <summary>
        /// Returns the command used when more arguments follow a full set without a new command
        /// letter.
        /// </summary>
        internal abstract SvgPathCommand CreateImplicitCommand();

        /// <summary>
        /// Initializes a new instance of the <see cref="SvgPathCommand" /> class.
        /// </summary>
        /// <param name="commandType">The SVG path command type.</param>
        /// <param name="relative">If it's <c>true</c>, all the parameters are relative to the current point.</param>
        protected SvgPathCommand(SvgPathCommandType commandType, bool relative)
        {
            this.commandType = commandType;
            this.relative = relative;
        }

        /// <summary>
        /// Gets the type of the command.
        /// </summary>
        /// <value>The type of the command.</value>
        public SvgPathCommandType CommandType => commandType;

        /// <summary>
        /// Gets or sets a value that indicates whether all the parameters are relative to the current point.
        /// </summary>
        /// <value>
        /// <c>true</c> if all the parameters are relative to the current point; otherwise, <c>false</c>.
        /// </value>
        public bool Relative
        {
            get { return relative; }
            set { relative = value; }
        }
    }

    /// <summary>
    /// Represents the move-to command of the SVG path.
    /// </summary>
    internal class SvgMoveToCommand : SvgPathCommand
    {
        private float x;
        private float y;
        /// <summary>
        /// Initializes a new instance of the <see cref="SvgMoveToCommand"/> class.
        /// </summary>
        /// <param name="relative">
        /// If it's <c>true</c>, all the parameters are relative to the current point.
        /// </param>
        public SvgMoveToCommand(bool relative = false) : base(SvgPathCommandType.MoveTo, relative)
        {
        }

        /// <summary>
        /// Gets or sets the x absolute or relative coordinate of the end point.
        /// </summary>
        /// <value>The x absolute or relative coordinate of the end point.</value>
        public float X
        {
            get { return x; }
            set { x = value; }
        }

        /// <summary>
        /// Gets or sets the y absolute or relative coordinate of the end point.
        /// </summary>
        /// <value>The y absolute or relative coordinate of the end point.</value>
        public float Y
        {
            get { return y; }
            set { y = value; }
        }

        /// <summary>
        /// Only exactly two arguments make a valid move-to.
        /// </summary>
        internal override bool IsValidArgumentIndex(int parameterCount) => parameterCount == 2;

        internal override void SetArgument(int parameterIndex, string s)
        {
            // Any text that o rejects throws, and the error names the argument index.
            if (!o(s, out var f))
            {
                throw SvgException.PathArgument(parameterIndex, nameof(SvgMoveToCommand));
            }
            // Index 0 sets x. Any other index sets y, so only indices 0 and 1 should be passed.
            if (parameterIndex == 0)
            {
                x = f;
                return;
            }
            y = f;
        }

        /// <summary>
        /// Extra coordinate pairs after a move continue as line-to commands with the same
        /// relativity.
        /// </summary>
        internal override SvgPathCommand CreateImplicitCommand()
        {
            return new SvgLineToCommand(Relative);
        }
    }

    /// <summary>
    /// Represents the close-path command of the SVG path.
    /// </summary>
    internal class SvgClosePathCommand : SvgPathCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SvgClosePathCommand"/> class.
        /// </summary>
        /// <param name="relative">
        /// This value is of little significance.
        /// </param>
        public SvgClosePathCommand(bool relative = true) : base(SvgPathCommandType.ClosePath, relative)
        {
        }

        /// <summary>
        /// A close command takes no arguments, so SetArgument ignores its input.
        /// </summary>
        internal override bool IsValidArgumentIndex(int parameterCount) => parameterCount == 0;

        internal override void SetArgument(int parameterIndex, string s)
        {
        }

        internal override SvgPathCommand CreateImplicitCommand()
        {
            // A close command has no arguments to repeat, so implicit chaining after it always
            // throws.
            throw SvgException.CommandChainUnsupported(nameof(SvgClosePathCommand));
        }
    }

    /// <summary>
    /// Represents the line-to command of the SVG path.
    /// </summary>
    internal class SvgLineToCommand : SvgPathCommand
    {
        private float x;
        private float y;
        /// <summary>
        /// Initializes a new instance of the <see cref="SvgLineToCommand"/> class.
        /// </summary>
        /// <param name="relative">
        /// If it's <c>true</c>, all the parameters are relative to the current point.
        /// </param>
        public SvgLineToCommand(bool relative = false) : base(SvgPathCommandType.LineTo, relative)
        {
        }

        /// <summary>
        /// Gets or sets the x absolute or relative coordinate of the end point.
        /// </summary>
        /// <value>The x absolute or relative coordinate of the end point.</value>
        public float X
        {
            get { return x; }
            set { x = value; }
        }

        /// <summary>
        /// Gets or sets the y absolute or relative coordinate of the end point.
        /// </summary>
        /// <value>The y absolute or relative coordinate of the end point.</value>
        public float Y
        {
            get { return y; }
            set { y = value; }
        }

        internal override bool IsValidArgumentIndex(int parameterCount) => parameterCount == 2;

        /// <summary>
        /// Index 0 sets x, and any other index sets y.
        /// </summary>
        internal override void SetArgument(int parameterIndex, string s)
        {
            if (!o(s, out var f))
            {
                throw SvgException.PathArgument(parameterIndex, nameof(SvgLineToCommand));
            }
            if (parameterIndex == 0)
            {
                x = f;
                return;
            }
            y = f;
        }

        /// <summary>
        /// Repeated pairs chain as further line-to commands with the same relativity.
        /// </summary>
        internal override SvgPathCommand CreateImplicitCommand()
        {
            return new SvgLineToCommand(Relative);
        }
    }

    /// <summary>
    /// Represents the horizontal line-to command of the SVG path.
    /// </summary>
    internal class SvgHorizontalLineToCommand : SvgPathCommand
    {
        private float x;
        /// <summary>
        /// Initializes a new instance of the <see cref="SvgHorizontalLineToCommand"/> class.
        /// </summary>
        /// <param name="relative">
        /// If it's <c>true</c>, all the parameters are relative to the current point.
        /// </param>
        public SvgHorizontalLineToCommand(bool relative = false) : base(SvgPathCommandType.HorizontalLineTo, relative)
        {
        }

        /// <summary>
        /// Gets or sets the x absolute or relative coordinate of the end point.
        /// </summary>
        /// <value>The x absolute or relative coordinate of the end point.</value>
        public float X
        {
            get { return x; }
            set { x = value; }
        }

        internal override bool IsValidArgumentIndex(int parameterCount) => parameterCount == 1;

        /// <summary>
        /// The index is only used in the error, because the single argument always goes to x.
        /// </summary>
        internal override void SetArgument(int parameterIndex, string s)
        {
            if (!o(s, out x))
            {
                throw SvgException.PathArgument(parameterIndex, nameof(SvgHorizontalLineToCommand));
            }
        }

        internal override SvgPathCommand CreateImplicitCommand()
        {
            return new SvgHorizontalLineToCommand(Relative);
        }
    }

    /// <summary>
    /// Represents the vertical line-to command of the SVG path.
    /// </summary>
    internal class SvgVerticalLineToCommand : SvgPathCommand
    {
        private float y;
        /// <summary>
        /// Initializes a new instance of the <see cref="SvgVerticalLineToCommand"/> class.
        /// </summary>
        /// <param name="relative">
        /// If it's <c>true</c>, all the parameters are relative to the current point.
        /// </param>
        public SvgVerticalLineToCommand(bool relative = false) : base(SvgPathCommandType.VerticalLineTo, relative)
        {
        }

        /// <summary>
        /// Gets or sets the y absolute or relative coordinate of the end point.
        /// </summary>
        /// <value>The y absolute or relative coordinate of the end point.</value>
        public float Y
        {
            get { return y; }
            set { y = value; }
        }

        internal override bool IsValidArgumentIndex(int parameterCount) => parameterCount == 1;

        /// <summary>
        /// The index is only used in the error, because the single argument always goes to y.
        /// </summary>
        internal override void SetArgument(int parameterIndex, string s)
        {
            if (!o(s, out y))
            {
                throw SvgException.PathArgument(parameterIndex, nameof(SvgVerticalLineToCommand));
            }
        }

        internal override SvgPathCommand CreateImplicitCommand()
        {
            return new SvgVerticalLineToCommand(Relative);
        }
    }

    /// <summary>
    /// Represents the cubic Bezier curve-to command of the SVG path.
    /// </summary>
    internal class SvgCurveToCommand : SvgPathCommand
    {
        private float x1;
        private float y1;
        private float x2;
        private float y2;
        private float x;
        private float y;
        /// <summary>
        /// Initializes a new instance of the <see cref="SvgCurveToCommand"/> class.
        /// </summary>
        /// <param name="relative">
        /// If it's <c>true</c>, all the parameters are relative to the current point.
        /// </param>
        public SvgCurveToCommand(bool relative = false) : base(SvgPathCommandType.CurveTo, relative)
        {
        }

        /// <summary>
        /// Gets or sets the x absolute or relative coordinate for the first control point.
        /// </summary>
        /// <value>The x absolute or relative coordinate for the first control point.</value>
        public float X1
        {
            get { return x1; }
            set { x1 = value; }
        }

        /// <summary>
        /// Gets or sets the y absolute or relative coordinate for the first control point.
        /// </summary>
        /// <value>The y absolute or relative coordinate for the first control point.</value>
        public float Y1
        {
            get { return y1; }
            set { y1 = value; }
        }

        /// <summary>
        /// Gets or sets the x absolute or relative coordinate for the second control point.
        /// </summary>
        /// <value>The x absolute or relative coordinate for the second control point.</value>
        public float X2
        {
            get { return x2; }
            set { x2 = value; }
        }

        /// <summary>
        /// Gets or sets the y absolute or relative coordinate for the second control point.
        /// </summary>
        /// <value>The y absolute or relative coordinate for the second control point.</value>
        public float Y2
        {
            get { return y2; }
            set { y2 = value; }
        }

        /// <summary>
        /// Gets or sets the x absolute or relative coordinate for the end point.
        /// </summary>
        /// <value>The x absolute or relative coordinate for the end point.</value>
        public float X
        {
            get { return x; }
            set { x = value; }
        }

        /// <summary>
        /// Gets or sets the y absolute or relative coordinate for the end point.
        /// </summary>
        /// <value>The y absolute or relative coordinate for the end point.</value>
        public float Y
        {
            get { return y; }
            set { y = value; }
        }

        internal override bool IsValidArgumentIndex(int parameterCount) => parameterCount == 6;

        /// <summary>
        /// Indices 0 to 5 map to x1, y1, x2, y2, x, y. A parsed value at any other index is
        /// silently dropped.
        /// </summary>
        internal override void SetArgument(int parameterIndex, string s)
        {
            if (!o(s, out var f))
            {
                throw SvgException.PathArgument(parameterIndex, nameof(SvgCurveToCommand));
            }

            switch (parameterIndex)
            {
                case 0:
                    x1 = f;
                    break;
                case 1:
                    y1 = f;
                    break;
                case 2:
                    x2 = f;
                    break;
                case 3:
                    y2 = f;
                    break;
                case 4:
                    x = f;
                    break;
                case 5:
                    y = f;
                    break;
            }
        }

        internal override SvgPathCommand CreateImplicitCommand()
        {
            return new SvgCurveToCommand(Relative);
        }
    }

    /// <summary>
    /// Represents the smooth cubic Bezier curve-to command of the SVG path.
    /// </summary>
    internal class SvgSmoothCurveToCommand : SvgPathCommand
    {
        private float x2;
        private float y2;
        private float x;
        private float y;
        /// <summary>
        /// Initializes a new instance of the <see cref="SvgSmoothCurveToCommand"/> class.
        /// </summary>
        /// <param name="relative">
        /// If it's <c>true</c>, all the parameters are relative to the current point.
        /// </param>
        public SvgSmoothCurveToCommand(bool relative = false) : base(SvgPathCommandType.SmoothCurveTo, relative)
        {
        }

        /// <summary>
        /// Gets or sets the x absolute or relative coordinate for the second control point.
        /// </summary>
        /// <value>The x absolute or relative coordinate for the second control point.</value>
        public float X2
        {
            get { return x2; }
            set { x2 = value; }
        }

        /// <summary>
        /// Gets or sets the y absolute or relative coordinate for the second control point.
        /// </summary>
        /// <value>The y absolute or relative coordinate for the second control point.</value>
        public float Y2
        {
            get { return y2; }
            set { y2 = value; }
        }

        /// <summary>
        /// Gets or sets the x absolute or relative coordinate for the end point.
        /// </summary>
        /// <value>The x absolute or relative coordinate for the end point.</value>
        public float X
        {
            get { return x; }
            set { x = value; }
        }

        /// <summary>
        /// Gets or sets the y absolute or relative coordinate for the end point.
        /// </summary>
        /// <value>The y absolute or relative coordinate for the end point.</value>
        public float Y
        {
            get { return y; }
            set { y = value; }
        }

        internal override bool IsValidArgumentIndex(int parameterCount) => parameterCount == 4;

        /// <summary>
        /// Indices 0 to 3 map to x2, y2, x, y. Other indices are ignored once the text parses.
        /// </summary>
        internal override void SetArgument(int parameterIndex, string s)
        {
            if (!o(s, out var f))
            {
                throw SvgException.PathArgument(parameterIndex, nameof(SvgSmoothCurveToCommand));
            }

            switch (parameterIndex)
            {
                case 0:
                    x2 = f;
                    break;
                case 1:
                    y2 = f;
                    break;
                case 2:
                    x = f;
                    break;
                case 3:
                    y = f;
                    break;
            }
        }

        internal override SvgPathCommand CreateImplicitCommand()
        {
            return new SvgSmoothCurveToCommand(Relative);
        }
    }

    /// <summary>
    /// Represents the quadratic Bezier curve-to command of the SVG path.
    /// </summary>
    internal class SvgQuadraticBezierCurveToCommand : SvgPathCommand
    {
        private float x1;
        private float y1;
        private float x;
        private float y;
        /// <summary>
        /// Initializes a new instance of the <see cref="SvgQuadraticBezierCurveToCommand"/> class.
        /// </summary>
        /// <param name="relative">
        /// If it's <c>true</c>, all the parameters are relative to the current point.
        /// </param>
        public SvgQuadraticBezierCurveToCommand(bool relative = false) : base(SvgPathCommandType.QuadraticBezierCurveTo,
            relative)
        {
        }

        /// <summary>
        /// Gets or sets the x absolute or relative coordinate for the control point.
        /// </summary>
        /// <value>The x absolute or relative coordinate for the control point.</value>
        public float X1
        {
            get { return x1; }
            set { x1 = value; }
        }

        /// <summary>
        /// Gets or sets the y absolute or relative coordinate for the control point.
        /// </summary>
        /// <value>The y absolute or relative coordinate for the control point.</value>
        public float Y1
        {
            get { return y1; }
            set { y1 = value; }
        }

        /// <summary>
        /// Gets or sets the x absolute or relative coordinate for the end point.
        /// </summary>
        /// <value>The x absolute or relative coordinate for the end point.</value>
        public float X
        {
            get { return x; }
            set { x = value; }
        }

        /// <summary>
        /// Gets or sets the y absolute or relative coordinate for the end point.
        /// </summary>
        /// <value>The y absolute or relative coordinate for the end point.</value>
        public float Y
        {
            get { return y; }
            set { y = value; }
        }

        internal override bool IsValidArgumentIndex(int parameterCount) => parameterCount == 4;

        /// <summary>
        /// Indices 0 to 3 map to x1, y1, x, y. Other indices are ignored once the text parses.
        /// </summary>
        internal override void SetArgument(int parameterIndex, string s)
        {
            if (!o(s, out var f))
            {
                throw SvgException.PathArgument(parameterIndex, nameof(SvgQuadraticBezierCurveToCommand));
            }

            switch (parameterIndex)
            {
                case 0:
                    x1 = f;
                    break;
                case 1:
                    y1 = f;
                    break;
                case 2:
                    x = f;
                    break;
                case 3:
                    y = f;
                    break;
            }
        }

        internal override SvgPathCommand CreateImplicitCommand()
        {
            return new SvgQuadraticBezierCurveToCommand(Relative);
        }
    }

    /// <summary>
    /// Represents the smooth quadratic Bezier curve-to command of the SVG path.
    /// </summary>
    internal class SvgSmoothQuadraticBezierCurveToCommand : SvgPathCommand
    {
        private float x;
        private float y;
        /// <summary>
        /// Initializes a new instance of the <see cref="SvgSmoothQuadraticBezierCurveToCommand"/> class.
        /// </summary>
        /// <param name="relative">
        /// If it's <c>true</c>, all the parameters are relative to the current point.
        /// </param>
        public SvgSmoothQuadraticBezierCurveToCommand(bool relative = false) : base(
            SvgPathCommandType.SmoothQuadraticBezierCurveTo, relative)
        {
        }

        /// <summary>
        /// Gets or sets the x absolute or relative coordinate for the end point.
        /// </summary>
        /// <value>The x absolute or relative coordinate for the end point.</value>
        public float X
        {
            get { return x; }
            set { x = value; }
        }

        /// <summary>
        /// Gets or sets the y absolute or relative coordinate for the end point.
        /// </summary>
        /// <value>The y absolute or relative coordinate for the end point.</value>
        public float Y
        {
            get { return y; }
            set { y = value; }
        }

        internal override bool IsValidArgumentIndex(int parameterCount) => parameterCount == 2;

        internal override void SetArgument(int parameterIndex, string s)
        {
            if (!o(s, out var f))
            {
                throw SvgException.PathArgument(parameterIndex, nameof(SvgSmoothQuadraticBezierCurveToCommand));
            }
            // Index 0 sets x, and any other index sets y.
            if (parameterIndex == 0)
            {
                x = f;
                return;
            }
            y = f;
        }

        internal override SvgPathCommand CreateImplicitCommand()
        {
            return new SvgSmoothQuadraticBezierCurveToCommand(Relative);
        }
    }

    /// <summary>
    /// Represents the elliptical arc command of the SVG path.
    /// </summary>
    internal class SvgEllipticalArcCommand : SvgPathCommand
    {
        private float radiusX;
        private float radiusY;
        private float xAxisRotation;
        private ArcSize arcSize;
        private SweepDirection sweepDirection;
        private float x;
        private float y;
        /// <summary>
        /// Initializes a new instance of the <see cref="SvgEllipticalArcCommand"/> class.
        /// </summary>
        /// <param name="relative">
        /// If it's <c>true</c>, all the parameters are relative to the current point.
        /// </param>
        public SvgEllipticalArcCommand(bool relative = false) : base(SvgPathCommandType.EllipticalArc, relative)
        {
        }

        /// <summary>
        /// Gets or sets the X radius of the ellipse.
        /// </summary>
        /// <value>The X radius of the ellipse.</value>
        public float RadiusX
        {
            get { return radiusX; }
            set { radiusX = value; }
        }

        /// <summary>
        /// Gets or sets the Y radius of the ellipse.
        /// </summary>
        /// <value>The Y radius of the ellipse.</value>
        public float RadiusY
        {
            get { return radiusY; }
            set { radiusY = value; }
        }

        /// <summary>
        /// Gets or sets the X axis rotation.
        /// </summary>
        /// <value>The X axis rotation.</value>
        public float XAxisRotation
        {
            get { return xAxisRotation; }
            set { xAxisRotation = value; }
        }

        /// <summary>
        /// Gets or sets the value that determines which arc gets picked: the large (one) or small (zero) one.
        /// </summary>
        public ArcSize ArcSize
        {
            get { return arcSize; }
            set { arcSize = value; }
        }

        /// <summary>
        /// Gets or sets the direction in which the arc would be swept.
        /// </summary>
        public SweepDirection SweepDirection
        {
            get { return sweepDirection; }
            set { sweepDirection = value; }
        }

        /// <summary>
        /// Gets or sets the x absolute or relative coordinate of the end point.
        /// </summary>
        /// <value>The x absolute or relative coordinate of the end point.</value>
        public float X
        {
            get { return x; }
            set { x = value; }
        }

        /// <summary>
        /// Gets or sets the y absolute or relative coordinate of the end point.
        /// </summary>
        /// <value>The y absolute or relative coordinate of the end point.</value>
        public float Y
        {
            get { return y; }
            set { y = value; }
        }

        internal override bool IsValidArgumentIndex(int parameterCount) => parameterCount == 7;

        internal override void SetArgument(int parameterIndex, string s)
        {
            // Indices 3 and 4 are the arc-size and sweep flags, read with q. Only the values 0 and
            // 1 are accepted, and anything else falls through to the exception.
            if (parameterIndex == 3 || parameterIndex == 4)
            {
                if (GrapeCity.Documents.OpenType.SvgParsing.TryParseInt(s, out var i))
                {
                    if (i == 0)
                    {
                        if (parameterIndex == 3)
                        {
                            arcSize = ArcSize.Small;
                        }
                        else
                        {
                            sweepDirection = SweepDirection.CounterClockwise;
                        }
                        return;
                    }
                    else if (i == 1)
                    {
                        if (parameterIndex == 3)
                        {
                            arcSize = ArcSize.Large;
                        }
                        else
                        {
                            sweepDirection = SweepDirection.Clockwise;
                        }
                        return;
                    }
                }
            }
            else if (o(s, out var f))
            {
                // The remaining indices map to radiusX, radiusY, rotation, x and y. An index
                // outside 0 to 6 reaches the exception even when the text parses.
                switch (parameterIndex)
                {
                    case 0:
                        radiusX = f;
                        return;
                    case 1:
                        radiusY = f;
                        return;
                    case 2:
                        xAxisRotation = f;
                        return;
                    case 5:
                        x = f;
                        return;
                    case 6:
                        y = f;
                        return;
                }
            }
            throw SvgException.PathArgument(parameterIndex, nameof(SvgEllipticalArcCommand));
        }

        /// <summary>
        /// Repeated argument groups chain as further arcs with the same relativity. Each new arc
        /// starts with default radii and flags.
        /// </summary>
        internal override SvgPathCommand CreateImplicitCommand()
        {
            return new SvgEllipticalArcCommand(Relative);
        }
    }
}
