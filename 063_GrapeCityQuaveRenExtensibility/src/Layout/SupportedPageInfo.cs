/*
 * Describes a page's integer width, height and four margins; only the width can change after
 * construction, through SetWidth.
 */
namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	public sealed class SupportedPageInfo
	{
		#region Fields
		private int width;
		private int height;
		private int topMargin;
		private int leftMargin;
		private int rightMargin;
		private int bottomMargin;
		#endregion

		#region Constructors
		/// <summary>
		/// Margins default to zero.
		/// </summary>
		public SupportedPageInfo(int width, int height)
			: this(width, height, 0, 0, 0, 0)
		{
		}

		/// <summary>
		/// Takes margins as left, top, right, bottom, unlike the field order; the assignments map
		/// each by name, so positional callers must follow this order.
		/// </summary>
		public SupportedPageInfo(int width, int height, int leftMargin, int topMargin, int rightMargin, int bottomMargin)
		{
			this.height = height;
			this.width = width;
			this.topMargin = topMargin;
			this.leftMargin = leftMargin;
			this.rightMargin = rightMargin;
			this.bottomMargin = bottomMargin;
		}
		#endregion

		#region Properties

		public int Width
		{
			get
			{
				return width;
			}
		}

		public void SetWidth(int value)
		{
			width = value;
		}

		public int Height
		{
			get
			{
				return height;
			}
		}

		public int TopMargin
		{
			get
			{
				return topMargin;
			}
		}

		public int LeftMargin
		{
			get
			{
				return leftMargin;
			}
		}

		public int RightMargin
		{
			get
			{
				return rightMargin;
			}
		}

		public int BottomMargin
		{
			get
			{
				return bottomMargin;
			}
		}
		#endregion
	}
}
