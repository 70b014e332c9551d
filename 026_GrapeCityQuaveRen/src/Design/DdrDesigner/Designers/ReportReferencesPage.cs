/*
 * Builds a report-properties page with two stacked editors. One lists referenced assemblies from
 * the report's "CodeModules" value, and the other lists code classes from its "Classes" value.
 * Each editor pairs a CollectionToolbar with a DataGridView and binds the grid to a design-time
 * wrapper around the raw report value, building a new wrapper on every rebind. The toolbar talks
 * to each editor through the INonSortableCollectionEditor members GetEntries, Delete and
 * CanDelete. Each editor raises its own ItemChanged event after a rebind.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using BorderStyle = System.Windows.Forms.BorderStyle;
	internal class ReportReferencesPage : ReportPageBase
	{
		private ReportReferencesPage.AssembliesEditor _assembliesEditor;
		private ReportReferencesPage.ClassesEditor _classesEditor;

		public ReportReferencesPage(ReportDesigner reportDesigner) : base(reportDesigner)
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.Controls.Clear();
			this._assembliesEditor = new ReportReferencesPage.AssembliesEditor(this.ReportDesigner);
			this._classesEditor = new ReportReferencesPage.ClassesEditor(this.ReportDesigner);
			using (new SuspendLayoutTransaction(this, true))
			{
				this.Controls.Add(this._assembliesEditor);
				this.Controls.Add(this._classesEditor);
			}
		}

		public override Guid UserContext
		{
			get
			{
				return SmartPanelHelpConstants.ReportPropertiesSPReferencesContext;
			}
		}

		private sealed class AssembliesEditor : ReportPageBase, INonSortableCollectionEditor
		{
			private CollectionToolbar _collectionToolbar;
			private DataGridView _gridAssemblies;
			/// <summary>
			/// Set only as the constructor's last step, so AddItem and Delete ignore any call made
			/// while the controls are still being built.
			/// </summary>
			private readonly bool _isInitialized;
			private DesignAssembliesCollection _assemblies;
			/// <summary>
			/// Raw report value read once in SetInitialValues; it is null when the "CodeModules"
			/// property does not hold a StringCollection.
			/// </summary>
			private StringCollection _codeModules;
			private AssociatedControlGroup _controlGroup;
			private ToolbarButton _openAssemblyButton;

			public AssembliesEditor(ReportDesigner reportDesigner) : base(reportDesigner)
			{
				this.InitializeComponent();
				this.SetInitialValues();
				this._isInitialized = true;
			}

			private void InitializeComponent()
			{
				this.Controls.Clear();
				this._collectionToolbar = new CollectionToolbar((INonSortableCollectionEditor)this, string.Empty, this.ServiceProvider);
				this._openAssemblyButton = new ToolbarButton(ServiceProvider)
				{
					Alignment = LeftRightAlignment.Left,
					Text = CommonResources.Open,
					Image = GrapeCity.QuaveRen.Design.Resources.Images.CmdOpen
				};
				this._collectionToolbar.Items.Add(this._openAssemblyButton);
				this._collectionToolbar.ItemCommand += new ToolbarEx.ItemCommandHandler(this.CollectionToolbarItemCommand);
				this._collectionToolbar.Dock = DockStyle.Top;
				this._gridAssemblies = GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.DataGridEx.SmartPanelGrid(this.ServiceProvider);
				this._gridAssemblies.Location = new Point(0, 0);
				this._gridAssemblies.TabIndex = 0;
				this._gridAssemblies.Height = this._gridAssemblies.Font.Height * 15;
				this._gridAssemblies.Dock = DockStyle.Fill;
				this._gridAssemblies.RowHeadersVisible = false;
				this._gridAssemblies.CurrentCellChanged += this.ItemChanged;
				this._gridAssemblies.Enter += this.ItemChanged;
				DataGridViewColumn dataGridViewColumn = (DataGridViewColumn)new DataGridViewTextBoxColumn()
				{
					DataPropertyName = "AssemblyName",
					HeaderText = DesignAssembly.ColumnHeaderText,
					AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
				};
				this._gridAssemblies.Columns.Add(dataGridViewColumn);
				this._controlGroup = new AssociatedControlGroup(this._collectionToolbar, this._gridAssemblies, this.ServiceProvider);
				this._controlGroup.BorderStyle = BorderStyle.FixedSingle;
				this.Controls.Add(_controlGroup);
				this._gridAssemblies.BringToFront();
			}

			/// <summary>
			/// Must run after InitializeComponent because RebindGrid assigns the grid created
			/// there.
			/// </summary>
			private void SetInitialValues()
			{
				object obj = this.Properties["CodeModules"];
				this._codeModules = obj as StringCollection;
				this.RebindGrid();
			}

			private void CollectionToolbarItemCommand(ToolbarEx sender, ToolbarEx.ItemCommandArgs e)
			{
				// Reference comparison: only the Open button added in InitializeComponent triggers
				// an add; other toolbar items are handled elsewhere.
				if ((object)e.Item == (object)this._openAssemblyButton)
					this.AddItem();
			}

			/// <summary>
			/// Wraps the same _codeModules and its property descriptor in a fresh
			/// DesignAssembliesCollection, so the grid always shows the current list. It is called
			/// after every add or remove, then raises ItemChanged.
			/// </summary>
			private void RebindGrid()
			{
				PropertyDescriptor propertyDescriptor = this.Properties.GetPropertyDescriptor("CodeModules");
				this._assemblies = new DesignAssembliesCollection(this.Report, propertyDescriptor, this._codeModules);
				this._gridAssemblies.DataSource = (object)this._assemblies;
				this.OnItemChanged();
			}

			public ICollection GetEntries()
			{
				return (ICollection)this._assemblies;
			}

			public event EventHandler ItemChanged;

			private void OnItemChanged()
			{
				EventHandler itemChanged = this.ItemChanged;
				if (itemChanged == null)
					return;
				itemChanged((object)this, EventArgs.Empty);
			}

			public void AddItem()
			{
				if (!this._isInitialized)
					return;
				this.AddAssembly();
			}

			public void Delete()
			{
				if (!this._isInitialized)
					return;
				this.RemoveAssembly();
			}

			/// <summary>
			/// False with no current row or when the row index is at or beyond the entry count. For
			/// example, with 3 assemblies, row index 3 has no backing entry. It is also false when
			/// the entry has no assembly name.
			/// </summary>
			public bool CanDelete
			{
				get
				{
					if (this._gridAssemblies?.CurrentRow == null)
						return false;
					int index = this._gridAssemblies.CurrentRow.Index;
					if (index >= 0 && index < this._assemblies.Count)
						return !this.IsNullOrEmptyRow(index);
					return false;
				}
			}

			/// <summary>
			/// The index check skips rows without a backing entry, yet the grid is rebound in
			/// either case.
			/// </summary>
			private void RemoveAssembly()
			{
				int index = this._gridAssemblies.CurrentRow.Index;
				if (index < this._assemblies.Count)
					this._assemblies.Remove(this._assemblies[index]);
				this.RebindGrid();
			}

			/// <summary>
			/// Each chosen file is opened with AssemblyName.GetAssemblyName, and the assembly's
			/// full display name is stored, not its path. A file that is not a valid assembly
			/// raises BadImageFormatException, which shows an error and moves on to the next file;
			/// other exceptions are not caught here. The grid is rebound after every successful
			/// add.
			/// </summary>
			private void AddAssembly()
			{
				OpenFileDialog openFileDialog = new OpenFileDialog();
				openFileDialog.Filter = CommonSmartPanel.DllFilesFilter;
				openFileDialog.Multiselect = true;
				if (openFileDialog.ShowDialog() != DialogResult.OK)
					return;
				foreach (string fileName in openFileDialog.FileNames)
				{
					try
					{
						DesignAssembly designAssembly = new DesignAssembly(this._assemblies, AssemblyName.GetAssemblyName(fileName).FullName);
						this._assemblies.Add(designAssembly);
						this.RebindGrid();
					}
					catch (BadImageFormatException ex)
					{
						CoreUIService.ShowError((Exception)ex, string.Format((IFormatProvider)System.Globalization.CultureInfo.CurrentUICulture, CommonSmartPanel.GetInvalidAssemblyFileError, (object)fileName));
					}
				}
			}

			/// <summary>
			/// Callers only pass indexes already below Count; a row counts as empty when its entry
			/// is null or its AssemblyName is null or empty.
			/// </summary>
			private bool IsNullOrEmptyRow(int index)
			{
				if (this._assemblies.Count < index)
					return true;
				DesignAssembly designAssembly = this._assemblies[index];
				return designAssembly == null || string.IsNullOrEmpty(designAssembly.AssemblyName);
			}
		}

		/// <summary>
		/// Edits the report's code classes, each with a class name and an instance name, in two
		/// fill-sized text columns.
		/// </summary>
		private sealed class ClassesEditor : ReportPageBase, INonSortableCollectionEditor
		{
			private CollectionToolbar _collectionToolbar;
			private DataGridView _gridClasses;
			/// <summary>
			/// Set only at the end of the constructor; Delete does nothing before then.
			/// </summary>
			private readonly bool _isInitialized;
			private GrapeCity.QuaveRen.PageReportModel.CodeClassCollection _codeClasses;
			private DesignCodeClassCollection _designCodeClasses;
			private AssociatedControlGroup _controlGroup;

			public ClassesEditor(ReportDesigner reportDesigner) : base(reportDesigner)
			{
				this.InitializeComponent();
				this.SetInitialValues();
				this._isInitialized = true;
			}

			private void InitializeComponent()
			{
				this.Controls.Clear();
				this._collectionToolbar = new CollectionToolbar((INonSortableCollectionEditor)this, ReportSmartPanel.Classes, this.ServiceProvider);
				this._collectionToolbar.Dock = DockStyle.Top;
				this._gridClasses = GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.DataGridEx.SmartPanelGrid(this.ServiceProvider);
				this._gridClasses.Location = new Point(0, 0);
				this._gridClasses.Height = this._gridClasses.Font.Height * 10;
				this._gridClasses.TabIndex = 0;
				this._gridClasses.CurrentCellChanged += this.ItemChanged;
				this._gridClasses.Enter += this.ItemChanged;
				this._gridClasses.Dock = DockStyle.Fill;
				this._gridClasses.RowHeadersWidth = 15;
				DataGridViewTextBoxColumn textBoxColumn1 = new DataGridViewTextBoxColumn();
				textBoxColumn1.DataPropertyName = "ClassName";
				textBoxColumn1.HeaderText = DesignCodeClass.ClassNameColumnHeaderText;
				textBoxColumn1.Width = 165;
				textBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				this._gridClasses.Columns.Add((DataGridViewColumn)textBoxColumn1);
				DataGridViewTextBoxColumn textBoxColumn2 = new DataGridViewTextBoxColumn();
				textBoxColumn2.DataPropertyName = "InstanceName";
				textBoxColumn2.HeaderText = DesignCodeClass.InstanceNameColumnHeaderText;
				textBoxColumn2.Width = 165;
				textBoxColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				this._gridClasses.Columns.Add((DataGridViewColumn)textBoxColumn2);
				this._controlGroup = new AssociatedControlGroup(this._collectionToolbar, this._gridClasses, this.ServiceProvider);
				this._controlGroup.BorderStyle = BorderStyle.FixedSingle;
				this.Controls.Add(_controlGroup);
				this._gridClasses.BringToFront();
			}

			private void SetInitialValues()
			{
				object obj = this.Properties["Classes"];
				this._codeClasses = obj as GrapeCity.QuaveRen.PageReportModel.CodeClassCollection;
				this.RebindGrid();
			}

			/// <summary>
			/// The grid is hidden while the data source is swapped and shown again in the finally
			/// block, so it reappears even if building the wrapper throws.
			/// </summary>
			private void RebindGrid()
			{
				this._gridClasses.Hide();
				try
				{
					PropertyDescriptor propertyDescriptor = this.Properties.GetPropertyDescriptor("Classes");
					this._designCodeClasses = new DesignCodeClassCollection(this.Report, propertyDescriptor, this._codeClasses);
					this._gridClasses.DataSource = (object)this._designCodeClasses;
					this.OnItemChanged();
				}
				finally
				{
					this._gridClasses.Show();
				}
			}

			/// <summary>
			/// Unlike the assemblies editor, the grid is not rebound after removal; the bound
			/// DesignCodeClassCollection carries the change.
			/// </summary>
			private void RemoveCodeClass()
			{
				if (this._gridClasses.CurrentRow.Index >= this._designCodeClasses.Count)
					return;
				this._designCodeClasses.Remove(this._designCodeClasses[this._gridClasses.CurrentRow.Index]);
			}

			/// <summary>
			/// Returns true only for a non-null entry whose ClassName and InstanceName are both
			/// empty. A null entry returns false. An entry with an empty ClassName and InstanceName
			/// "x" also returns false, so it stays deletable.
			/// </summary>
			private bool IsNullOrEmptyRow(int index)
			{
				if (this._designCodeClasses.Count < index)
					return true;
				DesignCodeClass designCodeClass = this._designCodeClasses[index];
				if (designCodeClass == null || string.IsNullOrEmpty(designCodeClass.ClassName))
					return designCodeClass != null && string.IsNullOrEmpty(designCodeClass.InstanceName);
				return false;
			}

			public ICollection GetEntries()
			{
				return (ICollection)this._designCodeClasses;
			}

			public event EventHandler ItemChanged;

			private void OnItemChanged()
			{
				EventHandler itemChanged = this.ItemChanged;
				if (itemChanged == null)
					return;
				itemChanged((object)this, EventArgs.Empty);
			}

			public void Delete()
			{
				if (!this._isInitialized)
					return;
				this.RemoveCodeClass();
			}

			/// <summary>
			/// Also false before _designCodeClasses is bound, which the assemblies editor does not
			/// check.
			/// </summary>
			public bool CanDelete
			{
				get
				{
					if (this._gridClasses?.CurrentRow == null || this._designCodeClasses == null)
						return false;
					int index = this._gridClasses.CurrentRow.Index;
					if (index >= 0 && index < this._designCodeClasses.Count)
						return !this.IsNullOrEmptyRow(index);
					return false;
				}
			}
		}
	}
}
