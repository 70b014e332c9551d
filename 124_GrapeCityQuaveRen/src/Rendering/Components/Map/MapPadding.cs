/*
 * Immutable map padding per side; the constructors take one value for every side, a top/bottom and
 * left/right pair, or top, right, bottom, left in that order.
 */
namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal struct MapPadding
    {
        private readonly float _left;
        private readonly float _top;
        private readonly float _right;
        private readonly float _bottom;

        public MapPadding(float padding)
            : this(padding, padding, padding, padding)
        {
        }

        /// <summary>
        /// For example MapPadding(2, 5) yields top and bottom 2, left and right 5.
        /// </summary>
        public MapPadding(float topBottom, float leftRight)
            : this(topBottom, leftRight, topBottom, leftRight)
        {
        }

        public MapPadding(float top, float right, float bottom, float left)
        {
            _top = top;
            _right = right;
            _bottom = bottom;
            _left = left;
        }

        public float Left => _left;

        public float Top => _top;

        public float Right => _right;

        public float Bottom => _bottom;

        /// <summary>
        /// Total horizontal inset: with left 5 and right 5 this gives 10; Height sums top and
        /// bottom the same way.
        /// </summary>
        public float Width => _left + _right;

        public float Height => _top + _bottom;
    }
}
