/*
 * Builds the designer's smart-panel wizard for a subreport report item. One group holds general,
 * visibility, navigation, parameters and data-output pages, and another holds the parameters page
 * alone. Each page adds a single editor control inside a suspended-layout scope, and most pages
 * also register a StackLayoutManager for disposal with the page. The general layout's checkboxes
 * write their values through the parent GeneralPage's property provider, so that layout must sit
 * directly inside a GeneralPage. The parameters page hosts SubreportParameterEditor, which pairs a
 * CollectionToolbar with a grid bound to a binding list over the subreport's parameter collection;
 * the grid relays list changes as ParametersChanged and current-cell changes as ItemChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.PropertyItems;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.PredefinedAttributes;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using CheckBoxEx = GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.CheckBoxEx;
using GrapeCity.QuaveRen.Tools;
using PageReport = GrapeCity.QuaveRen.PageReportModel.Report;
using DataSet = GrapeCity.QuaveRen.PageReportModel.DataSet;
using Parameter = GrapeCity.QuaveRen.PageReportModel.Parameter;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;
using ParameterCollection = GrapeCity.QuaveRen.PageReportModel.ParameterCollection;
using DataGridViewComboboxColumnEx = GrapeCity.QuaveRen.Design.Controls.DataGridViewComboboxColumnEx;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal class SubreportWizard
    {
        /// <summary>
        /// A static constructor runs once before any static member is used, so the injection into
        /// the SubreportSmartPanel resource type happens before the titles and icons below are read
        /// from it.
        /// </summary>
        static SubreportWizard()
        {
            EmbeddedResourceManager.InjectTo(typeof(SubreportSmartPanel));
        }

        #region Get main smart panel

        /// <summary>
        /// Steps are added in a fixed order: General, Visibility, Navigation, Parameters,
        /// DataOutput. That order is the order of the group's Steps list, and each call builds
        /// fresh page instances for the given designer.
        /// </summary>
        public static IWizardNavigator CreateHomePageWizard(SubreportDesigner designer)
        {
            // The cast requires the designer's ReportItem to be a Component; any other type throws
            // InvalidCastException here. The Site it exposes becomes the group's service provider.
            System.IServiceProvider serviceProvider = ((System.ComponentModel.Component)designer.ReportItem).Site;
            WizardGroup group = new WizardGroup(null, null, serviceProvider);
            group.Steps.Add(new WizardStep(group, new GeneralPage(designer), SubreportSmartPanel.SubreportSmartPanelGeneralPageTitle, SubreportSmartPanel.SubreportSmartPanelGeneralTitle, SubreportSmartPanel.General_16));
            group.Steps.Add(new WizardStep(group, new VisibilityPage(designer), SubreportSmartPanel.SubreportSmartPanelVisibilityPageTitle, SubreportSmartPanel.SubreportSmartPanelVisibilityTitle, SubreportSmartPanel.Visibility_16));
            group.Steps.Add(new WizardStep(group, new NavigationPage(designer), SubreportSmartPanel.SubreportSmartPanelNavigationPageTitle, SubreportSmartPanel.SubreportSmartPanelNavigationTitle, SubreportSmartPanel.Navigation_16));
            group.Steps.Add(new WizardStep(group, new ParametersPage(designer), SubreportSmartPanel.SubreportSmartPanelParametersPageTitle, SubreportSmartPanel.SubreportSmartPanelParametersTitle, SubreportSmartPanel.Parameters_16));
            group.Steps.Add(new WizardStep(group, new DataOutputPage(designer), SubreportSmartPanel.SubreportSmartPanelDataOutputPageTitle, SubreportSmartPanel.SubreportSmartPanelDataOutputTitle, SubreportSmartPanel.DataOutput_16));
            return group;
        }
        #endregion

        /// <summary>
        /// Builds the same kind of group but with only the parameters step. It creates its own
        /// ParametersPage, so it shares no page state with a group from CreateHomePageWizard.
        /// </summary>
        public static WizardGroup BuildParametersSmartPanel(SubreportDesigner subreportDesigner)
        {
            WizardGroup group = new WizardGroup(null, null, ((System.ComponentModel.Component)subreportDesigner.ReportItem).Site);
            group.Steps.Add(new WizardStep(group, new ParametersPage(subreportDesigner), SubreportSmartPanel.SubreportSmartPanelParametersPageTitle, SubreportSmartPanel.SubreportSmartPanelParametersTitle, SubreportSmartPanel.Parameters_16));
            return group;
        }

        #region Steps/Pages
        /// <summary>
        /// Common base for the general and visibility pages that pins the useStackLayoutManager
        /// flag of ReportItemPageBase to true. The navigation, parameters and data-output pages
        /// derive from ReportItemPageBase directly and pass false.
        /// </summary>
        private class SubreportPageBase : ReportItemPageBase
        {
            /// <summary>
            /// Chains with useStackLayoutManager set to true.
            /// </summary>
            protected SubreportPageBase(SubreportDesigner designer, string panelName)
                : this(designer, true, panelName)
            {
            }

            protected SubreportPageBase(SubreportDesigner designer, bool useStackLayoutManager, string panelName)
                : base(designer, useStackLayoutManager, panelName)
            {
            }
        }

        private class GeneralPage : SubreportPageBase
        {
            public GeneralPage(SubreportDesigner designer)
                : base(designer, "General_Panel")
            {
                // The layout control is added inside a layout-suspension scope that ends when the
                // using block disposes it.
                using (SuspendLayoutTransaction.Create(this))
                {
                    Controls.Add(new SubreportGeneralLayout(ServiceProvider, ReportItem));
                    // The StackLayoutManager goes into ComponentsToDispose so its lifetime is tied
                    // to the page rather than left open.
                    ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
                }
            }

            public override Guid UserContext
            {
                get { return BarcodeContexts.SubreportSPGeneralContext; }
            }

            /// <summary>
            /// Re-declared with new and internal visibility so the nested SubreportGeneralLayout
            /// can reach the provider; its checkbox handlers write through this property.
            /// </summary>
            internal new PropertyItemProvider Properties
            {
                get { return base.Properties; }
            }
        }

        private class VisibilityPage : SubreportPageBase
        {
            VisibilityEditor _visibilityEditor;
            public VisibilityPage(SubreportDesigner designer)
                : base(designer, "Visibility_Panel")
            {
                // The wrapper pairs the item's Visibility object with the item itself, and the
                // editor is given that wrapper rather than the raw Visibility.
                _visibilityEditor = new DdrDesigner.Services.UI.DesignerActionUI.Controls.VisibilityEditor(ServiceProvider,
                    new VisibilityWrapper(ReportItem.Visibility, ReportItem));

                using (SuspendLayoutTransaction.Create(this))
                {
                    Controls.Add(_visibilityEditor);
                    ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
                }
            }
            public override Guid UserContext
            {
                get { return BarcodeContexts.SubreportSPVisibilityContext; }
            }
        }

        /// <summary>
        /// Takes a general ReportItemDesigner and passes false to the base, then adds its own
        /// StackLayoutManager to ComponentsToDispose.
        /// </summary>
        private class NavigationPage : ReportItemPageBase
        {
            DdrDesigner.Services.UI.DesignerActionUI.Controls.DocumentMapLabelAndBookmarkId _documentMapLabelAndBookmarkId;
            public NavigationPage(ReportItemDesigner designer)
                : base(designer, false, "Navigation_Panel")
            {
                _documentMapLabelAndBookmarkId = new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.DocumentMapLabelAndBookmarkId(ServiceProvider, ReportItem);
                using (SuspendLayoutTransaction.Create(this))
                {
                    Controls.Add(_documentMapLabelAndBookmarkId);
                    ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
                }
            }

            public override Guid UserContext
            {
                get { return BarcodeContexts.SubreportSPNavigationContext; }
            }
        }

        private class ParametersPage : ReportItemPageBase
        {
            SubreportParameterEditor _subreportParameterEditor;

            public ParametersPage(ReportItemDesigner designer)
                : base(designer, false, "Parameters_Panel")
            {
                // Casts ReportItem to Subreport to reach its Parameters collection, so any other
                // item type throws InvalidCastException. The editor wraps that collection and
                // edits it through the grid's binding list.
                _subreportParameterEditor = new SubreportParameterEditor(ServiceProvider, ((PageReportModel.Subreport)ReportItem).Parameters, ReportItem);

                // No StackLayoutManager here: the editor is docked to Fill, so it takes the whole
                // page area.
                using (new SuspendLayoutTransaction(this, true))
                {
                    _subreportParameterEditor.Dock = DockStyle.Fill;
                    Controls.Add(_subreportParameterEditor);
                }
            }

            public override Guid UserContext => BarcodeContexts.SubreportSPParametersContext;
        }

        private class DataOutputPage : ReportItemPageBase
        {
            public DataOutputPage(ReportItemDesigner designer)
                : base(designer, false, "DataOutput_Panel")
            {
                using (SuspendLayoutTransaction.Create(this))
                {
                    Controls.Add(new ElementNameAndOutputEditor(ServiceProvider, ReportItem));
                    ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
                }
            }

            public override Guid UserContext
            {
                get { return BarcodeContexts.SubreportSPDataOutputContext; }
            }
        }
        #endregion

        #region Sub Controls
        /// <summary>
        /// Extends the name and tooltip editor with a report-name editor and two Subreport flags.
        /// All three controls are created in the InitializeComponent override rather than in the
        /// constructor.
        /// </summary>
        sealed class SubreportGeneralLayout : ReportItemNameAndToolTipEditor
        {
            TypedValueEditor _subreportCombo;
            CheckBoxEx _checkBoxSubstTheme;
            CheckBoxEx _checkBoxInheritStyleSheet;
            public SubreportGeneralLayout(IServiceProvider serviceProvider, PageReportModel.ReportItem reportItem)
                : base(serviceProvider, reportItem)
            {
            }

            /// <summary>
            /// The base runs first, so the name and tooltip controls precede the new ones in
            /// Controls. Each checkbox's Checked is set from the Subreport before its handler is
            /// attached, so this initial assignment does not write the value back.
            /// </summary>
            protected override void InitializeComponent()
            {
                base.InitializeComponent();

                _subreportCombo = new TypedValueEditor(
                        ServiceProvider,
                        LayoutStyle.LabelAbove,
                        SubreportSmartPanel.SubreportSmartPanelSubreportLabel, _component,
                        "ReportName");
                this.Controls.Add(_subreportCombo);

                _checkBoxSubstTheme = new CheckBoxEx(ServiceProvider);
                _checkBoxSubstTheme.Text = SubreportSmartPanel.SubreportSmartPanelSubstThemeLabel;
                _checkBoxSubstTheme.Checked = (_component as PageReportModel.Subreport).SubstituteThemeOnSubreport;
                _checkBoxSubstTheme.CheckedChanged += new EventHandler(checkBoxSubstTheme_CheckedChanged);
                this.Controls.Add(_checkBoxSubstTheme);
                _checkBoxInheritStyleSheet = new CheckBoxEx(ServiceProvider);
                _checkBoxInheritStyleSheet.Text = SubreportSmartPanel.SubreportSmartPanelInheritStylesLabel;
                _checkBoxInheritStyleSheet.Checked = (_component as PageReportModel.Subreport).InheritStyleSheet;
                _checkBoxInheritStyleSheet.CheckedChanged += new EventHandler(checkBoxInheritStyleSheet_CheckedChanged);
                this.Controls.Add(_checkBoxInheritStyleSheet);
            }

            /// <summary>
            /// Writes through the parent page's PropertyItemProvider indexer, keyed by property
            /// name, instead of setting the Subreport property directly. If Parent is not a
            /// GeneralPage, the as cast yields null and this throws NullReferenceException.
            /// </summary>
            void checkBoxSubstTheme_CheckedChanged(object sender, EventArgs e)
            {
                ((this.Parent as GeneralPage).Properties as PropertyItemProvider)["SubstituteThemeOnSubreport"]
                    = _checkBoxSubstTheme.Checked;
            }
            /// <summary>
            /// Same pattern as the theme checkbox, keyed by "InheritStyleSheet".
            /// </summary>
            void checkBoxInheritStyleSheet_CheckedChanged(object sender, EventArgs e)
            {
                ((this.Parent as GeneralPage).Properties as PropertyItemProvider)["InheritStyleSheet"]
                    = _checkBoxInheritStyleSheet.Checked;
            }
        }
        #endregion

        /// <summary>
        /// Hosts a toolbar docked to the top and a parameters grid filling the rest, and re-raises
        /// the grid's ParametersChanged to its own subscribers.
        /// </summary>
        internal class SubreportParameterEditor : DesignerActionContainer
        {
            #region Fields

            private ParametersGrid _parametersGrid;
            private CollectionToolbar _collectionToolbar;

            #endregion Fields

            #region Events

            public event EventHandler ParametersChanged;

            #endregion Events

            #region Constructors

            /// <summary>
            /// Delegates with a null parameter collection, which is handed to SetParameters.
            /// </summary>
            public SubreportParameterEditor(IServiceProvider serviceProvider, PageReportModel.ReportItem owner)
                : this(serviceProvider,null, owner)
            {
            }

            public SubreportParameterEditor(IServiceProvider serviceProvider, ParameterCollection parameters, PageReportModel.ReportItem owner):
                base(serviceProvider)
            {
                // InitializeComponent must run first, because SetParameters uses _parametersGrid,
                // which only InitializeComponent creates.
                InitializeComponent(owner);
                SetParameters(parameters);
            }

            #endregion Constructors

            #region Public Methods

            /// <summary>
            /// Controls.Clear drops any controls already present before the two are added. The
            /// toolbar is added before the grid, and the grid is then brought to the front;
            /// WinForms docks controls from the back of the z-order forward, so the Fill grid takes
            /// only the space the Top-docked toolbar leaves.
            /// </summary>
            void InitializeComponent(PageReportModel.ReportItem owner)
            {
                _parametersGrid = new ParametersGrid(ServiceProvider, owner);
                _collectionToolbar = new CollectionToolbar(_parametersGrid, CommonSmartPanel.ParametersLabel, ServiceProvider);

                using (new SuspendLayoutTransaction(this, true))
                {
                    Controls.Clear();
                    _collectionToolbar.Dock = DockStyle.Top;
                    _parametersGrid.ParametersChanged += OnParametersChanged;
                    _parametersGrid.Dock = DockStyle.Fill;
                    Controls.Add(_collectionToolbar);
                    Controls.Add(_parametersGrid);
                    _parametersGrid.BringToFront();
                }
            }

            /// <summary>
            /// Passes on the grid's sender and args unchanged: the binding list and its
            /// ListChangedEventArgs. The null check skips raising when nobody has subscribed.
            /// </summary>
            void OnParametersChanged(object sender, EventArgs e)
            {
                if (ParametersChanged != null)
                    ParametersChanged(sender, e);
            }


            /// <summary>
            /// Sets the parameters.
            /// </summary>
            /// <param name="parameters">The parameters.</param>
            public void SetParameters(ParameterCollection parameters)
            {
                // Replaces the grid's binding list and rebuilds its columns; null is passed as the
                // second argument.
                _parametersGrid.SetParameters(parameters, null);
            }

            #endregion Public Methods


            #region Inner Classes

            /// <summary>
            /// A user control wrapping a DataGridView bound to a ParameterCollectionBindingList. It
            /// implements the non-sortable collection-editor contract through MoveUp, MoveDown,
            /// Delete, the Can* checks, GetEntries and ItemChanged.
            /// </summary>
            sealed class ParametersGrid : UserControl, Services.UI.DataWindowControls.INonSortableCollectionEditor
            {
                #region Fields

                private System.IServiceProvider _serviceProvider;
                private PageReportModel.ReportItem _owner;

                public event EventHandler ParametersChanged;

                /// <summary>
                /// Makes Dispose idempotent, so a repeated call does not unhook events a second
                /// time.
                /// </summary>
                bool isDisposed;
                private DataGridView dataGrid;
                private ParameterCollectionBindingList designParameters;

                #endregion Fields

                #region Events

                #region INonSortableCollectionEditor

                public event EventHandler ItemChanged;

                #endregion INonSortableCollectionEditor

                #endregion Events

                #region Constructors
                /// <summary>
                /// The fixed location and size are initial values only, because the grid is docked
                /// to Fill. Grid events are hooked last, since dataGrid must exist first.
                /// </summary>
                void InitializeComponent()
                {
                    this.SuspendLayout();
                    dataGrid = DataGridEx.SmartPanelGrid(_serviceProvider);
                    // 
                    // dataGrid
                    // 
                    this.dataGrid.Location = new System.Drawing.Point(0, 0);
                    this.dataGrid.Name = "dataGrid";
                    this.dataGrid.RowHeadersWidth = 20;
                    this.dataGrid.Size = new System.Drawing.Size(224, 152);
                    this.dataGrid.TabIndex = 0;
                    this.dataGrid.Dock = DockStyle.Fill;
                    this.Controls.Add(dataGrid);
                    // 
                    // ParametersGrid
                    // 
                    this.Name = "ParametersGrid";
                    this.Size = new System.Drawing.Size(224, 152);
                    this.ResumeLayout(false);
                    HookGridEvents();
                }

                /// <summary>
                /// InitializeComponent has to run before RebindGrid, because RebindGrid uses
                /// dataGrid. At this point designParameters is still null, so the grid is bound to
                /// no data but still gets its two columns.
                /// </summary>
                public ParametersGrid(System.IServiceProvider serviceProvider, PageReportModel.ReportItem owner)
                {
                    _serviceProvider = serviceProvider;
                    _owner = owner;
                    InitializeComponent();
                    RebindGrid();
                }

                /// <summary>
                /// The null check runs only after the chained constructor has built and bound the
                /// grid. A valid collection is then wrapped in a binding list and its ListChanged
                /// is subscribed to.
                /// </summary>
                public ParametersGrid(ParameterCollection parameters, System.IServiceProvider serviceProvider, PageReportModel.ReportItem owner)
                    : this(serviceProvider, owner)
                {
                    if (parameters == null)
                        throw new ArgumentNullException("parameters");

                    designParameters = new GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ParameterCollectionBindingList(parameters, owner);
                    AttachedSortingEvents();
                }

                #endregion Constructors

                #region Methods
                /// <summary>
                /// Subscribes to ListChanged so that every change in the binding list surfaces as
                /// this grid's ParametersChanged.
                /// </summary>
                private void AttachedSortingEvents()
                {
                    if (designParameters != null)
                    {
                        designParameters.ListChanged += OnParameterChanged;
                    }
                }

                private void DetachSortingEvents()
                {
                    if (designParameters != null)
                    {
                        designParameters.ListChanged -= OnParameterChanged;
                    }
                }

                /// <summary>
                /// Re-raises with the list as sender and the ListChangedEventArgs as args; the
                /// event is skipped when there are no subscribers.
                /// </summary>
                private void OnParameterChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
                {
                    if (ParametersChanged != null)
                        ParametersChanged(sender, e);
                }

                /// <summary>
                /// Grid events are unhooked only on a managed dispose, while the list subscription
                /// is dropped in both cases. The finally block makes sure base.Dispose runs even if
                /// unhooking throws.
                /// </summary>
                protected override void Dispose(bool disposing)
                {
                    if (isDisposed)
                        return;

                    try
                    {
                        if (disposing)
                            UnhookGridEvents();

                        if (designParameters != null)
                            DetachSortingEvents();

                        isDisposed = true;
                    }
                    finally
                    {
                        base.Dispose(disposing);
                    }
                }

                /// <summary>
                /// The old list is detached before it is replaced, so its ListChanged no longer
                /// reaches this grid. The new list is then attached, and the grid is rebound with
                /// fresh columns and fresh hints.
                /// </summary>
                public void SetParameters(ParameterCollection parameters, Services.UI.DataWindowControls.ISortableCollectionEditor fieldsCollectionEditor)
                {
                    DetachSortingEvents();
                    designParameters = new ParameterCollectionBindingList(parameters, _owner);
                    AttachedSortingEvents();
                    RebindGrid();
                }

                private void OnItemChanged()
                {
                    if (ItemChanged != null)
                        ItemChanged(this, EventArgs.Empty);
                }

                private void CurrentCellChangedHandler(object sender, EventArgs e)
                {
                    this.OnItemChanged();
                }

                private void HookGridEvents()
                {
                    dataGrid.CurrentCellChanged += CurrentCellChangedHandler;
                }

                private void UnhookGridEvents()
                {
                    if (this.dataGrid == null)
                        return;

                    dataGrid.CurrentCellChanged -= CurrentCellChangedHandler;
                }

                /// <summary>
                /// Returns an empty collection when no report can be obtained from the service
                /// provider. Otherwise every field of every data set yields one entry: "=" followed
                /// by the generated field-value expression. Entries keep data-set and field order,
                /// and names repeated across data sets produce repeated entries.
                /// </summary>
                private static StringCollection GetFieldsForAllDataSets(System.IServiceProvider serviceProvider)
                {
                    StringCollection fields = new StringCollection();

                    PageReport pageLayout = DesignerHelpers.GetReportFromServiceProvider(serviceProvider);
                    if (pageLayout == null)
                        return fields;
                    foreach (var dataSet in pageLayout.DataSets)
                    {
                        // Each data set entry is cast to the page-report DataSet to reach its
                        // Fields.
                        foreach (var rsField in ((DataSet)dataSet).Fields)
                        {
                            fields.Add(string.Format("={0}", DesignerHelpers.GenerateFieldValueExpression(rsField.Name)));
                        }
                    }
                    return fields;
                }

                /// <summary>
                /// The grid is hidden while its columns are rebuilt, and the finally block shows it
                /// again even if the rebuild throws. Columns are cleared before the new data source
                /// is set, and RowHeadersWidth becomes 16, replacing the 20 set in
                /// InitializeComponent.
                /// </summary>
                private void RebindGrid()
                {
                    dataGrid.Hide();
                    try
                    {
                        dataGrid.Columns.Clear();
                        dataGrid.DataSource = designParameters;
                        dataGrid.RowHeadersWidth = 16;
                        DataGridViewTextBoxColumn columnName = new DataGridViewTextBoxColumn();
                        columnName.DataPropertyName = "Name";
                        columnName.HeaderText = ParameterWrapper.NameColumnHeaderText;
                        columnName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                        // Rows are sized to a default TextBox height plus one pixel, so an editing
                        // control fits inside a row.
                        dataGrid.RowTemplate.Height = new TextBox().Height + 1;
                        dataGrid.Columns.Add(columnName);
                        DataGridViewComboboxColumnEx columnValue = new DataGridViewComboboxColumnEx(_serviceProvider);
                        columnValue.DropDownStyle = ComboBoxStyle.DropDown;
                        columnValue.DataPropertyName = "Value";
                        columnValue.HeaderText = ParameterWrapper.ValueColumnHeaderText;
                        columnValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                        // Hints are materialized at each rebind, so fields added to data sets
                        // later appear only after the next SetParameters.
                        columnValue.DropDownItems = PopulateExpressionHints().ToArray();
                        dataGrid.Columns.Add(columnValue);
                    }
                    finally
                    {
                        dataGrid.Show();
                    }
                }
                /// <summary>
                /// A lazy iterator that first yields the value-expression resource string, then
                /// each field expression. For example, one data set with fields A and B gives three
                /// items.
                /// </summary>
                IEnumerable<string> PopulateExpressionHints()
                {
                    yield return CommonResources.ValueExpression;
                    StringCollection fields = GetFieldsForAllDataSets(_serviceProvider);
                    if (fields != null)
                    {
                        foreach (string item in fields)
                            yield return item;
                    }
                }
                #endregion Methods
                #region Properties
                /// <summary>
                /// Converts each ParameterWrapper in the list to a Parameter through a cast. When
                /// no list is bound, the result is an empty array.
                /// </summary>
                private PageReportModel.Parameter[] GetParameter()
                {
                    List<PageReportModel.Parameter> parameters = new List<GrapeCity.QuaveRen.PageReportModel.Parameter>();

                    if (this.designParameters != null)
                    {
                        foreach (DdrDesigner.Tools.ParameterWrapper parameter in this.designParameters)
                            parameters.Add((PageReportModel.Parameter)parameter);
                    }

                    return parameters.ToArray();
                }
                #endregion Properties
                #region Implemented_Interface

                /// <summary>
                /// After the item at index moves to index-1, the current cell follows it in the
                /// same column. For example, with the cell at column 1, row 2, the parameter moves
                /// to row 1 and cell [1,1] becomes current.
                /// </summary>
                public void MoveUp()
                {
                    if (this.designParameters == null)
                        return;

                    if (!this.CanMoveUp)
                        return;

                    int index = this.dataGrid.CurrentCell.RowIndex;
                    int column = this.dataGrid.CurrentCell.ColumnIndex;
                    this.designParameters.MoveUp(index);
                    this.dataGrid.CurrentCell = this.dataGrid[column, index - 1];
                }

                /// <summary>
                /// Mirrors MoveUp. For example, with Count 3, rows 0 and 1 can move down and the
                /// cell follows to index+1, while row 2 is refused by CanMoveDown.
                /// </summary>
                public void MoveDown()
                {
                    if (this.designParameters == null)
                        return;

                    if (!this.CanMoveDown)
                        return;

                    int index = this.dataGrid.CurrentCell.RowIndex;
                    int column = this.dataGrid.CurrentCell.ColumnIndex;
                    this.designParameters.MoveDown(index);
                    this.dataGrid.CurrentCell = this.dataGrid[column, index + 1];
                }

                /// <summary>
                /// After RemoveAt, if the index now lies past the end and is above 0, the previous
                /// row in the same column is selected and the method returns. Otherwise cell [0,0]
                /// is selected and ItemChanged is raised. For example, with Count 3, deleting row 2
                /// leaves Count 2, so row 1 is selected; deleting row 0 selects [0,0]. Changing
                /// CurrentCell can also raise ItemChanged through the hooked CurrentCellChanged
                /// handler.
                /// </summary>
                public void Delete()
                {
                    if (this.designParameters == null)
                        return;

                    if (!this.CanDelete)
                        return;

                    int index = this.dataGrid.CurrentCell.RowIndex;
                    int column = this.dataGrid.CurrentCell.ColumnIndex;
                    this.designParameters.RemoveAt(index);
                    if (index >= this.designParameters.Count && index > 0)
                    {
                        this.dataGrid.CurrentCell = this.dataGrid[column, index - 1];
                        return;
                    }

                    this.dataGrid.CurrentCell = this.dataGrid[0, 0];

                    this.OnItemChanged();
                }

                /// <summary>
                /// True only when the current row index is between 1 and Count-1 and that item is
                /// not new. A row at index Count or beyond, such as a grid's new-row line, is
                /// excluded.
                /// </summary>
                public bool CanMoveUp
                {
                    get
                    {
                        if (this.designParameters == null)
                            return false;
                        if (this.dataGrid?.CurrentCell == null)
                            return false;
                        if (this.dataGrid.CurrentCell.RowIndex <= 0)
                            return false;
                        if (this.dataGrid.CurrentCell.RowIndex >= this.designParameters.Count)
                            return false;
                        return !this.designParameters[this.dataGrid.CurrentCell.RowIndex].IsNew;
                    }
                }

                /// <summary>
                /// True when the current row index is between 0 and Count-2. For example, with
                /// Count 3, only rows 0 and 1 qualify.
                /// </summary>
                public bool CanMoveDown
                {
                    get
                    {
                        if (this.designParameters == null)
                            return false;
                        if (this.dataGrid.CurrentCell == null)
                            return false;
                        if (this.dataGrid.CurrentCell.RowIndex < 0)
                            return false;
                        if (this.dataGrid.CurrentCell.RowIndex >= this.designParameters.Count - 1)
                            return false;
                        return true;
                    }
                }

                /// <summary>
                /// True when the current row index is between 0 and Count-1 and the item there is
                /// not new.
                /// </summary>
                public bool CanDelete
                {
                    get
                    {
                        if (this.designParameters == null)
                            return false;
                        if (this.dataGrid.CurrentCell == null)
                            return false;
                        if (this.dataGrid.CurrentCell.RowIndex < 0)
                            return false;
                        if (this.dataGrid.CurrentCell.RowIndex >= this.designParameters.Count)
                            return false;
                        return !this.designParameters[this.dataGrid.CurrentCell.RowIndex].IsNew;
                    }
                }

                #region INonSortableCollectionEditor Members

                /// <summary>
                /// Returns an array snapshot, so later edits to the binding list do not change a
                /// collection returned earlier.
                /// </summary>
                public ICollection GetEntries()
                {
                    return GetParameter();
                }

                #endregion INonSortableCollectionEditor Members
                #endregion Implemented_Interface
            }
            #endregion Inner_Classes
        }
    }
}
