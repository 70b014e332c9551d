/*
 * Immutable value that places one source page on an output page through its index, size, target
 * rectangle and a rotation step. The full constructor reduces rotation into 0..3, and RotateBy and
 * SetRect return new copies built through it. Equality compares all four fields, while the hash
 * uses the page index alone. Equal items always share an index, so this hash stays consistent with
 * Equals.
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

#pragma warning disable RS0016 // Add public types and members to the declared API
#pragma warning disable RS0041 // Public members should not use oblivious types
#pragma warning disable RS0040 // Existing public members should not use oblivious types
        public PageLayoutItem(int pageIndex, Size pageSize, Rect rc, int rotate)
        {
            PageIndex = pageIndex;
            Rect = rc;
            PageSize = pageSize;
            // In C#, % keeps the sign of the dividend, so -1 % 4 is -1 and adding 4 gives 3.
            // Likewise 5 gives 1.
            rotate = rotate % 4;
            if (rotate < 0)
            {
                rotate += 4;
            }
            Rotate = rotate;
        }

        /// <summary>
        /// Leaves the size empty and the rotation at 0.
        /// </summary>
        public PageLayoutItem(int pageIndex, Rect rc)
        {
            PageIndex = pageIndex;
            Rect = rc;
            PageSize = Size.Empty;
            Rotate = 0;
        }

        /// <summary>
        /// Leaves the rectangle empty and the rotation at 0.
        /// </summary>
        public PageLayoutItem(int pageIndex, Size pageSize)
        {
            PageIndex = pageIndex;
            Rect = Rect.Empty;
            PageSize = pageSize;
            Rotate = 0;
        }

        public PageLayoutItem RotateBy(int rotate)
        {
            // Zero returns this item itself. Otherwise the sum is renormalized, so Rotate 3 plus 2
            // gives 1.
            return rotate == 0 ? this : new PageLayoutItem(PageIndex, PageSize, Rect, Rotate + rotate);
        }

        public PageLayoutItem SetRect(Rect rect)
        {
            return new PageLayoutItem(PageIndex, PageSize, rect, Rotate);
        }
#pragma warning restore RS0016 // Add public types and members to the declared API
#pragma warning restore RS0041 // Public members should not use oblivious types
#pragma warning restore RS0040 // Existing public members should not use oblivious types

        public override bool Equals(object obj)
        {
            if (!(obj is PageLayoutItem))
            {
                return false;
            }
            var p = (PageLayoutItem)obj;
            return PageIndex == p.PageIndex &&
                PageSize.Equals(p.PageSize) &&
                Rect.Equals(p.Rect) &&
                Rotate.Equals(p.Rotate);
        }

        public override int GetHashCode()
        {
            // Items for the same page hash alike even when their rectangles differ.
            return PageIndex;
        }

        public override string ToString()
        {
            return $"i = {PageIndex}, Size = {PageSize}, Rect = {Rect}, rot = {Rotate}";
        }
    }
}
