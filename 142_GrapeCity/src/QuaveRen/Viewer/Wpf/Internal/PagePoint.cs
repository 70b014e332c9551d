/*
 * Pairs a page index with a point on that page. A negative index, such as Empty's -1, marks the
 * empty value.
 */
namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
	using System.Drawing;

	internal struct PagePoint
	{
		public bool IsEmpty => PageIndex < 0;
		public PagePoint(int pageIndex, PointF point)
		{
			this = new PagePoint();
			PageIndex = pageIndex;
			Point = point;
		}
		public int PageIndex { get; private set; }
		public PointF Point { get; private set; }
		public static readonly PagePoint Empty = new PagePoint(-1, PointF.Empty);
	}
}
