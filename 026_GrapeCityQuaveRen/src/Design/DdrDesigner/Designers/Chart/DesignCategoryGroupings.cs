/*
 * Wraps a chart's category and series groupings in designer proxies so property grids and bound
 * lists can edit them, and adds two small chart helpers. Each collection proxy reads the model
 * groupings into per-item proxies when it is built. Edits go through its list, so the completion
 * overrides raise IBindingList.ListChanged and mark pending changes, and the Commit overrides
 * write the results back to the chart. Item proxies get their DesignDynamicCategoriesSeries from
 * the designer host found through the chart's site, so the chart must be sited before any item
 * proxy is made. A grouping rename reaches the owning collection as ItemChanged, and the series
 * collection can leave out groupings with static series while keeping their model positions on
 * commit.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using Expression = GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
    internal static class ChartExtensions
    {
        /// <summary>
        /// Name of the chart custom property that stores the selector flag; reading and writing
        /// both match on it exactly.
        /// </summary>
        private const string DisplayTypeSelectorProperty = "DisplayTypeSelector";

        /// <summary>
        /// True only when the property exists, has a value, and its expression converts to true
        /// through Convert.ToBoolean with the invariant culture; a missing property or a null value
        /// reads as false.
        /// </summary>
        public static bool DisplayTypeSelector(this PageReportModel.Chart chart)
        {
            var prop = chart.Properties.Cast<Property>()
                .FirstOrDefault(x => x.Name == DisplayTypeSelectorProperty);
            return prop != null &&
                   prop.Value != null &&
                   Convert.ToBoolean(prop.Value.Expression, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static void SetTypeSelectorVisibility(this PageReportModel.Chart chart, bool visible)
        {
            // Returns early when the stored state already matches, so repeated calls leave the
            // property list untouched.
            if (visible == chart.DisplayTypeSelector())
                return;

            // FindIndex gives the first property with the selector name. That entry is removed
            // whether showing or hiding, so hiding leaves no entry at all rather than a false one,
            // and showing replaces any existing entry with a new true one.
            var idx = chart.Properties.Cast<Property>().ToList()
                .FindIndex(x => x.Name == DisplayTypeSelectorProperty);
            if (idx >= 0)
                chart.Properties.RemoveAt(idx);
            if (visible)
                chart.Properties.Add(new Property(DisplayTypeSelectorProperty, (Expression.ExpressionInfo)"true"));
        }
    }

    internal static class ChartTypeExtensions
    {
        /// <summary>
        /// Only Column, Line and Area report true; any other value falls to the default and reports
        /// false.
        /// </summary>
        public static bool IsMixable(this ChartType type)
        {
            switch(type)
            {
                case ChartType.Column:
                case ChartType.Line:
                case ChartType.Area:
                    return true;
                default:
                    return false;
            }
        }
    }

    #region DesignCategoryGroupings

    /// <summary>
    /// Editable list of category grouping proxies over the chart's CategoryGroupings, exposed to
    /// data binding through IBindingList.
    /// </summary>
    internal sealed class DesignCategoryGroupings : CompositeDesignCollectionBase, IBindingList
    {
        #region Fields (4)
        private readonly ChartDesigner designer;
        /// <summary>
        /// Obtained only when the report item is sited; UpdateProperty calls through it, so that
        /// path expects a sited chart.
        /// </summary>
        private readonly IComponentChangeService componentChangeService;
        private ListChangedEventHandler _bindingListListChangedStorage;

        /// <summary>
        /// While this is above zero, OnBindingListChanged drops notifications and leaves
        /// HasPendingChanges alone; Move raises it around its remove and insert.
        /// </summary>
        private int supressBindingListNotifications;
        #endregion Fields

        #region Constructors (1)

        public DesignCategoryGroupings(ChartDesigner designer)
            : base(designer.ReportItem, "CategoryGroupings", designer.ReportItem)
        {
            this.designer = designer;

            var chart = designer.ReportItem;

            // Each model grouping gets one proxy, in model order, so proxy index i matches model
            // index i; CommitInsert and CommitSet rely on that alignment.
            foreach (CategoryGrouping categoryGrouping in chart.CategoryGroupings)
            {
                var designCategoryGrouping = new DesignCategoryGrouping(chart, categoryGrouping, this);
                // List is the path that the public Add, Insert and Remove use, and its completion
                // overrides raise ListChanged; loading goes straight to InnerList instead.
                this.InnerList.Add(designCategoryGrouping);
            }

            if (designer.ReportItem.Site != null)
            {
                componentChangeService = designer.ReportItem.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            }
        }
        #endregion Constructors

        #region Methods (20)

        // Public Methods (6) 

        public int Add(CategoryGrouping categoryGrouping)
        {
            // Wraps the model grouping in a new proxy bound to this collection and adds it through
            // List; the returned index is the proxy's position.
            return Add(new DesignCategoryGrouping(this.designer.ReportItem, categoryGrouping, this));
        }

        public int Add(DesignCategoryGrouping designGrouping)
        {
            return this.List.Add(designGrouping);
        }

        public void Insert(int index, CategoryGrouping categoryGrouping)
        {
            Insert(index, new DesignCategoryGrouping(this.designer.ReportItem, categoryGrouping, this));
        }

        public void Insert(int index, DesignCategoryGrouping designGrouping)
        {
            this.List.Insert(index, designGrouping);
        }

        public DesignCategoryGrouping this[int index]
        {
            // Returns null rather than throwing if the stored item is not a
            // DesignCategoryGrouping.
            get { return this.List[index] as DesignCategoryGrouping; }
        }

        public int IndexOf(DesignCategoryGrouping designGrouping)
        {
            return this.List.IndexOf(designGrouping);
        }

        public void Remove(DesignCategoryGrouping designGrouping)
        {
            this.List.Remove(designGrouping);
        }

        // Protected Methods (4) 

        protected override void CommitAll()
        {
            // Rebuilds the model from scratch: it is cleared, then refilled with the unwrapped
            // groupings in the proxies' current order, so any reorder made here becomes the model
            // order.
            this.designer.ReportItem.CategoryGroupings.Clear();
            foreach (DesignCategoryGrouping designCategoryGrouping in this)
            {
                this.designer.ReportItem.CategoryGroupings.Add((CategoryGrouping)designCategoryGrouping);
            }
        }

        protected override void CommitInsert(int index)
        {
            // Inserts the model grouping at the same index the proxy already occupies, which is
            // correct only while both lists stay aligned one to one.
            this.designer.ReportItem.CategoryGroupings.Insert(index, (CategoryGrouping)this[index]);
        }

        protected override void CommitRemove(object value)
        {
            // Removes by object rather than by position, so the removed grouping's model index
            // need not be known.
            this.designer.ReportItem.CategoryGroupings.Remove((CategoryGrouping)(value as DesignCategoryGrouping));
        }

        protected override void CommitSet(int index)
        {
            // A proxy index beyond the model's count is ignored instead of throwing; for example,
            // index 3 with two model groupings leaves the model unchanged.
            if (this.designer.ReportItem.CategoryGroupings.Count <= index)
            {
                return;
            }
            this.designer.ReportItem.CategoryGroupings[index] = (CategoryGrouping)this[index];
        }

        // Protected Methods (5) 

        /// <summary>
        /// This function is required to update any persisted properties when a designer updates
        /// the reference to one of its underlying report items.  CommitAll can't set these references
        /// because by the time it gets called the property set has already been called once on the
        /// instance.  Also, if any designers need to raise any change events this is the function to 
        /// do it in.
        /// </summary>
        protected override void UpdateProperty()
        {
            // The collection object is passed as both the old and the new value, so listeners
            // learn only that CategoryGroupings changed, not what it held before.
            this.componentChangeService.OnComponentChanged(this.designer.ReportItem,
                PropertyDescriptor, this.designer.ReportItem.CategoryGroupings, this.designer.ReportItem.CategoryGroupings);
        }

        // Public Methods (9) 

        /// <summary>
        /// Moves an item from one index to another within the collection.
        /// </summary>
        public void Move(int currentIndex, int newIndex)
        {
            if (currentIndex == newIndex) return;
            // newIndex may equal Count, which means the end; currentIndex must address an existing
            // item.
            if (currentIndex < 0 || currentIndex >= this.Count)
                throw new ArgumentOutOfRangeException("currentIndex");
            if (newIndex < 0 || newIndex > this.Count)
                throw new ArgumentOutOfRangeException("newIndex");
            // Clamping works because the item is removed before it is reinserted. With three
            // items, Move(0, 3) becomes newIndex 2, RemoveAt(0) leaves two, and Insert(2) puts the
            // item last. Move(2, 3) passes the equality check above, becomes 2 here, and reinserts
            // the item where it was.
            if (newIndex == this.Count)
                newIndex = this.Count - 1;
            var item = this.InnerList[currentIndex];
            if (item == null) return;

            // Suppression hides the ItemDeleted and ItemAdded that the removal and insertion would
            // raise from the completion overrides, so binders see the move only as the two
            // ItemChanged events below.
            BeginUpdate();
            supressBindingListNotifications++;
            try
            {
                this.List.RemoveAt(currentIndex);
                this.List.Insert(newIndex, item);
            }
            finally
            {
                // Restored in finally, so a failing insert cannot leave notifications suppressed
                // or the update scope open.
                supressBindingListNotifications--;
                EndUpdate();
            }
            // Raised after suppression ends, so these events also set HasPendingChanges; both use
            // the indexes after clamping.
            OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, currentIndex));
            OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, newIndex));
        }

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);

            // Every insert through List, including Add and AddNew, reaches here and reports
            // ItemAdded at the new index.
            OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);

            OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);

            // A replacement is reported as ItemAdded at that index, and only when a different
            // object was stored; reassigning the same proxy raises nothing.
            if (oldValue != newValue)
                OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
        }

        // Internal Methods (1) 

        internal void NotifyListItemChanged(DesignCategoryGrouping categoryGrouping)
        {
            // Looks the proxy up by reference in InnerList; a proxy that was removed or never
            // added gives -1 and is ignored.
            var index = this.InnerList.IndexOf(categoryGrouping);
            if (index < 0) return;
            // Old index -1 marks a change within the item rather than a move;
            // DesignCategoryGrouping raises this when its Name changes.
            OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index, -1));
        }

        // Private Methods (1) 
        event ListChangedEventHandler IBindingList.ListChanged
        {
            add
            {
                // Handlers for the explicitly implemented event are kept in a private delegate
                // field, so OnBindingListChanged can invoke them.
                this._bindingListListChangedStorage += value;
            }
            remove
            {
                this._bindingListListChangedStorage -= value;
            }
        }
        private void OnBindingListChanged(ListChangedEventArgs e)
        {
            if (supressBindingListNotifications > 0)
                return;

            // Set for every notification that is not suppressed, even with no subscribers, so any
            // add, remove, set, move or rename marks the collection as changed.
            HasPendingChanges = true;

            if (_bindingListListChangedStorage != null)
                _bindingListListChangedStorage(this, e);
        }
        #endregion Methods

        #region IBindingList Members

        object IBindingList.AddNew()
        {
            // A blank model CategoryGrouping is wrapped and added through List, so a grid's
            // new-row request raises ItemAdded; the proxy, not the model object, is returned.
            int newIndex = Add(new CategoryGrouping());
            return this[newIndex];
        }

        bool IBindingList.AllowNew
        {
            get { return true; }
        }

        bool IBindingList.AllowEdit
        {
            get { return true; }
        }

        bool IBindingList.AllowRemove
        {
            get { return true; }
        }

        bool IBindingList.SupportsChangeNotification
        {
            get { return true; }
        }

        /// <summary>
        /// Only appending, editing and removing are offered. Searching and sorting are declared
        /// unsupported, and the members below that would perform them throw NotSupportedException.
        /// </summary>
        bool IBindingList.SupportsSearching
        {
            get { return false; }
        }

        bool IBindingList.SupportsSorting
        {
            get { return false; }
        }

        bool IBindingList.IsSorted
        {
            get { return false; }
        }

        void IBindingList.AddIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            throw new NotSupportedException();
        }

        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            throw new NotSupportedException();
        }

        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        void IBindingList.RemoveSort()
        {
            throw new NotSupportedException();
        }

        PropertyDescriptor IBindingList.SortProperty
        {
            get { throw new NotSupportedException(); }
        }

        ListSortDirection IBindingList.SortDirection
        {
            get { throw new NotSupportedException(); }
        }

        #endregion
    }

    #endregion

    #region DesignCategoryGrouping

    /// <summary>
    /// Chart CategoryGrouping design proxy, that provides support for design properties collection and undo operations ( read metadata about CompositeDesignPropertyBase )
    /// </summary>
    internal sealed class DesignCategoryGrouping : CompositeDesignPropertyBase
    {
        /// <summary>
        /// Name of the Name property below, for places where a display member must be given as a
        /// string.
        /// </summary>
        public const string DisplayMemberPropertyName = "Name";

        #region Fields (3)

        /// <summary>
        /// Not readonly because SetDynamicCategories replaces the wrapper.
        /// </summary>
        private DesignDynamicCategoriesSeries dynamicCategories;
        private readonly DesignStaticMemberCollection staticCategories;
        /// <summary>
        /// Filled on first use by DesignerHost and then reused.
        /// </summary>
        private IDesignerHost host;
        private readonly PageReportModel.Chart chart;
        private readonly DesignCategoryGroupings _owner;

        #endregion Fields


        #region Constructors (1)

        /// <summary>
        /// constructs proxy
        /// </summary>
        public DesignCategoryGrouping(PageReportModel.Chart chart, CategoryGrouping categoryGrouping, DesignCategoryGroupings designCategoryGroupings)
            : base(categoryGrouping, "CategoryGrouping", designCategoryGroupings)
        {
            this.chart = chart;

            // Built through the designer host, so this needs chart.Site; the wrapper is
            // initialized under the name DynamicCategories.
            this.dynamicCategories = CreateDesignWrapper(categoryGrouping.DynamicCategories);
            // GetProperty looks the property up by a string, so these literals must match the
            // DynamicCategories and StaticCategories property names or member is null and the next
            // line throws.
            var member = typeof(DesignCategoryGrouping).GetProperty("DynamicCategories", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            // Registers this object's own property in ShadowProperties, keyed by the name
            // GetProperty returned.
            this.ShadowProperties[member.Name] = new CompositeShadowProperty(this, member, this);

            // Static categories get a collection proxy over the model's StaticCategories, with
            // this object as owner.
            this.staticCategories = new DesignStaticMemberCollection(this, "StaticCategories", categoryGrouping.StaticCategories);
            member = typeof(DesignCategoryGrouping).GetProperty("StaticCategories", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            this.ShadowProperties[member.Name] = new CompositeShadowProperty(this, member, this);

            // Kept so Name changes can notify the owning collection; the base constructor also
            // receives the same collection.
            _owner = designCategoryGroupings;
        }

        #endregion Constructors

        #region Methods (7)

        // Public Methods (2)

        public static explicit operator CategoryGrouping(DesignCategoryGrouping designGrouping)
        {
            // The Commit overrides use this cast to unwrap proxies; the as cast gives null when
            // the wrapped object is not a CategoryGrouping.
            return ((ICompositeDesignProperty)designGrouping).WrappedInstance as CategoryGrouping;
        }

        /// <summary>
        /// Rebuilds the dynamic wrapper from the DynamicCategories the wrapped grouping holds now,
        /// and stores it in the field that DynamicCategories returns; does nothing when the wrapped
        /// object is not a CategoryGrouping.
        /// </summary>
        public void SetDynamicCategories(DynamicCategoriesSeries dynamicCategories)
        {
            var categoryGrouping = ((ICompositeDesignProperty)this).WrappedInstance as CategoryGrouping;
            if(categoryGrouping == null)
                return;

            this.dynamicCategories = this.CreateDesignWrapper(categoryGrouping.DynamicCategories);
        }

        #endregion Methods

        public string Name
        {
            // Name lives on the dynamic categories' grouping proxy; this property only forwards to
            // it.
            get
            {
                return DynamicCategories.Grouping.Name;
            }
            set
            {
                // Assigning the current value does nothing, so a no-op edit sends no ItemChanged
                // to bound lists.
                if (DynamicCategories.Grouping.Name != value)
                {
                    DynamicCategories.Grouping.Name = value;
                    RaiseItemChanged();
                }
            }
        }
      
        /// <summary>
        /// Guards against a missing owner, such as a proxy built with a null collection.
        /// </summary>
        private void RaiseItemChanged()
        {
            if (_owner != null)
                _owner.NotifyListItemChanged(this);
        }

        public DesignDynamicCategoriesSeries DynamicCategories
        {
            get { return dynamicCategories; }
        }

        public DesignStaticMemberCollection StaticCategories
        {
            get { return staticCategories; }
        }

        private DesignDynamicCategoriesSeries CreateDesignWrapper(DynamicCategoriesSeries categories)
        {
            // The wrapper comes from the designer host rather than from new; it then receives its
            // wrapped model object and the chart through Initialize.
            var designWrapper = this.DesignerHost.CreateComponent(typeof(DesignDynamicCategoriesSeries)) as DesignDynamicCategoriesSeries;
            designWrapper.Initialize(this, "DynamicCategories", categories, this.chart);
            return designWrapper;
        }

        private IDesignerHost DesignerHost
        {
            get
            {
                // Looked up from the chart's site and cached. If the site offers no IDesignerHost,
                // the field stays null and the lookup runs again on the next call.
                if (host == null)
                    host = (this.chart.Site.GetService(typeof(IDesignerHost)) as IDesignerHost);

                return host;
            }
        }
    }

    #endregion

    #region DesignSeriesGroupings

    /// <summary>
    /// Series-grouping counterpart of DesignCategoryGroupings, with an option to leave groupings
    /// that have static series out of the proxy list.
    /// </summary>
    internal sealed class DesignSeriesGroupings : CompositeDesignCollectionBase, IBindingList
    {
        #region Fields (4)
        private readonly ChartDesigner designer;
        private readonly IComponentChangeService componentChangeService;
        private ListChangedEventHandler _bindingListListChangedStorage;
        /// <summary>
        /// When true, groupings with one or more static series get no proxy but keep their model
        /// slots; ToModelIndex and CommitAll translate between the two orders.
        /// </summary>
        private readonly bool excludeStaticSeries;

        private int supressBindingListNotifications;
        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// The default keeps every series grouping, which makes proxy and model indexes identical.
        /// </summary>
        public DesignSeriesGroupings(ChartDesigner designer) : this(designer, false)
        {
        }

        public DesignSeriesGroupings(ChartDesigner designer, bool excludeStaticSeries)
            : base(designer.ReportItem, "SeriesGroupings", designer.ReportItem)
        {
            this.designer = designer;
            this.excludeStaticSeries = excludeStaticSeries;

            var chart = designer.ReportItem;

            foreach (SeriesGrouping seriesGrouping in chart.SeriesGroupings)
            {
                // A grouping counts as static only when StaticSeries is non-null and non-empty;
                // one with an empty StaticSeries still gets a proxy.
                if (excludeStaticSeries && seriesGrouping.StaticSeries != null && seriesGrouping.StaticSeries.Count > 0)
                    continue;

                var designSeriesGrouping = new DesignSeriesGrouping(chart, seriesGrouping, this);
                this.InnerList.Add(designSeriesGrouping);
            }

            if (designer.ReportItem.Site != null)
            {
                componentChangeService = designer.ReportItem.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            }
        }
        #endregion Constructors

        #region Methods (20)

        // Public Methods (6) 
        public int Add(SeriesGrouping seriesGrouping)
        {
            DesignSeriesGrouping designSeries = new DesignSeriesGrouping(this.designer.ReportItem, seriesGrouping, this);
            return Add(designSeries);
        }

        public int Add(DesignSeriesGrouping designGrouping)
        {
            return this.List.Add(designGrouping);
        }

        public void Insert(int index, SeriesGrouping seriesGrouping)
        {
            Insert(index, new DesignSeriesGrouping(this.designer.ReportItem, seriesGrouping, this));
        }

        public void Insert(int index, DesignSeriesGrouping designGrouping)
        {
            this.List.Insert(index, designGrouping);
        }

        public DesignSeriesGrouping this[int index]
        {
            get { return this.List[index] as DesignSeriesGrouping; }
        }

        public int IndexOf(DesignSeriesGrouping designGrouping)
        {
            return this.List.IndexOf(designGrouping);
        }

        public void Remove(DesignSeriesGrouping designGrouping)
        {
            this.List.Remove(designGrouping);
        }

        // Protected Methods (4) 

        protected override void CommitAll()
        {
            // The model is refilled from this list in proxy order. Groupings left out of this list
            // because of their static series keep their places in the model.
            var groupings = this.designer.ReportItem.SeriesGroupings;
            // The snapshot is taken before Clear, because the loop walks the old order while the
            // live collection is rebuilt.
            var modelGroupings = groupings.ToList();
            groupings.Clear();
            int next = 0;
            foreach (var seriesGrouping in modelGroupings)
            {
                // Example: model [A static, B, C] with proxies [C, B] after a move gives [A, C,
                // B]; A keeps slot 0 and the non-static slots take the proxies in order. If the
                // proxies run out, the remaining non-static slots are dropped, so proxies [B] give
                // [A, B].
                if (excludeStaticSeries && HasStaticSeries(seriesGrouping))
                    groupings.Add(seriesGrouping);
                else if (next < this.Count)
                    groupings.Add((SeriesGrouping)this[next++]);
            }
            // Proxies beyond the non-static slots, such as newly added ones, are appended after
            // every kept model grouping.
            for (; next < this.Count; next++)
                groupings.Add((SeriesGrouping)this[next]);
        }

        protected override void CommitInsert(int index)
        {
            // Example: model [A static, B, D] and proxies [B, X, D], with X just inserted at 1.
            // ToModelIndex(1) skips A, passes B and returns 2, so the model becomes [A, B, X, D].
            this.designer.ReportItem.SeriesGroupings.Insert(ToModelIndex(index), (SeriesGrouping)this[index]);
        }

        protected override void CommitRemove(object value)
        {
            // Removes by object, so no index translation is needed.
            this.designer.ReportItem.SeriesGroupings.Remove((SeriesGrouping)(value as DesignSeriesGrouping));
        }

        protected override void CommitSet(int index)
        {
            var modelIndex = ToModelIndex(index);
            // The bounds check runs on the translated index; a proxy index past the last
            // non-static grouping maps to Count and is ignored.
            if (this.designer.ReportItem.SeriesGroupings.Count <= modelIndex)
            {
                return;
            }
            this.designer.ReportItem.SeriesGroupings[modelIndex] = (SeriesGrouping)this[index];
        }

        private static bool HasStaticSeries(object grouping)
        {
            // The same test the constructor uses to skip groupings; an argument that is not a
            // SeriesGrouping counts as not static.
            var seriesGrouping = grouping as SeriesGrouping;
            return seriesGrouping != null && seriesGrouping.StaticSeries != null && seriesGrouping.StaticSeries.Count > 0;
        }

        /// <summary>
        /// Maps a proxy index to a model index by counting only groupings without static series.
        /// Example: model [A static, B, C static, D] and index 1: A is skipped, B uses up the
        /// count, C is skipped, and D's model index 3 is returned.
        /// </summary>
        private int ToModelIndex(int index)
        {
            var groupings = this.designer.ReportItem.SeriesGroupings;
            if (!excludeStaticSeries)
                return index;
            for (int i = 0; i < groupings.Count; i++)
            {
                if (HasStaticSeries(groupings[i]))
                    continue;
                if (index == 0)
                    return i;
                index--;
            }
            // An index past the last non-static grouping maps to the model's Count, which is the
            // end of the list.
            return groupings.Count;
        }

        // Protected Methods (5) 

        /// <summary>
        /// This function is required to update any persisted properties when a designer updates
        /// the reference to one of its underlying report items.  CommitAll can't set these references
        /// because by the time it gets called the property set has already been called once on the
        /// instance.  Also, if any designers need to raise any change events this is the function to 
        /// do it in.
        /// </summary>
        protected override void UpdateProperty()
        {
            // As for categories, the SeriesGroupings object is passed as both the old and the new
            // value.
            this.componentChangeService.OnComponentChanged(this.designer.ReportItem,
                PropertyDescriptor, this.designer.ReportItem.SeriesGroupings, this.designer.ReportItem.SeriesGroupings);
        }

        // Public Methods (9) 

        /// <summary>
        /// Moves an item from one index to another within the collection.
        /// </summary>
        public void Move(int currentIndex, int newIndex)
        {
            if (currentIndex == newIndex) return;
            if (currentIndex < 0 || currentIndex >= this.Count)
                throw new ArgumentOutOfRangeException("currentIndex");
            if (newIndex < 0 || newIndex > this.Count)
                throw new ArgumentOutOfRangeException("newIndex");
            if (newIndex == this.Count)
                newIndex = this.Count - 1;
            var item = this.InnerList[currentIndex];
            if (item == null) return;
            BeginUpdate();
            // Same suppression as in the category Move: binders see two ItemChanged events instead
            // of a delete and an add.
            supressBindingListNotifications++;
            try
            {
                this.List.RemoveAt(currentIndex);
                this.List.Insert(newIndex, item);
            }
            finally
            {
                supressBindingListNotifications--;
                EndUpdate();
            }
            OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, currentIndex));
            OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, newIndex));
        }

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);

            // The index is the proxy position, which differs from the model position when
            // static-series groupings are excluded.
            OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);

            OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);

            // As in the category list, a replacement is reported as ItemAdded and only when a
            // different object was stored.
            if (oldValue != newValue)
                OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
        }

        // Internal Methods (1) 

        internal void NotifyListItemChanged(DesignSeriesGrouping seriesGrouping)
        {
            var index = this.InnerList.IndexOf(seriesGrouping);
            if (index < 0) return;
            // DesignSeriesGrouping fires this when its Name changes; old index -1 marks an
            // in-place change.
            OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index, -1));
        }

        // Private Methods (1) 
        event ListChangedEventHandler IBindingList.ListChanged
        {
            add
            {
                this._bindingListListChangedStorage += value;
            }
            remove
            {
                this._bindingListListChangedStorage -= value;
            }
        }

        private void OnBindingListChanged(ListChangedEventArgs e)
        {
            if (supressBindingListNotifications > 0)
                return;

            // Marks pending changes for every notification outside Move's suppressed section.
            HasPendingChanges = true;

            if (_bindingListListChangedStorage != null)
                _bindingListListChangedStorage(this, e);
        }
        #endregion Methods

        #region IBindingList Members

        object IBindingList.AddNew()
        {
            // Wraps a blank SeriesGrouping, adds it through List so ItemAdded is raised, and
            // returns the proxy.
            int newIndex = Add(new SeriesGrouping());
            return this[newIndex];
        }

        bool IBindingList.AllowNew
        {
            get { return true; }
        }

        bool IBindingList.AllowEdit
        {
            get { return true; }
        }

        bool IBindingList.AllowRemove
        {
            get { return true; }
        }

        bool IBindingList.SupportsChangeNotification
        {
            get { return true; }
        }

        /// <summary>
        /// Searching and sorting are declared unsupported here too, and the members below throw
        /// NotSupportedException.
        /// </summary>
        bool IBindingList.SupportsSearching
        {
            get { return false; }
        }

        bool IBindingList.SupportsSorting
        {
            get { return false; }
        }

        bool IBindingList.IsSorted
        {
            get { return false; }
        }

        void IBindingList.AddIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            throw new NotSupportedException();
        }

        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            throw new NotSupportedException();
        }

        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        void IBindingList.RemoveSort()
        {
            throw new NotSupportedException();
        }

        PropertyDescriptor IBindingList.SortProperty
        {
            get { throw new NotSupportedException(); }
        }

        ListSortDirection IBindingList.SortDirection
        {
            get { throw new NotSupportedException(); }
        }

        #endregion
    }

    #endregion

    #region DesignSeriesGrouping

    /// <summary>
    /// Chart SeriesGrouping design proxy, that provides support for design properties collection and undo operations ( read metadata about CompositeDesignPropertyBase )
    /// </summary>
    internal sealed class DesignSeriesGrouping : CompositeDesignPropertyBase
    {
        /// <summary>
        /// Chart passed to the dynamic wrapper and used to find the designer host.
        /// </summary>
        private readonly PageReportModel.Chart chart;
        private readonly DesignSeriesGroupings _owner;

        #region Fields (3)

        /// <summary>
        /// Replaced by SetDynamicSeries, so not readonly.
        /// </summary>
        private DesignDynamicCategoriesSeries dynamicSeries;
        private readonly DesignStaticMemberCollection staticSeries;

        /// <summary>
        /// Name of the Name property, for places where a display member is given as a string.
        /// </summary>
        public const string DisplayMemberPropertyName = "Name";

        private IDesignerHost host;
        #endregion Fields
        #region Constructors (1)

        /// <summary>
        /// constructs proxy
        /// </summary>
        public DesignSeriesGrouping(PageReportModel.Chart chart, SeriesGrouping seriesGrouping, DesignSeriesGroupings designSeriesGroupings)
            : base(seriesGrouping, "SeriesGrouping", designSeriesGroupings)
        {
            this.chart = chart;

            // Requires chart.Site, because CreateDesignWrapper asks the designer host to create
            // the wrapper.
            this.dynamicSeries = CreateDesignWrapper(seriesGrouping.DynamicSeries);
            // Looked up by string, so the DynamicSeries and StaticSeries property names must stay
            // in step with these literals.
            var member = typeof(DesignSeriesGrouping).GetProperty("DynamicSeries", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            this.ShadowProperties[member.Name] = new CompositeShadowProperty(this, member, this);

            this.staticSeries = new DesignStaticMemberCollection(this, "StaticSeries", seriesGrouping.StaticSeries);
            member = typeof(DesignSeriesGrouping).GetProperty("StaticSeries", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            this.ShadowProperties[member.Name] = new CompositeShadowProperty(this, member, this);

            _owner = designSeriesGroupings;
        }
        #endregion Constructors

        #region Methods (7)

        // Public Methods (2) 
        public static explicit operator SeriesGrouping(DesignSeriesGrouping designGrouping)
        {
            // Used by the Commit overrides of DesignSeriesGroupings; gives null when the wrapped
            // object is not a SeriesGrouping.
            return ((ICompositeDesignProperty)designGrouping).WrappedInstance as SeriesGrouping;
        }

        /// <summary>
        /// Rebuilds the wrapper from the wrapped grouping's current DynamicSeries; does nothing
        /// when the wrapped object is not a SeriesGrouping.
        /// </summary>
        public void SetDynamicSeries(DynamicCategoriesSeries dynamicSeries)
        {
            var seriesGrouping = ((ICompositeDesignProperty)this).WrappedInstance as SeriesGrouping;
            if(seriesGrouping == null)
                return;

            this.dynamicSeries = CreateDesignWrapper(seriesGrouping.DynamicSeries);
        }
        #endregion Methods

        public DesignDynamicCategoriesSeries DynamicSeries
        {
            get { return dynamicSeries; }
        }

        public DesignStaticMemberCollection StaticSeries
        {
            get { return staticSeries; }
        }

        public string Name
        {
            get
            {
                return this.DynamicSeries.Grouping.Name;
            }
            set
            {
                // Only a real change notifies the owner, which raises ItemChanged at this proxy's
                // index.
                if (DynamicSeries.Grouping.Name != value)
                {
                    this.DynamicSeries.Grouping.Name = value;
                    RaiseItemChanged();
                }
            }
        }

        private void RaiseItemChanged()
        {
            if (_owner != null)
                _owner.NotifyListItemChanged(this);
        }

        private DesignDynamicCategoriesSeries CreateDesignWrapper(DynamicCategoriesSeries series)
        {
            var designWrapper = this.DesignerHost.CreateComponent(typeof(DesignDynamicCategoriesSeries)) as DesignDynamicCategoriesSeries;
            // Initialized under the name DynamicSeries, which matches the shadow property set up
            // in the constructor.
            designWrapper.Initialize(this, "DynamicSeries", series, this.chart);
            return designWrapper;
        }

        private IDesignerHost DesignerHost
        {
            get
            {
                // Cached after the first successful lookup; chart.Site must be non-null when this
                // first runs.
                if (host == null)
                    host = (this.chart.Site.GetService(typeof(IDesignerHost)) as IDesignerHost);

                return host;
            }
        }
    }
    #endregion

    #region DesignDynamicCategoriesSeries

    /// <summary>
    /// Chart dynamic categories/series design proxy, that provides support for design properties collection and undo operations ( read metadata about CompositeDesignPropertyBase )
    /// </summary>
    internal sealed class DesignDynamicCategoriesSeries : CompositeDesignPropertyBase, IReportItemChild
    {
        #region Fields (2)

        private DesignGrouping grouping;
        private DesignSortByCollection sorting;

        private PageReportModel.Chart chart;
        #endregion Fields
        #region Constructors (2)
        /// <summary>
        /// Parameterless so the designer host's CreateComponent can build it; Initialize must
        /// follow before the proxy is usable.
        /// </summary>
        public DesignDynamicCategoriesSeries()
        {
        }

        /// <summary>
        /// constructs proxy
        /// </summary>
        /// <param name="wrappedInstance">object to proxy</param>
        public DesignDynamicCategoriesSeries(object groupingOwner, string name, DynamicCategoriesSeries wrappedInstance, PageReportModel.Chart chart)
            : base(wrappedInstance, name, groupingOwner)
        {
            // The base constructor has already set the wrapped instance, so Initialize skips its
            // base initialization step on this path.
            this.Initialize(groupingOwner, name, wrappedInstance, chart);
        }
        #endregion Constructors

        #region Methods (2)

        // Public Methods (1) 

        public void Initialize(object groupingOwner, string name, DynamicCategoriesSeries wrappedInstance, PageReportModel.Chart chart)
        {
            // Only the parameterless path reaches this with no wrapped instance, so the base is
            // set up once on either path.
            if(((ICompositeDesignProperty)this).WrappedInstance == null)
            {
                Initialize(wrappedInstance, name, groupingOwner);
            }

            this.chart = chart;

            // wrappedInstance must be non-null here even when the base was already set; each call
            // builds new Grouping and Sorting proxies, replacing any earlier ones.
            this.grouping = new DesignGrouping(this, "Grouping", wrappedInstance.Grouping);
            // Looked up with Public and Instance only, so Grouping and Sorting must stay public
            // for member to be found.
            var member = typeof(DesignDynamicCategoriesSeries).GetProperty("Grouping", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            this.ShadowProperties[member.Name] = new CompositeShadowProperty(this, member, this);

            this.sorting = new DesignSortByCollection(wrappedInstance.Sorting, "Sorting", this);
            member = typeof(DesignDynamicCategoriesSeries).GetProperty("Sorting", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            this.ShadowProperties[member.Name] = new CompositeShadowProperty(this, member, this);
        }
        #endregion Methods

        public DesignGrouping Grouping
        {
            get { return this.grouping; }
            set
            {
                // Replaces only the proxy held here; no model object is assigned.
                this.grouping = value;
            }
        }

        public DesignSortByCollection Sorting
        {
            get { return sorting; }
        }

        #region IReportItemChild Members

        public PageReportModel.ReportItem Parent
        {
            // The chart given to Initialize; null until Initialize runs.
            get { return this.chart; }
        }

        public event EventHandler Disposed;

        private System.ComponentModel.ISite site;
        public System.ComponentModel.ISite Site
        {
            get
            {
                return this.site;
            }
            set
            {
                this.site = value;
            }
        }
        #endregion
        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }

    #endregion
}
