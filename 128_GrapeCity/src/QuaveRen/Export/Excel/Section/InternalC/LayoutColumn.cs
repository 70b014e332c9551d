/*
 * Holds one column of a sheet layout: its left edge and width, from which its right edge follows,
 * and the page items collected for that column.
 */
namespace GrapeCity.QuaveRen.Export.Excel.Section.InternalC
{
    class LayoutColumn
    {
        private PageItemCollection _pageItems;

        public LayoutColumn()
        {
            _pageItems = new PageItemCollection();
        }

        public LayoutColumn(float position, float width)
            : this()
        {
            Position = position;
            Width = width;
        }

        public PageItemCollection PageItems
        {
            get { return _pageItems; }
        }

        public float Position { get; set; }

        public float Width { get; set; }

        /// <summary>
        /// Computed on each read, so it follows any later change to Position or Width.
        /// </summary>
        public float Right
        {
            get { return Position + Width; }
        }
    }
}
