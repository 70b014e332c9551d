/*
 * Edits a parameter collection, where each item has a name, a value and an omit setting, in a grid
 * with a toolbar above it. Initialize stores the collection and rebinds the grid, and every layout
 * pass rebinds it again. Each rebind rebuilds the columns from scratch, so the drop-down lists
 * pick up the current dataset fields. MoveUp, MoveDown and Delete act on the row of the grid's
 * current cell within the shared `_parameters` collection, then restore the selection. Changing
 * the current cell raises ItemChanged, and grid data errors are reported through
 * UserMessageProvider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Proxies;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.DdrDesignerActionList;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.Design.Win.Controls;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal class ParameterEditor : DesignerActionContainer, ISortableCollectionEditor, INonSortableCollectionEditor
	{
		/// <summary>
		/// Resource ids for the Value column's drop-down; each id's resource string comes before
		/// the dataset field names.
		/// </summary>
		private static readonly string[] valueTypes = { "ValueExpression" };
		/// <summary>
		/// Resource ids whose strings lead the Omit column's drop-down.
		/// </summary>
		private static readonly string[] booleanTypes = { "ValueExpression", "True", "False" };
		private DataGridView _parameterGrid;
		private CollectionToolbar _collectionToolbar;
		private DesignParameterCollection _parameters;
		private readonly IServiceProvider _serviceProvider;
		private const int ComboBoxSpacing = 3;

		public ParameterEditor( IServiceProvider serviceProvider ) : base(serviceProvider)
		{
			_serviceProvider = serviceProvider;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();
				_parameterGrid = DataGridEx.SmartPanelGrid(_serviceProvider);
				_parameterGrid.Dock = DockStyle.Fill;
				_parameterGrid.Location = new Point(0, 0);
				_parameterGrid.Name = "DataGridEx";
				_parameterGrid.RowHeadersWidth = 20;
				_parameterGrid.TabIndex = 0;
				_parameterGrid.CurrentCellChanged += CurrentCellChangedHandler;
				_parameterGrid.DataError += OnSetValueFailed;
				_collectionToolbar = new CollectionToolbar(this, CommonSmartPanel.Parameters, _serviceProvider);
				Controls.Add(_collectionToolbar);
				Controls.Add(_parameterGrid);
			}
		}

		/// <summary>
		/// Until this runs, `_parameters` is null, so the move and delete methods return early and
		/// the Can* properties report false.
		/// </summary>
		public void Initialize( DesignParameterCollection parameters )
		{
			_parameters = parameters;
			RebindGrid();
		}

		/// <summary>
		/// The toolbar is placed at the top at its own height and the grid takes the rest; for
		/// example, a client height of 200 and a toolbar bottom of 25 give the grid a height of
		/// 175.
		/// </summary>
		protected override void OnLayout( LayoutEventArgs levent )
		{
			var clientRectangle = ClientRectangle;
			var width = clientRectangle.Width;
			var height = ClientRectangle.Height;
			var num = 0;
			_collectionToolbar.SetBounds(0, num, width, _collectionToolbar.Height);
			num = _collectionToolbar.Bottom;
			_parameterGrid.SetBounds(0, num, width, height - num);
			RebindGrid();
		}

		private IServiceProvider ServiceProvider
		{
			get
			{
				return _serviceProvider;
			}
		}

		private void OnItemChanged()
		{
			this.ItemChanged?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler ItemChanged;

		private void CurrentCellChangedHandler( object sender, EventArgs e )
		{
			OnItemChanged();
		}

		/// <summary>
		/// The grid is hidden while its columns are rebuilt, and the finally block shows it again
		/// even if building a column throws.
		/// </summary>
		private void RebindGrid()
		{
			_parameterGrid.Hide();
			try
			{
				_parameterGrid.Columns.Clear();
				// Turning off auto-generation before DataSource is set stops the grid from adding
				// its own columns for every bound property.
				_parameterGrid.AutoGenerateColumns = false;
				_parameterGrid.DataSource = _parameters;
				// Rows take the height of a default ComboBox plus 3 pixels so the combo-box cells
				// fit.
				_parameterGrid.RowTemplate.Height = new ComboBox().Height + 3;
				var column1 = new DataGridViewTextBoxColumn
				{
					DataPropertyName = "Name",
					HeaderText = CommonResources.ActionParameterName,
					AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
				};
				_parameterGrid.Columns.Add(column1);
				var comboBoxColumnEx1 = new DataGridViewComboboxColumnEx(_serviceProvider)
				{
					DataPropertyName = "Value",
					HeaderText = CommonResources.ActionParameterValue,
					AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
					DropDownStyle = ComboBoxStyle.DropDown,
					DropDownItems = GetValueDropDownItems().ToArray()
				};
				_parameterGrid.Columns.Add(comboBoxColumnEx1);
				var comboBoxColumnEx2 = new DataGridViewComboboxColumnEx(_serviceProvider)
				{
					DataPropertyName = "Omit",
					HeaderText = CommonResources.ActionParameterOmit,
					AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
					DropDownStyle = ComboBoxStyle.DropDown,
					DropDownItems = GetOmitDropDownItems().ToArray()
				};
				_parameterGrid.Columns.Add(comboBoxColumnEx2);
			}
			finally
			{
				_parameterGrid.Show();
			}
		}

		private IEnumerable<object> GetOmitDropDownItems()
		{
			// The three resource strings come first, then the string entries of the selected
			// components' dataset fields; OfType drops any entry that is not a string.
			return GetStringsFromResources(booleanTypes).Concat(DesignerHelpers.GetFieldsForSelectedComponentsDataSet(ServiceProvider).OfType<string>());
		}

		private IEnumerable<object> GetValueDropDownItems()
		{
			return GetStringsFromResources(valueTypes).Concat(DesignerHelpers.GetFieldsForSelectedComponentsDataSet(ServiceProvider).OfType<string>());
		}

		private IEnumerable<string> GetStringsFromResources( string[] resourceIds )
		{
			// The lookup is lazy and only runs when RebindGrid calls ToArray.
			return resourceIds.Select(( id ) => Resources.Ddr.Resources.ResourceManager.GetString(id));
		}

		public void MoveUp()
		{
			if (_parameters == null)
			{
				return;
			}

			if (!CanMoveUp)
			{
				return;
			}

			// The column and row are saved before the move so the same column stays selected on
			// the item's new row; for example, cell (1, 3) becomes (1, 2).
			var rowIndex = _parameterGrid.CurrentCell.RowIndex;
			var columnIndex = _parameterGrid.CurrentCell.ColumnIndex;
			_parameters.MoveUp(rowIndex);
			_parameterGrid.CurrentCell = _parameterGrid[columnIndex, rowIndex - 1];
		}

		public void MoveDown()
		{
			if (_parameters == null)
			{
				return;
			}

			if (!CanMoveDown)
			{
				return;
			}

			var rowIndex = _parameterGrid.CurrentCell.RowIndex;
			var columnIndex = _parameterGrid.CurrentCell.ColumnIndex;
			_parameters.MoveDown(rowIndex);
			_parameterGrid.CurrentCell = _parameterGrid[columnIndex, rowIndex + 1];
		}

		public void Delete()
		{
			if (_parameters == null)
			{
				return;
			}

			// The last remaining parameter is never removed: its name and value are cleared, Omit
			// is set to "false", and the grid is rebound.
			if (_parameters.Count == 1)
			{
				_parameters[0].Value = string.Empty;
				_parameters[0].Name = string.Empty;
				_parameters[0].Omit = "false";
				RebindGrid();
				return;
			}
			else
			{
				if (!CanDelete) return;
				var rowIndex = _parameterGrid.CurrentCell.RowIndex;
				var columnIndex = _parameterGrid.CurrentCell.ColumnIndex;
				_parameters.RemoveAt(rowIndex);
				// If the removed row was the last one, the selection moves to the new last row;
				// for example, deleting row 3 of 4 selects row 2. Otherwise the selection goes to
				// cell (0, 0).
				if (rowIndex >= _parameters.Count && rowIndex > 0)
				{
					_parameterGrid.CurrentCell = _parameterGrid[columnIndex, rowIndex - 1];
					return;
				}

				_parameterGrid.CurrentCell = _parameterGrid[0, 0];
			}

			// Only the path that reselects cell (0, 0) reaches this line, because the other
			// branches return earlier.
			OnItemChanged();
		}

		public bool CanMoveUp
		{
			get
			{
				if (_parameters == null)
				{
					return false;
				}

				// Row 0 cannot move up, and indices at or beyond Count are rejected.
				return _parameterGrid.CurrentCell != null && _parameterGrid.CurrentCell.RowIndex > 0 && _parameterGrid.CurrentCell.RowIndex < _parameters.Count;
			}
		}

		public bool CanMoveDown
		{
			get
			{
				if (_parameters == null)
				{
					return false;
				}

				// The item at Count - 1 cannot move down.
				return _parameterGrid.CurrentCell != null && _parameterGrid.CurrentCell.RowIndex >= 0 && _parameterGrid.CurrentCell.RowIndex < _parameters.Count - 1;
			}
		}

		public bool CanDelete
		{
			get
			{
				if (_parameters == null)
				{
					return false;
				}

				return _parameterGrid.CurrentCell != null && _parameterGrid.CurrentCell.RowIndex >= 0 && _parameterGrid.CurrentCell.RowIndex < _parameters.Count;
			}
		}

		public ICollection GetEntries()
		{
			return null;
		}

		private void OnSetValueFailed( object sender, DataGridViewDataErrorEventArgs args )
		{
			// The error text is posted for the grid and then at once replaced with an empty
			// message of kind None.
			UserMessageProvider.SetMessage(new UserMessage(MessageKind.Error, args.Exception.Message, _parameterGrid));
			UserMessageProvider.SetMessage(new UserMessage(MessageKind.None, string.Empty, _parameterGrid));
		}
	}
}
