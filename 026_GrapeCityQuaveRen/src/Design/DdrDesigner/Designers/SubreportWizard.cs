/*
 * Builds the smart-panel wizards that edit a subreport report item in the designer. Each page
 * receives the designer, builds its editor control inside a suspended-layout block, and most pages
 * also register a StackLayoutManager so it is disposed with the page. The General page's layout
 * writes its checkbox values back through the Properties of its parent GeneralPage, so that layout
 * must sit directly on a GeneralPage. Parameter editing runs through ParametersGrid, which binds a
 * DataGridView to a binding list that wraps the subreport's ParameterCollection and relays list
 * changes upward as ParametersChanged. ParametersGrid also exposes current-cell-driven move and
 * delete operations to a CollectionToolbar.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using Utils = GrapeCity.QuaveRen.Design.Utils;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using TextBox = System.Windows.Forms.TextBox;
	/// <summary>
	/// Static factory for the subreport smart panels; the nested page and editor classes are only
	/// reachable through the two builder methods or, for SubreportParameterEditor, by other code in
	/// the assembly.
	/// </summary>
	internal class SubreportWizard
	{
		#region Wizard building

		/// <summary>
		/// Returns the full smart panel as a navigator: one group with five steps, each pairing a
		/// page with a page title, a step title and an icon taken from the SubreportSmartPanel
		/// resources.
		/// </summary>
		public static IWizardNavigator CreateHomePageWizard(SubreportDesigner designer)
		{
			// The report item's Site serves as the service provider, so the item must already be
			// sited in the design surface when the wizard is built.
			IServiceProvider serviceProvider = designer.ReportItem.Site;

			WizardGroup group = new WizardGroup(null, null, serviceProvider);
			// Steps are added in the order General, Visibility, Navigation, Parameters, Data
			// Output, and every page is constructed here, before any step is shown.
			group.Steps.Add(new WizardStep(group, new GeneralPage(designer), Design.Resources.SubreportSmartPanel.SubreportSmartPanelGeneralPageTitle, Design.Resources.SubreportSmartPanel.SubreportSmartPanelGeneralTitle, Design.Resources.SubreportSmartPanel.General_16));
			group.Steps.Add(new WizardStep(group, new VisibilityPage(designer), Design.Resources.SubreportSmartPanel.SubreportSmartPanelVisibilityPageTitle, Design.Resources.SubreportSmartPanel.SubreportSmartPanelVisibilityTitle, Design.Resources.SubreportSmartPanel.Visibility_16));
			group.Steps.Add(new WizardStep(group, new NavigationPage(designer), Design.Resources.SubreportSmartPanel.SubreportSmartPanelNavigationPageTitle, Design.Resources.SubreportSmartPanel.SubreportSmartPanelNavigationTitle, Design.Resources.SubreportSmartPanel.Navigation_16));
            group.Steps.Add(new WizardStep(group, new ParametersPage(designer), Design.Resources.SubreportSmartPanel.SubreportSmartPanelParametersPageTitle, Design.Resources.SubreportSmartPanel.SubreportSmartPanelParametersTitle, Design.Resources.SubreportSmartPanel.Parameters_16));
            group.Steps.Add(new WizardStep(group, new DataOutputPage(designer), Design.Resources.SubreportSmartPanel.SubreportSmartPanelDataOutputPageTitle, Design.Resources.SubreportSmartPanel.SubreportSmartPanelDataOutputTitle, Design.Resources.SubreportSmartPanel.DataOutput_16));
            return group;
        }

		/// <summary>
		/// Builds a one-step group holding only the parameters page, with the same titles and icon
		/// as the parameters step of the home wizard.
		/// </summary>
		public static WizardGroup BuildParametersSmartPanel(SubreportDesigner subreportDesigner)
		{
			WizardGroup group = new WizardGroup(null, null, subreportDesigner.ReportItem.Site);
			group.Steps.Add(new WizardStep(group, new ParametersPage(subreportDesigner), Design.Resources.SubreportSmartPanel.SubreportSmartPanelParametersPageTitle, Design.Resources.SubreportSmartPanel.SubreportSmartPanelParametersTitle, Design.Resources.SubreportSmartPanel.Parameters_16));
			return group;
		}
		#endregion

		#region Wizard pages
		/// <summary>
		/// Base class for pages of Subreport Wizard.
		/// </summary>
		private class SubreportPageBase : ReportItemPageBase
		{
			/// <summary>
			/// Convenience constructor that passes true for useStackLayoutManager.
			/// </summary>
			protected SubreportPageBase(SubreportDesigner designer, string panelName)
				: this(designer, true, panelName)
			{}

			protected SubreportPageBase(SubreportDesigner designer, bool useStackLayoutManager, string panelName)
				: base(designer, useStackLayoutManager, panelName)
			{}
		}

		/// <summary>
		/// Define "General" page.
		/// </summary>
		private class GeneralPage : SubreportPageBase
		{
			/// <summary>
			/// Adds a single SubreportGeneralLayout, whose checkbox handlers reach back to this
			/// page through their Parent.
			/// </summary>
			public GeneralPage(SubreportDesigner designer)
                : base(designer, "General_Panel")
			{
				// The using block keeps layout suspended while the child control is added and the
				// layout manager is created, and resumes it on dispose.
				using (SuspendLayoutTransaction.Create(this))
				{
					Controls.Add(new SubreportGeneralLayout(this.ServiceProvider, this.ReportItem));

					// The StackLayoutManager is kept in ComponentsToDispose so it is released
					// together with the page.
					ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
				}
			}

            /// <summary>
            /// Help context identifier for this page; each page returns its own
            /// SmartPanelHelpConstants value.
            /// </summary>
            public override Guid UserContext
            {
                get
                {
                    return SmartPanelHelpConstants.SubreportSPGeneralContext;
                }
            }

            /// <summary>
            /// Hides the inherited Properties with an internal member that returns the same
            /// provider, which lets the nested SubreportGeneralLayout set subreport properties by
            /// name.
            /// </summary>
            internal new PropertyItemProvider Properties
            {
                get
                {
                    return base.Properties;
                }
            }
        }

		/// <summary>
		/// Define "Visibility" page.
		/// </summary>
		private class VisibilityPage : SubreportPageBase
		{
			/// <summary>
			/// Visibility editor bound to a VisibilityWrapper around the report item's Visibility
			/// and the item itself.
			/// </summary>
			private readonly VisibilityEditor _visibilityEditor;

			public VisibilityPage(SubreportDesigner designer)
                : base(designer, "Visibility_Panel")
			{
				// The editor is created before layout is suspended and is added to Controls inside
				// the transaction.
				this._visibilityEditor = new VisibilityEditor(this.ServiceProvider, new VisibilityWrapper(this.ReportItem.Visibility, this.ReportItem));
				using (SuspendLayoutTransaction.Create(this))
				{
					Controls.Add(_visibilityEditor);

					ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
				}
			}

            public override Guid UserContext
            {
                get
                {
                    return SmartPanelHelpConstants.SubreportSPVisibilityContext;
                }
            }
        }

		/// <summary>
		/// Define "Navigation" page.
		/// </summary>
		private class NavigationPage : ReportItemPageBase
		{
			private readonly DocumentMapLabelAndBookmarkId _documentMapLabelAndBookmarkId;

			/// <summary>
			/// Derives from ReportItemPageBase directly and passes false for useStackLayoutManager,
			/// but still creates a StackLayoutManager itself inside the transaction.
			/// </summary>
			public NavigationPage(ReportItemDesigner designer)
                : base(designer, false, "Navigation_Panel")
			{
				// A single control edits both the document map label and the bookmark id of the
				// report item.
				this._documentMapLabelAndBookmarkId = new DocumentMapLabelAndBookmarkId(this.ServiceProvider, this.ReportItem);
				using (SuspendLayoutTransaction.Create(this))
				{
					Controls.Add(_documentMapLabelAndBookmarkId);
					ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
				}
			}

            public override Guid UserContext
            {
                get
                {
                    return SmartPanelHelpConstants.SubreportSPNavigationContext;
                }
            }
        }

        /// <summary>
        /// Page that hosts the parameter grid; unlike the other pages, it uses docking instead of a
        /// StackLayoutManager.
        /// </summary>
        private class ParametersPage : ReportItemPageBase
        {
            private SubreportParameterEditor _subreportParameterEditor;

            public ParametersPage(ReportItemDesigner designer)
                : base(designer, false, "Parameters_Panel")
            {
                // Casts the report item to Subreport to reach its Parameters, so this page can
                // only be built for a designer whose item is a Subreport.
                _subreportParameterEditor = new SubreportParameterEditor(this.ServiceProvider, ((Subreport)this.ReportItem).Parameters, this.ReportItem);

                using (var trans = new SuspendLayoutTransaction(this, true))
                {
                    // The editor is docked to fill the whole page, giving the grid all of the
                    // available space.
                    _subreportParameterEditor.Dock = DockStyle.Fill;
                    this.Controls.Add(_subreportParameterEditor);
                }
            }

            public override Guid UserContext
            {
                get
                {
                    return SmartPanelHelpConstants.SubreportSPParametersContext;
                }
            }
        }

        /// <summary>
		/// Define "Data Output Name" page.
		/// </summary>
		private class DataOutputPage : ReportItemPageBase
		{
			/// <summary>
			/// Hosts one ElementNameAndOutputEditor for the report item, laid out by a
			/// StackLayoutManager that the page disposes.
			/// </summary>
			public DataOutputPage(ReportItemDesigner designer)
                : base(designer, false, "DataOutput_Panel")
			{
				using (SuspendLayoutTransaction.Create(this))
				{
					Controls.Add(new ElementNameAndOutputEditor(this.ServiceProvider, this.ReportItem));

					ComponentsToDispose.Add(new StackLayoutManager(this, this.ServiceProvider));
				}
			}

            public override Guid UserContext
            {
                get
                {
                    return SmartPanelHelpConstants.SubreportSPDataOutputContext;
                }
            }
        }

        /// <summary>
        /// Provides generic layout for sub report with report component name and tooltip editor.
        /// </summary>
        private sealed class SubreportGeneralLayout : ReportItemNameAndToolTipEditor
        {
            /// <summary>
            /// Editor bound to the subreport's ReportName property, with its label placed above it.
            /// </summary>
            private TypedValueEditor _subreportCombo;
            /// <summary>
            /// Mirrors Subreport.SubstituteThemeOnSubreport.
            /// </summary>
            private CheckBoxEx _checkBoxSubstTheme;
            /// <summary>
            /// Mirrors Subreport.InheritStyleSheet.
            /// </summary>
            private CheckBoxEx _checkBoxInheritStyleSheet;
            
            public SubreportGeneralLayout(IServiceProvider serviceProvider, ReportItem reportItem)
                : base(serviceProvider, reportItem)
            {
            }

            /// <summary>
            /// Adds, after the base name and tooltip controls, the report-name editor and two
            /// checkboxes. Each checkbox's Checked value is set from the Subreport before its
            /// CheckedChanged handler is attached, so this initial value is not written back as an
            /// edit.
            /// </summary>
            protected override void InitializeComponent()
            {
                base.InitializeComponent();

                this._subreportCombo = new TypedValueEditor(this.ServiceProvider, LayoutStyle.LabelAbove, Design.Resources.SubreportSmartPanel.SubreportSmartPanelSubreportLabel, this._component, "ReportName");

                this.Controls.Add(this._subreportCombo);

                this._checkBoxSubstTheme = new CheckBoxEx(this.ServiceProvider);
                this._checkBoxSubstTheme.Text = Design.Resources.SubreportSmartPanel.SubreportSmartPanelSubstThemeLabel;
                this._checkBoxSubstTheme.Checked = (this._component as Subreport).SubstituteThemeOnSubreport;
                this._checkBoxSubstTheme.CheckedChanged += checkBoxSubstTheme_CheckedChanged;

                this.Controls.Add(this._checkBoxSubstTheme);

                this._checkBoxInheritStyleSheet = new CheckBoxEx(ServiceProvider);
                this._checkBoxInheritStyleSheet.Text = Design.Resources.SubreportSmartPanel.SubreportSmartPanelInheritStylesLabel;
                this._checkBoxInheritStyleSheet.Checked = (this._component as Subreport).InheritStyleSheet;
                this._checkBoxInheritStyleSheet.CheckedChanged += checkBoxInheritStyleSheet_CheckedChanged;
                
                Controls.Add(this._checkBoxInheritStyleSheet);
            }

            /// <summary>
            /// Writes the new value through the parent GeneralPage's PropertyItemProvider, keyed by
            /// property name; this relies on Parent being a GeneralPage.
            /// </summary>
            private void checkBoxSubstTheme_CheckedChanged(object sender, EventArgs e)
            {
                ((this.Parent as GeneralPage).Properties)["SubstituteThemeOnSubreport"] = this._checkBoxSubstTheme.Checked;
            }
            
            /// <summary>
            /// Same write-back as the theme checkbox, for the InheritStyleSheet property.
            /// </summary>
            private void checkBoxInheritStyleSheet_CheckedChanged(object sender, EventArgs e)
            {
                ((this.Parent as GeneralPage).Properties)["InheritStyleSheet"] = this._checkBoxInheritStyleSheet.Checked;
            }
        }

        /// <summary>
        /// Generic control for editing report parameters.
        /// </summary>
        internal class SubreportParameterEditor : DesignerActionContainer
        {
            /// <summary>
            /// Grid that holds the parameter rows; the toolbar above it drives the grid's move and
            /// delete operations.
            /// </summary>
            private ParametersGrid _parametersGrid;
            private CollectionToolbar _collectionToolbar;
            /// <summary>
            /// Raised whenever the grid's underlying parameter list changes, passing the grid's
            /// sender and arguments along unchanged.
            /// </summary>
            public event EventHandler ParametersChanged;

            /// <summary>
            /// Collection-less constructor; it forwards null, which the grid's SetParameters
            /// reports through Trace.TraceError.
            /// </summary>
            public SubreportParameterEditor(IServiceProvider serviceProvider, ReportItem owner)
                : this(serviceProvider, null, owner)
            {
            }

            /// <summary>
            /// Initializes a new instance of the ParameterEditor class.
            /// </summary>
            /// <param name="serviceProvider">Service provider can be used to retrieve global services</param>
            /// <param name="parameters">ParameterCollection instance</param>
            public SubreportParameterEditor(IServiceProvider serviceProvider, ParameterCollection parameters, ReportItem owner)
                : base(serviceProvider)
            {
                // InitializeComponent must run first because SetParameters calls into
                // _parametersGrid, which is created there.
                this.InitializeComponent(owner);
                this.SetParameters(parameters);
            }

            /// <summary>
            /// Initialize child controls
            /// </summary>
            private void InitializeComponent(ReportItem owner)
            {
                this._parametersGrid = new ParametersGrid(this.ServiceProvider, owner);
                this._collectionToolbar = new CollectionToolbar(this._parametersGrid, Design.Resources.CommonSmartPanel.ParametersLabel, this.ServiceProvider);

                using (var trans = new SuspendLayoutTransaction(this, true))
                {
                    this.Controls.Clear();
                    this._collectionToolbar.Dock = DockStyle.Top;
                    this._parametersGrid.ParametersChanged += OnParametersChanged;
                    this._parametersGrid.Dock = DockStyle.Fill;

                    Controls.Add(this._collectionToolbar);
                    Controls.Add(this._parametersGrid);

                    this._parametersGrid.BringToFront();
                }
            }

            /// <summary>
            /// Relays the grid's event with the original sender, so subscribers see the binding
            /// list rather than this editor.
            /// </summary>
            private void OnParametersChanged(object sender, EventArgs e)
            {
                if (ParametersChanged != null)
                {
                    ParametersChanged(sender, e);
                }
            }

            /// <summary>
            /// Rebinds the existing grid to another collection without rebuilding the toolbar.
            /// </summary>
            public void SetParameters(ParameterCollection parameters)
            {
                this._parametersGrid.SetParameters(parameters, null);
            }

            /// <summary>
            /// Implements both collection-editor interfaces so a CollectionToolbar can ask whether
            /// moving or deleting is possible and then perform it on the current row.
            /// </summary>
            private sealed class ParametersGrid : UserControl, ISortableCollectionEditor, INonSortableCollectionEditor
            {
                private IServiceProvider _serviceProvider;
                private ReportItem _owner;
                /// <summary>
                /// Guards Dispose so that unhooking and detaching run at most once.
                /// </summary>
                private bool isDisposed;
                private DataGridView dataGrid;
                /// <summary>
                /// Binding list over the current ParameterCollection; it is replaced on every
                /// SetParameters and is null until then unless the throwing constructor ran.
                /// </summary>
                private ParameterCollectionBindingList designParameters;
                public event EventHandler ParametersChanged;

                /// <summary>
                /// Creates and docks the grid, then hooks CurrentCellChanged last, once dataGrid
                /// exists.
                /// </summary>
                private void InitializeComponent()
                {
                    this.SuspendLayout();

                    this.dataGrid = DataGridEx.SmartPanelGrid(this._serviceProvider);
                    this.dataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
                    this.dataGrid.Location = new System.Drawing.Point(0, 0);
                    this.dataGrid.Name = "dataGrid";
                    this.dataGrid.RowHeadersWidth = 20;
                    this.dataGrid.Size = new System.Drawing.Size(224, 152);
                    this.dataGrid.TabIndex = 0;

                    this.Controls.Add(this.dataGrid);
                    this.Name = "ParametersGrid";
                    this.Size = new System.Drawing.Size(224, 152);

                    this.ResumeLayout(false);

                    HookGridEvents();
                }

                /// <summary>
                /// Initializes a new instance of the ParameterGrid class.
                /// </summary>
                /// <param name="serviceProvider">Service provider can be used to retrieve global services</param>
                public ParametersGrid(IServiceProvider serviceProvider, ReportItem owner)
                {
                    // The fields are assigned before InitializeComponent, because SmartPanelGrid
                    // and the hooks use _serviceProvider.
                    this._serviceProvider = serviceProvider;
                    _owner = owner;
                    this.InitializeComponent();

                    // The first rebind runs while designParameters is still null, so the grid
                    // starts with columns but no rows.
                    RebindGrid();
                }

                /// <summary>
                /// Initializes a new instance of the ParametersGrid class.
                /// </summary>
                /// <param name="parameters">ParameterCollection instance</param>
                /// <param name="serviceProvider">Service provider can be used to retrieve global services</param>
                public ParametersGrid(ParameterCollection parameters, IServiceProvider serviceProvider, ReportItem owner)
                    : this(serviceProvider, owner)
                {
                    // Unlike SetParameters, this constructor throws for a null collection instead
                    // of only tracing.
                    if (parameters == null)
                    {
                        throw new ArgumentNullException("parameters");
                    }

                    AttachedSortingEvents();

                    designParameters = new ParameterCollectionBindingList(parameters, owner);
                }

                /// <summary>
                /// Subscribes to the current binding list's ListChanged; it does nothing while no
                /// list exists.
                /// </summary>
                private void AttachedSortingEvents()
                {
                    if (designParameters != null)
                    {
                        designParameters.ListChanged += OnParameterChanged;
                    }
                }

                /// <summary>
                /// Counterpart of AttachedSortingEvents; it must run before designParameters is
                /// replaced, so the old list stops raising this grid's event.
                /// </summary>
                private void DetachSortingEvents()
                {
                    if (designParameters != null)
                    {
                        designParameters.ListChanged -= OnParameterChanged;
                    }
                }

                /// <summary>
                /// Forwards every ListChanged (add, delete, move, item edit) as ParametersChanged,
                /// keeping the ListChangedEventArgs as the event arguments.
                /// </summary>
                private void OnParameterChanged(object sender, ListChangedEventArgs e)
                {
                    if (ParametersChanged != null)
                    {
                        ParametersChanged(sender, e);
                    }
                }

                /// <summary>
                /// Grid event handlers are unhooked only on an explicit dispose, while the list
                /// subscription is dropped in both cases. base.Dispose runs in finally, so it
                /// executes even if unhooking throws.
                /// </summary>
                protected override void Dispose(bool disposing)
                {
                    if (isDisposed)
                    {
                        return;
                    }

                    try
                    {
                        if (disposing)
                        {
                            UnhookGridEvents();
                        }

                        if (designParameters != null)
                        {
                            DetachSortingEvents();
                        }

                        isDisposed = true;
                    }
                    finally
                    {
                        base.Dispose(disposing);
                    }
                }

                /// <summary>
                /// The steps run in order: detach from the old list, wrap the new collection with
                /// the owner, attach, then rebuild the columns against the new data source. A null
                /// collection is only traced, not rejected.
                /// </summary>
                public void SetParameters(ParameterCollection parameters, ISortableCollectionEditor fieldsCollectionEditor)
                {
                    if (parameters == null)
                    {
                        Trace.TraceError("Invalid Parameter collection");
                    }

                    DetachSortingEvents();

                    designParameters = new ParameterCollectionBindingList(parameters, _owner);

                    AttachedSortingEvents();

                    RebindGrid();
                }

                /// <summary>
                /// Raises ItemChanged with this grid as the sender.
                /// </summary>
                private void OnItemChanged()
                {
                    if (ItemChanged != null)
                    {
                        ItemChanged(this, EventArgs.Empty);
                    }
                }

                /// <summary>
                /// Every change of the current cell becomes ItemChanged, which is how subscribers
                /// learn that the CanMoveUp, CanMoveDown and CanDelete answers may differ.
                /// </summary>
                private void CurrentCellChangedHandler(object sender, EventArgs e)
                {
                    OnItemChanged();
                }

                private void HookGridEvents()
                {
                    this.dataGrid.CurrentCellChanged += CurrentCellChangedHandler;
                }

                /// <summary>
                /// Tolerates a grid that was never created.
                /// </summary>
                private void UnhookGridEvents()
                {
                    if (dataGrid == null)
                    {
                        return;
                    }

                    this.dataGrid.CurrentCellChanged -= CurrentCellChangedHandler;
                }

                /// <summary>
                /// Collects, across every data set of the report, one "=" expression per field; a
                /// report with two data sets of three fields each yields six entries. When no
                /// report can be found it returns an empty collection after a warning.
                /// </summary>
                private static StringCollection GetFieldsForAllDataSets(IServiceProvider serviceProvider)
                {
                    var fields = new StringCollection();
                    var report = Utils.GetReportFromServiceProvider(serviceProvider);
                    if (report == null)
                    {
                        Trace.TraceWarning("Unable to get field for selected component. Unable to get a report from the service provider");
                        return fields;
                    }

                    foreach (var dataSet in report.DataSets)
                    {
                        // Each entry in report.DataSets is cast to PageReportModel.DataSet to
                        // reach its Fields.
                        foreach (var field in ((PageReportModel.DataSet)dataSet).Fields)
                        {
                            // A field named Amount yields "=" followed by whatever
                            // GenerateFieldValueExpression returns for Amount.
                            fields.Add($"={Utils.GenerateFieldValueExpression(field.Name)}");
                        }
                    }

                    return fields;
                }

                /// <summary>
                /// Rebuilds both columns from scratch: a Name text column that fills the free width
                /// and a Value combo column. The grid is hidden during the rebuild and shown again
                /// in finally, even if a step throws.
                /// </summary>
                private void RebindGrid()
                {
                    dataGrid.Hide();
                    try
                    {
                        dataGrid.Columns.Clear();
                        dataGrid.DataSource = designParameters;
                        dataGrid.RowHeadersWidth = 16;

                        DataGridViewTextBoxColumn dataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
                        dataGridViewTextBoxColumn.DataPropertyName = "Name";
                        dataGridViewTextBoxColumn.HeaderText = Tools.ParameterWrapper.NameColumnHeaderText;
                        dataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                        // A throwaway TextBox supplies the default text box height, and rows are
                        // one pixel taller than it.
                        dataGrid.RowTemplate.Height = new TextBox().Height + 1;

                        dataGrid.Columns.Add(dataGridViewTextBoxColumn);

                        GrapeCity.QuaveRen.Design.Controls.DataGridViewComboboxColumnEx dataGridViewComboBoxColumn = new GrapeCity.QuaveRen.Design.Controls.DataGridViewComboboxColumnEx(_serviceProvider);
                        dataGridViewComboBoxColumn.DropDownStyle = ComboBoxStyle.DropDown;
                        dataGridViewComboBoxColumn.DataPropertyName = "Value";
                        dataGridViewComboBoxColumn.HeaderText = Tools.ParameterWrapper.ValueColumnHeaderText;
                        // The value column takes half the grid width measured at rebind time, and
                        // the Fill name column takes what remains.
                        dataGridViewComboBoxColumn.Width = dataGrid.Width / 2;

                        // The drop-down hints are materialised once per rebind, so data set fields
                        // added later appear only after the next SetParameters.
                        dataGridViewComboBoxColumn.DropDownItems = PopulateExpressionHints().ToArray();
                        dataGrid.Columns.Add(dataGridViewComboBoxColumn);
                    }
                    finally
                    {
                        this.dataGrid.Show();
                    }
                }

                /// <summary>
                /// Lazily yields the generic value-expression entry first, followed by one
                /// expression per data set field.
                /// </summary>
                private IEnumerable<string> PopulateExpressionHints()
                {
                    yield return Design.Resources.CommonResources.ValueExpression;

                    var fields = ParametersGrid.GetFieldsForAllDataSets(_serviceProvider);
                    if (fields == null)
                    {
                        yield break;
                    }

                    foreach (var s in fields)
                    {
                        yield return s;
                    }
                }

                /// <summary>
                /// Converts each wrapper in the binding list to a Parameter through
                /// ParameterWrapper's cast; it returns an empty array when no list is bound.
                /// </summary>
                private Parameter[] GetParameter()
                {
                    var @params = new List<Parameter>();
                    if (designParameters != null)
                    {
                        foreach (ParameterWrapper wrapper in designParameters)
                        {
                            @params.Add((Parameter)wrapper);
                        }
                    }

                    return @params.ToArray();
                }

                public event EventHandler ItemChanged;

                /// <summary>
                /// After the move, selection follows the item: from row 2, column 1, the item moves
                /// to index 1 and the current cell becomes [1, 1].
                /// </summary>
                public void MoveUp()
                {
                    if (designParameters == null)
                    {
                        Trace.TraceError("Parameter collection has not been initialized.");
                        return;
                    }

                    if (this.CanMoveUp == false)
                    {
                        return;
                    }

                    // Row and column are read before the move so the same column can be selected
                    // on the new row.
                    int rowIndex = dataGrid.CurrentCell.RowIndex;
                    int columnIndex = dataGrid.CurrentCell.ColumnIndex;
                    designParameters.MoveUp(rowIndex);
                    dataGrid.CurrentCell = dataGrid[columnIndex, rowIndex - 1];
                }

                /// <summary>
                /// Mirror of MoveUp: from row 0, the item moves to index 1 and the current cell
                /// moves to row 1 in the same column.
                /// </summary>
                public void MoveDown()
                {
                    if (designParameters == null)
                    {
                        Trace.TraceError("Parameter collection has not been initialized.");
                        return;
                    }

                    if (this.CanMoveDown == false)
                    {
                        return;
                    }

                    int rowIndex = dataGrid.CurrentCell.RowIndex;
                    int columnIndex = dataGrid.CurrentCell.ColumnIndex;
                    designParameters.MoveDown(rowIndex);
                    dataGrid.CurrentCell = dataGrid[columnIndex, rowIndex + 1];
                }

                /// <summary>
                /// Removes the current row and then picks a new current cell. Setting CurrentCell
                /// also raises ItemChanged through the CurrentCellChanged hook.
                /// </summary>
                public void Delete()
                {
                    if (designParameters == null)
                    {
                        Trace.TraceError("Parameter collection has not been initialized.");
                        return;
                    }

                    if (this.CanDelete == false)
                    {
                        return;
                    }

                    int rowIndex = dataGrid.CurrentCell.RowIndex;
                    int columnIndex = dataGrid.CurrentCell.ColumnIndex;
                    designParameters.RemoveAt(rowIndex);
                    // With three rows, deleting index 2 leaves Count 2, so row 1 becomes current;
                    // deleting index 1 leaves Count 2 with 1 < 2, so selection falls through to
                    // [0, 0].
                    if (rowIndex >= designParameters.Count && rowIndex > 0)
                    {
                        dataGrid.CurrentCell = dataGrid[columnIndex, rowIndex - 1];
                        return;
                    }

                    dataGrid.CurrentCell = dataGrid[0, 0];
                    OnItemChanged();
                }

                /// <summary>
                /// True only for an existing row from index 1 through Count - 1 that is not the
                /// grid's new-item row; with Count 3, rows 1 and 2 qualify and row 0 does not.
                /// </summary>
                public bool CanMoveUp
                {
                    get
                    {
                        if (designParameters == null)
                        {
                            Trace.TraceError("Parameter collection has not been initialized.");
                            return false;
                        }

                        if (dataGrid != null && dataGrid.CurrentCell != null)
                        {
                            if (dataGrid.CurrentCell.RowIndex > 0 && dataGrid.CurrentCell.RowIndex < designParameters.Count)
                            {
                                if (!designParameters[dataGrid.CurrentCell.RowIndex].IsNew)
                                {
                                    return true;
                                }
                            }
                        }

                        return false;
                    }
                }

                /// <summary>
                /// True for rows 0 through Count - 2, since the last item has nowhere to go; with
                /// Count 3, rows 0 and 1 qualify. There is no IsNew check here.
                /// </summary>
                public bool CanMoveDown
                {
                    get
                    {
                        if (designParameters == null)
                        {
                            Trace.TraceError("Parameter collection has not been initialized.");
                            return false;
                        }

                        if (dataGrid != null && dataGrid.CurrentCell != null)
                        {
                            if (dataGrid.CurrentCell.RowIndex >= 0 && dataGrid.CurrentCell.RowIndex < designParameters.Count - 1)
                            {
                                return true;
                            }
                        }

                        return false;
                    }
                }

                /// <summary>
                /// True for any row inside the bound list that is not the new-item row.
                /// </summary>
                public bool CanDelete
                {
                    get
                    {
                        if (designParameters == null)
                        {
                            Trace.TraceError("Parameter collection has not been initialized.");
                            return false;
                        }

                        if (dataGrid != null && dataGrid.CurrentCell != null)
                        {
                            if (dataGrid.CurrentCell.RowIndex >= 0 && dataGrid.CurrentCell.RowIndex < designParameters.Count)
                            {
                                if (!designParameters[dataGrid.CurrentCell.RowIndex].IsNew)
                                {
                                    return true;
                                }
                            }
                        }

                        return false;
                    }
                }

                /// <summary>
                /// Returns a fresh array of the current parameters rather than the live binding
                /// list.
                /// </summary>
                public ICollection GetEntries()
                {
                    return GetParameter();
                }
            }
        }
        #endregion
    }
}
