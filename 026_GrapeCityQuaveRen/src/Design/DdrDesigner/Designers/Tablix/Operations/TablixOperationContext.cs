/*
 * Captures a tablix selection as read-only lists that operations can read. The constructor reads
 * each input sequence once and widens the directly chosen cells with every cell of the selected
 * columns and rows, as the view model reports them, keeping each cell once. It gathers the empty
 * cells of the selected columns and rows into a separate list. Nothing is recomputed afterwards,
 * so the lists hold what the view model returned when the context was built.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations
{
	internal sealed class TablixOperationContext
	{
		private readonly TxViewModel _viewModel;

		private readonly TxGroup _activeColumnGroup;
		private readonly TxGroup _activeRowGroup;

		private readonly ReadOnlyCollection<TxGroup> _columnGroups;
		private readonly ReadOnlyCollection<TxGroup> _rowGroups;

		private readonly ReadOnlyCollection<TxColumn> _selectedColumns;
		private readonly ReadOnlyCollection<TxRow> _selectedRows;
		private readonly ReadOnlyCollection<TxCell> _selectedCells;
		private readonly ReadOnlyCollection<TxCell> _selectedEmptyCells;

		private readonly ReadOnlyCollection<TablixMember> _selectedMembers;

		public TxViewModel ViewModel => _viewModel;
		public TxGroup ActiveColumnGroup => _activeColumnGroup;
		public TxGroup ActiveRowGroup => _activeRowGroup;
		public ReadOnlyCollection<TxGroup> ColumnGroups => _columnGroups;
		public ReadOnlyCollection<TxGroup> RowGroups => _rowGroups;
		public ReadOnlyCollection<TxColumn> SelectedColumns => _selectedColumns;
		public ReadOnlyCollection<TxRow> SelectedRows => _selectedRows;
		public ReadOnlyCollection<TxCell> SelectedCells => _selectedCells;
		public ReadOnlyCollection<TxCell> SelectedEmptyCells => _selectedEmptyCells;
		public ReadOnlyCollection<TablixMember> SelectedMembers => _selectedMembers;

		public TablixOperationContext (
			TxViewModel viewModel,
			TxGroup activeColumnGroup,
			TxGroup activeRowGroup,
			IEnumerable<TxGroup> columnGroups,
			IEnumerable<TxGroup> rowGroups,
			IEnumerable<TxColumn> columns,
			IEnumerable<TxRow> rows,
			IEnumerable<TxCell> cells,
			IEnumerable<TablixMember> members)
		{

			// The column and row sequences are turned into lists first because each one is both
			// stored and passed to two view model queries; enumerating a lazy sequence several
			// times could repeat work or give different items.
			var columnsList = columns.ToList ();
			var rowsList = rows.ToList ();

			_viewModel = viewModel;
			_activeColumnGroup = activeColumnGroup;
			_activeRowGroup = activeRowGroup;
			_columnGroups = columnGroups.ToList ().AsReadOnly ();
			_rowGroups = rowGroups.ToList ().AsReadOnly ();
			_selectedColumns = columnsList.AsReadOnly ();
			_selectedRows = rowsList.AsReadOnly ();
			// Distinct uses TxCell's own equality, so a cell chosen directly and also lying in a
			// selected column or row appears only once.
			_selectedCells = cells
				.Concat (viewModel.GetCellsForColumns (columnsList))
				.Concat (viewModel.GetCellsForRows (rowsList))
				.Distinct ()
				.ToList ()
				.AsReadOnly ();

			// Empty cells come only from the selected columns and rows, never from the directly
			// passed cells.
			_selectedEmptyCells = viewModel.GetEmptyCellsForColumns (columnsList)
				.Concat (viewModel.GetEmptyCellsForRows (rowsList))
				.Distinct ()
				.ToList ()
				.AsReadOnly ();

			_selectedMembers = members.ToList ().AsReadOnly ();
		}
	}
}
