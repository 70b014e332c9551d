/*
 * Edits a list of sort expressions for a designer property. A wrapper collection of DesignSorting
 * items is shown in a list view with a direction icon, and the selected item is edited through an
 * expression editor and ascending/descending radio buttons. Every change to the wrapper, the
 * expression or the direction is copied back: the provider's SortByCollection is cleared and
 * refilled inside a ComponentUpdate scope, then the provider's update callback runs. The toolbar
 * is given this editor, which supplies the add, delete and entry members it implements.
 * SetChildEnabledState rebinds the child editors to the current selection and is rerun after every
 * selection or item change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using Action = System.Action;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    class SortingEditor : DesignerActionContainer, INonSortableCollectionWithAddEditor
    {
        /// <summary>
        /// Each list row shows the sorting's string form after a single leading space.
        /// </summary>
        private const string SortingItemFormat = " {0}";
        private TypedValueEditor _expressionEditor;
        private RadioButtonEx _radioButtonAscending;
        private RadioButtonEx _radioButtonDescending;

        /// <summary>
        /// Controls are built before the list is bound and the child state is set, since both
        /// dereference them; the ListChanged hook is attached last.
        /// </summary>
        public SortingEditor(IServiceProvider serviceProvider, SortingPropertyProvider sortingPropertyProvider)
            : base(serviceProvider, true)
        {
            SortingPropertyProvider = sortingPropertyProvider;
            SortingCollection = new DesignSortingCollection(sortingPropertyProvider.Sorting);
            InitializeComponents();
            BindSortingsList();
            SetChildEnabledState();
            SortingCollection.ListChanged += ListChangedHandler;
        }

        protected DesignSortingCollection SortingCollection { get; private set; }

        protected ListView SortingExpressionsListView { get; private set; }

        protected SortingPropertyProvider SortingPropertyProvider { get; private set; }

        /// <summary>
        /// Any add, remove or item change in the wrapper collection is pushed back to the model
        /// collection.
        /// </summary>
        private void ListChangedHandler(object sender, ListChangedEventArgs e)
        {
            UpdateActualCollection();
        }

        /// <summary>
        /// The handler is detached from the old wrapper so it no longer writes into the previous
        /// provider, then the list and editors are rebuilt from the new provider's Sorting.
        /// </summary>
        public void SetSortingPropertyProvider(SortingPropertyProvider sortingPropertyProvider)
        {
            if (SortingCollection != null)
            {
                SortingCollection.ListChanged -= ListChangedHandler;
            }
            SortingPropertyProvider = sortingPropertyProvider;
            SortingCollection = new DesignSortingCollection(sortingPropertyProvider.Sorting);
            BindSortingsList();
            SetChildEnabledState();
            SortingCollection.ListChanged += ListChangedHandler;
        }

        /// <summary>
        /// Rebuilds every row from the wrapper collection in order, so row indices match collection
        /// indices, which SelectedSorting and Delete depend on.
        /// </summary>
        protected virtual void BindSortingsList()
        {
            SortingExpressionsListView.Items.Clear();

            foreach (var sorting in SortingCollection)
            {
                SortingExpressionsListView.Items.Add(string.Format(SortingItemFormat, sorting), GetDirectionIconIndex(sorting.SortBy.Direction));
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // The header is hidden, so the single column is stretched to the list view's width to
            // fill it.
            if (SortingExpressionsListView.Columns.Count > 0)
                SortingExpressionsListView.Columns[0].Width = SortingExpressionsListView.Width;
        }

        /// <summary>
        /// The expression editor starts bound to a throwaway DesignSorting; SetChildEnabledState
        /// later rebinds it to the selected item.
        /// </summary>
        private void InitializeComponents()
        {
            var toolbar = new CollectionToolbar(this, string.Empty, ServiceProvider);
            SortingExpressionsListView = new ListViewEx(ServiceProvider) { MultiSelect = false, View = View.Details, BorderStyle = System.Windows.Forms.BorderStyle.None, FullRowSelect = true };
            SortingExpressionsListView.Columns.Add(string.Empty);
            SortingExpressionsListView.SelectedIndexChanged += (b, arg) =>
            {
                // Toolbar buttons are refreshed only while a row is selected, but the child
                // editors are always resynced, so clearing the selection disables them.
                if (SortingExpressionsListView.SelectedIndices.Count != 0)
                {
                    toolbar.UpdateButtonState();
                }
                SetChildEnabledState();
            };
            SortingExpressionsListView.Height = SortingExpressionsListView.Height * 2;
            var imaegeList = new ImageList();
            // Image order matters: index 0 is ascending and 1 descending, matching
            // GetDirectionIconIndex.
            imaegeList.Images.Add(CommonResources.asc);
            imaegeList.Images.Add(CommonResources.desc);
            SortingExpressionsListView.SmallImageList = imaegeList;
            SortingExpressionsListView.HeaderStyle = ColumnHeaderStyle.None;
            var sortingEditor = new AssociatedControlGroup(toolbar, SortingExpressionsListView, ServiceProvider);
            sortingEditor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            _expressionEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.Expression, new DesignSorting(), "SortExpression");
            _expressionEditor.ValueChanged += (b, arg) =>
            {
                // The model is updated first, then the selected row's text is refreshed to show
                // the new expression.
                UpdateActualCollection();
                UpdateSelectedRow();
            };
            var directionLabel = new LabelEx(ServiceProvider, null) { Text = TextBoxSmartPanel.Direction };
            _radioButtonAscending = new RadioButtonEx(ServiceProvider) { Text = CommonResources.SortingEditor_InitializeComponents_Ascending };
            // Only the ascending button is hooked here; SetChildEnabledState hooks both buttons on
            // every resync.
            _radioButtonAscending.CheckedChanged += UpdateSortingDirection;
            _radioButtonDescending = new RadioButtonEx(ServiceProvider) { Text = CommonResources.SortingEditor_InitializeComponents_Descending };
            Controls.Clear();
            Controls.AddRange(new Control[]
            {
                sortingEditor,
                _expressionEditor,
                directionLabel,
                _radioButtonAscending,
                _radioButtonDescending
            });
        }

        private void UpdateSortingDirection(object sender, EventArgs e)
        {
            // Both buttons carry the same DesignSorting in Tag, so reading the ascending one is
            // enough; Tag is null only before SetChildEnabledState first runs.
            var selectedSorting = _radioButtonAscending.Tag as DesignSorting;
            if (selectedSorting == null)
            {
                return;
            }
            // The direction follows the ascending button alone: checked gives Ascending, unchecked
            // gives Descending, so an event from either button yields the same value.
            selectedSorting.SortBy.Direction = _radioButtonAscending.Checked ? SortByDirection.Ascending : SortByDirection.Descending;
            UpdateActualCollection();
            UpdateSelectedRow();
        }

        /// <summary>
        /// Refreshes only the selected row's text and icon instead of rebinding the whole list; a
        /// non-null SelectedSorting guarantees a selected index exists.
        /// </summary>
        private void UpdateSelectedRow()
        {
            var selectedSorting = SelectedSorting;
            if (selectedSorting == null)
            {
                return;
            }
            var item = SortingExpressionsListView.Items[SortingExpressionsListView.SelectedIndices[0]];
            item.Text = string.Format(SortingItemFormat, selectedSorting);
            item.ImageIndex = GetDirectionIconIndex(selectedSorting.SortBy.Direction);
        }

        private void UpdateActualCollection()
        {
            // The snapshot from GetSortings is taken before the ComponentUpdate scope opens; the
            // write-back runs inside that scope, which ends when the using statement disposes it.
            var sortings = SortingCollection.GetSortings();
            using (new ComponentUpdate(SortingPropertyProvider.Owner, SortingPropertyProvider.PropertyDescriptor))
                DoActualCollectionUpdate(sortings);
        }

        /// <summary>
        /// Replaces the model collection wholesale: for a wrapper holding A then B, Sorting is
        /// cleared, A and B are appended in that order, and then the provider's UpdateAction runs
        /// if one is set.
        /// </summary>
        protected virtual void DoActualCollectionUpdate(IEnumerable<SortBy> sortings)
        {
            SortingPropertyProvider.Sorting.Clear();
            foreach (var sorting in sortings)
            {
                SortingPropertyProvider.Sorting.Add(sorting);
            }
            SortingPropertyProvider.Update();
        }

        private void SetChildEnabledState()
        {
            // With no selection, a fresh DesignSorting is used so the editors always have a
            // target, while they are disabled.
            var selectedExpression = SelectedSorting != null;
            var expression = selectedExpression ? SelectedSorting : new DesignSorting();
            SuspendLayout();
            _expressionEditor.Enabled = selectedExpression;
            _expressionEditor.ComponentProperty = ComponentProperty.Create(expression, "SortExpression");
            // Handlers are detached while Checked is set, so syncing the buttons to the selection
            // does not write back to the model; for example, a Descending selection leaves
            // ascending unchecked and descending checked.
            _radioButtonAscending.CheckedChanged -= UpdateSortingDirection;
            _radioButtonDescending.CheckedChanged -= UpdateSortingDirection;
            _radioButtonAscending.Enabled = selectedExpression;
            _radioButtonAscending.Checked = (expression.SortBy.Direction == SortByDirection.Ascending);
            _radioButtonAscending.Tag = expression;
            _radioButtonDescending.Enabled = selectedExpression;
            _radioButtonDescending.Checked = (expression.SortBy.Direction == SortByDirection.Descending);
            _radioButtonDescending.Tag = expression;
            _radioButtonAscending.CheckedChanged += UpdateSortingDirection;
            _radioButtonDescending.CheckedChanged += UpdateSortingDirection;
            ResumeLayout();
        }

        /// <summary>
        /// Resyncs the child editors before raising ItemChanged, so listeners see editors already
        /// bound to the new selection.
        /// </summary>
        protected void OnItemChanged()
        {
            SetChildEnabledState();
            if (ItemChanged != null) { ItemChanged(this, new EventArgs()); }
        }

        private DesignSorting SelectedSorting
        {
            get
            {
                // Null when nothing is selected or the selected row index lies outside the wrapper
                // collection.
                if (SortingExpressionsListView.SelectedIndices.Count > 0)
                {
                    var selectedIndex = SortingExpressionsListView.SelectedIndices[0];
                    if (selectedIndex >= 0 && selectedIndex < SortingCollection.Count)
                    {
                        return SortingCollection[selectedIndex];
                    }

                    return null;
                }

                return null;
            }
        }

        /// <summary>
        /// Removes the item from the wrapper first, which pushes the change to the model through
        /// ListChanged, then clears the selection before removing the list row so no stale index
        /// remains selected.
        /// </summary>
        public void Delete()
        {
            if (!CanDelete)
            {
                return;
            }
            if (SortingExpressionsListView.SelectedIndices.Count == 0)
            {
                return;
            }

            var selectedIndex = SortingExpressionsListView.SelectedIndices[0];
            SortingCollection.RemoveAt(selectedIndex);
            SortingExpressionsListView.SelectedIndices.Clear();
            SortingExpressionsListView.Items.RemoveAt(selectedIndex);
            // Selection moves to the previous row, or stays at 0: deleting index 2 of 3 selects 1,
            // and deleting index 0 selects the new first row if any remain.
            selectedIndex = selectedIndex > 0 ? selectedIndex - 1 : selectedIndex;
            if (SortingExpressionsListView.Items.Count > 0)
            {
                SortingExpressionsListView.SelectedIndices.Add(selectedIndex);
            }
            OnItemChanged();
        }

        /// <summary>
        /// True whenever the wrapper holds at least one item, regardless of selection; Delete
        /// separately checks for a selected row.
        /// </summary>
        public bool CanDelete
        {
            get { return SortingCollection.Count > 0; }
        }

        /// <summary>
        /// Returns the live wrapper collection itself.
        /// </summary>
        public ICollection GetEntries()
        {
            return SortingCollection;
        }

        public event EventHandler ItemChanged;

        public void AddItem()
        {
            // The new entry is read from the last index; the list gets a matching row that is then
            // selected, so OnItemChanged binds the editors to it.
            SortingCollection.AddNew();
            var newSorting = SortingCollection[SortingCollection.Count - 1];
            SortingExpressionsListView.Items.Add(string.Format(SortingItemFormat, newSorting), GetDirectionIconIndex(newSorting.SortBy.Direction));
            // Gives the list view focus before the new row is selected.
            SortingExpressionsListView.Select();
            SortingExpressionsListView.SelectedItems.Clear();
            SortingExpressionsListView.SelectedIndices.Add(SortingCollection.Count - 1);
            OnItemChanged();
        }

        /// <summary>
        /// Ascending maps to 0 and every other direction to 1.
        /// </summary>
        private static int GetDirectionIconIndex(SortByDirection direction)
        {
            return direction == SortByDirection.Ascending ? 0 : 1;
        }
    }

    /// <summary>
    /// Carries the model collection, its owner component and its property descriptor to
    /// SortingEditor, plus two optional callbacks; the editor reads Sorting, Owner and
    /// PropertyDescriptor.
    /// </summary>
    sealed class SortingPropertyProvider
    {
        /// <summary>
        /// Invoked by Update when set; while null, Update does nothing.
        /// </summary>
        public Action UpdateAction;
        private readonly Action<SortByCollection> _synchronizeSorting;

        public SortingPropertyProvider()
        {
        }

        public SortingPropertyProvider(Action<SortByCollection> synchronizeSorting)
        {
            _synchronizeSorting = synchronizeSorting;
        }

        public PropertyDescriptor PropertyDescriptor { get; set; }

        public Component Owner { get; set; }

        public SortByCollection Sorting { get; set; }

        /// <summary>
        /// Clears Sorting and refills it in the given order, then hands the refilled collection to
        /// the constructor's callback when one was supplied; with the parameterless constructor
        /// only Sorting changes.
        /// </summary>
        public void SynchronizeSorting(IEnumerable<SortBy> sortings)
        {
            Sorting.Clear();
            foreach (var s in sortings)
            {
                Sorting.Add(s);
            }
            if (_synchronizeSorting != null)
            {
                _synchronizeSorting(Sorting);
            }
        }

        public void Update()
        {
            if (UpdateAction != null)
            {
                UpdateAction();
            }
        }
    }
}
