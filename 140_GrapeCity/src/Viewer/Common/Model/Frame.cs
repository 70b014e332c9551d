/*
 * Pairs a page index with bounds on that page. A frame is empty when the index is negative or the
 * bounds are empty, so Empty counts as empty through its Rect.Empty bounds even though its page
 * index is 0.
 */
namespace GrapeCity.Viewer.Common.Model
{
    public struct Frame
    {
        public static readonly Frame Empty = new Frame(0, Rect.Empty);

        public Frame(int pageIndex, Rect frame)
        {
            this = new Frame {PageIndex = pageIndex, Bounds = frame};
        }

        public int PageIndex { get; private set; }

        public Rect Bounds { get; private set; }

        public bool IsEmpty
        {
            get { return this.PageIndex < 0 || this.Bounds.IsEmpty; }
        }
    }
}
