/*
 * Turns a sparkline axis into drawing elements. The constructor resets the axis. LayoutLabels then
 * asks GetLabels for one colored rectangle per visible point and GetConnector for the marker line,
 * mirrors both horizontally when SheetOptions.DateAxis is set, and adds them to the container
 * offset by the bounds origin. Subclasses change what is drawn through the virtual LayoutLabels,
 * IsLabelVisible and padding members.
 */
using GrapeCity.Documents.Excel.Drawing;
using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal abstract class LabelLayoutBase
    {
        private readonly SparklineAxisBase axis;
        internal Workbook book;
        /// <summary>
        /// RefreshLayout runs in this base constructor, before any subclass constructor body.
        /// </summary>
        internal LabelLayoutBase(SparklineAxisBase axis, Workbook book)
        {
            this.axis = axis;
            this.book = book;
            this.RefreshLayout();
        }

        public SparklineStyle SheetOptions
        {
            get
            {
                return axis.Source;
            }
            set
            {
                axis.Source = value;
            }
        }
        public SparklineAxisBase Source
        {
            get
            {
                return axis;
            }
        }
        internal void RefreshLayout()
        {
            axis.Reset();
        }

        /// <summary>
        /// Mirrors across the vertical center line of size: with a width of 100, a rect at X 10
        /// that is 20 wide moves to X 70.
        /// </summary>
        internal DoubleRect FlipRect(DoubleRect rect, DoubleSize size)
        {   
            DoubleRect result = rect;
            if (this.SheetOptions.DateAxis)
            {
                result.X = size.Width - result.X - result.Width;
            }
            return result;
        }
        /// <summary>
        /// Mirrors both ends of a line the same way; a null line is ignored.
        /// </summary>
        internal void FlipLine(BorderLine line, DoubleSize size)
        {
            if (this.SheetOptions.DateAxis && line != null)
            {
                line.StartX = size.Width - line.StartX;
                line.EndX = size.Width - line.EndX;
            }
        }
        internal virtual void LayoutLabels(DrawingContainer container, DoubleRect bounds, DoubleRect? clip)
        {
            DoubleSize size = new DoubleSize(bounds.Width, bounds.Height);
            List<BackgroundFill> labels = this.GetLabels(size);
            if (labels != null)
            {
                foreach (BackgroundFill label in labels)
                {
                    DoubleRect labelBounds = label.Bounds;
                    // Each label keeps only the middle three quarters of its width, so a rect 40
                    // wide at X 0 becomes X 5 with width 30, before it is mirrored and offset.
                    DoubleRect flipped = this.FlipRect(new DoubleRect(labelBounds.X + labelBounds.Width / 8d, labelBounds.Y, labelBounds.Width * 3d / 4d, labelBounds.Height), size);
                    container.Elements.Add(new BackgroundFill(new DoubleRect(bounds.X + flipped.X, bounds.Y + flipped.Y, flipped.Width, flipped.Height), label.Fill, clip));
                }
            }
            BorderLine connector = GetConnector(size);
            if (connector != null)
            {
                this.FlipLine(connector, size);
                double width = Math.Abs(connector.EndX - connector.StartX);
                double height = Math.Abs(connector.EndY - connector.StartY);
                // Absolute values are never negative, so the line is added unless a difference is
                // NaN.
                if (width >= 0d && height >= 0d)
                {
                    container.Elements.Add(new LineShape(new DoublePoint(bounds.X + connector.StartX, bounds.Y + connector.StartY), new DoublePoint(bounds.X + connector.EndX, bounds.Y + connector.EndY)));
                }
            }
        }

        /// <summary>
        /// Returns null for infinite sizes and otherwise a list that may be empty. A point outside
        /// the axis range is skipped only when IsLabelVisible is false, and this class returns
        /// true. A point with no format color gets no label, and a null value always passes the
        /// range check.
        /// </summary>
        internal List<BackgroundFill> GetLabels(DoubleSize size)
        {
            if (!double.IsInfinity(size.Width) && !double.IsInfinity(size.Height))
            {
                List<BackgroundFill> labels = new List<BackgroundFill>();
                // The minimum is stored as lowerBound and the maximum as upperBound. Points count
                // as out of range by comparison against these two values.
                double lowerBound = axis.ResolveMinimum();
                double upperBound = axis.ResolveMaximum();
                foreach (int index in axis.VisibleIndexes)
                {
                    double? value = axis.GetValue(index);
                    if (value.HasValue && (value.Value < lowerBound || value.Value > upperBound))
                    {
                        if (!this.IsLabelVisible())
                        {
                            continue;
                        }
                    }
                    DoubleRect barBounds = axis.GetBarBounds(index, size);
                    ExcelColor? color = axis.GetPointFormat(index);
                    if (color.HasValue)
                    {
                        labels.Add(new BackgroundFill(barBounds, book.GetFontInfo(color.Value), null));
                    }
                }
                return labels;
            }
            return null;
        }

        internal virtual bool IsLabelVisible()
        {
            return true;
        }

        /// <summary>
        /// Sets Zoom to 1 and rebuilds the marker for size before reading MarkerInfo, which is
        /// colored with SheetOptions.HighColor and may be null.
        /// </summary>
        internal BorderLine GetConnector(DoubleSize size)
        {
            axis.Zoom = 1d;
            axis.UpdateMarker(size);
            if (axis.MarkerInfo != null)
            {
                axis.MarkerInfo.Color = book.GetFontInfo(this.SheetOptions.HighColor);
            }
            return axis.MarkerInfo;
        }
        /// <summary>
        /// Default inset of 3 on each side; LeaderLineLayout widens all four.
        /// </summary>
        internal virtual double PaddingLeft
        {
            get
            {
                return 3d;
            }
        }

        internal virtual double PaddingTop
        {
            get
            {
                return 3d;
            }
        }

        internal virtual double PaddingRight
        {
            get
            {
                return 3d;
            }
        }

        internal virtual double PaddingBottom
        {
            get
            {
                return 3d;
            }
        }

        /// <summary>
        /// Delegates to the axis's InsetBounds.
        /// </summary>
        internal DoubleRect? FindCellAt(DoubleRect rect)
        {
            return axis.InsetBounds(rect);
        }
        /// <summary>
        /// These three expose the axis's visible indexes, numeric values and date values.
        /// </summary>
        internal List<int> RowIndices
        {
            get
            {
                return axis.VisibleIndexes;
            }
        }
        internal List<double?> RowHeights
        {
            get
            {
                return axis.NumericValues;
            }
        }
        internal List<DateTime?> ColumnDates
        {
            get
            {
                return axis.DateValues;
            }
        }
    }
}
