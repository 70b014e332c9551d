/*
 * Lays out children in a single row or column, pairing each child by index with a LineDefinition
 * whose GridLength decides its share of the line. Measure and arrange both start from the list
 * built by Pairs. They first give non-star entries their child's desired size along the line, then
 * split the remaining space among star entries in proportion to their weights. Reverse flips the
 * pair order so the first child ends up at the far end. Changing Orientation or Reverse, or
 * adding, removing or replacing definitions, invalidates measure.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

namespace C1.WPF.SpreadSheet
{
    public class C1LinePanel : Panel
    {
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(C1LinePanel), new PropertyMetadata(Orientation.Horizontal, OnAnyPropertyChanged));
        public Orientation Orientation
        {
            get { return (Orientation)this.GetValue(OrientationProperty); }
            set { this.SetValue(OrientationProperty, value); }
        }

        public static readonly DependencyProperty ReverseProperty =
            DependencyProperty.Register("Reverse", typeof(bool), typeof(C1LinePanel), new PropertyMetadata(false, OnAnyPropertyChanged));
        public bool Reverse
        {
            get { return (bool)this.GetValue(ReverseProperty); }
            set { this.SetValue(ReverseProperty, value); }
        }

        /// <summary>
        /// Add, remove and replace operations raise CollectionChanged, which the constructor turns
        /// into a re-measure; assigning Length on an entry already in the list raises nothing here.
        /// </summary>
        ObservableCollection<LineDefinition> _lineDefinitions = new ObservableCollection<LineDefinition>();
        public C1LinePanel()
        {
            _lineDefinitions.CollectionChanged += (s, e) => InvalidateMeasure();
        }

        public Collection<LineDefinition> LineDefinitions { get { return _lineDefinitions; } }

        private static void OnAnyPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((C1LinePanel)(object)sender).InvalidateMeasure();
        }

        private class Trace
        {
            /// <summary>
            /// The body is empty, so the checks in Pairs have no effect at run time.
            /// </summary>
            public static void Assert(bool b)
            {
            }
        }

        private struct ChildLength
        {
            public UIElement Child;
            public GridLength Length;
        }

        /// <summary>
        /// Builds one entry per line definition, with child j taken from Children[j]. Definitions
        /// beyond the child count get a null child, and children beyond the definition count are
        /// never measured or arranged. For example, 3 children and 2 definitions yield 2 entries.
        /// Reversing happens after pairing, so each child keeps its own definition.
        /// </summary>
        private List<ChildLength> Pairs()
        {
            Trace.Assert(Children.Count <= _lineDefinitions.Count);
            Trace.Assert(!_lineDefinitions.Any(x => x.Length.IsAbsolute));

            var pairs = new List<ChildLength>();
            for (int i = Children.Count, j = 0; j < _lineDefinitions.Count; j++)
            {
                pairs.Add(new ChildLength
                {
                    Child = j < i ? Children[j] : null,
                    Length = _lineDefinitions[j].Length
                });
            }
            if (Reverse)
                pairs.Reverse();
            return pairs;
        }

        /// <summary>
        /// First pass: non-star children are measured with unbounded length along the line.
        /// otherSpace sums their lengths, and width tracks the largest cross-axis size of any
        /// child.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            var pairs = Pairs();
            double width = 0;
            double otherSpace = 0;

            // measure auto length cells and count space
            foreach (var pair in pairs)
            {
                var child = pair.Child;
                if (child == null)
                    continue;
                var gridLength = pair.Length;
                if (gridLength.IsStar)
                    continue;
                // Auto
                if (Orientation == Orientation.Vertical)
                {
                    child.Measure(new Size(availableSize.Width, double.PositiveInfinity));
                    otherSpace += child.DesiredSize.Height;
                    width = Math.Max(width, child.DesiredSize.Width);
                }
                else
                {
                    child.Measure(new Size(double.PositiveInfinity, availableSize.Height));
                    otherSpace += child.DesiredSize.Width;
                    width = Math.Max(width, child.DesiredSize.Height);
                }
            }

            // sum weight of star length cells
            var starSum = 0.0;
            // Star weights are summed even for entries with no child, so those entries still take
            // their share out of the space left for stars.
            foreach (var pair in pairs)
            {
                var gridLength = pair.Length;
                if (!gridLength.IsStar)
                    continue;

                starSum += gridLength.Value;
            }

            // Leftover space along the line is clamped at zero when non-star children already fill
            // or overflow it.
            var starSpace = Math.Max(0, (Orientation == Orientation.Vertical ? availableSize.Height : availableSize.Width) - otherSpace);

            double ownSpace = 0;
            foreach (var pair in pairs)
            {
                var child = pair.Child;
                if (child == null)
                    continue;
                var gridLength = pair.Length;
                if (!gridLength.IsStar)
                    continue;

                // Each star child's length is its weight's fraction of the leftover: starSpace 300
                // with weights 1 and 2 (starSum 3) gives 100 and 200.
                double length = starSpace * gridLength.Value / starSum;
                if (Orientation == Orientation.Vertical)
                {
                    child.Measure(new Size(availableSize.Width, length));
                    ownSpace += child.DesiredSize.Height;
                    width = Math.Max(width, child.DesiredSize.Width);
                }
                else
                {
                    child.Measure(new Size(length, availableSize.Height));
                    ownSpace += child.DesiredSize.Width;
                    width = Math.Max(width, child.DesiredSize.Height);
                }
            }
            // The size along the line is the sum of the children's desired lengths, capped at the
            // available size; the cross size is the widest child.
            if (Orientation == Orientation.Vertical)
                return new Size(width, Math.Min(availableSize.Height, otherSpace + ownSpace));
            else
                return new Size(Math.Min(availableSize.Width, otherSpace + ownSpace), width);
        }

        /// <summary>
        /// Reuses each child's DesiredSize from the last measure pass instead of measuring again,
        /// so its results depend on MeasureOverride having run.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            var pairs = Pairs();
            double otherSpace = 0;

            // count auto length cells
            foreach (var pair in pairs)
            {
                var child = pair.Child;
                if (child == null)
                    continue;
                var gridLength = pair.Length;
                if (gridLength.IsStar)
                    continue;
                // Auto
                    if (Orientation == Orientation.Vertical)
                    otherSpace += child.DesiredSize.Height;
                else
                    otherSpace += child.DesiredSize.Width;
            }

            // sum weigth of star cells
            double starSum = 0;
            foreach (var pair in pairs)
            {
                var gridLength = pair.Length;
                if (!gridLength.IsStar)
                    continue;

                starSum += gridLength.Value;
            }

            var starSpace = Math.Max(0, (Orientation == Orientation.Vertical ? finalSize.Height : finalSize.Width) - otherSpace);

            double ownSpace = 0;
            foreach (var pair in pairs)
            {
                var child = pair.Child;
                var gridLength = pair.Length;

                double length = 0;
                if (gridLength.IsStar)
                    length = starSpace * gridLength.Value / starSum;
                else if (child != null)
                {
                    // A non-star child is clipped to the space still left: with finalSize.Height
                    // 100, ownSpace 80 and a desired height of 50, it gets 20.
                    if (Orientation == Orientation.Vertical)
                        length = Math.Min(child.DesiredSize.Height, finalSize.Height - ownSpace);
                    else
                        length = Math.Min(child.DesiredSize.Width, finalSize.Width - ownSpace);
                }
                // Since this check comes before ownSpace grows, an entry without a child takes no
                // room in the line, though its weight was counted in starSum.
                if (child == null)
                    continue;

                if (Orientation == Orientation.Vertical)
                    child.Arrange(new Rect(0, ownSpace, finalSize.Width, length));
                else
                    child.Arrange(new Rect(ownSpace, 0, length, finalSize.Height));

                // Children are placed back to back, each starting where the previous one ended.
                ownSpace += length;
            }

            return finalSize;
        }
    }

    /// <summary>
    /// Holds one GridLength for a slot in a C1LinePanel; a new instance has the default GridLength,
    /// which is not a star length.
    /// </summary>
    public class LineDefinition
    {
        GridLength length;
        public GridLength Length { get { return length; } set { length = value; } }
    }
}
