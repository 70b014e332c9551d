/*
 * Edits a DesignParameterCollection in a grid with Name, Value and Omit columns, under a
 * CollectionToolbar that is given this editor. Initialize must be called before MoveUp, MoveDown
 * or Delete do anything; until then they trace an error and return. RebindGrid rebuilds the
 * columns on each call and fills the Value and Omit drop-downs with resource strings followed by
 * the string fields of the selected components' data set. Changing the current cell raises
 * ItemChanged, and grid data errors are routed to the user message provider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using DataGridEx = GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.DataGridEx;
using DesignParameterCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Proxies.DesignParameterCollection;
using EventArgs=System.EventArgs;
using Ddr = GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.Design.Resources;
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	/// <summary>
	/// Specialized editor for action parameters.
	/// </summary>
	internal class ParameterEditor : DesignerActionContainer,
		ISortableCollectionEditor, INonSortableCollectionEditor
	{
		private DataGridView _parameterGrid;
		private CollectionToolbar _collectionToolbar;
		private DesignParameterCollection _parameters;
		private readonly IServiceProvider _serviceProvider;
		/// <summary>
		/// Extra pixels added to a ComboBox's default height so each grid row has room for the
		/// drop-down cell editors.
		/// </summary>
		private const int ComboBoxSpacing = 3;

		public ParameterEditor(IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
			_serviceProvider = serviceProvider;
			InitializeComponent();
		}

		/// <summary>
		/// Creates all of the child controls in the container.
		/// </summary>
		private void InitializeComponent()
		{
			using (new SuspendLayoutTransaction(this))
			{
				this.Controls.Clear();
				_parameterGrid = DataGridEx.SmartPanelGrid(_serviceProvider);
				_parameterGrid.Dock = DockStyle.Fill;
				_parameterGrid.Location = new Point(0, 0);
				_parameterGrid.Name = "DataGridEx";
				_parameterGrid.RowHeadersWidth = 20;
				_parameterGrid.TabIndex = 0;
				_parameterGrid.CurrentCellChanged += CurrentCellChangedHandler;
				_parameterGrid.DataError += OnSetValueFailed;
				_collectionToolbar = new CollectionToolbar(this, CommonSmartPanel.Parameters, _serviceProvider);
				this.Controls.Add(_collectionToolbar);
				this.Controls.Add(_parameterGrid);
			}
		}

		/// <summary>
		/// Initializes the control.
		/// </summary>
		/// <param name="parameters">The parameters we are to edit.</param>
		public void Initialize(DesignParameterCollection parameters)
		{
			// Stores the collection and rebuilds the grid. Calling it again discards the existing
			// columns and binds to the new collection.
			_parameters = parameters;
			// Bind the grid.
			RebindGrid();
		}

		/// <summary>
		/// Sizes the child controls.
		/// </summary>
		/// <param name="levent"></param>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			// Work with a client rectangle for RTL layout correctness.
			int rowWidth = ClientRectangle.Width;
			int rowHeight = ClientRectangle.Height;
			int nextY = 0;

			// The toolbar keeps its own height at the top, and the grid takes the rest. Example: a
			// 200-pixel-high client with a 25-pixel toolbar places the grid at Y 25 with height
			// 175.
			_collectionToolbar.SetBounds(0, nextY, rowWidth,
				_collectionToolbar.Height);
			nextY = _collectionToolbar.Bottom;
			_parameterGrid.SetBounds(0, nextY, rowWidth,
				rowHeight - nextY);
		}

		#region ISortableCollectionEditor IMPLEMENTATION

		private IServiceProvider ServiceProvider
		{
			get { return _serviceProvider; }
		}

		private void OnItemChanged()
		{
			if (ItemChanged != null)
			{
				ItemChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raised when the grid's current cell changes, and also by Delete when it resets the
		/// selection to the first cell.
		/// </summary>
		public event EventHandler ItemChanged;

		private void CurrentCellChangedHandler(object sender, EventArgs e)
		{
			OnItemChanged();
		}

		/// <summary>
		/// Binds the source data to the grid.
		/// </summary>
		private void RebindGrid()
		{
			// The grid is hidden while the columns and binding are rebuilt. The finally block
			// shows it again even if building a column throws.
			_parameterGrid.Hide();
			try
			{
				// Columns are cleared first, so repeated rebinding does not stack duplicate
				// columns.
				_parameterGrid.Columns.Clear();

				// The columns are added explicitly, so don't generate them.
				_parameterGrid.AutoGenerateColumns = false;

				// Bind it to the data.
				_parameterGrid.DataSource = _parameters;

				// Row heights are determined by the Editor
				_parameterGrid.RowTemplate.Height = new ComboBox().Height + ComboBoxSpacing;

				// Add the columns.
				var nameColumn = new DataGridViewTextBoxColumn
					                 {
					                   DataPropertyName = "Name",
										// ARS 3.0 5500 3.2.3.17
					                   HeaderText = CommonResources.ActionParameterName,
					                   AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
					                 };

				_parameterGrid.Columns.Add(nameColumn);

				// DropDown style lets the user type free text as well as pick a listed item. The
				// item list is materialized by ToArray here, so fields added to the data set later
				// appear only after another RebindGrid.
				var valueColumn = new DataGridViewComboboxColumnEx(_serviceProvider)
					                  {
					                    DataPropertyName = "Value",
										// ARS 3.0 5500 3.2.3.15
					                    HeaderText = CommonResources.ActionParameterValue,
					                    AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
					                    DropDownStyle = ComboBoxStyle.DropDown,
					                    DropDownItems = GetValueDropDownItems().ToArray(),
					                  };
				_parameterGrid.Columns.Add(valueColumn);

				// The Omit drop-down offers the expression entry plus True and False, followed by
				// the same data set fields.
				var omitColumn = new DataGridViewComboboxColumnEx(_serviceProvider)
					                 {
					                   DataPropertyName = "Omit",
										// ARS 3.0 5500 3.2.3.16
					                   HeaderText = CommonResources.ActionParameterOmit,
					                   AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
					                   DropDownStyle = ComboBoxStyle.DropDown,
					                   DropDownItems = GetOmitDropDownItems().ToArray(),
					                 };
				_parameterGrid.Columns.Add(omitColumn);
			}
			finally
			{
				_parameterGrid.Show();
			}
		}

		private IEnumerable<object> GetOmitDropDownItems()
		{
			// Resource strings come first, followed by the entries returned for the selected
			// components' data set. OfType drops any entry that is not a string.
			return GetStringsFromResources(booleanTypes).Concat(Utils.GetFieldsForSelectedComponentsDataSet(ServiceProvider).OfType<String>()); 
		}

		private IEnumerable<object> GetValueDropDownItems()
		{
			return GetStringsFromResources(valueTypes).Concat(Utils.GetFieldsForSelectedComponentsDataSet(ServiceProvider).OfType<String>()); 
		}

		/// <summary>
		/// Resource key lists for the drop-downs: Value offers only the expression entry, and Omit
		/// adds True and False.
		/// </summary>
		static Ddr.Resources.ResourceKey[] valueTypes = new Ddr.Resources.ResourceKey[]
		{
			Ddr.Resources.ResourceKey.ValueExpression,
		};

        static Ddr.Resources.ResourceKey[] booleanTypes = new Ddr.Resources.ResourceKey[]
		{
			Ddr.Resources.ResourceKey.ValueExpression,
			Ddr.Resources.ResourceKey.True,
			Ddr.Resources.ResourceKey.False,
		};

		private IEnumerable<string> GetStringsFromResources(Ddr.Resources.ResourceKey[] resourceIds)
		{
			// Select is lazy, so each resource string is looked up only when the sequence is
			// enumerated, here when the column's ToArray runs.
			return resourceIds.Select(id => Ddr.Resources.GetString(id));
		}

		#endregion

		#region "INonSortableCollectionEditor"
		// PESmartPanelMoveUp
		public void MoveUp()
		{
			// Without a bound collection there is nothing to move, so the error is traced and the
			// call does nothing.
			if (_parameters == null)
			{
				Trace.TraceError("Parameters collection has not been initialized.");
				return;
			}
			if (!CanMoveUp)
			{
				return;
			}
			// The item is moved by row index, then the same column one row up is selected so the
			// selection follows the item. Example: a current cell at row 2, column 1 calls
			// MoveUp(2) and selects cell [1, 1].
			int nextYPos = _parameterGrid.CurrentCell.RowIndex;
			int xPos = _parameterGrid.CurrentCell.ColumnIndex;
			_parameters.MoveUp(nextYPos);
			_parameterGrid.CurrentCell = _parameterGrid[xPos, nextYPos - 1];
		}

		// PESmartPanelMoveDown
		public void MoveDown()
		{
			if (_parameters == null)
			{
				Trace.TraceError("Parameters collection has not been initialized.");
				return;
			}
			if (!CanMoveDown)
			{
				return;
			}

			// Mirror of MoveUp. Example: a current cell at row 0, column 2 calls MoveDown(0) and
			// selects cell [2, 1].
			int nextYPos = _parameterGrid.CurrentCell.RowIndex;
			int xPos = _parameterGrid.CurrentCell.ColumnIndex;
			_parameters.MoveDown(nextYPos);
			_parameterGrid.CurrentCell = _parameterGrid[xPos, nextYPos + 1];
		}

		// PESmartPanelDelete
		public void Delete()
		{
			if (_parameters == null)
			{
				Trace.TraceError("Parameters collection has not been initialized.");
				return;
			}
			if (!CanDelete)
			{
				return;
			}

			// If the removed row was the last one, the new last row in the same column is
			// selected; otherwise cell [0, 0] is selected and ItemChanged is raised. Example: with
			// 3 items, deleting row 2 leaves Count 2 and selects row 1, while deleting row 0 or
			// row 1 selects [0, 0].
			int yPos = _parameterGrid.CurrentCell.RowIndex;
			int xPos = _parameterGrid.CurrentCell.ColumnIndex;
			_parameters.RemoveAt(yPos);

			if (yPos >= _parameters.Count && yPos > 0)
			{
				_parameterGrid.CurrentCell = _parameterGrid[xPos, yPos - 1];
			}
			else
			{
				_parameterGrid.CurrentCell = _parameterGrid[0, 0];
				OnItemChanged();
			}
		}

		#endregion

		#region "ISortableCollectionEditor"

		/// <summary>
		/// Gets whether the current item can be moved up in the collection.
		/// </summary>
		public bool CanMoveUp
		{
			get
			{
				// The row must be above zero and below Count, so neither the first row nor a grid
				// row beyond the bound items can move up.
				return (_parameters != null)
                       && (_parameterGrid.CurrentCell != null)
				       && _parameterGrid.CurrentCell.RowIndex > 0
				       && _parameterGrid.CurrentCell.RowIndex < _parameters.Count;
			}
		}

		public bool CanMoveDown
		{
			get
			{
				// The row must be below Count - 1, so the last item cannot move down. With an
				// empty collection, Count - 1 is -1 and this is false.
				return (_parameters != null)
					&& (_parameterGrid.CurrentCell != null)
					&& _parameterGrid.CurrentCell.RowIndex >= 0
					&& (_parameterGrid.CurrentCell.RowIndex < _parameters.Count - 1);
			}
		}

		public bool CanDelete
		{
			get
			{
			   // True for any current row that maps to an item in the collection.
			   return (_parameters != null)
					&& (_parameterGrid.CurrentCell != null)
					&& _parameterGrid.CurrentCell.RowIndex >= 0
					&& (_parameterGrid.CurrentCell.RowIndex < _parameters.Count);
			}
		}
		#endregion

		public ICollection GetEntries()
		{
			return null;
		}

		// PESmartPanelDataViewSetValueFailed
		private void OnSetValueFailed(object sender, DataGridViewDataErrorEventArgs args)
		{
			// Handling DataError keeps the grid from showing its default error dialog. The
			// exception text is posted as an error for the grid, and then a MessageKind.None
			// message for the same grid is set.
			var message = new UserMessage(MessageKind.Error, args.Exception.Message, _parameterGrid, true);
			this.UserMessageProvider.SetMessage(message);
			message = new UserMessage(MessageKind.None, string.Empty, _parameterGrid, true);
			this.UserMessageProvider.SetMessage(message);
		}

	}
}
