/*
 * A DataGridView that shows only the columns named as keys in a descriptor dictionary, each with
 * its header text and alignment, and hands its colours to the theming code through
 * IColorableControl. UpdateView rebinds a data source while keeping the user's view. It records
 * column widths, the first displayed row and the current cell, then clears and resets DataSource,
 * which regenerates the columns through OnColumnAdded. In a finally block it applies the recorded
 * values wherever they still fit the new rows and columns. Check box edits are committed as soon
 * as the cell turns dirty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.DdrDesigner
{
	/// <summary>
	/// Display settings for one column, looked up by the column's Name.
	/// </summary>
	internal sealed class CustomGridViewColumnDescriptor
	{
		public string HeaderText { get; set; }
		public DataGridViewContentAlignment Alignment { get; set; }
	}

	internal sealed class CustomGridView : DataGridView, IColorableControl
	{
		/// <summary>
		/// The dictionary is stored as given, not copied, so its keys decide visibility for every
		/// column added later, including columns generated on each rebinding.
		/// </summary>
		public CustomGridView(Dictionary<string, CustomGridViewColumnDescriptor> visibleColumns)
		{
			RowHeadersVisible = false;
			MultiSelect = false;
			AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			AllowUserToResizeRows = false;
			_visibleColumns = visibleColumns;
		}

		/// <summary>
		/// Returns nine setters, each paired with a control and element type; a disposed grid
		/// returns none. Header visual styles are switched off here because otherwise the system
		/// style would override the header colours set through ColumnHeadersDefaultCellStyle.
		/// </summary>
		public IEnumerable<ColorableElement> GetElements()
		{
			if (IsDisposed)
			{
				return Enumerable.Empty<ColorableElement>();
			}

			EnableHeadersVisualStyles = false;
			ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;

			return new[]
			{
				new ColorableElement
				{
					ControlType = ControlType.LayerList,
					ElementType = ElementType.Background,
					ApplyColor = c => BackgroundColor = c
				},
				new ColorableElement
				{
					ControlType = ControlType.LayerList,
					ElementType = ElementType.Text,
					ApplyColor = c => ForeColor = c
				},
				new ColorableElement
				{
					ControlType = ControlType.LayerList,
					ElementType = ElementType.Border,
					ApplyColor = c => GridColor = c
				},
				new ColorableElement
				{
					ControlType = ControlType.LayerListCell,
					ElementType = ElementType.Background,
					ApplyColor = c => DefaultCellStyle.BackColor = c
				},
				new ColorableElement
				{
					ControlType = ControlType.LayerListCell,
					ElementType = ElementType.Text,
					ApplyColor = c => DefaultCellStyle.ForeColor = c
				},
				new ColorableElement
				{
					ControlType = ControlType.LayerListCellSelected,
					ElementType = ElementType.Background,
					ApplyColor = c => DefaultCellStyle.SelectionBackColor = c
				},
				new ColorableElement
				{
					ControlType = ControlType.LayerListCellSelected,
					ElementType = ElementType.Text,
					ApplyColor = c => DefaultCellStyle.SelectionForeColor = c
				},
				new ColorableElement
				{
					ControlType = ControlType.LayerListHeaderCell,
					ElementType = ElementType.Background,
					ApplyColor = c => ColumnHeadersDefaultCellStyle.BackColor = c
				},
				new ColorableElement
				{
					ControlType = ControlType.LayerListHeaderCell,
					ElementType = ElementType.Text,
					ApplyColor = c => ColumnHeadersDefaultCellStyle.ForeColor = c
				}
			};
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			return Enumerable.Empty<IColorableControl>();
		}

		[Browsable(false)]
		public Action<IColorableControl> ReApplyColors { get; set; }

		/// <summary>
		/// A check box cell normally commits only when the cell is left; committing once it is
		/// dirty applies the new value on the click itself. BeginInvoke delays the commit until the
		/// current event handling has returned.
		/// </summary>
		protected override void OnCurrentCellDirtyStateChanged(EventArgs e)
		{
			base.OnCurrentCellDirtyStateChanged(e);

			if (Columns[CurrentCell.ColumnIndex].CellType == typeof(DataGridViewCheckBoxCell) && IsCurrentCellDirty)
			{
				BeginInvoke(new Action(() => CommitEdit(DataGridViewDataErrorContexts.Commit)));
			}
		}

		protected override bool ShowFocusCues
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Runs for each column, including those generated when DataSource is set; a column whose
		/// Name is not a key is hidden and keeps its default header.
		/// </summary>
		protected override void OnColumnAdded(DataGridViewColumnEventArgs e)
		{
			base.OnColumnAdded(e);

			var column = e.Column;
			column.Visible = _visibleColumns.ContainsKey(column.Name);
			if (!column.Visible)
			{
				return;
			}

			column.HeaderText = _visibleColumns[column.Name].HeaderText;
			column.HeaderCell.Style.Alignment = _visibleColumns[column.Name].Alignment;
		}

		/// <summary>
		/// Only displayed columns are recorded; entries from earlier calls stay, so a column
		/// scrolled out of view keeps its last saved width.
		/// </summary>
		private void SaveVisibleColumnsWidth()
		{
			foreach (var column in Columns.Cast<DataGridViewColumn>().Where(column => column.Visible && column.Displayed))
			{
				_visibleColumnsWidth[column.Name] = column.Width;
			}
		}

		private void SaveScrollPosition()
		{
			_scrollPosition = FirstDisplayedScrollingRowIndex;
		}

		/// <summary>
		/// Does nothing when the grid has no scrolling row (index -1) or the saved index no longer
		/// exists, e.g. saved row 40 while only 30 rows remain.
		/// </summary>
		private void RestoreScrollPosition()
		{
			if (FirstDisplayedScrollingRowIndex < 0 || _scrollPosition < 0 || _scrollPosition >= Rows.Count)
			{
				return;
			}

			FirstDisplayedScrollingRowIndex = _scrollPosition;
		}

		/// <summary>
		/// Only columns with a recorded width are changed; new columns keep the size given by Fill
		/// mode.
		/// </summary>
		private void RestoreVisibleColumnsWidth()
		{
			foreach (var column in Columns.Cast<DataGridViewColumn>().Where((Func<DataGridViewColumn, bool>)(column => column.Visible)))
			{
				if (_visibleColumnsWidth.ContainsKey(column.Name))
				{
					column.Width = _visibleColumnsWidth[column.Name];
				}
			}
		}

		private readonly Dictionary<string, CustomGridViewColumnDescriptor> _visibleColumns;
		private readonly Dictionary<string, int> _visibleColumnsWidth = new Dictionary<string, int>();
		private int _scrollPosition;
		/// <summary>
		/// Both indices become -1 when there is no current cell, which RestoreSelectedCell treats
		/// as nothing to restore.
		/// </summary>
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

		/// <summary>
		/// Skips indices beyond the new grid, e.g. saved row 5 when only 3 rows remain.
		/// </summary>
		private void RestoreSelectedCell()
		{
			if (_selectedCellColumnIndex == -1 || _selectedCellRowIndex == -1)
				return;
			if (Rows.Count - 1 < _selectedCellRowIndex || Columns.Count - 1 < _selectedCellColumnIndex)
				return;
			Rows[_selectedCellRowIndex].Cells[_selectedCellColumnIndex].Selected = true;
		}

		private int _selectedCellColumnIndex = -1;
		private int _selectedCellRowIndex = -1;

		/// <summary>
		/// The state must be saved before DataSource is cleared, because clearing drops the rows
		/// and columns it is read from. Setting null first makes every column pass through
		/// OnColumnAdded again, even when the same source object is passed. A null source leaves
		/// the grid empty.
		/// </summary>
		internal void UpdateView(object dataSource)
		{

			try
			{
				SaveVisibleColumnsWidth();
				SaveScrollPosition();
				SaveSelectedCell();
				DataSource = null;
				if (dataSource != null)
				{
					DataSource = dataSource;
				}
			}
			finally
			{
				RestoreVisibleColumnsWidth();
				RestoreScrollPosition();
				RestoreSelectedCell();
			}
		}
	}
}
