/*
 * Edits a list of report Filter objects in a designer grid. DesignFilters wraps the caller's
 * IList<Filter> with one DesignFilter per item and keeps that list in step on add, remove, clear
 * and move. DesignFilter shows each Filter's expression, operator and values as display strings,
 * and converts edits back into the Filter. The grid binds to DesignFilters through IBindingList. A
 * property change goes from DesignFilter.RaiseItemChanged to DesignFilters.ListChanged and then to
 * OnFiltersChanged, which resizes the columns and raises FiltersChanged. Operator edits read the
 * Operator column's combo box that RebindGrid builds, and MoveUp, MoveDown and Delete act on the
 * row of the grid's current cell.
 */
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;


namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    #region FiltersGrid

    /// <summary>
    /// Hosts one DataGridEx that fills the control, and implements the move and delete editor
    /// interfaces over the bound filter list. designFilters stays null until a filter list is
    /// supplied, and the editor members check for that first.
    /// </summary>
    internal sealed class FiltersGrid : UserControl, ISortableCollectionEditor, INonSortableCollectionEditor
    {
        #region Filters Design interop

        /// <summary>
        /// Binding list shown by the grid. InnerList holds DesignFilter wrappers and
        /// _realCollection is the caller's Filter list, kept in the same order so that index i in
        /// one is index i in the other.
        /// </summary>
        private sealed class DesignFilters : CollectionBase, IBindingList
        {
            /// <summary>
            /// Grid that created this list; each DesignFilter reaches DefaultOperator, EmptyValue
            /// and the Operator column through it.
            /// </summary>
            private readonly FiltersGrid gridOwner;

            /// <summary>
            /// The caller's own list, held by reference and changed in place, so the caller sees
            /// every edit made through this wrapper.
            /// </summary>
            private IList<Filter> _realCollection;

            public FiltersGrid Owner => gridOwner;

            public DesignFilters(FiltersGrid gridOwner, IList<Filter> filters)
            {
                this.gridOwner = gridOwner;
                // With a null list nothing is wrapped and the binding list starts empty.
                if (filters != null)
                {
                    _realCollection = filters;
                    // Existing filters go straight into InnerList, which skips the OnInsert hooks,
                    // so no change events fire while loading.
                    foreach (Filter filter in filters)
                        InnerList.Add(new DesignFilter(this, filter));
                }
            }

            /// <summary>
            /// Rebuilds the caller's list from the wrappers in their current order. The moves use
            /// it after changing InnerList directly.
            /// </summary>
            private void UpdateRealCollection()
            {
                _realCollection.Clear();
                for (int i = 0; i < List.Count; i++)
                    _realCollection.Add((Filter) this[i]);
            }

            /// <summary>
            /// Goes through List, so OnRemove also drops the matching Filter from the caller's list
            /// and the grid is told of the deletion.
            /// </summary>
            public void Remove(DesignFilter filter)
            {
                List.Remove(filter);
            }

            /// <summary>
            /// Typed read of a wrapper; an index out of range throws from InnerList.
            /// </summary>
            public DesignFilter this[int index] => InnerList[index] as DesignFilter;


            /// <summary>
            /// Valid indices are 1 to Count-1. RemoveAt runs the remove hooks, which also take the
            /// Filter out of the caller's list. The wrapper is then reinserted through InnerList
            /// without hooks, and the caller's list is rebuilt. Example: index 2 puts the item at 1
            /// and raises ItemMoved with new index 1 and old index 2.
            /// </summary>
            public void MoveUp(int index)
            {
                if (index <= 0 || index >= Count)
                    throw new ArgumentOutOfRangeException("index");

                object o = InnerList[index];
                if (o == null)
                    return;

                RemoveAt(index);
                InnerList.Insert(index - 1, o);
                UpdateRealCollection();
                ListChangedEventHandler handler = ListChanged;
                handler?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index - 1, index));
            }

            /// <summary>
            /// Valid indices are 0 to Count-2, so the last row cannot move down. The steps are the
            /// same as MoveUp, with the item going to index+1; for example, index 0 moves to 1 with
            /// ItemMoved(1, 0).
            /// </summary>
            public void MoveDown(int index)
            {
                if (index < 0 || index >= Count - 1)
                    throw new ArgumentOutOfRangeException("index");

                object o = InnerList[index];
                if (o == null)
                    return;

                RemoveAt(index);
                InnerList.Insert(index + 1, o);
                UpdateRealCollection();
                ListChangedEventHandler handler = ListChanged;
                handler?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index + 1, index));
            }

            /// <summary>
            /// The caller's list is emptied before the wrappers, so both end up empty together.
            /// </summary>
            protected override void OnClear()
            {
                _realCollection.Clear();
                base.OnClear();
            }

            /// <summary>
            /// Runs before the wrapper leaves InnerList, so index still points at the same Filter
            /// in the caller's list.
            /// </summary>
            protected override void OnRemove(int index, object value)
            {
                _realCollection.RemoveAt(index);
                base.OnRemove(index, value);
                ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemAdded, index));
            }

            #region IBindingList Members

            public void AddIndex(PropertyDescriptor property)
            {
            }

            public bool AllowNew => true;

            public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
            {
            }

            public PropertyDescriptor SortProperty => null;

            public int Find(PropertyDescriptor property, object key)
            {
                return 0;
            }

            public bool SupportsSorting => false;

            public bool IsSorted => false;

            public bool AllowRemove => false;

            public bool SupportsSearching => false;

            public ListSortDirection SortDirection => ListSortDirection.Ascending;

            public event ListChangedEventHandler ListChanged;

            public bool SupportsChangeNotification => true;

            public void RemoveSort()
            {
            }

            /// <summary>
            /// Called by the grid for a new row; the wrapper creates a fresh Filter with the grid's
            /// default operator and counts as new until EndEdit. OnInsert, reached through
            /// List.Add, does not touch the caller's list, so the Filter is added to it here, once.
            /// </summary>
            public object AddNew()
            {
                DesignFilter filter = new DesignFilter(this);
                _realCollection.Add((Filter) filter);
                List.Add(filter);
                return filter;
            }

            public bool AllowEdit => true;

            public void RemoveIndex(PropertyDescriptor property)
            {
            }

            #endregion IBindingList members

            /// <summary>
            /// Maps a wrapper back to its row and raises ItemChanged. Wrappers no longer in the
            /// list are ignored.
            /// </summary>
            internal void NotifyListItemChanged(DesignFilter filter)
            {
                int index = InnerList.IndexOf(filter);
                if (index < 0)
                    return;
                ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemChanged, index));
            }

            protected override void OnSetComplete(int index, object oldValue, object newValue)
            {
                base.OnSetComplete(index, oldValue, newValue);
                ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemAdded, index));
            }

            protected override void OnSet(int index, object oldValue, object newValue)
            {
                base.OnSet(index, oldValue, newValue);
                ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemAdded, index));
            }

            /// <summary>
            /// Inserts, like sets, raise ItemAdded twice for the same row: once before and once
            /// after the change.
            /// </summary>
            protected override void OnInsert(int index, object value)
            {
                base.OnInsert(index, value);
                ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemAdded, index));
            }

            protected override void OnInsertComplete(int index, object value)
            {
                base.OnInsertComplete(index, value);
                ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemAdded, index));
            }

            /// <summary>
            /// Raised once the wrapper is gone, so listeners see the shorter list.
            /// </summary>
            protected override void OnRemoveComplete(int index, object value)
            {
                base.OnRemoveComplete(index, value);
                ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
            }
        }

        /// <summary>
        /// Row object the grid edits. It holds the Filter it wraps, converts that Filter's
        /// expressions to short display text and back, and implements IEditableObject so a row edit
        /// can be rolled back. Changes that alter the Filter notify the owning list.
        /// </summary>
        private sealed class DesignFilter : IEditableObject
        {
            /// <summary>
            /// Names of the bound properties; RebindGrid also uses them as the column MappingNames,
            /// so renaming a property means changing these.
            /// </summary>
            public const string ExpressionProperty = "Expression";
            public const string OperatorProperty = "Operator";
            public const string ValueProperty = "Value";

            /// <summary>
            /// Guards BeginEdit so the snapshot is taken only once per edit.
            /// </summary>
            private bool editing;
            /// <summary>
            /// The wrapped Filter. Edits write straight into it, and the explicit cast to Filter
            /// returns this same object.
            /// </summary>
            private Filter _realFilter;

            // only set to false after this has been saved for real
            private bool isNew;

            /// <summary>
            /// List that holds this row; used for change notices, for removal on cancel and for
            /// access to the grid.
            /// </summary>
            private readonly DesignFilters owner;

            /// <summary>
            /// Display strings captured by BeginEdit and put back by CancelEdit.
            /// </summary>
            private string oldExpression;
            private string oldValue;
            private string oldOperator;

            private DesignFilter()
            {
                editing = false;
            }

            public DesignFilter(DesignFilters owner)
                : this(owner, null)
            {
            }

            /// <summary>
            /// An existing Filter is wrapped as already saved. A null filter gets a new Filter
            /// whose operator is set from the grid's Operator column, and the row counts as new
            /// until EndEdit.
            /// </summary>
            public DesignFilter(DesignFilters owner, Filter filter)
                : this()
            {
                // Both the list and its grid are required, because operator and value handling
                // read grid state.
                if (owner == null || owner.Owner == null)
                    throw new ArgumentNullException("owner");

                this.owner = owner;
                if (filter != null)
                {
                    _realFilter = filter;
                    isNew = false;
                }
                else
                {
                    _realFilter = new Filter();
                    Operator = owner.Owner.DefaultOperator;
                    isNew = true;
                }
            }

            public bool IsNew => isNew;

            public string Expression
            {
                // Shows the stored expression in shortened form; the setter expands the text back
                // before storing it.
                get => global::DesignerUtilities.ShortenDisplayText((string) _realFilter.FilterExpression);
                set
                {
                    // The text is expanded before the comparison, so text that expands to the
                    // current expression raises no change notice.
                    ExpressionInfo exInfo = (ExpressionInfo) global::DesignerUtilities.ExpandShortenedText(value);

                    // if nothing has been modified just return
                    if (exInfo == _realFilter.FilterExpression)
                        return;

                    _realFilter.FilterExpression = exInfo;

                    RaiseItemChanged();
                }
            }

            public string Value
            {
                // No values gives an empty cell, one value is shown alone, and several are joined
                // with commas; for example, values a and b show as a,b.
                get => _realFilter.FilterValues.Count == 0
                    ? string.Empty
                    : ValuesAsString(_realFilter.FilterValues);
                set
                {
                    // Text equal to EmptyValue does not replace the values. It adds an expression
                    // built from an empty string in front of whatever is already there, so one
                    // existing value becomes two, with the new one first.
                    bool expression = owner.Owner.EmptyValue == value;
                    if (expression)
                    {
                        if (_realFilter.FilterValues.Count == 0)
                            _realFilter.FilterValues.Add(ExpressionInfo.FromString(string.Empty));
                        else
                            _realFilter.FilterValues.Insert(0, ExpressionInfo.FromString(string.Empty));

                        RaiseItemChanged();
                        return;
                    }

                    // Any other text replaces all values. The text is split by
                    // BaseExpandableConverter.GetValuesFromList with the invariant culture, and
                    // each part is expanded into its own expression.
                    _realFilter.FilterValues.Clear();
                    // Values String Collection...
                    //
                    string[] values = BaseExpandableConverter.GetValuesFromList(value, CultureInfo.InvariantCulture);
                    foreach (string s in values)
                        _realFilter.FilterValues.Add((ExpressionInfo) global::DesignerUtilities.ExpandShortenedText(s));

                    // commit the value to the grid cell...
                    RaiseItemChanged();
                }
            }

            public string Operator
            {
                // Turns the stored operator into display text by offsetting from the first
                // operator key. The operator keys must therefore be numbered consecutively in
                // FilterOperator order; for example, an operator with value 2 reads the key whose
                // value is Op_Equal plus 2.
                get => GetString((ResourceKey) ((int) filterOperators[0] + (int) _realFilter.Operator));
                // The assigned text is not parsed. The new operator is the selected position in
                // the Operator column's combo box, whose items follow filterOperators, and a
                // notice is raised only when it differs from the stored one.
                set
                {
                    // get the possible new operator...
                    FilterOperator newOperator = GetFilterOperator(this);

                    // current contained real filter operator
                    FilterOperator tmpOperator = _realFilter.Operator;

                    // check if there has been a change in one...
                    if (newOperator != tmpOperator)
                    {
                        _realFilter.Operator = GetFilterOperator(this);
                        RaiseItemChanged();
                    }
                }
            }

            /// <summary>
            /// Tells the owning list that this row changed; the property setters and CancelEdit use
            /// it.
            /// </summary>
            private void RaiseItemChanged()
            {
                owner?.NotifyListItemChanged(this);
            }

            //cast into a the _realFilter type...
            public static explicit operator Filter(DesignFilter designFilter)
            {
                // Returns the wrapped object itself, so callers of GetFilters get the live Filters
                // that the grid edits.
                return designFilter._realFilter;
            }

            /// <summary>
            /// Finds the column mapped to Operator in the grid's first table style and returns its
            /// combo box's selected position as a FilterOperator. No selection (-1) gives position
            /// 0, and no such column gives Equal. It indexes TableStyles[0], so RebindGrid must
            /// already have added the table style.
            /// </summary>
            private static FilterOperator GetFilterOperator(DesignFilter designFilter)
            {
                ComboBox comboBox = null;
                foreach (DataGridColumnStyle columnStyle in designFilter.owner.Owner.dataGrid.TableStyles[0]
                    .GridColumnStyles)
                {
                    if (columnStyle.MappingName != OperatorProperty)
                        continue;
                    comboBox = ((DataGridComboBoxColumn) columnStyle).ComboBox;
                    break;
                }

                if (comboBox != null)
                    return (FilterOperator) Math.Max(0, comboBox.SelectedIndex);

                return FilterOperator.Equal;
            }

            /// <summary>
            /// Shortens each expression for display; a single value is returned without any
            /// separator.
            /// </summary>
            private string ValuesAsString(ExpressionInfoCollection expressionCollection)
            {
                if (expressionCollection == null || expressionCollection.Count == 0)
                    return string.Empty;
                if (expressionCollection.Count == 1)
                {
                    return global::DesignerUtilities.ShortenDisplayText((string) expressionCollection[0]);
                }

                StringBuilder sb = new StringBuilder();
                foreach (ExpressionInfo expressionInfo in expressionCollection)
                {
                    if (sb.Length > 0)
                        sb.Append(",");
                    sb.Append(global::DesignerUtilities.ShortenDisplayText((string) expressionInfo));
                }

                return sb.ToString();
            }

            /// <summary>
            /// Marks the row as saved, which lets CanMoveUp and CanDelete act on it.
            /// </summary>
            public void EndEdit()
            {
                // It has been saved, for real.
                isNew = false;
                editing = false;
            }

            /// <summary>
            /// A new row is removed from the list, which also takes its Filter out of the caller's
            /// list. A saved row gets its snapshot back through the Expression and Value setters,
            /// each of which may raise a change notice.
            /// </summary>
            public void CancelEdit()
            {
                editing = false;
                if (isNew)
                {
                    // remove the filter from the collection...
                    owner.Remove(this);
                    return;
                }

                // put the old value back in
                Expression = oldExpression;
                Value = oldValue;
                // The Operator setter ignores its argument, so the saved text is looked up in
                // filterOperators and that position is written directly. Text that is not found
                // leaves the operator as it is.
                int oldIndex = Array.FindIndex(filterOperators, key => GetString(key) == oldOperator);
                if (oldIndex >= 0 && (FilterOperator) oldIndex != _realFilter.Operator)
                {
                    _realFilter.Operator = (FilterOperator) oldIndex;
                    RaiseItemChanged();
                }
            }

            /// <summary>
            /// Snapshots the display values only on the first call of an edit, so repeated
            /// BeginEdit calls keep the earlier values.
            /// </summary>
            public void BeginEdit()
            {
                if (editing)
                    return;
                editing = true;
                oldExpression = Expression;
                oldValue = Value;
                oldOperator = Operator;
            }
        }

        #endregion Filters Design interop

        #region Filters UI stuff

        /// <summary>
        /// Operator keys in FilterOperator order. The Operator combo lists them in this order, a
        /// combo position is cast straight to FilterOperator, and CancelEdit maps text back through
        /// this array.
        /// </summary>
        private static readonly ResourceKey[] filterOperators =
        {
            ResourceKey.Op_Equal,
            ResourceKey.Op_Like,
            ResourceKey.Op_NotEqual,
            ResourceKey.Op_GreaterThan,
            ResourceKey.Op_GreaterThanOrEqual,
            ResourceKey.Op_LessThan,
            ResourceKey.Op_LessThanOrEqual,
            ResourceKey.Op_TopN,
            ResourceKey.Op_BottomN,
            ResourceKey.Op_TopPercent,
            ResourceKey.Op_BottomPercent,
            ResourceKey.Op_In,
            ResourceKey.Op_Between
        };

        /// <summary>
        /// Entries of the Value column's combo box.
        /// </summary>
        private static readonly ResourceKey[] valueTypes = {ResourceKey.ValueExpression, ResourceKey.ValueBlank};


        #endregion Filters UI stuff

        /// <summary>
        /// Passed to the grid, to each combo column and to the field lookup helper.
        /// </summary>
        private IServiceProvider _serviceProvider;
        /// <summary>
        /// Raised after any list change, once the column widths have been adjusted; the sender and
        /// arguments come from the list.
        /// </summary>
        public event EventHandler FiltersChanged;

        ///
        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            dataGrid = new DataGridEx(_serviceProvider);
            ((ISupportInitialize) dataGrid).BeginInit();
            SuspendLayout();
            // 
            // dataGrid
            // 
            dataGrid.AllowSorting = false;
            dataGrid.AllowNavigation = false;
            dataGrid.CaptionVisible = false;
            dataGrid.DataMember = "";
            dataGrid.Dock = DockStyle.Fill;
            dataGrid.HeaderForeColor = SystemColors.ControlText;
            dataGrid.Location = new Point(0, 0);
            dataGrid.Name = "dataGrid";
            dataGrid.RowHeaderWidth = 20;
            dataGrid.Size = new Size(224, 152);
            dataGrid.TabIndex = 0;
            Controls.Add(dataGrid);
            Name = "FiltersGrid";
            Size = new Size(224, 152);
            ((ISupportInitialize) dataGrid).EndInit();
            ResumeLayout(false);
            HookGridEvents();
        }

        /// <summary>
        /// Builds an empty editor; SetFilters later supplies the list and builds the columns.
        /// </summary>
        public FiltersGrid(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
            InitializeComponent();
        }

        /// <summary>
        /// Wraps the given list and listens to it but does not build the columns, since RebindGrid
        /// runs only from SetFilters.
        /// </summary>
        public FiltersGrid(IList<Filter> filters, IServiceProvider serviceProvider)
            : this(serviceProvider)
        {
            if (filters == null)
                throw new ArgumentNullException("filters");
            designFilters = new DesignFilters(this, filters);
            AttachedFiltersEvents();
        }

        /// <summary>
        /// Each attach is paired with DetachFiltersEvents before the list is replaced or the
        /// control is disposed.
        /// </summary>
        private void AttachedFiltersEvents()
        {
            if (designFilters != null)
                designFilters.ListChanged += OnFiltersChanged;
        }

        private void DetachFiltersEvents()
        {
            if (designFilters != null)
                designFilters.ListChanged -= OnFiltersChanged;
        }

        /// <summary>
        /// Column widths are adjusted only when there is a subscriber, because the method returns
        /// early otherwise.
        /// </summary>
        private void OnFiltersChanged(object sender, ListChangedEventArgs e)
        {
            if (FiltersChanged == null)
                return;

            DataGridComboBoxColumn.AdjustColumnWidths(dataGrid, FiltersMappingName);

            FiltersChanged(sender, e);
        }

        /// <summary>
        /// Runs only once. Grid events are unhooked only on explicit disposal, the list handler is
        /// removed in both cases, and base disposal runs even if unhooking throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                try
                {
                    if (disposing)
                    {
                        // unhook events from the grid
                        UnhookGridEvents();
                    }

                    isDisposed = true;

                    if (designFilters != null)
                        DetachFiltersEvents();
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }

        /// <summary>
        /// Replaces the edited list. The handler moves from the old wrapper to the new one before
        /// the grid is rebuilt, so the old wrapper no longer raises FiltersChanged.
        /// fieldsCollectionEditor supplies the field hints for the Expression column; when it is
        /// null, the hints come from the data set fields of the selected components. A null list is
        /// only traced.
        /// </summary>
        public void SetFilters(IList<Filter> filters, ISortableCollectionEditor fieldsCollectionEditor)
        {
            if (filters == null)
            {
                Trace.TraceError("Invalid filters collection");
            }

            this.fieldsCollectionEditor = fieldsCollectionEditor;

            DetachFiltersEvents();
            designFilters = new DesignFilters(this, filters);
            AttachedFiltersEvents();

            RebindGrid();
        }

        /// <summary>
        /// Returns the wrapped Filter objects in grid order; with no list the array is empty.
        /// </summary>
        public Filter[] GetFilters()
        {
            ArrayList ret = new ArrayList();
            if (designFilters != null)
            {
                foreach (DesignFilter designFilter in designFilters)
                    ret.Add((Filter) designFilter);
            }

            return (Filter[]) ret.ToArray(typeof(Filter));
        }

        /// <summary>
        /// Raised when the current cell changes and after Delete when it picks row 0.
        /// </summary>
        private void OnItemChanged()
        {
            ItemChanged?.Invoke(this, EventArgs.Empty);
        }

        private void CurrentCellChangedHandler(object sender, EventArgs e)
        {
            OnItemChanged();
        }

        /// <summary>
        /// Keeps the combo columns sized to the grid whenever the grid is resized.
        /// </summary>
        private void GridSizeChangedHandler(object sender, EventArgs e)
        {
            DataGridComboBoxColumn.AdjustColumnWidths(dataGrid, FiltersMappingName);
        }

        private void HookGridEvents()
        {
            dataGrid.CurrentCellChanged += CurrentCellChangedHandler;
            dataGrid.SizeChanged += GridSizeChangedHandler;
        }

        /// <summary>
        /// Does nothing if the grid was never created.
        /// </summary>
        private void UnhookGridEvents()
        {
            if (dataGrid == null)
                return;
            dataGrid.CurrentCellChanged -= CurrentCellChangedHandler;
            dataGrid.SizeChanged -= GridSizeChangedHandler;
        }

        #region internal implementation

        /// <summary>
        /// Mapping name for the table style; it equals the name of the bound DesignFilters class,
        /// which is how DataGrid pairs a table style with a plain list.
        /// </summary>
        private const string FiltersMappingName = "DesignFilters";
        private string emptyValue;
        private string defaultOperator;

        /// <summary>
        /// Both resource strings are looked up on first use and then cached.
        /// </summary>
        private string EmptyValue => emptyValue ?? (emptyValue = CommonResources.ValueBlank);

        private string DefaultOperator => defaultOperator ?? (defaultOperator = CommonResources.Op_Equal);

        /// <summary>
        /// Adds the localized text of each key in order, so combo positions equal array positions.
        /// </summary>
        private static void PopulateComboFromResources(ComboBox cbx, IEnumerable<ResourceKey> resourceIds)
        {
            foreach (ResourceKey resourceKey in resourceIds)
                cbx.Items.Add(GetString(resourceKey));
        }

        /// <summary>
        /// Fallback source of hints: the fields of the selected components' data set. A null result
        /// leaves the combo unchanged.
        /// </summary>
        private void AppendFieldsListToCombo(ComboBox cbx)
        {
            StringCollection sc = global::DesignerUtilities.GetFieldsForSelectedComponentsDataSet(_serviceProvider);
            if (sc == null)
                return;

            foreach (string s in sc)
            {
                cbx.Items.Add(s);
            }
        }

        /// <summary>
        /// Rebuilds every column with the grid hidden, and the finally block shows the grid again
        /// even if a step throws. The previous Expression combo's DropDown handler is removed
        /// first, because each rebuild attaches the handler to a newly created combo.
        /// </summary>
        private void RebindGrid()
        {
            dataGrid.Hide();
            try
            {
                // make sure the change events are detached...
                DetachComboEvent();

                dataGrid.TableStyles.Clear();

                // bind them all up...
                dataGrid.SetDataBinding(designFilters, string.Empty);

                // Tweak the column data here...
                DataGridTableStyle dgts = new DataGridTableStyle
                {
                    MappingName = FiltersMappingName,
                    AllowSorting = false,
                    RowHeaderWidth = 16
                };

                // Expression column
                DataGridComboBoxColumn dgcbcExpression = new DataGridComboBoxColumn(_serviceProvider);
                dgcbcExpression.ComboBox.DropDownStyle = ComboBoxStyle.DropDown;
                dgcbcExpression.MappingName = DesignFilter.ExpressionProperty;
                dgcbcExpression.HeaderText = CommonResources.FilterExpressionHeader;
                // Widths follow the grid's client width. With 600 pixels, Expression gets
                // min(600/3-16, 180)=180, Operator gets min(600/4-16, 80)=80, and Value gets the
                // rest: 600-(16+180+80)-5=319.
                int width = (dataGrid.ClientRectangle.Width/3) - dgts.RowHeaderWidth;
                dgcbcExpression.Width = width >= 180 ? 180 : width;
                // Hints are rebuilt on every drop-down, so they reflect the fields available at
                // that moment.
                dgcbcExpression.ComboBox.DropDown += ExpressionComboDropDown;
                dgts.GridColumnStyles.Add(dgcbcExpression);

                // Operator column
                DataGridComboBoxColumn dgcbcOperator = new DataGridComboBoxColumn(_serviceProvider);
                dgcbcOperator.MappingName = DesignFilter.OperatorProperty;
                dgcbcOperator.HeaderText = CommonResources.FilterOperatorHeader;
                width = (dataGrid.ClientRectangle.Width/4) - dgts.RowHeaderWidth;
                dgcbcOperator.Width = width >= 80 ? 80 : width;
                PopulateComboFromResources(dgcbcOperator.ComboBox, filterOperators);
                dgts.GridColumnStyles.Add(dgcbcOperator);

                // Values column
                DataGridComboBoxColumn dgcbcValue = new DataGridComboBoxColumn(_serviceProvider);
                dgcbcValue.MappingName = DesignFilter.ValueProperty;
                dgcbcValue.HeaderText = CommonResources.FieldValueHeader;
                dgcbcValue.Width = dataGrid.ClientRectangle.Width -
                         (dgts.RowHeaderWidth + dgcbcExpression.Width + dgcbcOperator.Width) - 5;
                PopulateComboFromResources(dgcbcValue.ComboBox, valueTypes);
                dgcbcValue.ComboBox.DropDownStyle = ComboBoxStyle.DropDown;
                dgts.GridColumnStyles.Add(dgcbcValue);

                //set the row height to be able to display combobox
                dgts.PreferredRowHeight = dgcbcValue.ComboBox.Height + 1;

                dataGrid.TableStyles.Add(dgts);
            }
            finally
            {
                dataGrid.Show();
            }
        }

        /// <summary>
        /// Assumes the Expression column is the first column style, as RebindGrid adds it; with any
        /// other layout the handler stays attached.
        /// </summary>
        private void DetachComboEvent()
        {
            if (dataGrid.TableStyles.Count == 0)
                return;
            if (dataGrid.TableStyles[0].GridColumnStyles.Count == 0)
                return;
            DataGridComboBoxColumn column = dataGrid.TableStyles[0].GridColumnStyles[0] as DataGridComboBoxColumn;
            if (column == null)
                return;
            if (column.ComboBox != null)
                column.ComboBox.DropDown -= ExpressionComboDropDown;
        }

        private void ExpressionComboDropDown(object sender, EventArgs e)
        {
            PopulateExpressionHints((ComboBox) sender);
        }

        /// <summary>
        /// Clears the list and starts with the expression entry, then offers each named field as
        /// "=" plus its generated field expression. Field entries come from fieldsCollectionEditor;
        /// the data set fields are used instead when that editor is absent, returns null or has no
        /// entries. Fields with an empty name are skipped.
        /// </summary>
        private void PopulateExpressionHints(ComboBox combo)
        {
            ComboBox.ObjectCollection items = combo.Items;

            items.Clear();
            combo.Items.Add(CommonResources.ValueExpression);

            ICollection entries;
            if (fieldsCollectionEditor == null || (entries = fieldsCollectionEditor.GetEntries()) == null ||
                entries.Count <= 0)
            {
                AppendFieldsListToCombo(combo);
                return;
            }

            foreach (Field field in entries)
            {
                if (field != null && !string.IsNullOrEmpty(field.Name))
                    combo.Items.Add(string.Format("={0}", global::DesignerUtilities.GenerateFieldValueExpression(field.Name)));
            }
        }

        #endregion internal implementation

        #region ISortableCollectionEditor & INonSortableCollectionEditor Members

        /// <summary>
        /// Moves the current row up and keeps it selected by moving the current cell to the row
        /// above in the same column; for example, row 3 column 1 becomes row 2 column 1.
        /// </summary>
        public void MoveUp()
        {
            if (designFilters == null)
            {
                Trace.TraceError("Filters collection has not been initialized.");
                return;
            }

            if (!CanMoveUp)
                return;

            DataGridCell cell = dataGrid.CurrentCell;
            int rowIndex = cell.RowNumber;
            int colIndex = cell.ColumnNumber;
            designFilters.MoveUp(rowIndex);
            dataGrid.CurrentCell = new DataGridCell(rowIndex - 1, colIndex);
        }

        /// <summary>
        /// Moves the current row down and keeps it selected by moving the current cell one row
        /// lower in the same column.
        /// </summary>
        public void MoveDown()
        {
            if (designFilters == null)
            {
                Trace.TraceError("Filters collection has not been initialized.");
                return;
            }

            if (!CanMoveDown)
                return;

            DataGridCell cell = dataGrid.CurrentCell;
            int rowIndex = cell.RowNumber;
            int colIndex = cell.ColumnNumber;
            designFilters.MoveDown(rowIndex);
            dataGrid.CurrentCell = new DataGridCell(rowIndex + 1, colIndex);
        }

        /// <summary>
        /// Removes the current row, which also removes its Filter from the caller's list, then
        /// picks the next current cell. If a row remains at the same index, or the list is now
        /// empty, the cell goes to (0, 0) and ItemChanged is raised. If the last of several rows
        /// was deleted, the cell moves up one row and no ItemChanged is raised; for example,
        /// deleting row 2 of 3 selects row 1.
        /// </summary>
        public void Delete()
        {
            if (designFilters == null)
            {
                Trace.TraceError("Filters collection has not been initialized.");
                return;
            }

            if (!CanDelete)
                return;

            DataGridCell cell = dataGrid.CurrentCell;
            int rowIndex = cell.RowNumber;
            int colIndex = cell.ColumnNumber;
            designFilters.RemoveAt(rowIndex);
            if (rowIndex < designFilters.Count)
            {
                // ok
            }
            else if (rowIndex > 0)
            {
                dataGrid.CurrentCell = new DataGridCell(--rowIndex, colIndex);
                return;
            }

            dataGrid.CurrentCell = new DataGridCell(0, 0);
            OnItemChanged();
        }

        /// <summary>
        /// True only for a saved row at index 1 or later; the first row and a new row cannot move
        /// up.
        /// </summary>
        public bool CanMoveUp
        {
            get
            {
                if (designFilters == null)
                    return false;

                DataGridCell cell = dataGrid.CurrentCell;
                if (cell.RowNumber <= 0 || (cell = dataGrid.CurrentCell).RowNumber >= designFilters.Count)
                    return false;

                return !designFilters[cell.RowNumber].IsNew;
            }
        }

        /// <summary>
        /// True for rows 0 to Count-2, matching the range DesignFilters.MoveDown accepts.
        /// </summary>
        public bool CanMoveDown
        {
            get
            {
                if (designFilters == null)
                    return false;

                DataGridCell cell = dataGrid.CurrentCell;
                return cell.RowNumber >= 0 && (cell = dataGrid.CurrentCell).RowNumber < (designFilters.Count - 1);
            }
        }

        /// <summary>
        /// True for a saved row in range; a row still being added cannot be deleted.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                if (designFilters == null)
                    return false;

                DataGridCell cell = dataGrid.CurrentCell;
                if (cell.RowNumber < 0 || (cell = dataGrid.CurrentCell).RowNumber >= designFilters.Count)
                    return false;

                return !designFilters[cell.RowNumber].IsNew;
            }
        }

        /// <summary>
        /// Returns the Filter array, so callers get Filter objects rather than DesignFilter rows.
        /// </summary>
        public ICollection GetEntries()
        {
            return GetFilters();
        }

        public event EventHandler ItemChanged;

        #endregion ISortableCollectionEditor & INonSortableCollectionEditor Members

        private bool isDisposed;
        /// <summary>
        /// Source of field entries for expression hints; set by SetFilters and may be null.
        /// </summary>
        private ISortableCollectionEditor fieldsCollectionEditor;
        private DataGridEx dataGrid;
        /// <summary>
        /// Null until a list is given, and replaced on each SetFilters call.
        /// </summary>
        private DesignFilters designFilters;
    }

    #endregion FiltersGrid
}
