using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	/// <summary>
	/// Page layout data.
	/// </summary>
	internal struct PageLayoutItem
	{
		#region Fields.

#if DEBUG
		/// <summary>
		/// Физический номер страницы.
		/// </summary>
		public readonly int PageIndex;
		/// <summary>
		/// Координаты страницы на листе.
		/// </summary>
		public readonly Rect Rect;
		/// <summary>
		/// Размеры страницы.
		/// </summary>
		public readonly Size PageSize;
		/// <summary>
		/// Угол отображения страницы.
		/// </summary>
		public readonly int Rotate;
#else // DEBUG
		public readonly int PageIndex;
		public readonly Rect Rect;
		public readonly Size PageSize;
		public readonly int Rotate;
#endif // DEBUG

		#endregion Fields.

		#region Construction.

		public PageLayoutItem(int pageIndex, Size pageSize, Rect rc, int rotate) : this()
		{
			PageIndex = pageIndex;
			Rect = rc;
			PageSize = pageSize;
			rotate %= 4;
			if (rotate < 0)
				rotate += 4;
			Rotate = rotate;
		}

		public PageLayoutItem(int pageIndex, Rect rc) : this()
		{
			PageIndex = pageIndex;
			Rect = rc;
			PageSize = Size.Empty;
			Rotate = 0;
		}

		public PageLayoutItem(int pageIndex, Size pageSize) : this()
		{
			PageIndex = pageIndex;
			Rect = Rect.Empty;
			PageSize = pageSize;
			Rotate = 0;
		}

		#endregion Construction.
		public PageLayoutItem RotateBy(int rotate)
		{
			return rotate == 0 ? this : new PageLayoutItem(PageIndex, PageSize, Rect, Rotate + rotate);
		}

		public PageLayoutItem SetRect(Rect rect) => new PageLayoutItem(PageIndex, PageSize, rect, Rotate);

		#region Overrides.

		/// <inheritdoc/>
		public override int GetHashCode() => PageIndex;

		/// <inheritdoc/>
		public override string ToString()
		{
			return $"i = {PageIndex}, Size = {PageSize}, Rect = {Rect}, rot = {Rotate}";
		}

		#endregion Overrides.
	}
}
