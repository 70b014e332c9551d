namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	/// <summary>
	/// Value type holding four edge insets. The sums Width and Height give the total horizontal and
	/// vertical padding.
	/// </summary>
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
		/// For example, MapPadding(2, 5) gives top 2, right 5, bottom 2, left 5, so Width is 10 and
		/// Height is 4.
		/// </summary>
		public MapPadding(float topBottom, float leftRight)
			: this(topBottom, leftRight, topBottom, leftRight)
		{

		}

		/// <summary>
		/// Arguments run clockwise from the top: top, right, bottom, left.
		/// </summary>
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

		public float Width => _left + _right;
		public float Height => _top + _bottom;
	}
}
