/*
 * Builds the assembly step of the data binding wizard, which holds a header, a filter box and a
 * read-only single-row grid of assembly names and versions. The constructor fills the grid from
 * the view model and binds the filter and the selected name both ways. It then selects the row for
 * the model's current assembly and gives the filter box a gray placeholder.
 */
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DataBindingWizard;
using GrapeCity.QuaveRen.Design.DataBindingWizard.ViewModels;
using GrapeCity.QuaveRen.Design.DataBindingWizard.Views;
using GrapeCity.QuaveRen.Viewer.Common.Internal;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal class AssemblySelectionView : UiControlBase
	{
		private TableLayoutPanel _tableLayoutPanel;
		private TextBox _filter;
		private DataGridView _assembliesTable;
		private DataGridViewTextBoxColumn _assemblyNameColumn;
		private DataGridViewTextBoxColumn _assemblyVersionColumn;
		private AssemblyBrowserViewModel _viewModel;

		public AssemblySelectionView(AssemblyBrowserViewModel viewModel, UiBuilder ui)
			: base(ui)
		{
			_viewModel = viewModel;
			InitializeComponent();
			foreach (var item in _viewModel.Assemblies.ToArray())
			{
				_assembliesTable.Rows.Add(item.AssemblyName, item.AssemblyVersion);
			}

			BindToModel();

			var selectedAssemblyName = _viewModel.AssemblyName;
			if (!string.IsNullOrEmpty(selectedAssemblyName))
			{
				for (int i = 0; i < _assembliesTable.Rows.Count; i++)
				{
					if (_assembliesTable.Rows[i].Cells[0].Value.ToString() == selectedAssemblyName.ToString())
					{
						_assembliesTable.Rows[i].Selected = true;
						// CurrentCell can only be set to a visible cell, so a row hidden by the
						// filter is selected without moving the current cell.
						if (_assembliesTable.Rows[i].Cells[0].Visible)
							_assembliesTable.CurrentCell = _assembliesTable.Rows[i].Cells[0];
						break;
					}
				}
			}

			_filter.Text = DataBindingWizardResources.FilterInputLabel;
			_filter.ForeColor = Color.Gray;
			_filter.GotFocus += (x, y) =>
			{
				_filter.ForeColor = Color.Black;
				// The box is cleared only while it still shows the placeholder, so filter text the
				// user typed earlier is kept.
				if (_filter.Text == DataBindingWizardResources.FilterInputLabel)
					_filter.Text = "";
			};
			_filter.LostFocus += (x, y) =>
			{
				if (string.IsNullOrEmpty(_filter.Text))
				{
					_filter.ForeColor = Color.Gray;
					_filter.Text = DataBindingWizardResources.FilterInputLabel;
				}
			};
		}

		public void BindToModel()
		{
			ClearBindings();
			// Both grid bindings and the text box use the model's Filter, so typing in the box
			// reaches the row filter through the model.
			_viewModel.TwoWayBind(_filter, m => m.Filter, (t, v) => t.Filter = v, new TextBoxAdapterWithDefault(_filter, true));
			AddBindings(
				_assembliesTable.TwoWayBind(_viewModel, m => m.AssemblyName, (m, i) => m.AssemblyName = i, new AssemblyNameAdapter(_assembliesTable)),
				_assembliesTable.TwoWayBind(_viewModel, m => m.Filter, (m, i) => m.Filter = i, new AssemblyRowFilterAdapter(_assembliesTable)));
		}

		/// <summary>
		/// Stacks the header, the filter panel and the grid in one column at 10, 10 and 80 percent
		/// of the height.
		/// </summary>
		private void InitializeComponent()
		{
			SuspendLayout();
			_assembliesTable = new DataGridView();
			_assembliesTable.ReadOnly = true;
			_assembliesTable.AllowUserToAddRows = false;
			_assembliesTable.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			_assembliesTable.MultiSelect = false;
			_assemblyNameColumn = new DataGridViewTextBoxColumn();
			_assemblyNameColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			_assemblyVersionColumn = new DataGridViewTextBoxColumn();
			_assemblyVersionColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			((System.ComponentModel.ISupportInitialize)(_assembliesTable)).BeginInit();
			_assembliesTable.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			_assembliesTable.Columns.AddRange(
				new DataGridViewColumn[]
				{
					_assemblyNameColumn,
					_assemblyVersionColumn
				});
			_assembliesTable.Dock = DockStyle.Fill;
			_assembliesTable.Location = new Point(0, 0);
			_assembliesTable.Name = "AssembliesView";
			_assembliesTable.RowTemplate.Height = 25;
			_assemblyNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			_assemblyNameColumn.HeaderText = DataBindingWizardResources.AssemblyColumnLabel;
			_assemblyNameColumn.Name = DataBindingWizardResources.AssemblyColumnLabel;
			_assemblyVersionColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			_assemblyVersionColumn.HeaderText = DataBindingWizardResources.AssemblyVersionColumnLabel;
			_assemblyVersionColumn.Name = DataBindingWizardResources.AssemblyVersionColumnLabel;
			((System.ComponentModel.ISupportInitialize)(_assembliesTable)).EndInit();
			_tableLayoutPanel = new TableLayoutPanel();
			_tableLayoutPanel.Dock = DockStyle.Fill;
			_tableLayoutPanel.ColumnCount = 1;
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_tableLayoutPanel.RowCount = 3;
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 10f));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 10f));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 80f));
			var label = Ui.Header(DataBindingWizardResources.ChooseAssemblyWithDataSourceDefinition);
			label.Dock = DockStyle.Fill;
			label.TextAlign = ContentAlignment.MiddleLeft;
			label.AutoSize = true;
			_tableLayoutPanel.Controls.Add(label, 0, 0);
			var filterLabel = Ui.Label(DataBindingWizardResources.FilterLabel);
			filterLabel.Dock = DockStyle.Left;
			filterLabel.TextAlign = ContentAlignment.MiddleLeft;
			filterLabel.Margin = new Padding(0, 0, 3, 0);
			filterLabel.Padding = new Padding(0, filterLabel.Padding.Top, filterLabel.Padding.Right, filterLabel.Padding.Bottom);
			filterLabel.AutoSize = true;
			_filter = Ui.TextBox(t =>
			{
				t.Dock = DockStyle.Fill;
				t.WordWrap = true;
			}, true);
			var filterPanel = new Panel
			{
				Dock = DockStyle.Fill,
			};
			filterPanel.Controls.Add(_filter);
			filterPanel.Controls.Add(filterLabel);
			filterPanel.Margin = new Padding(0);
			_tableLayoutPanel.Controls.Add(filterPanel, 0, 1);
			_tableLayoutPanel.Controls.Add(_assembliesTable, 0, 2);
			Controls.Add(_tableLayoutPanel);
			ResumeLayout(true);
		}
	}
}
