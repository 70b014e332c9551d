using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    /// <summary>
    /// Implements a control for selecting table dimensions with the mouse in the toolbar combo.
    /// </summary>
    [DesignTimeVisible(false)]
    public class GridSizeEditor : Control
    {
        /// <summary>Identifies the dependency property.</summary>
        public static readonly DependencyProperty HintTextProperty = DependencyProperty.Register(nameof(HintText), typeof(string), typeof(GridSizeEditor), new PropertyMetadata(string.Empty));

        /// <summary>Gets or sets the highlight hint text</summary>
        public string HintText
        {
            get { return (string)GetValue(HintTextProperty); }
            private set { SetValue(HintTextProperty, value); }
        }

        /// <summary>Identifies the dependency property.</summary>
        public static readonly DependencyProperty MaximumRowCountProperty = DependencyProperty.Register(nameof(MaximumRowCount), typeof(int), typeof(GridSizeEditor), new PropertyMetadata(0, OnMaximumRowCountChanged));

        private static void OnMaximumRowCountChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var gridSizeEditor = (GridSizeEditor)dependencyObject;
            var newValue = (int)dependencyPropertyChangedEventArgs.NewValue;
            // Rebuilds the cell list from the new row maximum and the current column maximum, so
            // setting both properties rebuilds it twice.
            UpdatePages(gridSizeEditor.MaximumColumnCount, newValue, gridSizeEditor);
        }

        /// <summary>Gets or sets the maximum number of rows</summary>
        public int MaximumRowCount
        {
            get { return (int)GetValue(MaximumRowCountProperty); }
            set { SetValue(MaximumRowCountProperty, value); }
        }

        /// <summary>Identifies the dependency property.</summary>
        public static readonly DependencyProperty MaximumColumnCountProperty = DependencyProperty.Register(nameof(MaximumColumnCount), typeof(int), typeof(GridSizeEditor), new PropertyMetadata(0, OnMaximumColumnCountChanged));

        private static void OnMaximumColumnCountChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var gridSizeEditor = (GridSizeEditor)dependencyObject;
            var newValue = (int)dependencyPropertyChangedEventArgs.NewValue;
            // The column maximum comes from the new value because the property itself may not be
            // readable yet inside the callback's argument order; the row maximum is read from the
            // control.
            UpdatePages(newValue, gridSizeEditor.MaximumRowCount, gridSizeEditor);
        }

        /// <summary>Gets or sets the maximum number of columns</summary>
        public int MaximumColumnCount
        {
            get { return (int)GetValue(MaximumColumnCountProperty); }
            set { SetValue(MaximumColumnCountProperty, value); }
        }

        /// <summary>Identifies the dependency property.</summary>
        public static readonly DependencyProperty SelectedRowCountProperty = DependencyProperty.Register(nameof(SelectedRowCount), typeof(int), typeof(GridSizeEditor), new PropertyMetadata(0));

        /// <summary>Gets or sets the selected row count</summary>
        public int SelectedRowCount
        {
            get { return (int)GetValue(SelectedRowCountProperty); }
            set { SetValue(SelectedRowCountProperty, value); }
        }

        /// <summary>Identifies the dependency property.</summary>
        public static readonly DependencyProperty SelectedColumnCountProperty = DependencyProperty.Register(nameof(SelectedColumnCount), typeof(int), typeof(GridSizeEditor), new PropertyMetadata(0));

        /// <summary>Gets or sets the selected column count</summary>
        public int SelectedColumnCount
        {
            get { return (int)GetValue(SelectedColumnCountProperty); }
            set { SetValue(SelectedColumnCountProperty, value); }
        }

        /// <summary>Identifies the <see cref="Selected"/> routed event.</summary>
        public static readonly RoutedEvent SelectedEvent =
            EventManager.RegisterRoutedEvent(nameof(Selected),
                                             RoutingStrategy.Bubble,
                                             typeof(RoutedEventHandler),
                                             typeof(GridSizeEditor));

        /// <summary>
        /// Occurs when a table dimensions was selected.
        /// </summary>
        public event RoutedEventHandler Selected
        {
            add { AddHandler(SelectedEvent, value); }
            remove { RemoveHandler(SelectedEvent, value); }
        }

        /// <summary>
        /// This method raises the <see cref="Selected"/> routed event
        /// </summary>
        private void RaiseSelectedEvent()
        {
            var newEventArgs = new RoutedEventArgs(SelectedEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Select the given column and row
        /// </summary>
        /// <param name="column"></param>
        /// <param name="row"></param>
        private void Select(int column, int row)
        {
            // Both counts are set before the event is raised, so handlers read the new row and
            // column counts together.
            SelectedColumnCount = column;
            SelectedRowCount = row;
            RaiseSelectedEvent();
        }

        /// <summary>
        /// Replaces every cell, dropping highlight and selection state. The cells are ordered
        /// column by column, so 3 columns and 2 rows give six cells in the order
        /// (0,0),(0,1),(1,0),(1,1),(2,0),(2,1). When either count is zero or negative, the list
        /// stays empty.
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

        /// <summary>
        /// Gets or sets the collection of cells
        /// </summary>
        public ObservableCollection<Cell> Cells { get; set; }

        /// <summary>
        /// Implements a cell of the <see cref="GridSizeEditor"/> control
        /// </summary>
        public class Cell : DependencyObject
        {
            private readonly GridSizeEditor _owner;

            /// <summary>
            /// Initializes a new instance of the <see cref="Cell"/>
            /// </summary>
            /// <param name="owner"></param>
            public Cell(GridSizeEditor owner)
            {
                _owner = owner;
            }

            /// <summary>Identifies the dependency property.</summary>
            public static readonly DependencyProperty HighlightProperty = DependencyProperty.Register(nameof(Highlight), typeof(bool), typeof(Cell), new PropertyMetadata(false, PropertyChangedCallback));

            /// <summary>Identifies the dependency property.</summary>
            public static readonly DependencyProperty IsHighlightedProperty = DependencyProperty.Register(nameof(IsHighlighted), typeof(bool), typeof(Cell), new PropertyMetadata(false));

            private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
            {
                var cell = (Cell)dependencyObject;

                // Highlight acts as a one-shot trigger: only a change to true does anything, and
                // UpdateHighlight resets it to false so the next trigger fires again.
                if ((bool)dependencyPropertyChangedEventArgs.NewValue == false)
                {
                    return;
                }

                cell._owner.UpdateHighlight(cell.Column, cell.Row);
            }

            /// <summary>
            /// Highlight the cell if row and columns point to it
            /// </summary>
            public bool Highlight
            {
                get { return (bool)GetValue(HighlightProperty); }
                set { SetValue(HighlightProperty, value); }
            }

            /// <summary>
            /// Set highlight of the cell
            /// </summary>
            public bool IsHighlighted
            {
                get { return (bool)GetValue(IsHighlightedProperty); }
                set { SetValue(IsHighlightedProperty, value); }
            }

            /// <summary>
            /// Gets or sets the column index
            /// </summary>
            public int Column { get; set; }

            /// <summary>
            /// Gets or sets the row index
            /// </summary>
            public int Row { get; set; }

            /// <summary>Identifies the dependency property.</summary>
            public static readonly DependencyProperty SelectedProperty = DependencyProperty.Register(nameof(Selected), typeof(bool), typeof(Cell), new PropertyMetadata(false, OnSelectedChanged));

            // ReSharper disable once UnusedParameter.Local
            private static void OnSelectedChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
            {
                var cell = (Cell)dependencyObject;
                // Cell indexes are zero-based but the selection is a count, so the cell at column
                // 1 and row 2 selects 2 columns by 3 rows.
                cell._owner.Select(cell.Column + 1, cell.Row + 1);
            }

            /// <summary>
            /// Gets or sets the selection state of the cell
            /// </summary>
            public bool Selected
            {
                get { return (bool)GetValue(SelectedProperty); }
                set { SetValue(SelectedProperty, value); }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridSizeEditor"/>
        /// </summary>
        public GridSizeEditor()
        {
            DefaultStyleKey = typeof(GridSizeEditor);
            Cells = new ObservableCollection<Cell>();
        }

        /// <summary>
        /// Update highlight for the given cell
        /// </summary>
        /// <param name="column"></param>
        /// <param name="row"></param>
        private void UpdateHighlight(int column, int row)
        {
            foreach (var cell in Cells)
            {
                // Highlights the rectangle from the top-left cell to the given cell. For example,
                // hovering over column 2 and row 1 lights 3 x 2 cells.
                cell.IsHighlighted = cell.Row <= row && cell.Column <= column;
                // Resetting the trigger re-enters PropertyChangedCallback, which returns early
                // because the new value is false, so this causes no recursion.
                cell.Highlight = false;
            }

            // The hint uses one-based counts with columns first, for example "3 x 2 Table" for
            // column index 2 and row index 1.
            HintText = $"{column + 1} x {row + 1} Table";
        }
    }
}
