/*
 * Lets a designer panel edit a list of color expressions in a one-column grid. SetColors wraps
 * each ExpressionInfo in a DesignColor, puts them in a DesignColors binding list and rebinds the
 * grid to it. Colors reads the expressions back, dropping entries whose expression is still null.
 * Grid current-cell changes surface as ItemChanged. List changes surface as ListChanged only once
 * _suppressChangeEvents has been cleared at the end of SetColors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal sealed class CustomColorsGrid : UserControl, INonSortableCollectionEditor
	{
		/// <inheritdoc />
		public event EventHandler ItemChanged;
		/// <inheritdoc />
		public event EventHandler ListChanged;

		private const string CustomColorsMappingName = "DesignColors";
		private readonly IServiceProvider _serviceProvider;
		private DataGridView _dataGrid;
		private DesignColors _designColors;
		private IContainer components;
		/// <summary>
		/// Starts true so list notifications raised while the grid is first bound are not forwarded
		/// as ListChanged.
		/// </summary>
		private bool _suppressChangeEvents = true;

		public CustomColorsGrid(IServiceProvider serviceProvider)
		{
			_suppressChangeEvents = true;
			_serviceProvider = serviceProvider;

			InitializeComponent();
			InitializeControls();
			HookGridEvents();

		}

		private void HookGridEvents()
		{
			_dataGrid.CurrentCellChanged += CurrentCellChangedHandler;
		}

		private void UnhookGridEvents()
		{
			if (_dataGrid == null)
				return;

			_dataGrid.CurrentCellChanged -= CurrentCellChangedHandler;
		}

		private void CurrentCellChangedHandler(object sender, EventArgs e)
		{
			OnItemChanged();
		}

		private void OnItemChanged()
		{
			ItemChanged?.Invoke(this, EventArgs.Empty);
		}

		private void ListChangedHandler(object sender, EventArgs e)
		{
			if (_suppressChangeEvents)
				return;

			ListChanged?.Invoke(sender, e);
		}

		#region INonSortableCollectionEditor Members

		/// <inheritdoc />
		public void Delete()
		{
			if (_designColors == null)
				return;

			if (!CanDelete)
				return;

			int curRow = _dataGrid.CurrentCell.RowIndex;
			int curCol = _dataGrid.CurrentCell.ColumnIndex;
			_designColors.RemoveAt(curRow);
			// Deleting the last row moves the current cell to the row above, in the same column.
			// For example, with rows 0 to 2, deleting row 2 leaves Count at 2, so row 1 becomes
			// current. Any other deletion, such as row 0 of three, resets the current cell to the
			// top-left cell and raises ItemChanged.
			if (curRow >= _designColors.Count && curRow > 0)
			{
				_dataGrid.ClearSelection();
				_dataGrid.CurrentCell = _dataGrid[curCol, curRow - 1];
				return;
			}

			_dataGrid.CurrentCell = _dataGrid[0, 0];

			OnItemChanged();
		}

		/// <inheritdoc />
		public bool CanDelete
		{
			get
			{
				// Not deletable when there is no list or current cell, or when the current row
				// lies outside the bound list, such as the grid's new-row line at index Count. The
				// same holds when the only row has no expression.
				if (_designColors == null ||
					_dataGrid.CurrentCell == null ||
					_dataGrid.CurrentCell.RowIndex < 0 ||
					_dataGrid.CurrentCell.RowIndex >= _designColors.Count ||
					_dataGrid.CurrentCell.RowIndex == 0 &&
					_designColors.Count == 1 &&
					_designColors[0].ColorExpression == null)
					return false;
				// Rows still flagged IsNew, which EndEdit has not yet committed, cannot be
				// deleted.
				return !_designColors[_dataGrid.CurrentCell.RowIndex].IsNew;
			}
		}

		/// <inheritdoc />
		public ICollection GetEntries()
		{
			return Colors;
		}

		#endregion

		public ExpressionInfo[] Colors
		{
			get
			{
				var result = new List<ExpressionInfo>();
				foreach (var designColor in _designColors)
				{
					// Placeholder rows with a null expression are skipped, so the array can be
					// shorter than the row count.
					if (designColor.ColorExpression == null)
						continue;
					result.Add(designColor.ColorExpression);
				}

				return result.ToArray();
			}
		}

		/// <summary>
		/// Sets the collection of color expressions into the grid.
		/// </summary>
		/// <param name="colors"></param>
		public void SetColors(ICollection<ExpressionInfo> colors)
		{
			// A null collection is treated as empty.
			var count = colors != null ? colors.Count : 0;
			var collection = new List<DesignColor>(count);
			if (colors != null)
				foreach (var expressionInfo in colors)
				{
					collection.Add(new DesignColor(expressionInfo, _serviceProvider));
				}

			_designColors = new DesignColors(collection, _serviceProvider);
			_designColors.ListChangedEvent += ListChangedHandler;
			RebindGrid();
			// The flag is cleared only after RebindGrid, so the first binding's list notifications
			// never reach ListChanged subscribers.
			_suppressChangeEvents = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				UnhookGridEvents();
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ColorsGrid
			// 
			this.AutoScaleDimensions = new SizeF(7F, 15F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "CustomColorsGrid";
			this.Size = new Size(175, 173);
			this.ResumeLayout(false);
		}

		private void InitializeControls()
		{
			_dataGrid = DataGridEx.SmartPanelGrid(_serviceProvider) as DataGridView;
			_dataGrid.RowHeadersVisible = false;
			_dataGrid.MultiSelect = false;
			((System.ComponentModel.ISupportInitialize)(_dataGrid)).BeginInit();
			SuspendLayout();
			_dataGrid.RowHeadersWidth = 20;

			_dataGrid.Dock = DockStyle.Fill;
			_dataGrid.Location = new Point(0, 0);
			_dataGrid.Name = "colorsGrid";
			_dataGrid.RowHeadersWidth = 16;
			_dataGrid.Size = new Size(224, 152);
			_dataGrid.TabIndex = 0;

			Controls.Add(_dataGrid);

			Name = "ColorsGrid";
			Size = new Size(224, 152);
			((System.ComponentModel.ISupportInitialize)(_dataGrid)).EndInit();
			ResumeLayout(false);
		}

		#endregion

		private void RebindGrid()
		{
			// The grid stays hidden while its data source and columns are replaced, and the
			// finally block shows it again even if a step throws.
			_dataGrid.Hide();
			try
			{
				_dataGrid.DataSource = _designColors;
				// Drops the columns generated from DesignColor's public properties, so only the
				// color column bound to DesignColor.Color is shown.
				_dataGrid.Columns.Clear();
				var colorColumn = new DataGridColorColumn(_serviceProvider);
				colorColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				colorColumn.DataPropertyName = DesignColor.CustomColorProperty;
				colorColumn.HeaderText = CommonResources.CustomColorHeader;
				_dataGrid.Columns.Add(colorColumn);
				_dataGrid.RowTemplate.Height = DataGridViewComboboxColumnEx.ComboHeight;
			}
			finally
			{
				_dataGrid.Show();
			}
		}

		/// <summary>
		/// Row object for one color expression. Color exposes the expression as a string through
		/// StringExpressionInfoConverter. An instance built with a null expression counts as new
		/// until EndEdit runs.
		/// </summary>
		private sealed class DesignColor : IEditableObject, IServiceProvider
		{
			public const string CustomColorProperty = "Color";
			private readonly IServiceProvider _serviceProvider;
			private ExpressionInfo _color;
			private bool _editing;
			private ExpressionInfo _oldColor;

			public DesignColor(ExpressionInfo color, IServiceProvider serviceProvider)
			{
				_color = color;
				_serviceProvider = serviceProvider;
				isNew = color == null;
			}

			[TypeConverter(typeof(ColorAlphaExpressionInfoConverter))]
			[Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
			public string Color
			{
				get
				{
					var converter = new StringExpressionInfoConverter();
					return converter.ConvertToString(_color);
				}
				set
				{
					var converter = new StringExpressionInfoConverter();
					// A null value is converted from ExpressionInfo.EmptyString instead.
					ExpressionInfo expression = (ExpressionInfo)converter.ConvertFromString(value ?? ExpressionInfo.EmptyString);
					_color = expression;
				}
			}

			internal ExpressionInfo ColorExpression => _color;

			public object GetService(Type serviceType)
			{
				return _serviceProvider.GetService(serviceType);
			}

			private bool isNew;

			public bool IsNew
			{
				get { return isNew; }
			}

			#region IEditableObject Members

			public void EndEdit()
			{
				isNew = false;
				_editing = false;
			}

			public void CancelEdit()
			{
				_editing = false;
				Color = (string)_oldColor;
			}

			public void BeginEdit()
			{
				// Nested BeginEdit calls keep the first snapshot, so CancelEdit restores the value
				// from before the edit began.
				if (_editing)
					return;
				_editing = true;
				_oldColor = Color;
			}

			#endregion
		}

		/// <summary>
		/// Binding list behind the grid. Every list change and every committed new row is reported
		/// through ListChangedEvent.
		/// </summary>
		private sealed class DesignColors : BindingList<DesignColor>
		{
			public event EventHandler ListChangedEvent;

			public DesignColors(IList<DesignColor> colors, IServiceProvider serviceProvider)
				: base(colors)
			{
				AllowNew = true;
				AllowEdit = true;
				AllowRemove = true;
				_serviceProvider = serviceProvider;
			}

			protected override void OnAddingNew(AddingNewEventArgs e)
			{
				base.OnAddingNew(e);
				// Overrides anything the base handlers supplied, so each row added in the grid
				// starts as a new DesignColor with no expression.
				e.NewObject = new DesignColor(null, _serviceProvider);
			}

			public void MoveUp(int rowNum)
			{
				DesignColor item = this[rowNum];
				// The insert shifts the original item to rowNum + 1, where it is removed. For
				// example, with rowNum 2 the item is inserted at 1 and its old entry is removed at
				// 3.
				Insert(rowNum - 1, item);
				RemoveAt(rowNum + 1);
			}

			public void MoveDown(int rowNum)
			{
				DesignColor item = this[rowNum];
				// The item is inserted after its lower neighbour, then the original is removed.
				// For example, with A B C D and rowNum 1, the result is A C B D, and B ends up at
				// index 2.
				Insert(rowNum + 2, item);
				RemoveAt(rowNum);
			}

			public override void EndNew(int itemIndex)
			{
				base.EndNew(itemIndex);
				ListChangedEvent?.Invoke(this, EventArgs.Empty);
			}

			protected override void OnListChanged(ListChangedEventArgs e)
			{
				base.OnListChanged(e);
				ListChangedEvent?.Invoke(this, EventArgs.Empty);
			}

			private readonly IServiceProvider _serviceProvider;
		}
	}
}
