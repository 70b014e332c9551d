/*
 * Holds one page's index, size, placement rectangle and quarter-turn rotation as an immutable
 * value. RotateBy and SetRect return new copies built through the full constructor, so the
 * rotation is normalized again each time.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
	/// <summary>
	/// PageLayoutItem.
	/// </summary>
	internal struct PageLayoutItem
	{
		/// <summary>
		/// pageIndex.
		/// </summary>
		public readonly int PageIndex;
		/// <summary>
		/// rect.
		/// </summary>
		public readonly GrapeCity.Viewer.Common.Rect Rect;
		/// <summary>
		/// pageSize.
		/// </summary>
		public readonly GrapeCity.Viewer.Common.Size PageSize;
		/// <summary>
		/// rotate.
		/// </summary>
		public readonly int Rotate;

		public PageLayoutItem(int pageIndex, GrapeCity.Viewer.Common.Size pageSize, GrapeCity.Viewer.Common.Rect rc, int rotate)
		{
			PageIndex = pageIndex;
			Rect = rc;
			PageSize = pageSize;
			// Keeps the rotation in 0..3. The C# remainder keeps the sign, so -1 stays -1 here and
			// becomes 3 on the next line.
			rotate %= 4;
			if (rotate < 0) rotate += 4;
			Rotate = rotate;
		}

		public PageLayoutItem(int pageIndex, GrapeCity.Viewer.Common.Rect rc)
		{
			PageIndex = pageIndex;
			Rect = rc;
			PageSize = GrapeCity.Viewer.Common.Size.Empty;
			Rotate = 0;
		}

		public PageLayoutItem(int pageIndex, GrapeCity.Viewer.Common.Size pageSize)
		{
			PageIndex = pageIndex;
			Rect = GrapeCity.Viewer.Common.Rect.Empty;
			PageSize = pageSize;
			Rotate = 0;
		}

		/// <summary>
		/// RotateBy.
		/// </summary>
		public PageLayoutItem RotateBy(int rotate)
		{
			// A zero turn returns this value unchanged. Otherwise the sum is normalized, for
			// example 3 + 2 = 5 becomes 1.
			if (rotate != 0)
				return new PageLayoutItem(PageIndex, PageSize, Rect, Rotate + rotate);
			return this;
		}

		/// <summary>
		/// SetRect.
		/// </summary>
		public PageLayoutItem SetRect(GrapeCity.Viewer.Common.Rect rect)
		{
			return new PageLayoutItem(PageIndex, PageSize, rect, Rotate);
		}
	}
}
