/*
 * Lets the user pick a table size from a grid of cells. The editor builds one Cell for each column
 * and row up to MaximumColumnCount by MaximumRowCount, and keeps them in Cells for the template to
 * show. Each Cell holds its owner; when a cell's Highlight turns true, the owner marks every cell
 * at or above and left of it as IsHighlighted and writes a hint such as "3 x 2 Table". When a
 * cell's Selected changes, the owner stores one-based column and row counts and raises the
 * bubbling Selected event.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public class GridSizeEditor : Control
    {
        /// <summary>
        /// Written only by UpdateHighlight; it stays empty until some cell's Highlight turns true.
        /// </summary>
        public static readonly DependencyProperty HintTextProperty =
            DependencyProperty.Register("HintText", typeof (string), typeof (GridSizeEditor),
                                        new PropertyMetadata(string.Empty));

        /// <summary>
        /// Each change to either maximum rebuilds Cells; both default to 0, so there are no cells
        /// until both are positive.
        /// </summary>
        public static readonly DependencyProperty MaximumRowCountProperty = DependencyProperty.Register(
            "MaximumRowCount", typeof (int), typeof (GridSizeEditor),
            new PropertyMetadata(0, OnMaximumRowCountChanged));

        public static readonly DependencyProperty MaximumColumnCountProperty = DependencyProperty.Register(
            "MaximumColumnCount", typeof (int), typeof (GridSizeEditor),
            new PropertyMetadata(0, OnMaximumColumnCountChanged));

        /// <summary>
        /// One-based counts written by Select, so choosing the cell at column 0, row 0 gives 1 and
        /// 1.
        /// </summary>
        public static readonly DependencyProperty SelectedRowCountProperty = DependencyProperty.Register(
            "SelectedRowCount", typeof (int), typeof (GridSizeEditor), new PropertyMetadata(0));

        public static readonly DependencyProperty SelectedColumnCountProperty = DependencyProperty.Register(
            "SelectedColumnCount", typeof (int), typeof (GridSizeEditor), new PropertyMetadata(0));

        /// <summary>
        /// Bubbles up the element tree after both selected counts have been written.
        /// </summary>
        public static readonly RoutedEvent SelectedEvent =
            EventManager.RegisterRoutedEvent("Selected", RoutingStrategy.Bubble, typeof (RoutedEventHandler),
                                             typeof (GridSizeEditor));

        public GridSizeEditor()
        {
            DefaultStyleKey = typeof(GridSizeEditor);
            // UpdatePages clears and refills this same collection rather than replacing it, so
            // anything bound to it sees the changes.
            Cells = new ObservableCollection<Cell>();
        }

        public string HintText
        {
            get { return (string)GetValue(HintTextProperty); }
            private set { SetValue(HintTextProperty, value); }
        }

        private static void OnMaximumRowCountChanged(DependencyObject dependencyObject,
                                                     DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var gridSizeEditor = (GridSizeEditor) dependencyObject;
            var maximumRowCount = (int) dependencyPropertyChangedEventArgs.NewValue;
            // The callback runs after only one maximum has changed, so the other is read from the
            // editor's current value.
            UpdatePages(gridSizeEditor.MaximumColumnCount, maximumRowCount, gridSizeEditor);
        }

        public int MaximumRowCount
        {
            get { return (int) GetValue(MaximumRowCountProperty); }
            set { SetValue(MaximumRowCountProperty, value); }
        }

        private static void OnMaximumColumnCountChanged(DependencyObject dependencyObject,
                                                        DependencyPropertyChangedEventArgs
                                                            dependencyPropertyChangedEventArgs)
        {
            var gridSizeEditor = (GridSizeEditor)dependencyObject;
            var maximumColumnCount = (int)dependencyPropertyChangedEventArgs.NewValue;
            UpdatePages(maximumColumnCount, gridSizeEditor.MaximumRowCount, gridSizeEditor);
        }

        public int MaximumColumnCount
        {
            get { return (int)GetValue(MaximumColumnCountProperty); }
            set { SetValue(MaximumColumnCountProperty, value); }
        }

        public int SelectedRowCount
        {
            get { return (int) GetValue(SelectedRowCountProperty); }
            set { SetValue(SelectedRowCountProperty, value); }
        }

        public int SelectedColumnCount
        {
            get { return (int) GetValue(SelectedColumnCountProperty); }
            set { SetValue(SelectedColumnCountProperty, value); }
        }

        public event RoutedEventHandler Selected
        {
            add { AddHandler(SelectedEvent, value); }
            remove { RemoveHandler(SelectedEvent, value); }
        }

        /// <summary>
        /// One grid square: a zero-based Column and Row set when UpdatePages creates it, plus flags
        /// whose callbacks report to the owner.
        /// </summary>
        public class Cell : DependencyObject
        {
            public static readonly DependencyProperty HighlightProperty = DependencyProperty.Register(
                "Highlight", typeof (bool), typeof (Cell), new PropertyMetadata(false, PropertyChangedCallback));

            /// <summary>
            /// Set by the owner: true when this cell lies within the highlighted rectangle.
            /// </summary>
            public static readonly DependencyProperty IsHighlightedProperty = DependencyProperty.Register(
                "IsHighlighted", typeof (bool), typeof (Cell), new PropertyMetadata(false));

            public static readonly DependencyProperty SelectedProperty = DependencyProperty.Register("Selected",
                                                                                                     typeof (bool),
                                                                                                     typeof (Cell),
                                                                                                     new PropertyMetadata(
                                                                                                         false,
                                                                                                         OnSelectedChanged));
            /// <summary>
            /// The editor that created this cell; both change callbacks reach shared state through
            /// it.
            /// </summary>
            private readonly GridSizeEditor _owner;

            public Cell(GridSizeEditor owner)
            {
                _owner = owner;
            }

            public int Column { get; set; }

            public int Row { get; set; }

            /// <summary>
            /// Only a change to true acts. The owner then resets every Highlight to false, which
            /// re-enters here with false and does nothing, so Highlight acts as a one-shot trigger.
            /// </summary>
            private static void PropertyChangedCallback(
                DependencyObject dependencyObject, DependencyPropertyChangedEventArgs
                                                       dependencyPropertyChangedEventArgs)
            {
                var cell = (Cell) dependencyObject;
                if ((bool) dependencyPropertyChangedEventArgs.NewValue)
                {
                    cell._owner.UpdateHighlight(cell.Column, cell.Row);
                }
            }

            public bool Highlight
            {
                get { return (bool) GetValue(HighlightProperty); }
                set { SetValue(HighlightProperty, value); }
            }

            public bool IsHighlighted
            {
                get { return (bool) GetValue(IsHighlightedProperty); }
                set { SetValue(IsHighlightedProperty, value); }
            }

            /// <summary>
            /// Fires on any change, true or false, and turns the zero-based position into counts:
            /// the cell at column 2, row 1 selects a 3 by 2 size.
            /// </summary>
            private static void OnSelectedChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
            {
                var cell = (Cell)dependencyObject;
                cell._owner.Select(cell.Column + 1, cell.Row + 1);
            }

            public bool Selected
            {
                get { return (bool) GetValue(SelectedProperty); }
                set { SetValue(SelectedProperty, value); }
            }
        }

        private void RaiseSelectedEvent()
        {
            var eventArgs = new RoutedEventArgs(SelectedEvent);
            RaiseEvent(eventArgs);
        }

        /// <summary>
        /// Writes both counts before raising Selected, so handlers read the new size.
        /// </summary>
        private void Select(int column, int row)
        {
            SelectedColumnCount = column;
            SelectedRowCount = row;
            RaiseSelectedEvent();
        }

        /// <summary>
        /// Rebuilds in column-major order: with 3 columns and 2 rows it adds
        /// (0,0),(0,1),(1,0),(1,1),(2,0),(2,1). A count of zero or less leaves the collection
        /// empty.
        /// </summary>
        private static void UpdatePages(int columnCount, int rowCount, GridSizeEditor gridSizeEditor)
        {
            gridSizeEditor.Cells.Clear();
            for (var column = 0; column < columnCount; column++)
            {
                for (var row = 0; row < rowCount; row++)
                {
                    gridSizeEditor.Cells.Add(new Cell(gridSizeEditor) { Column = column, Row = row });
                }
            }
        }

        public ObservableCollection<Cell> Cells { get; set; }

        /// <summary>
        /// With column 1 and row 2, every cell whose Column is at most 1 and whose Row is at most 2
        /// is highlighted, and the hint becomes "2 x 3 Table".
        /// </summary>
        private void UpdateHighlight(int column, int row)
        {
            foreach (var cell in Cells)
            {
                cell.IsHighlighted = cell.Row <= row && cell.Column <= column;
                // Resetting the flag lets a later true on the same cell fire the callback again.
                cell.Highlight = false;
            }

            HintText = string.Format("{0} x {1} Table", column + 1, row + 1);
        }
    }
}
