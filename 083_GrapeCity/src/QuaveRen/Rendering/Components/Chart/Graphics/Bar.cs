// Moved unchanged out of ImageMap.cs (an other version of 124's built ImageMap/ShapeArea): the chart
// engine's world box, which 124 names and no 124 file holds.
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	internal struct Bar
	{
		/// <summary>
		/// The width of the bar.
		/// </summary>
		private int width;

		/// <summary>
		/// The height of the bar.
		/// </summary>
		private int height;

		/// <summary>
		/// The depth of the bar.
		/// </summary>
		private int depth;

		/// <summary>
		/// Gets or sets the width of the bar.
		/// </summary>
		/// <value>The width of the bar.</value>
		public int Width
		{
			get => width;
			set => width = value;
		}

		/// <summary>
		/// Gets or sets the height of the bar.
		/// </summary>
		/// <value>The height of the bar.</value>
		public int Height
		{
			get => height;
			set => height = value;
		}

		/// <summary>
		/// Gets or sets the depth of the bar.
		/// </summary>
		/// <value>The depth of the bar.</value>
		public int Depth
		{
			get => depth;
			set => depth = value;
		}

		public Bar(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		/// <summary>
		/// Empty only when all three sizes are zero.
		/// </summary>
		public bool IsEmpty => width == 0 && height == 0 && depth == 0;

		public static readonly Bar Empty = new Bar(0, 0, 0);
	}
}
