using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Represents user defined border area sizes.
	/// </summary>
	public sealed class BorderSizes
	{
		private float left;
		private float right;
		private float top;
		private float bottom;

		/// <summary>
		/// Initializes a new instance of the <see cref="BorderSizes" /> class.
		/// </summary>
		public BorderSizes()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BorderSizes" /> class.
		/// </summary>
		/// <param name="left">Left border size.</param>
		/// <param name="right">Right border size.</param>
		/// <param name="top">Top border size.</param>
		/// <param name="bottom">Bottom border size.</param>
		public BorderSizes(float left, float right, float top, float bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		/// <summary>
		/// Gets or sets left border size.
		/// </summary>
		public float Left
		{
			get { return left; }
			set { left = value; }
		}

		/// <summary>
		/// Gets or sets right border size.
		/// </summary>
		public float Right
		{
			get { return right; }
			set { right = value; }
		}

		/// <summary>
		/// Gets or sets top border size.
		/// </summary>
		public float Top
		{
			get { return top; }
			set { top = value; }
		}

		/// <summary>
		/// Gets or sets bottom border size.
		/// </summary>
		public float Bottom
		{
			get { return bottom; }
			set { bottom = value; }
		}

		internal Chart.Core.BorderSizes GetCoreBorderSizes()
		{
			return new Core.BorderSizes
			{
				Bottom = Bottom,
				Left = Left,
				Right = Right,
				Top = Top
			};
		}
	}
}
