/*
 * Edits a data set's query parameters in a smart panel: a toolbar and list view show name/value
 * rows, and two typed editors edit the selected row. The designer's Parameters collection holds
 * the data; the list view is rebuilt from it after every load, add, delete or editor change, and
 * the previous selection is restored by index. Selecting a row rebinds both editors to that
 * parameter and raises ItemChanged. Layout stacks the list group and the two editors vertically
 * and caches the result until the next OnLayout clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.PageReportModel;
using ComponentPropertyInternal =
    GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.ComponentProperty;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel
{
    using BorderStyle = System.Windows.Forms.BorderStyle;
    internal sealed class DataSetParametersPage : DataSetBasePageWithSchemaUpdate, INonSortableCollectionWithAddEditor, ILayoutElement
    {
        private CollectionToolbar _toolbar;
        private ListViewEx _parametersListView;
        private AssociatedControlGroup _parametersListGroup;
        private TypedValueEditor _nameEditor;
        private TypedValueEditor _valueEditor;
        /// <summary>
        /// Set only once all child controls exist; DoLayout does nothing until then.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// While true, InitializeListViewControl skips restoring the old selection, so Delete can
        /// choose the new selection itself.
        /// </summary>
        private bool _deleteInProcess;

        #region Constructor

        public DataSetParametersPage(IServiceProvider serviceProvider, IDataSet dataSet) : base(serviceProvider,dataSet,"Parameters_Panel")
        {
            InitializeComponents();
            InitializeListViewControl();
        }

        /// <summary>
        /// Replaces the whole collection, wrapping each model parameter in a DesignParameter, then
        /// rebuilds the list view.
        /// </summary>
        public void LoadQueryParameters(ICollection<GrapeCity.QuaveRen.PageReportModel.QueryParameter> parameters)
        {
            if (Designer.Parameters.Count > 0)
            {
                Designer.Parameters.ClearWithNotify();
            }
            if (parameters.Count > 0)
            {
                Designer.Parameters.AddRangeWithNotify(parameters.Select(p => new DataSetDesigner.DesignParameter(p)));

            }

            // When called off the UI thread, the rebuild is queued with BeginInvoke so the
            // controls are only touched on the thread that owns them.
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)InitializeListViewControl);
            }
            else
            {
                InitializeListViewControl();
            }
        }

        /// <summary>
        /// Merges rather than replaces, copying only the name. For example, with "A" already
        /// present and incoming "A" and "B", only "B" is added, with no value.
        /// </summary>
        public void AddDataParameters(ICollection<IDataParameter> parameters)
        {
            if (parameters.Count > 0)
            {
                parameters.Select(p => new GrapeCity.QuaveRen.PageReportModel.QueryParameter() {Name = p.ParameterName})
                            .Select(qp => new DataSetDesigner.DesignParameter(qp))
                            .Where(dp=>!Designer.Parameters.ParameterExists(dp.Name))
                            .ForEach(dp=>Designer.Parameters.AddWithNotify(new DataSetDesigner.DesignParameterDesigner(dp)));
            }

            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)InitializeListViewControl);
            }
            else
            {
                InitializeListViewControl();
            }
        }

        #endregion

        #region Component Initialization

        private void InitializeComponents()
        {
            _initialized = false;
            _toolbar = new CollectionToolbar(this, Resources.DataSetSmartPanel.DataSetParameters, ServiceProvider);
            _parametersListView = new ListViewEx(ServiceProvider);
            _parametersListView.Columns.Clear();
            _parametersListView.Columns.Add(Resources.DataSetSmartPanel.Name);
            _parametersListView.Columns.Add(Resources.DataSetSmartPanel.Value);
            _parametersListView.SelectedIndexChanged += (b, j) => OnItemChanged();
            _parametersListGroup = new AssociatedControlGroup(_toolbar, _parametersListView, ServiceProvider)
            {
                BorderStyle = BorderStyle.FixedSingle
            };
            // Both editors start bound to a throwaway blank parameter; SetChildEnabledState
            // rebinds them whenever the selection changes.
            var designParameterDesigner = new DataSetDesigner.DesignParameterDesigner();
            _nameEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                Resources.CommonSmartPanel.Name, designParameterDesigner, "Name");
            _valueEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                Resources.ChartDataSmartPanel.Value, designParameterDesigner, "Value");

            // Any edit rebuilds the list so the row text shows the new name or value.
            _nameEditor.ValueChanged += (b, j) => UpdateUI();
            _valueEditor.ValueChanged += (b, j) => UpdateUI();

            Controls.Clear();
            Controls.Add(_parametersListGroup);
            Controls.Add(_nameEditor);
            Controls.Add(_valueEditor);
            _initialized = true;
            // Runs after setup so the editors start disabled, because nothing is selected yet.
            OnItemChanged();
        }

        private void UpdateUI()
        {
            // Skips the rebuild while the page is being disposed, when the list view may already
            // be gone.
            if (Disposing)

                return;
            InitializeListViewControl();
        }

        private void InitializeListViewControl()
        {
            // The selection is kept by position, not by parameter. If row 3 was selected and the
            // rebuilt list has only 3 rows, index 3 is out of range and nothing is selected.
            var selectedIndex = -1;
            if (_parametersListView.SelectedIndices.Count > 0 && !_deleteInProcess)
            {
                selectedIndex = _parametersListView.SelectedIndices[0];
            }
            _parametersListView.Items.Clear();
            foreach (DataSetDesigner.DesignParameterDesigner p in Designer.Parameters)
            {
                var item = new ListViewItem(new[] { p.Name, (string)p.Value });
                _parametersListView.Items.Add(item);
            }
            if (selectedIndex > -1 && _parametersListView.Items.Count > selectedIndex)
            {
                _parametersListView.Items[selectedIndex].Selected = true;
            }
        }

        private void OnItemChanged()
        {
            SetChildEnabledState();
            ItemChanged?.Invoke(this, new EventArgs());

        }

        /// <summary>
        /// Maps the first selected row to the parameter at the same index, which depends on the
        /// rows being built in collection order. Returns null when no row is selected or the
        /// collection is empty.
        /// </summary>
        private DataSetDesigner.DesignParameterDesigner SelectedParameter
        {
            get
            {
                if (_parametersListView.SelectedIndices == null || _parametersListView.SelectedIndices.Count == 0)
                {
                    return null;
                }
                var index = _parametersListView.SelectedIndices[0];
                if (Designer.Parameters.Count == 0 || index > Designer.Parameters.Count)
                {
                    return null;
                }
                if (index == -1 && Designer.Parameters.Count > 0)
                {
                    return Designer.Parameters[0];
                }
                return Designer.Parameters[index];
            }
        }

        private void SetChildEnabledState()
        {
            var selected = SelectedParameter != null;
            // With no selection, the editors are bound to a fresh blank parameter and disabled, so
            // they show empty values.
            var selectedItem = selected ? SelectedParameter : new DataSetDesigner.DesignParameterDesigner();

            // Suspending layout keeps the enable and rebind steps from each triggering a separate
            // relayout.
            SuspendLayout();
            _nameEditor.Enabled = _valueEditor.Enabled = selected;

            _nameEditor.ComponentProperty = ComponentPropertyInternal.Create(selectedItem, "Name");
            _valueEditor.ComponentProperty = ComponentPropertyInternal.Create(selectedItem, "Value");

            ResumeLayout();
        }

        #endregion

        #region Implementation Children

        public override Guid UserContext => SmartPanelHelpConstants.DatasetSPParametersContext;

        /// <summary>
        /// The page stays disabled between update start and stop, so nothing can be edited while an
        /// update runs.
        /// </summary>
        protected override void OnUpdateStarted()
        {
            Enabled = false;
        }

        protected override void OnUpdateStopped()
        {
            Enabled = true;
        }

        #endregion

        #region INonSortableCollectionWithAddEditor

        public void Delete()
        {
            if (!CanDelete)
            {
                return;
            }
            // Reset in the finally block so a failed removal does not leave later rebuilds
            // skipping selection restore.
            _deleteInProcess = true;
            try
            {
                var index = _parametersListView.SelectedIndices[0];
                var layoutField = Designer.Parameters[index];
                Designer.Parameters.RemoveWithNotify(layoutField);
                InitializeListViewControl();
                // Keeps the selection near the removed row. With 3 rows, deleting index 2 leaves 2
                // rows, so index 1 is selected; deleting index 0 selects the row that moved into
                // index 0. If the list is now empty, nothing is selected.
                if (_parametersListView.Items.Count > 0 && index >= _parametersListView.Items.Count)
                {
                    SelectNewItem(_parametersListView.Items.Count - 1);
                }
                else if(_parametersListView.Items.Count>0)
                {
                    SelectNewItem(index);
                }

                // Raised after the new selection so the editors rebind to it, or go disabled when
                // the list is empty.
                OnItemChanged();
            }
            finally
            {
                _deleteInProcess = false;
            }
        }

        private void SelectNewItem(int index)
        {
            _parametersListView.Focus();
            _parametersListView.Items[index].Selected = true;
        }

        #endregion

        #region INonSortableCollectionEditor

        /// <summary>
        /// Delete is allowed only while a row is selected, which also guarantees Delete's
        /// SelectedIndices[0] exists.
        /// </summary>
        public bool CanDelete =>
            _parametersListView != null && _parametersListView.SelectedIndices != null &&
            _parametersListView.SelectedIndices.Count > 0;

        public ICollection GetEntries()
        {
            return Designer.Parameters;
        }

        public event EventHandler ItemChanged;

        #endregion

        #region ICollectionWithAddEditor

        /// <summary>
        /// Appends a blank parameter, selects it as the last row and raises ItemChanged so the
        /// editors bind to it and can fill it in.
        /// </summary>
        public void AddItem()
        {
            Designer.Parameters.AddWithNotify();
            InitializeListViewControl();
            SelectNewItem(_parametersListView.Items.Count - 1);
            OnItemChanged();
        }


        #endregion

        #region ILayoutElement

        /// <summary>
        /// Size.Empty means "not laid out yet"; any other value makes DoLayout return early.
        /// </summary>
        private Size _cachedSize = Size.Empty;

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Without a query parameter collection, layout is skipped and the old cached size
            // stays in place.
            if (DataSet == null || DataSet.Query == null || DataSet.Query.QueryParameters == null)
            {
                return;
            }
        
                // Clearing the cache forces DoLayout to recompute positions on every layout pass.
                _cachedSize = Size.Empty;
                DoLayout();
          
        }

        private void DoLayout()
        {
            if (!_initialized || _cachedSize != Size.Empty)
            {
                return;
            }


            using (new SuspendLayoutTransaction(this, true))
            {
                int indention = LayoutUtils.GetIndention(ControlRendering, _parametersListGroup);
                // Only the width is set; the group keeps its own height, and the editors are
                // placed below its bottom.
                _parametersListGroup.SetBounds(indention, 0, ClientSize.Width - (indention * 2), 0, BoundsSpecified.Width);
                // Each column gets half the list width using an integer shift. For example, 301 px
                // gives 150 px per column.
                _parametersListView.Columns[0].Width = _parametersListView.Columns[1].Width = _parametersListView.Width >> 1;



                var gap = LayoutUtils.GetGap(ControlRendering, _parametersListGroup, _nameEditor);
                // Each control's top is the previous control's bottom plus the gap that
                // LayoutUtils computes for that pair.
                var top = _parametersListGroup.Bottom + gap;
                _nameEditor.SetBounds(indention, top, ClientSize.Width - (indention * 2), 0, BoundsSpecified.Width);
                top = _nameEditor.Bottom + LayoutUtils.GetGap(ControlRendering, _nameEditor, _valueEditor);
                _valueEditor.SetBounds(indention, top, ClientSize.Width - (indention * 2), 0, BoundsSpecified.Width);
                // Caches the client width and the bottom of the last editor as the laid-out size.
                _cachedSize = new Size(ClientSize.Width, _valueEditor.Bottom);
            }
        }

        /// <summary>
        /// Takes the available width but ignores the available height, reporting the value editor's
        /// bottom from the latest layout as the needed height.
        /// </summary>
        public Size GetDesiredSize(Size availableSize)
        {
            return new Size(availableSize.Width, _valueEditor.Bottom);
        }

        #endregion
    }
}
