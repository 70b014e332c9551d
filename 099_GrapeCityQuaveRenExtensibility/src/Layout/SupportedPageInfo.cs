/*
 * Holds a page's width, height and four margins as integers; the two-argument constructor sets
 * every margin to zero, and after construction only the width can change, through SetWidth.
 */
namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	public sealed class SupportedPageInfo
	{
		private int width, height;
		private int topMargin,leftMargin,rightMargin, bottomMargin;


		public SupportedPageInfo(int width, int height)
			: this( width, height, 0, 0, 0, 0)
		{
		}

		/// <summary>
		/// Margins are taken in left, top, right, bottom order.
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

		public int Width => width;


		public void SetWidth(int value)
		{
			width = value;
		}


		public int Height => height;


		public int TopMargin => topMargin;

		public int LeftMargin => leftMargin;

		public int RightMargin => rightMargin;

		public int BottomMargin => bottomMargin;


	}
}
