/*
 * Holds four padding sides as floats, with Width and Height as the summed horizontal and vertical
 * sides. The two-argument constructor mirrors sides, so Padding2(2, 5) gives Top 2, Right 5,
 * Bottom 2, Left 5, Width 10 and Height 4.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal struct Padding2
	{
		private readonly float _left;
		private readonly float _top;
		private readonly float _right;
		private readonly float _bottom;

		public Padding2(float padding) : this(padding, padding, padding, padding) { }
		public Padding2(float topBottom, float leftRight) : this(topBottom, leftRight, topBottom, leftRight) { }
		public Padding2(float top, float right, float bottom, float left)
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
		public float Width => _left + _right;
		public float Height => _top + _bottom;
	}
}
