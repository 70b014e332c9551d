/*
 * Wraps a WinForms DataGridView so it can be themed and so it keeps the user's view when its data
 * is replaced. The constructor takes a map from column name to header text and alignment. As
 * columns are generated, only those named in the map stay visible and get their header settings.
 * GetElements gives the theme engine color setters for the grid surface, the cells, the selection
 * and the headers. UpdateView saves column widths, the scroll row and the current cell, rebinds,
 * and restores them in a finally block, so restoring runs even when the new source is null or
 * binding throws.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    /// <summary>
    /// Header text and header alignment applied to a generated column whose Name matches this
    /// entry's key in the visibility map.
    /// </summary>
    internal sealed class ColumnDisplayInfo
    {
        public DataGridViewContentAlignment Alignment { get; set; }
        public string HeaderText { get; set; }
    }

    internal sealed class ThemedDataGridView : DataGridView, IColorableControl
    {
        /// <summary>
        /// The constructor stores the caller's dictionary itself, so entries the caller adds or
        /// removes later affect columns added after that.
        /// </summary>
        private readonly Dictionary<string, ColumnDisplayInfo> _visibleColumns;
        /// <summary>
        /// Keyed by column name rather than index, so widths survive the columns being regenerated
        /// on rebind. Entries are overwritten but never removed, so a width comes back whenever a
        /// column of that name reappears.
        /// </summary>
        private readonly Dictionary<string, int> _visibleColumnsWidth = new Dictionary<string, int>();
        /// <summary>
        /// Both indexes at -1 mean no cell is remembered, and RestoreSelectedCell then does
        /// nothing.
        /// </summary>
        private int _selectedCellColumnIndex = -1;
        private int _selectedCellRowIndex = -1;
        /// <summary>
        /// Index of the first displayed row before rebinding, or -1 if no row was shown.
        /// </summary>
        private int _scrollPosition;

        public ThemedDataGridView(Dictionary<string, ColumnDisplayInfo> visibleColumns)
        {
            RowHeadersVisible = false;
            MultiSelect = false;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            AllowUserToResizeRows = false;
            _visibleColumns = visibleColumns;
        }

        public IEnumerable<ColorableElement> GetElements()
        {
            // A disposed grid yields no elements, so the theme engine touches none of its
            // properties.
            if (IsDisposed)
                return Enumerable.Empty<ColorableElement>();

            // Header visual styles must be off, or the ColumnHeadersDefaultCellStyle colors set
            // below would not show.
            EnableHeadersVisualStyles = false;
            ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;

            return new[]
            {
                new ColorableElement()
                {
                    ControlType = ControlType.PreviewerBackgroundColorable,
                    ElementType = ElementType.Background,
                    ApplyColor = color => BackgroundColor = color
                },
                new ColorableElement()
                {
                    ControlType = ControlType.PreviewerBackgroundColorable,
                    ElementType = ElementType.Text,
                    ApplyColor = color => ForeColor = color
                },
                new ColorableElement()
                {
                    ControlType = ControlType.PreviewerBackgroundColorable,
                    ElementType = ElementType.Border,
                    ApplyColor = color => GridColor = color
                },
                new ColorableElement()
                {
                    ControlType = ControlType.ListBoxColorable,
                    ElementType = ElementType.Background,
                    ApplyColor = color =>
                    {
                        DefaultCellStyle.BackColor = color;
                    }
                },
                new ColorableElement()
                {
                    ControlType = ControlType.ListBoxColorable,
                    ElementType = ElementType.Text,
                    ApplyColor = color =>
                    {
                        DefaultCellStyle.ForeColor = color;
                    }
                },
                new ColorableElement()
                {
                    ControlType = ControlType.ListBoxSelectedItemColorable,
                    ElementType = ElementType.Background,
                    ApplyColor = color =>
                    {
                        DefaultCellStyle.SelectionBackColor = color;
                    }
                },
                new ColorableElement()
                {
                    ControlType = ControlType.ListBoxSelectedItemColorable,
                    ElementType = ElementType.Text,
                    ApplyColor = color =>
                    {
                        DefaultCellStyle.SelectionForeColor = color;
                    }
                },
                new ColorableElement()
                {
                    ControlType = ControlType.ListBoxRowColorable,
                    ElementType = ElementType.Background,
                    ApplyColor = color =>
                    {
                        ColumnHeadersDefaultCellStyle.BackColor = color;
                    }
                },
                new ColorableElement()
                {
                    ControlType = ControlType.ListBoxRowColorable,
                    ElementType = ElementType.Text,
                    ApplyColor = color =>
                    {
                        ColumnHeadersDefaultCellStyle.ForeColor = color;
                    }
                }
            };
        }

        /// <summary>
        /// The grid has no themed children; all its coloring goes through its own elements.
        /// </summary>
        public IEnumerable<IColorableControl> GetChildControls() => Enumerable.Empty<IColorableControl>();

        public System.Action<IColorableControl> ReApplyColors { get; set; }
        protected override void OnCurrentCellDirtyStateChanged(System.EventArgs e)
        {
            base.OnCurrentCellDirtyStateChanged(e);
            // A checkbox edit otherwise stays uncommitted until the cell is left. BeginInvoke
            // defers the commit until this event has finished, so the new value reaches the data
            // at once.
            if (Columns[CurrentCell.ColumnIndex].CellType == typeof(DataGridViewCheckBoxCell) && IsCurrentCellDirty) 
                BeginInvoke(new System.Action(() => CommitEdit(DataGridViewDataErrorContexts.Commit)));
        }

        protected override void OnColumnAdded(DataGridViewColumnEventArgs e)
        {
            base.OnColumnAdded(e);
            var column = e.Column;
            // Any generated column whose name is not a key in the map is hidden, whatever the data
            // source contains.
            column.Visible = _visibleColumns.ContainsKey(column.Name);
            if (!column.Visible)
                return;
            column.HeaderText = _visibleColumns[column.Name].HeaderText;
            column.HeaderCell.Style.Alignment = _visibleColumns[column.Name].Alignment;
        }

        private void SaveVisibleColumnsWidth()
        {
            // Only columns on screen are saved, so a column scrolled out of view horizontally
            // keeps its earlier saved width.
            foreach (var column in Columns.Cast<DataGridViewColumn>().Where(column => column.Visible && column.Displayed))
            {
                _visibleColumnsWidth[column.Name] = column.Width;
            }
        }

        private void SaveScrollPosition()
        {
            _scrollPosition = FirstDisplayedScrollingRowIndex;
        }

        private void RestoreScrollPosition()
        {
            // Restores only when the new data shows a row, and only to an index inside the new row
            // count. For example, a saved index of 40 with 10 new rows leaves the scroll where
            // binding put it.
            if (FirstDisplayedScrollingRowIndex >= 0)
            {
                if (_scrollPosition < 0 || _scrollPosition >= Rows.Count)
                    return;

                FirstDisplayedScrollingRowIndex = _scrollPosition;
            }
        }

        private void RestoreVisibleColumnsWidth()
        {
            foreach (var column in Columns.Cast<DataGridViewColumn>().Where(column => column.Visible))
            {
                if (!_visibleColumnsWidth.ContainsKey(column.Name))
                    continue;

                column.Width = _visibleColumnsWidth[column.Name];
            }
        }

        private void SaveSelectedCell()
        {
            if (CurrentCell != null)
            {
                _selectedCellColumnIndex = CurrentCell.ColumnIndex;
                _selectedCellRowIndex = CurrentCell.RowIndex;
            }
            else
            {
                _selectedCellColumnIndex = _selectedCellRowIndex = -1;
            }
        }

        private void RestoreSelectedCell()
        {
            // A saved position that no longer fits is skipped. For example, saved row 5 with only
            // 3 rows gives Rows.Count - 1 = 2 < 5, so nothing is selected.
            if (_selectedCellRowIndex == -1 || _selectedCellColumnIndex == -1 || Rows.Count - 1 < _selectedCellRowIndex || Columns.Count - 1 < _selectedCellColumnIndex)
                return;
            var cell = Rows[_selectedCellRowIndex].Cells[_selectedCellColumnIndex];
            // CurrentCell can only be set to a visible cell. A cell in a hidden column is still
            // marked selected without becoming current.
            if (cell.Visible)
                CurrentCell = cell;
            cell.Selected = true;
        }

        internal void UpdateView(object dataSource)
        {
            try
            {
                SaveVisibleColumnsWidth();
                SaveScrollPosition();
                SaveSelectedCell();
                // Clearing the source first drops the old generated columns and rows, so the new
                // source regenerates them through OnColumnAdded with visibility and headers
                // applied again.
                DataSource = null;

                if (dataSource == null)
                    return;

                DataSource = dataSource;
            }
            finally
            {
                RestoreVisibleColumnsWidth();
                RestoreScrollPosition();
                RestoreSelectedCell();
            }
        }

        /// <summary>
        /// Suppresses the focus rectangle drawn around the current cell.
        /// </summary>
        protected override bool ShowFocusCues => false;
    }
}
