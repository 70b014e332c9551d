/*
 * Builds a CSV dataset page with two grids. The fields grid is bound to the view model's column
 * list. The read-only preview grid follows the view model's preview table through a two-way
 * binding. Fields-grid handlers check names and widths for fixed-width data and limit width typing
 * to digits. Combo box edits are committed as soon as they change. After an edit, the type combo
 * box is reopened using the cell remembered in _currentCell and the _resetCell flag. The
 * constructor must create the controls before it binds data and subscribes, because both steps use
 * the grid fields.
 */
namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	using GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor;
	using GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor.Core;
	using GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor.ViewModels;
	using GrapeCity.QuaveRen.Design.DataBindingWizard;
	using GrapeCity.QuaveRen.Viewer.Common;
	using GrapeCity.QuaveRen.Viewer.Common.Internal;
	using GrapeCity.BI.Data.DataProviders.Csv;
	using System;
	using System.Data;
	using System.Linq;
	using System.Windows.Forms;
	using ColumnType = GrapeCity.BI.Data.DataProviders.Csv.CsvConnectionString.ColumnType;
	
	internal class CsvPreviewPage : CsvEditorPageBase
	{
		private DataGridView _previewDataGridView;
		private CsvConnectionViewModel _viewModel;
		private DataGridView _fieldsDataGridView;
		/// <summary>
		/// Last fields-grid cell entered with valid row and column indexes; selection changes
		/// restore this cell.
		/// </summary>
		private DataGridViewCell _currentCell;
		/// <summary>
		/// Set when a combo box cell is entered or any edit ends; consumed by the next selection
		/// change.
		/// </summary>
		private bool _resetCell;

		public CsvPreviewPage(UI ui, CsvConnectionViewModel viewModel)
			: base(ui)
		{
			_viewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));

			InitializeComponent();
			BindData();
			SubscribeToModelChanges();
		}

		/// <summary>
		/// Binds each grid column to a column view model property by name. For fixed-width data,
		/// Width is placed second, and the keypress and parsing handlers assume index 1 is width.
		/// </summary>
		private DataGridViewColumn[] GetFieldsDataGridViewColumn()
		{
			var columnName = new DataGridViewTextBoxColumn
			{
				HeaderText = DataBindingWizardResources.CSVFieldNameCaption,
				DataPropertyName = nameof(CsvColumnViewModel.Name),
			};
			var columnType = new DataGridViewComboBoxColumn
			{
				HeaderText = DataBindingWizardResources.CSVFieldTypeCaption,
				DataSource = _viewModel.GetAllowedTypes(),
				DataPropertyName = nameof(CsvColumnViewModel.Type),
			};

			if (_viewModel.DataType == CsvDataType.FixedWidth)
			{
				var columnWidth = new DataGridViewTextBoxColumn
				{
					HeaderText = DataBindingWizardResources.CSVFieldWidthCaption,
					DataPropertyName = nameof(CsvColumnViewModel.Width),
				};
				return new DataGridViewColumn[] { columnName, columnWidth, columnType };
			}

			return new DataGridViewColumn[] { columnName, columnType };
		}

		/// <summary>
		/// Rows can be added or deleted for every data type except Delimited.
		/// </summary>
		private bool GetColumnModificationMode()
			=> _viewModel.DataType != CsvDataType.Delimited;

		private GroupBox CreateFieldsGroupBox()
		{
			_fieldsDataGridView = Ui.DataGridView(null, dataGrid =>
			{
				// Turning off auto-generation keeps only the explicit name, width and type
				// columns.
				dataGrid.AutoGenerateColumns = false;
				dataGrid.AllowUserToResizeRows = false;
				dataGrid.AllowUserToResizeColumns = false;
				dataGrid.MultiSelect = false;
				dataGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
				dataGrid.Name = "dataGridViewFields";
				dataGrid.TabIndex = 0;
			});
			var fieldsTableLayout = Ui.TableLayoutEditors(
				new[] { Ui.ColumnPercent(100) },
				new Control[][] { new[] { _fieldsDataGridView } }
			);
			fieldsTableLayout.Dock = DockStyle.Fill;
			fieldsTableLayout.RowStyles[0] = new RowStyle(SizeType.Percent, 100);
			return Ui.Group(
				DataBindingWizardResources.CsvDataSetFieldsGroupCaption,
				fieldsTableLayout
			);
		}

		private GroupBox CreatePreviewGroupBox()
		{
			_previewDataGridView = Ui.DataGridView(null, dataGrid =>
			{
				dataGrid.AllowUserToAddRows = false;
				dataGrid.AllowUserToResizeRows = false;
				dataGrid.AllowUserToResizeColumns = false;
				dataGrid.MultiSelect = false;
				// The preview is display only; after binding, its columns are made resizable and
				// sized to their headers.
				dataGrid.ReadOnly = true;
				dataGrid.Name = "dataGridViewPreview";
				dataGrid.TabIndex = 1;
			});

			var previewTableLayout = Ui.TableLayoutEditors(
				new[] { Ui.ColumnPercent(100) },
				new Control[][] { new[] { _previewDataGridView } }
			);

			previewTableLayout.Dock = DockStyle.Fill;
			previewTableLayout.RowStyles[0] = new RowStyle(SizeType.Percent, 100);
			return Ui.Group(
				DataBindingWizardResources.CsvDataSetPreviewGroupCaption,
				previewTableLayout
			);
		}

		private void FieldsDataGridView_EditingControlShowing(
			object sender,
			DataGridViewEditingControlShowingEventArgs e)
		{
			// The grid reuses editing controls, so the handler is detached first. This stops it
			// stacking up and keeps the digit filter off non-width cells.
			e.Control.KeyPress -= new KeyPressEventHandler(WidthColumn_KeyPress);

			if (!(sender is DataGridView dataGridView))
			{
				return;
			}

			// Only the fixed-width Width column (index 1) edited through a TextBox gets the digit
			// filter.
			if (_viewModel.DataType != CsvDataType.FixedWidth
				|| dataGridView.CurrentCell.ColumnIndex != 1
				|| !(e.Control is TextBox textBox))
			{
				return;
			}

			textBox.KeyPress += new KeyPressEventHandler(WidthColumn_KeyPress);
		}

		private void WidthColumn_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Digits and control characters such as Backspace pass; every other key is swallowed.
			if ((char.IsDigit(e.KeyChar)) || (char.IsControl(e.KeyChar)))
			{
				return;
			}

			e.Handled = true;
		}

		private void OnDataBindingComplete_DataGridView(object sender, EventArgs e)
		{
			if (!(sender is DataGridView dataGridView))
				return;
			if (!(dataGridView.DataSource is DataTable dataTable))
				return;

			for (var i = 0; i < dataGridView.Columns.Count; i++)
			{
				var column = dataGridView.Columns[i];
				// The header shows the table column's Caption, found by matching the grid column's
				// Name.
				column.HeaderText = dataTable.Columns[column.Name].Caption;
				column.Resizable = DataGridViewTriState.True;
				column.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

				// Alignment comes from the view model column at the same position as the grid
				// column.
				var currentColumn = _viewModel.Columns[i];
				if (IsRightAlign(currentColumn))
					column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
				else
					column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			}
		}

		private bool IsRightAlign(CsvColumnViewModel column)
		{
			if (column is null)
				return false;

			// Numeric and date or time types are right-aligned; others, and a null column, are
			// left-aligned.
			switch (column.Type)
			{
				case ColumnType.Number:
				case ColumnType.Decimal:
				case ColumnType.Month:
				case ColumnType.Week:
				case ColumnType.DateTimeLocal:
				case ColumnType.DateTimeOffset:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// The header row sizes to its content, and the fields and preview groups split the
		/// remaining height equally.
		/// </summary>
		private void InitializeComponent()
		{
			SuspendLayout();

			var headerLabel = Ui.Header(DataBindingWizardResources.CsvDatasetHeader);
			var fieldsGroupBox = CreateFieldsGroupBox();
			fieldsGroupBox.Dock = DockStyle.Fill;
			var previewGroupBox = CreatePreviewGroupBox();
			previewGroupBox.Dock = DockStyle.Fill;

			var stackPanel = Ui.VStack(headerLabel, fieldsGroupBox, previewGroupBox);
			stackPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			stackPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
			stackPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50));

			Controls.Add(stackPanel);
			ResumeLayout(true);
		}

		private void SubscribeToModelChanges()
		{
			// When the grid pushes a data source back, a value that is not a DataTable sets
			// PreviewTable to null.
			_viewModel.TwoWayBind(_previewDataGridView, m => m.PreviewTable, (m, cb) => m.PreviewTable = cb as DataTable, new DataGridDataSourceAdapter(_previewDataGridView));
		}

		/// <summary>
		/// Runs only after a combo box cell was entered or an edit ended, and only when a valid
		/// cell was remembered.
		/// </summary>
		private void FieldsDataGridView_SelectionChanged(object sender, EventArgs e)
		{
			if (!_resetCell)
				return;

			if (!(sender is DataGridView dataGrid))
				return;

			if (_currentCell == null || _currentCell.RowIndex == -1 || _currentCell.ColumnIndex == -1)
				return;

			// The flag is cleared before CurrentCell is set, so the SelectionChanged raised by
			// that assignment returns early instead of looping.
			_resetCell = false;
			CommitChanges(dataGrid);
			dataGrid.CurrentCell = _currentCell;

			// Only combo box columns are reopened. BeginEdit followed by DroppedDown shows the
			// type list again without an extra click.
			if (!(dataGrid.Columns[_fieldsDataGridView.CurrentCell.ColumnIndex] is DataGridViewComboBoxColumn))
				return;

			dataGrid.BeginEdit(true);
			if (dataGrid.EditingControl is ComboBox comboBox)
			{
				comboBox.DroppedDown = true;
			}
		}

		/// <summary>
		/// Arms the selection-change handler so the edited cell is re-selected.
		/// </summary>
		private void FieldsDataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
			=> _resetCell = true;

		private void BindData()
		{
			_previewDataGridView.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(OnDataBindingComplete_DataGridView);

			var modify = GetColumnModificationMode();
			var columns = GetFieldsDataGridViewColumn();

			_fieldsDataGridView.Columns.AddRange(columns);
			_fieldsDataGridView.AllowUserToAddRows = modify;
			_fieldsDataGridView.AllowUserToDeleteRows = modify;
			_fieldsDataGridView.CellEnter += new DataGridViewCellEventHandler(FieldsDataGridView_CellEnter);
			_fieldsDataGridView.CurrentCellDirtyStateChanged += new EventHandler(FieldsDataGridView_CurrentCellDirtyStateChanged);
			_fieldsDataGridView.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(FieldsDataGridView_EditingControlShowing);
			_fieldsDataGridView.CellParsing += new DataGridViewCellParsingEventHandler(FieldsDataGridView_CellParsing);
			_fieldsDataGridView.SelectionChanged += new EventHandler(FieldsDataGridView_SelectionChanged);
			_fieldsDataGridView.CellEndEdit += new DataGridViewCellEventHandler(FieldsDataGridView_CellEndEdit);

			// AllowNew mirrors the row add/delete mode, so delimited data cannot gain rows through
			// the binding.
			var bindingSource = new BindingSource(_viewModel.Columns, null)
			{
				AllowNew = modify
			};

			_fieldsDataGridView.DataSource = bindingSource;
		}

		private void FieldsDataGridView_CellParsing(
			object sender,
			DataGridViewCellParsingEventArgs e)
		{
			if (!(sender is DataGridView dataGridView))
				return;

			// Name and width are validated only for fixed-width data; other types pass values
			// through unparsed.
			if (_viewModel.DataType != CsvDataType.FixedWidth || dataGridView.CurrentCell.ColumnIndex == -1)
				return;

			var columnIndex = dataGridView.CurrentCell.ColumnIndex;
			switch (columnIndex)
			{
				case 0:
					ValidateNameColumn(sender, e);
					break;
				case 1:
					ValidateWidthColumn(sender, e);
					break;
			}
		}

		private void ValidateNameColumn(
			object sender,
			DataGridViewCellParsingEventArgs e)
		{
			try
			{
				// An empty or whitespace name is thrown into the catch block so it shares the
				// error path.
				if (e.Value is null || string.IsNullOrWhiteSpace(e.Value.ToString()))
				{
					throw new Exception();
				}
			}
			catch
			{
				_viewModel.ShowError(DataBindingWizardResources.CSVColumnNamingError, DataBindingWizardResources.CSVColumnDoNotMustEmpty);
				// After the error is shown, the cell's current displayed text is kept when it is
				// non-blank. Otherwise, a name is generated from the existing column names.
				if (sender is DataGridView dataGridView
					&& dataGridView.CurrentCell?.RowIndex != -1
					&& dataGridView.CurrentCell?.ColumnIndex != -1
					&& !string.IsNullOrWhiteSpace(dataGridView.CurrentCell?.FormattedValue?.ToString()))
				{
					e.Value = dataGridView.CurrentCell.FormattedValue.ToString();
				}
				else
				{
					e.Value = _viewModel.GenerateColumnName(_viewModel.Columns.Select(x => x?.Name));
				}
				// ParsingApplied makes the grid store e.Value as given, with no further
				// conversion.
				e.ParsingApplied = true;
			}
		}

		private void ValidateWidthColumn(
			object sender,
			DataGridViewCellParsingEventArgs e)
		{
			try
			{
				// Convert.ToInt32 throws on non-numeric or overflowing text, and returns 0 for
				// null. All of these, and any value at or below zero, go to the catch block. For
				// example, "0", "abc" and "99999999999" each become 1.
				if (Convert.ToInt32(e.Value) <= 0)
				{
					throw new Exception();
				}
			}
			catch
			{
				// The message placeholders are filled with the accepted range, 1 to int.MaxValue.
				var columnWidthOverflowError = DataBindingWizardResources.CSVFixedColumnWidthOverflowError.
				   Replace("%MIN_VALUE", 1.ToString()).
				   Replace("%MAX_VALUE", int.MaxValue.ToString());

				_viewModel.ShowError(DataBindingWizardResources.CSVRangeError, columnWidthOverflowError);
				e.Value = 1;
				e.ParsingApplied = true;
			}
		}

		private void FieldsDataGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			if (!(sender is DataGridView dataGridView))
			{
				return;
			}
			CommitChanges(dataGridView);
		}

		private void CommitChanges(DataGridView dataGridView)
		{
			// Only a dirty combo box editor is committed early, so a new type choice reaches the
			// view model immediately; text edits commit when the cell is left.
			if (dataGridView?.EditingControl is ComboBox && dataGridView.IsCurrentCellDirty)
			{
				dataGridView.EndEdit(DataGridViewDataErrorContexts.Commit);
			}
		}

		private void FieldsDataGridView_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex != -1
				&& e.ColumnIndex != -1)
			{
				if (!(sender is DataGridView dataGrid))
				{
					return;
				}
				_currentCell = dataGrid[e.ColumnIndex, e.RowIndex];

				// Entering a type cell arms the reopen logic in the selection handler.
				if (dataGrid.Columns[e.ColumnIndex] is DataGridViewComboBoxColumn)
				{
					_resetCell = true;
				}
			}
		}
	}
}
