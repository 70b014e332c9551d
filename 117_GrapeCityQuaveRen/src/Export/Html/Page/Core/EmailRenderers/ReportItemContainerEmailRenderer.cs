/*
 * Defines the cell blocks that the e-mail renderers place report items into. Region is a rectangle
 * of table cells given by its first and last column and row, plus an IsSpanned flag. ItemRegion
 * pairs a Region with the layout area that fills it, or with null for a region that has no item.
 */
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Export.Html.Page.Core;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.EmailRenderers
{
    internal struct ItemRegion
    {
        private readonly ILayoutArea _reportItem;
        private Region _region;

        public ItemRegion(Region region, ILayoutArea reportItem)
        {
            _reportItem = reportItem;
            _region = region;
        }

        public ItemRegion(Region region)
            : this(region, null)
        {
        }

        public ILayoutArea LayoutArea => _reportItem;

        /// <summary>
        /// Region is a struct, so its IsSpanned flag can be changed only on a copy read from this
        /// property, which must then be assigned back.
        /// </summary>
        public Region Region
        {
            get { return _region; }
            set { _region = value; }
        }
    }

    internal struct Region
    {
        private readonly int _lastColumn;
        private readonly int _lastRow;
        private readonly int _firstRow;
        private readonly int _firstColumn;
        private bool _isSpanned;

        /// <summary>
        /// Arguments come column first and then row, for the first cell and then for the last cell.
        /// IsSpanned starts false.
        /// </summary>
        public Region(int firstColumn, int firstRow, int lastColumn, int lastRow)
        {
            _firstRow = firstRow;
            _firstColumn = firstColumn;
            _lastRow = lastRow;
            _lastColumn = lastColumn;
            _isSpanned = false;
        }

        public int LastRow
        {
            get { return _lastRow; }
        }

        public int LastColumn
        {
            get { return _lastColumn; }
        }

        public int FirstRow
        {
            get { return _firstRow; }
        }

        public int FirstColumn
        {
            get { return _firstColumn; }
        }

        public bool IsSpanned
        {
            get { return _isSpanned; }
            set { _isSpanned = value; }
        }
    }
}
