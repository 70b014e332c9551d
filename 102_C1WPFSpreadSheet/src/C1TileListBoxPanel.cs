/*
 * Lays items out as equal-sized tiles in a grid. In Vertical orientation, items fill rows of
 * _columnsCount tiles left to right; in Horizontal, they fill columns of _columnsCount tiles top
 * to bottom. MeasureOverride recomputes that count from the ScrollViewer viewport before the base
 * measure. CalculateExtentSize, ArrangeOverride and GetIndexAt all use the count, so measuring has
 * to happen first for their results to match the viewport. Tile size is MeasureSize, or
 * EstimatedItemSize along any dimension where MeasureSize is infinite.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace C1.WPF.SpreadSheet
{
    #region Renamed
    /// <summary>
    /// Represents a panel that arranges its child items as tiles in rows and columns.
    /// </summary>
    public class C1TileListBoxPanel : C1ListViewerPanel
    {
        /// <summary>
        /// Tiles per row in Vertical orientation or per column in Horizontal. It never drops below
        /// 1, which keeps the divisions and modulo in layout valid.
        /// </summary>
        private int _columnsCount = 1;

        #region Properties

        private double ActualItemWidth
        {
            get { return double.IsInfinity(MeasureSize.Width) ? EstimatedItemSize.Width : MeasureSize.Width; }
        }

        private double ActualItemHeight
        {
            get { return double.IsInfinity(MeasureSize.Height) ? EstimatedItemSize.Height : MeasureSize.Height; }
        }

        /// <summary>
        /// Number of visible columns, given the available space
        /// </summary>
        public int VisibleColumnsCount
        {
            get { return _columnsCount; }
        }
        #endregion

        #region Public
        public override int GetIndexAt(Point point)
        {
            int count = Owner.Items.Count;

            point = new Point(point.X - Padding.Left, point.Y - Padding.Top);

            // Padding is removed first: with padding 10, tiles 100 by 50, four columns and point
            // (250, 130), the row is 2 and the column 2, giving index 10 in Vertical orientation.
            int _row = (int)Math.Floor(point.Y / ActualItemHeight);
            int _column = (int)Math.Floor(point.X / ActualItemWidth);

            if (Orientation == Orientation.Vertical)
            {
                // A column past the last one is pulled back to the last, and the result is clamped
                // to the item range, so an empty list yields 0.
                return Math.Max(0, Math.Min(count - 1, _row * _columnsCount + Math.Min(_columnsCount - 1, _column)));
            }
            else
            {
                return Math.Max(0, Math.Min(count - 1, _column * _columnsCount + Math.Min(_columnsCount - 1, _row)));
            }
        }


        #endregion

        #region Overrides & Methods

        protected override Size CalculateExtentSize()
        {
            int itemsCount = Owner.Items.Count;

            Size size;

            if (Orientation == Orientation.Vertical)
            {
                // Ten items in four columns need ceil(2.5) = 3 rows, so the extent height is three
                // tiles plus padding.
                size = new Size(ActualItemWidth * _columnsCount, ActualItemHeight * Math.Ceiling((double)itemsCount / _columnsCount));
            }
            else
            {
                size = new Size(ActualItemWidth * Math.Ceiling((double)itemsCount / _columnsCount), ActualItemHeight * _columnsCount);
            }
            return new Size(size.Width + Padding.Left + Padding.Right, size.Height + Padding.Top + Padding.Bottom);
        }


        protected override Size MeasureOverride(Size availableSize)
        {
            if (Owner == null) return default(Size);
            if (Orientation == Orientation.Vertical)
            {
                // A viewport width of 500 with padding 10 on each side and tiles 100 wide gives
                // floor(480 / 100) = 4 columns.
                _columnsCount = Math.Max(1, (int)Math.Floor((ScrollViewer.ActualWidth - (Padding.Left + Padding.Right)) / ActualItemWidth));
            }
            else
            {
                _columnsCount = Math.Max(1, (int)Math.Floor((ScrollViewer.ActualHeight - (Padding.Top + Padding.Bottom)) / ActualItemHeight));
            }
            return base.MeasureOverride(availableSize);
        }

        /// <summary>
        /// Left empty, so nothing is done for an item after it is measured.
        /// </summary>
        protected override void AfterItemMeasure(int index, Size desiredSize)
        {
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            int _index, _row, _column;
            Point _point;

            foreach (UIElement element in this.Children)
            {
                _index = GeneratorForPanel.IndexFromContainer(element);

                if (Orientation == Orientation.Vertical)
                {
                    // In Vertical orientation, index 9 with four columns lands in row 2, column 1.
                    // Horizontal swaps the roles, so the count becomes the number of rows.
                    _row = (int)Math.Floor((double)_index / _columnsCount);
                    _column = _index % _columnsCount;
                }
                else
                {
                    _row = _index % _columnsCount;
                    _column = (int)Math.Floor((double)_index / _columnsCount);
                }

                _point = ConvertToLayoutCoordinates(
                    new Point(Padding.Left + _column * ActualItemWidth,
                        Padding.Top + _row * ActualItemHeight));

                // Each tile is arranged at exactly the tile size, regardless of its own desired
                // size.
                element.Arrange(new Rect(_point,
                                         new Point(_point.X + ActualItemWidth, _point.Y + ActualItemHeight)));
            }
            return finalSize;
        }

        #endregion
    }
    #endregion
}
