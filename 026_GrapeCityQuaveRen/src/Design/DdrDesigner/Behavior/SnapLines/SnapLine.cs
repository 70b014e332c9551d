using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines
{
	/// <summary>
	/// Represents a point user can snap to when resizing or moving a <see cref="Glyph" />.
	/// </summary>
	internal class SnapPoint
	{
		private readonly SnapDirection _snapDirection;
		private readonly SnapLineType _snapLineType;
		private readonly PointF _point;

		/// <summary>
		/// Empty point.
		/// </summary>
		public static readonly SnapPoint Empty;

		static SnapPoint ()
		{
			// Empty is the only value that has both SnapLineType.None and an empty point, which is
			// exactly what IsEmpty tests.
			Empty = new SnapPoint(SnapLineType.None, SnapDirection.Both, Point.Empty);
		}

		/// <summary>
		/// Creates a new instance of <see cref="SnapPoint" />.
		/// </summary>
		public SnapPoint(SnapLineType snapLineType, SnapDirection snapDirection, PointF point)
			: this(snapLineType, point)
		{
			// The explicit direction is honoured only when it is Both; any other value falls back
			// to the direction derived from the line type.
			if (snapDirection == SnapDirection.Both)
				_snapDirection = snapDirection;
		}

		internal SnapPoint(SnapLineType snapLineType, PointF reportPoint)
		{
			// The CenterLine flag is masked off so a centre line still gets the direction of its
			// base bound type.
			var type = snapLineType & ~SnapLineType.CenterLine;
			// Left and right bounds are reported as Horizontal and every other type as Vertical;
			// callers rely on this mapping.
			if (type == SnapLineType.BoundLeft || type == SnapLineType.BoundRight)
				_snapDirection = SnapDirection.Horizontal;
			else
				_snapDirection = SnapDirection.Vertical;
			_snapLineType = snapLineType;
			_point = reportPoint;
		}

		/// <summary>
		/// Gets the horizontal coordinate of the snap line.
		/// </summary>
		public float X
		{
			get { return _point.X; }
		}

		/// <summary>
		/// Gets the vertical coordinate of the snap line.
		/// </summary>
		public float Y
		{
			get { return _point.Y; }
		}

		/// <summary>
		/// Gets <see cref="SnapDirection" />.
		/// </summary>
		/// <returns>
		/// If snap line is horizontal, returns <see cref="SnapDirection.Horizontal" />.
		/// If it is vertical, returns <see cref="SnapDirection.Vertical" />.
		/// Otherwise, returns <see cref="SnapDirection.Both" />.
		/// </returns>
		public SnapDirection SnapDirection
		{
			get { return _snapDirection; }
		}

		/// <summary>
		/// Gets <see cref="SnapLineType" />.
		/// </summary>
		public SnapLineType SnapLineType
		{
			get { return _snapLineType; }
		}

		/// <summary>
		/// Converts SnapPoint to PointF.
		/// </summary>
		/// <param name="snapPoint">Source object.</param>
		public static explicit operator PointF(SnapPoint snapPoint)
		{
			return snapPoint._point;
		}

		/// <summary>
		/// Returns a string representation.
		/// </summary>
		/// <returns>
		/// A string representing the object.
		/// </returns>
		public override string ToString()
		{
			return string.Format("Point (x= {0}; y = {1})", _point.X, _point.Y);
		}

        /// <summary>
		/// Gets a value indicating whether this <see cref="SnapPoint"/> is empty.
		/// </summary>
		public bool IsEmpty
		{
			// A point at the origin with a real line type is not empty.
			get { return _point.IsEmpty && _snapLineType == SnapLineType.None; }
		}

        /// <summary>
        /// Gets a section index for this <see cref="SnapPoint"/>.
        /// </summary>
        internal int SectionIndex { get; private set; }

        /// <summary>
        /// Sets a section index.
        /// </summary>
        internal SnapPoint SetSectionIndex(int index)
        {
            // Instances are immutable; each modifier returns a copy and carries SectionIndex over
            // explicitly.
            return new SnapPoint(_snapLineType, _snapDirection, _point)
            {
                SectionIndex = index
            };
        }

	    internal SnapPoint AddSnapLineType(SnapLineType type)
	    {
            return new SnapPoint(_snapLineType | type, _snapDirection, _point)
            {
                SectionIndex = this.SectionIndex
            };
	    }

        public SnapPoint Move(SizeF delta)
        {
            // Example: a point at (100, 50) moved by (10, -5) ends up at (110, 45) with unchanged
            // type and direction.
            return new SnapPoint(this._snapLineType, this._snapDirection, this._point + delta)
            {
                SectionIndex = this.SectionIndex
            };
        }
    }

    /// <summary>
    /// Represents the result of a snap calculation.
    /// </summary>
    internal struct SnapResult
    {
        /// <summary>
        /// Horizontal snap point.
        /// </summary>
        public readonly SnapPoint HorizontalSnapPoint;

        /// <summary>
        /// Horizontal delta between snap point and hit test point.
        /// </summary>
        public readonly float HorizontalDelta;

        /// <summary>
        /// Vertical snap point.
        /// </summary>
        public readonly SnapPoint VerticalSnapPoint;

        /// <summary>
        /// Vertical delta between snap point and hit test point.        
        /// </summary>
        public readonly float VerticalDelta;

        internal SnapResult(SnapPoint horizontalSnapPoint, float horizontalDelta, SnapPoint verticalSnapPoint, float verticalDelta)
        {
            HorizontalSnapPoint = horizontalSnapPoint;
            HorizontalDelta = horizontalDelta;
            VerticalSnapPoint = verticalSnapPoint;
            VerticalDelta = verticalDelta;
        }
    }
}
