/*
 * Table-size picker built as a flat list of Cell objects, one per column and row position.
 * Changing MaximumColumnCount or MaximumRowCount rebuilds Cells through UpdatePages. Each Cell
 * keeps its owner and calls back into it. Setting a cell's Highlight to true makes UpdateHighlight
 * mark the rectangle from the origin to that cell and update HintText. Any change of a cell's
 * Selected makes Select store the one-based size and raise the bubbling Selected event.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [DesignTimeVisible(false)]
    public class GridSizeEditor : Control
    {
        #region HintText Dependency Property
        /// <summary>
        /// Changed only by UpdateHighlight through the private setter, for example "3 x 2 Table".
        /// </summary>
        public static readonly DependencyProperty HintTextProperty =
            DependencyProperty.Register("HintText", typeof (string), typeof (GridSizeEditor),
                                        new PropertyMetadata(String.Empty));

        public string HintText
        {
            get { return (string) GetValue(HintTextProperty); }
            private set { SetValue(HintTextProperty, value); }
        }
        #endregion

        #region MaximumRowCount Dependency Property
        public static readonly DependencyProperty MaximumRowCountProperty =
            DependencyProperty.Register("MaximumRowCount", typeof (int), typeof (GridSizeEditor),
                                        new PropertyMetadata(0, OnMaximumRowCountChanged));

        public int MaximumRowCount
        {
            get { return (int) GetValue(MaximumRowCountProperty); }
            set { SetValue(MaximumRowCountProperty, value); }
        }

        /// <summary>
        /// Both count callbacks rebuild the whole Cells list from the new value and the other
        /// property's current value.
        /// </summary>
        private static void OnMaximumRowCountChanged(DependencyObject dependencyObject,
                                                     DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var control = (GridSizeEditor) dependencyObject;
            int newValue = (int) dependencyPropertyChangedEventArgs.NewValue;
            UpdatePages(control.MaximumColumnCount, newValue, control);
        }
        #endregion

        #region MaximumColumnCount Dependency Property
        public static readonly DependencyProperty MaximumColumnCountProperty =
            DependencyProperty.Register("MaximumColumnCount", typeof (int), typeof (GridSizeEditor),
                                        new PropertyMetadata(0, OnMaximumColumnCountChanged));

        public int MaximumColumnCount
        {
            get { return (int) GetValue(MaximumColumnCountProperty); }
            set { SetValue(MaximumColumnCountProperty, value); }
        }

        private static void OnMaximumColumnCountChanged(DependencyObject dependencyObject,
                                                        DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var control = (GridSizeEditor) dependencyObject;
            int newValue = (int) dependencyPropertyChangedEventArgs.NewValue;
            UpdatePages(newValue, control.MaximumRowCount, control);
        }
        #endregion

        #region SelectedRowCount Dependency Property
        /// <summary>
        /// Holds the row count chosen last, one-based; within this class only Select writes it, the
        /// same as SelectedColumnCount.
        /// </summary>
        public static readonly DependencyProperty SelectedRowCountProperty =
            DependencyProperty.Register("SelectedRowCount", typeof (int), typeof (GridSizeEditor),
                                        new PropertyMetadata(0));

        public int SelectedRowCount
        {
            get { return (int) GetValue(SelectedRowCountProperty); }
            set { SetValue(SelectedRowCountProperty, value); }
        }
        #endregion

        #region SelectedColumnCount Dependency Property
        public static readonly DependencyProperty SelectedColumnCountProperty =
           DependencyProperty.Register("SelectedColumnCount", typeof(int), typeof(GridSizeEditor),
                                       new PropertyMetadata(0));

        public int SelectedColumnCount
        {
            get { return (int)GetValue(SelectedColumnCountProperty); }
            set { SetValue(SelectedColumnCountProperty, value); }
        }
        #endregion

        #region Selected Routed Event
        /// <summary>
        /// Bubbling, so ancestors of the editor can handle it as well as the editor itself.
        /// </summary>
        public static readonly RoutedEvent SelectedEvent =
            EventManager.RegisterRoutedEvent("Selected", RoutingStrategy.Bubble, typeof(RoutedEventHandler),
                                             typeof(GridSizeEditor));

        public event RoutedEventHandler Selected
        {
            add { AddHandler(SelectedEvent, value); }
            remove { RemoveHandler(SelectedEvent, value); }
        }

        private void RaiseSelectedEvent()
        {
            var args = new RoutedEventArgs(SelectedEvent);
            RaiseEvent(args);
        }
        #endregion

        /// <summary>
        /// Column and row arrive already one-based from the cell. The counts are stored before the
        /// event is raised, so handlers read the new size.
        /// </summary>
        private void Select(int column, int row)
        {
            SelectedColumnCount = column;
            SelectedRowCount = row;
            RaiseSelectedEvent();
        }

        /// <summary>
        /// Cells are added column by column, each column listing all its rows: 2 columns and 3 rows
        /// give (0,0),(0,1),(0,2),(1,0),(1,1),(1,2). If either count is zero or negative the list
        /// stays empty, so with both defaults at zero, both maximums must be set before any cell
        /// exists.
        /// </summary>
        private static void UpdatePages(int columnCount, int rowCount, GridSizeEditor gridSizeEditor)
        {
            gridSizeEditor.Cells.Clear();

            for(var column = 0; column < columnCount; column++)
            {
                for(var row = 0; row < rowCount; row++)
                {
                    gridSizeEditor.Cells.Add(new Cell(gridSizeEditor) { Column = column, Row = row });
                }
            }
        }

        /// <summary>
        /// A DependencyObject so its Highlight, IsHighlighted and Selected values can take part in
        /// bindings and triggers. It keeps the editor that created it in order to call
        /// UpdateHighlight and Select.
        /// </summary>
        public class Cell : DependencyObject
        {
            private readonly GridSizeEditor _owner;

            public Cell(GridSizeEditor owner)
            {
                _owner = owner;
            }
            
            public int Column { get; set; }
            
            public int Row { get; set; }

            #region Highlight Dependency Property
            public static readonly DependencyProperty HighlightProperty =
                DependencyProperty.Register("Highlight", typeof (bool), typeof (Cell),
                                            new PropertyMetadata(false, PropertyChangedCallback));

            private static void PropertyChangedCallback(DependencyObject dependencyObject,
                                                        DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
            {
                var cell = (Cell) dependencyObject;
                // Only a change to true reacts. UpdateHighlight sets every Highlight back to
                // false, which runs this callback again with false and stops there, and leaves
                // Highlight ready to fire on the next true.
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
            #endregion

            #region IsHighlighted Dependency Property
            /// <summary>
            /// The computed highlight state written by UpdateHighlight; unlike Highlight it has no
            /// callback.
            /// </summary>
            public static readonly DependencyProperty IsHighlightedProperty =
                DependencyProperty.Register("IsHighlighted", typeof (bool), typeof (Cell), new PropertyMetadata(false));

            public bool IsHighlighted
            {
                get { return (bool) GetValue(IsHighlightedProperty); }
                set { SetValue(IsHighlightedProperty, value); }
            }
            #endregion

            #region Selected Dependency Property
            public static readonly DependencyProperty SelectedProperty =
                DependencyProperty.Register("Selected", typeof (bool), typeof (Cell),
                                            new PropertyMetadata(false, OnSelectedChanged));

            /// <summary>
            /// Runs on every change, true or false: cell (0,0) selects a 1 x 1 size and cell (2,1)
            /// selects 3 columns by 2 rows.
            /// </summary>
            private static void OnSelectedChanged(DependencyObject dependencyObject,
                                                  DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
            {
                var cell = (Cell) dependencyObject;
                cell._owner.Select(cell.Column + 1, cell.Row + 1);
            }

            public bool Selected
            {
                get { return (bool) GetValue(SelectedProperty); }
                set { SetValue(SelectedProperty, value); }
            }
            #endregion
        }

        /// <summary>
        /// Cleared and refilled by UpdatePages; observable, so collection-change listeners see the
        /// rebuild.
        /// </summary>
        public ObservableCollection<Cell> Cells { get; set; }

        public GridSizeEditor()
        {
            DefaultStyleKey = typeof(GridSizeEditor);
            Cells = new ObservableCollection<Cell>();
        }

        /// <summary>
        /// Marks every cell up to and including the given zero-based column and row. For (2,1), the
        /// six cells with column 0–2 and row 0–1 are highlighted and HintText becomes "3 x 2
        /// Table".
        /// </summary>
        private void UpdateHighlight(int column, int row)
        {
            foreach (var cell in Cells)
            {
                cell.IsHighlighted = (cell.Row <= row) && (cell.Column <= column);
                cell.Highlight = false;
            }
            HintText = string.Format("{0} x {1} Table", column + 1, row + 1);
        }
    }
}
