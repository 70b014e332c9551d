using PointF = System.Drawing.PointF;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SnapLines
{
    /// <summary>
    /// Specifies snap point in report units.
    /// </summary>
    /// <remarks>
    /// An instance of this class is immutable.
    /// </remarks>
    internal class SnapPoint
    {
        private readonly SnapDirection _snapDirection;
        private readonly SnapLineType _snapLineType;
        private readonly PointF _point;

        /// <summary>
        /// Represents undefined snap point.
        /// </summary>
        public static readonly SnapPoint Empty;
        static SnapPoint()
        {
            // The __Section type plus a zero point is the pair IsEmpty tests for, so a section
            // point at the origin also reads as empty.
            Empty = new SnapPoint(SnapLineType.__Section, SnapDirection.Both, PointF.Empty);
        }

        /// <summary>
        /// Initializes new <see cref="SnapPoint"/> class according to specified parameters.
        /// </summary>
        internal SnapPoint(SnapLineType snapLineType, SnapDirection snapDirection, PointF point)
            : this(snapLineType, point)
        {
            // Only Both overrides the direction chosen from the line type; Horizontal or Vertical
            // passed here are ignored and the type-derived direction stays.
            if (snapDirection == SnapDirection.Both)
            {
                _snapDirection = snapDirection;
            }
        }

        /// <summary>
        /// Initializes new <see cref="SnapPoint"/> class according to specified parameters.
        /// Direction for this point is evaluated from <paramref name="snapLineType"/> parameter.
        /// </summary>
        internal SnapPoint(SnapLineType snapLineType, PointF reportPoint)
        {
            // The Control flag is masked off so a control's bound or margin line gets the same
            // direction as a plain one.
            switch (snapLineType & ~SnapLineType.Control)
            {
                case SnapLineType.BoundRight:
                case SnapLineType.Margin:
                    // BoundRight and Margin lines snap horizontally; every other type, including
                    // __Section, falls back to Vertical.
                    _snapDirection = SnapDirection.Horizontal;
                    break;
                default:
                    _snapDirection = SnapDirection.Vertical;
                    break;
            }
            _snapLineType = snapLineType;
            _point = reportPoint;
        }

        /// <summary>
        /// Gets x coordinate of snap point in report units.
        /// </summary>
        public float X => _point.X;

        /// <summary>
        /// Gets y coordinate of snap point in report units.
        /// </summary>
        public float Y => _point.Y;

        /// <summary>
        /// Gets default <see cref="SnapDirection"/> of the snap point.
        /// </summary>
        public SnapDirection SnapDirection => _snapDirection;

        /// <summary>
        /// Gets on-screen snap <see cref="SnapDistance"/> of the snap point (in report coordinates).
        /// </summary>
        public SnapDistance SnapDistance => SnapDistance.Default;

        /// <summary>
        /// Indicates whether the specified snap point is defined.
        /// </summary>
        /// <value><b>true</b> if this snap point is defined; <b>false</b> otherwise.</value>
        public bool IsEmpty => _point.IsEmpty && _snapLineType == SnapLineType.__Section;

        /// <summary>
        /// Gets type of the snap point.
        /// </summary>
        public SnapLineType SnapLineType => _snapLineType;

        /// <summary>
        /// Converts current snap point to <see cref="System.Drawing.PointF"/>.
        /// Always returns the same value.
        /// </summary>
        public PointF ToPointF()
        {
            // PointF is a value type, so callers get a copy and cannot change this point through
            // it.
            return _point;
        }

        /// <summary>
        /// Prints readable representation of the snap point.
        /// </summary>
        public override string ToString()
        {
            // Only the coordinates are printed; type and direction are left out.
            return string.Format("ReportPoint (x= {0}; y = {1})", _point.X, _point.Y);
        }
    }
}
