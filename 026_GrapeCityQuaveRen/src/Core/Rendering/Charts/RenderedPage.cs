/*
 * Holds the size, numbering, margins and three layout sections of one finished page, and computes
 * a fixed-height evaluation strip on it. The header, body and footer are not set by the
 * constructor; they stay unset until SetSections is called.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GclSize = GrapeCity.QuaveRen.Layout.Size<int>;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class RenderedPage : ILayoutPage
    {
        private readonly int _leftMargin;
        private readonly int _topMargin;
        private readonly int _rightMargin;
        private readonly int _bottomMargin;

        public int GroupIndex { get; private set; }
        public int ThemeIndex { get; private set; }
        public int OriginalPageNumber { get; private set; }
        public int PageNumber { get; private set; }
        public bool IsLastInDocument { get; private set; }
        public ILayoutArea BodyArea { get; private set; }
        public float Width { get; private set; }
        public float Height { get; private set; }
        public ILayoutArea Header { get; private set; }
        public ILayoutArea Footer { get; private set; }

        /// <summary>
        /// Takes zero-based page indexes and stores them as one-based numbers, so index 0 becomes
        /// page 1.
        /// </summary>
        public RenderedPage(
            GclSize size,
            int originalPageIndex, int pageIndex,
            int groupIndex, int themeIndex,
            int leftMargin, int topMargin, int rightMargin, int bottomMargin, bool isLastinDosument)
        {
            OriginalPageNumber = originalPageIndex + 1;
            PageNumber = pageIndex + 1;
            IsLastInDocument = isLastinDosument;
            GroupIndex = groupIndex;
            ThemeIndex = themeIndex;
            Width = size.Width;
            Height = size.Height;
            this._leftMargin = leftMargin;
            this._topMargin = topMargin;
            this._rightMargin = rightMargin;
            this._bottomMargin = bottomMargin;
        }

        /// <summary>
        /// The strip is always 720 high. For Bottom, top is Height plus the top and bottom margins
        /// minus 1440: Height 15840 with margins of 1440 each gives 17280. Any other position uses
        /// 360, and a top at or below 0 becomes 0. Width shrinks by 1036800 and left moves by half
        /// of that; if less than 2880 remains, as for Width 12240, the strip uses the full Width
        /// and starts at the left margin or 0.
        /// </summary>
        public RectangleF CalculateEvaluationBounds(bool includePageMargins = true, EvalPosition evalPosition = EvalPosition.Bottom)
        {
            float top;
            switch (evalPosition)
            {
                case EvalPosition.Bottom:
                    top = Height + (includePageMargins ? (_topMargin + _bottomMargin) : 0) - 1440f; break;
                default:
                    top = 360f;
                    break;
            }
            if (top <= 0)
                top = 0;
            float left = (includePageMargins ? this._leftMargin : 0) + 518400f;
            float width = Width - 1036800f;
            if (width < 2880f)
            {
                width = Width;
                left = includePageMargins ? this._leftMargin : 0;
            }
            return new RectangleF(left, top, width, 720f);
        }

        /// <summary>
        /// Requires exactly three sections, read in order as header, body and footer; a null or
        /// wrong-length array throws before any property changes.
        /// </summary>
        public void SetSections(ILayoutSection[] sections)
        {
            if (sections == null)
                throw new System.ArgumentNullException("sections");
            if (sections.Length != 3)
                throw new System.ArgumentException(string.Format("Expected 3 page sections got {0}", sections.Length), "sections");
            Header = sections[0];
            BodyArea = sections[1];
            Footer = sections[2];
        }
    }
}
