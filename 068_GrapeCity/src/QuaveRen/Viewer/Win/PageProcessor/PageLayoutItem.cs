/*
 * Immutable description of one placed page: its source index, size, target rectangle, and rotation
 * as a count reduced to 0..3. Changes go through RotateBy and SetRect, which return new values
 * instead of modifying this one.
 */
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
    internal struct PageLayoutItem
    {
        public readonly int PageIndex;
        public readonly Rect Rect;
        public readonly Size PageSize;
        public readonly int Rotate;

        public PageLayoutItem(int pageIndex, Size pageSize, Rect rc, int rotate)
        {
            PageIndex = pageIndex;
            Rect = rc;
            PageSize = pageSize;
            // C# remainder keeps the sign, so -1 gives -1, which is then lifted to 3; 5 gives 1.
            rotate = rotate % 4;
            if (rotate < 0)
                rotate += 4;
            Rotate = rotate;
        }

        public PageLayoutItem(int pageIndex, Rect rc)
        {
            PageIndex = pageIndex;
            Rect = rc;
            PageSize = Size.Empty;
            Rotate = 0;
        }

        public PageLayoutItem(int pageIndex, Size pageSize)
        {
            PageIndex = pageIndex;
            Rect = Rect.Empty;
            PageSize = pageSize;
            Rotate = 0;
        }

        public PageLayoutItem RotateBy(int rotate)
        {
            // Rotations add before normalising: Rotate 3 rotated by 2 becomes 5, stored as 1.
            return (rotate == 0) ? this : new PageLayoutItem(PageIndex, PageSize, Rect, Rotate + rotate);
        }

        public PageLayoutItem SetRect(Rect rect)
        {
            return new PageLayoutItem(PageIndex, PageSize, rect, Rotate);
        }

        public override int GetHashCode()
        {
            // The hash uses only the page index, while equality stays the default field-by-field
            // struct comparison.
            return PageIndex;
        }

        public override string ToString()
        {
            return string.Format("i = {0}, Size = {1}, Rect = {2}, rot = {3}", PageIndex, PageSize, Rect, Rotate);
        }
    }
}
