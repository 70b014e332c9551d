namespace GrapeCity.QuaveRen.Design.ArDesigner.SnapLines
{
    /// <summary>
    /// Distances in report units used for snap purposes.
    /// </summary>
    internal struct SnapDistance
    {
        /// <summary>
        /// Default snap distance.
        /// </summary>
        public static readonly SnapDistance Default;
        
        /// <summary>
        /// Applied equally on all four sides, so a point snaps when the dragged item comes within
        /// 0.05 report units of it in any direction.
        /// </summary>
        private const float DefaultSnapDistance = 0.05f;

        private readonly float _left;
        private readonly float _top;
        private readonly float _right;
        private readonly float _bottom;

        /// <summary>
        /// Built in the static constructor so Default is ready before any snap point reads its
        /// SnapDistance.
        /// </summary>
        static SnapDistance()
        {
            Default = new SnapDistance(DefaultSnapDistance, DefaultSnapDistance, DefaultSnapDistance, DefaultSnapDistance);
        }

        /// <summary>
        /// Initializes <see cref="SnapDistance"/>.
        /// </summary>
        internal SnapDistance(float left, float top, float right, float bottom)
        {
            // Values are stored as given; nothing checks that they are positive, so callers supply
            // the side lengths they want.
            _left = left;
            _top = top;
            _right = right;
            _bottom = bottom;
        }

        /// <summary>
        /// Left part of area around specified snap point.
        /// </summary>
        public float Left => _left;

        /// <summary>
        /// Top part of area around specified snap point.
        /// </summary>
        public float Top => _top;

        /// <summary>
        /// Right part of area around specified snap point.
        /// </summary>
        public float Right => _right;

        /// <summary>
        /// Bottom part of area around specified snap point.
        /// </summary>
        public float Bottom => _bottom;
    }
}
