/*
 * A rectangle on one page. It is empty when the page index is negative or the bounds are empty, so
 * Empty, on page 0 with an empty rectangle, is empty.
 */
namespace GrapeCity.Viewer.Common.Model
{
	public struct Frame
	{
		public static readonly Frame Empty = new Frame(0, Rect.Empty);

		public Frame(int pageIndex, Rect frame)
			: this()
		{
			PageIndex = pageIndex;
			Bounds = frame;
		}

		public int PageIndex { get; private set; }

		public Rect Bounds { get; private set; }

		public bool IsEmpty
		{
			get { return PageIndex < 0 || Bounds.IsEmpty; }
		}
	}
}
