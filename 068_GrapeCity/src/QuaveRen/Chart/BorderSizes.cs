namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Defines the widths of the borders of a rectangle. Used with the <see cref="ICustomBorderDrawer"/> objects.
	/// </summary>    
	public sealed class BorderSizes
	{
		private float _left, _right, _top, _bottom;
		/// <summary>
		/// Initializes a new instance of the BorderSizes class.
		/// </summary>
		public BorderSizes()
		{
		}

		/// <summary>
		/// Initializes a new instance of the BorderSizes class.
		/// </summary>
		/// <param name="left">Left border width.</param>
		/// <param name="right">Right border width.</param>
		/// <param name="top">Top border width.</param>
		/// <param name="bottom">Bottom border width.</param>
		public BorderSizes(float left, float right, float top, float bottom)
		{
			// Widths are stored as given, with no check for negative or NaN values, and the
			// parameterless constructor leaves all four at zero.
			_left = left;
			_right = right;
			_top = top;
			_bottom = bottom;
		}

		/// <summary>
		/// Gets or sets the left border width.
		/// </summary>
		public float Left
		{
			get { return _left; }
			set { _left = value; }
		}

		/// <summary>
		/// Gets or sets the right border width.
		/// </summary>
		public float Right
		{
			get { return _right; }
			set { _right = value; }
		}

		/// <summary>
		/// Gets or sets the top border width.
		/// </summary>
		public float Top
		{
			get { return _top; }
			set { _top = value; }
		}

		/// <summary>
		/// Gets or sets the bottom border width.
		/// </summary>
		public float Bottom
		{
			get { return _bottom; }
			set { _bottom = value; }
		}

		internal Rendering.LayoutMetrics ToNativeSizes()
		{
			// Each side is copied to its own LayoutMetrics field (bottom, left, right, top), so
			// changing either side's field order does not need a matching change here.
			return new Rendering.LayoutMetrics{Bottom = Bottom, Left = Left, Right = Right, Top = Top};
		}
	}
}
