using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Proxies;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using global::System;
using global::System.ComponentModel;
using global::System.ComponentModel.Design;
using global::System.Drawing.Design;
using global::GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Proxies;
using global::GrapeCity.QuaveRen.PageReportModel;
using global::GrapeCity.Enterprise.Data.DataEngine.Expressions;
using global::GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using global::GrapeCity.QuaveRen.Design.Resources;
using global::GrapeCity.Enterprise.Data.DataEngine.Expressions;
using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::System.ComponentModel;
using global::System.ComponentModel.Design;
using global::System.Diagnostics;
using global::System.Drawing.Design;
using global::GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Proxies;
using global::GrapeCity.QuaveRen.PageReportModel;
using global::GrapeCity.QuaveRen.Expressions;
using global::GrapeCity.Enterprise.Data.DataEngine.Expressions;
using global::GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using global::GrapeCity.QuaveRen.Design.Resources;
using global::GrapeCity.Enterprise.Data.DataEngine.Expressions;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal sealed class DesignAction : CompositeDesignPropertyBase, IComponent
	{
		public DesignAction(ISite site, object ownerReportItem, GrapeCity.QuaveRen.PageReportModel.Action wrappedAction) : base(wrappedAction, "Action", ownerReportItem)
		{
			this.site = site;
			// The Drillthrough of wrappedAction must be non-null here. The parameter collection
			// wraps that Drillthrough's own list, so edits through it land in the Action.
			this.parameters = new DesignParameterCollection(wrappedAction.Drillthrough.Parameters, "Parameters", this);
			// Each Impl property does the raw read or write on the wrapped Action and is
			// registered as the shadow for its public name.
			base.AddReflectedShadowProperty("Parameters");
			base.AddReflectedShadowProperty("HyperlinkImpl", "Hyperlink");
			base.AddReflectedShadowProperty("BookmarkLinkImpl", "BookmarkLink");
			base.AddReflectedShadowProperty("ReportNameImpl", "ReportName");
		}

		/// <summary>
		/// The owner's site is read once here and is not updated later.
		/// </summary>
		public DesignAction(IComponent ownerReportItem, GrapeCity.QuaveRen.PageReportModel.Action wrappedAction) : this(ownerReportItem.Site, ownerReportItem, wrappedAction)
		{
		}

		/// <summary>
		/// This returns the same Action instance. Edits made directly on it bypass SetValue.
		/// </summary>
		public static explicit operator GrapeCity.QuaveRen.PageReportModel.Action(DesignAction designAction)
		{
			return designAction.WrappedInstance;
		}

		/// <summary>
		/// The kind of the action (the property grid's summary text), checked in the order the
		/// renderer's interactivity map reads an action: hyperlink, bookmark, drillthrough report,
		/// slice, apply parameters; None when nothing is set.
		/// </summary>
		public static DesignActionType GetActionType(GrapeCity.QuaveRen.PageReportModel.Action action)
		{
			if (action.Hyperlink != null && !action.Hyperlink.IsEmptyString)
				return DesignActionType.Hyperlink;
			if (action.BookmarkLink != null && !action.BookmarkLink.IsEmptyString)
				return DesignActionType.Bookmark;
			if (action.Drillthrough.ReportName != null && !action.Drillthrough.ReportName.IsEmptyString)
				return DesignActionType.Drillthrough;
			if (action.Slice != null)
				return DesignActionType.Slice;
			return action.ApplyParameters != null ? DesignActionType.ApplyParameters : DesignActionType.None;
		}

		private GrapeCity.QuaveRen.PageReportModel.Action WrappedInstance
		{
			get
			{
				return (GrapeCity.QuaveRen.PageReportModel.Action)base.WrappedInstance;
			}
		}

		private ExpressionInfo ReportNameImpl
		{
			get
			{
				return this.WrappedInstance.Drillthrough.ReportName;
			}

			set
			{
				this.WrappedInstance.Drillthrough.ReportName = value;
			}
		}

		public ExpressionInfo ReportName
		{
			get
			{
				return this.ReportNameImpl;
			}

			set
			{
				// Writes go through the base under the public name rather than straight into the
				// model.
				base.SetValue("ReportName", value, true);
			}
		}

		public DesignParameterCollection Parameters
		{
			get
			{
				return this.parameters;
			}
		}

		private ExpressionInfo HyperlinkImpl
		{
			get
			{
				return this.WrappedInstance.Hyperlink;
			}

			set
			{
				this.WrappedInstance.Hyperlink = value;
			}
		}

		public ExpressionInfo Hyperlink
		{
			get
			{
				return this.HyperlinkImpl;
			}

			set
			{
				base.SetValue("Hyperlink", value, true);
			}
		}

		private ExpressionInfo BookmarkLinkImpl
		{
			get
			{
				return this.WrappedInstance.BookmarkLink;
			}

			set
			{
				this.WrappedInstance.BookmarkLink = value;
			}
		}

		public ExpressionInfo BookmarkLink
		{
			get
			{
				return this.BookmarkLinkImpl;
			}

			set
			{
				base.SetValue("BookmarkLink", value, true);
			}
		}

		public event EventHandler Disposed;

		public ISite Site
		{
			get
			{
				return this.site;
			}

			// Assignments are ignored. The site is fixed by the constructor.
			set
			{
			}
		}

		public void Dispose()
		{
		}

		private DesignParameterCollection parameters;
		private ISite site;
	}
}
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// Wraps Visibility and notifies the owner's component change service of changes
	/// </summary>
	[ToolboxItem(false)]
	public sealed class VisibilityWrapper : Component, IComparable, IVisibilityWrapper
	{
		public VisibilityWrapper()
		{
			this._realVisibility = new GrapeCity.QuaveRen.PageReportModel.Visibility();
		}

		public VisibilityWrapper(Visibility visibility, ReportItem owner)
		{
			this.Initialize(visibility, owner);
		}

		public void Initialize(Visibility realVisibility, ReportItem owner)
		{
			this._realVisibility = realVisibility;
			this._realVisibility.Hidden = this._realVisibility.Hidden;
			this._owner = owner;
		}

		private void RaiseComponentChanged()
		{
			// The host is told only that the owner changed. Without an owner, a site or a change
			// service the call does nothing.
			if (this._owner != null && this._owner.Site != null)
			{
				IComponentChangeService changeService = this._owner.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (changeService == null)
				{
					return;
				}
				else
				{
					changeService.OnComponentChanged(this._owner, null, null, null);
				}
			}
		}

		[TypeConverter(typeof(BooleanExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Hidden
		{
			get
			{
				return this._realVisibility.Hidden;
			}

			set
			{
				// The change is reported only when the value differs by the != operator, so
				// reassigning an equal value does not mark the owner dirty.
				if (this._realVisibility.Hidden != value)
				{
					this._realVisibility.Hidden = value;
					this.RaiseComponentChanged();
				}
			}
		}

		[TypeConverter(typeof(ToggleItemConverter))]
		public string ToggleItem
		{
			get
			{
				return this._realVisibility.ToggleItem;
			}

			set
			{
				// Reassigning the same string reports no change.
				if (this._realVisibility.ToggleItem != value)
				{
					this._realVisibility.ToggleItem = value;
					this.RaiseComponentChanged();
				}
			}
		}

		/// <summary>
		/// This returns the same Visibility instance. Edits made directly on it reach the model but
		/// send no component change.
		/// </summary>
		public static explicit operator Visibility(VisibilityWrapper visibility)
		{
			return visibility._realVisibility;
		}

		/// <summary>
		/// This returns 0 when Hidden and ToggleItem both match, and -1 otherwise, including for
		/// null or other types. It defines no ordering.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj is VisibilityWrapper)
			{
				VisibilityWrapper wrapper = obj as VisibilityWrapper;
				if (wrapper.Hidden == this._realVisibility.Hidden && wrapper.ToggleItem == this._realVisibility.ToggleItem)
					return 0;
			}

			return -1;
		}

		public override bool Equals(object obj)
		{
			return this.CompareTo(obj) == 0;
		}

		public override int GetHashCode()
		{
			// Equal wrappers share the same ToggleItem, so they also share this hash.
			return this._realVisibility.ToggleItem.Length;
		}

		private Visibility _realVisibility;
		private ReportItem _owner;
	}
}
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools {
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Proxies;


	/// <summary>
	/// Wrapper class for the SortBy instances
	/// </summary>
	internal sealed class SortByWrapper : IEditableObject
	{
		/// <summary>
		/// Creates a new instance of SortByWrapper
		/// </summary>
		/// <param name="owner">reference to the list</param>
		/// <param name="sortBy">instance of SortBy we wrap around</param>
		public SortByWrapper(SortByCollectionBindingList owner, SortBy sortBy)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}

			this._owner = owner;
			// A null sortBy marks a new row, backed by a fresh SortBy that AddNew adds to the
			// model.
			if (sortBy != null)
			{
				this.isNew = false;
				this._realSortBy = sortBy;
			}
			else
			{
				this.isNew = true;
				this._realSortBy = new SortBy();
			}
		}

		/// <summary>
		/// Returns true if this is new wrapper
		/// </summary>
		public bool IsNew
		{
			get
			{
				return this.isNew;
			}
		}

		/// <summary>
		/// Gets the value of the 'Direction' column header text
		/// </summary>
		public static string DirectionColumnHeaderText
		{
			get
			{
				return CommonSmartPanel.DirectionColumnHeaderText;
			}
		}

		/// <summary>
		/// Gets the value of the 'SortExpression' column header text
		/// </summary>
		public static string SortExpressionColumnHeaderText
		{
			get
			{
				return CommonSmartPanel.ExpressionColumnHeaderText;
			}
		}

		/// <summary>
		/// Gets or sets the direction for the sorting
		/// </summary>
		public string Direction
		{
			get
			{
				return this._realSortBy.Direction.ToString();
			}
			set
			{
				// Enum.Parse is case-sensitive. It throws for null or for a name that is not a
				// SortByDirection member, and in that case no change is reported.
				this._realSortBy.Direction = (SortByDirection) Enum.Parse(typeof(SortByDirection), value);
				this.RaiseItemChanged();
			}
		}

		/// <summary>
		/// Gets or sets sort expression
		/// </summary>
		public string SortExpression
		{
			get
			{
				StringExpressionInfoConverter displayExpressionConverter = new StringExpressionInfoConverter();
				// The grid shows shortened text. The setter expands it back, so display and edit
				// must both go through the matching Utils pair.
				return Utils.ShortenDisplayText(displayExpressionConverter.ConvertToString(this._realSortBy.SortExpression));
			}
			set
			{
				this._realSortBy.SortExpression = (Enterprise.Data.Expressions.ExpressionInfo) Utils.ExpandShortenedText(value);
				this.RaiseItemChanged();
			}
		}

		/// <summary>
		/// Raises item changed event
		/// </summary>
		private void RaiseItemChanged()
		{
			if (this._owner != null)
			{
				this._owner.NotifyListItemChanged(this);
			}
		}

		/// <summary>
		/// Explicity cast operator to return the wrapped SortBy instance
		/// </summary>
		/// <param name="sortBy">the target SortByWrapper</param>
		/// <returns>the wrapped SortBy instance</returns>
		public static explicit operator SortBy(SortByWrapper sortBy)
		{
			return sortBy._realSortBy;
		}

		#region IEditableObject Members

		/// <summary>
		/// Exit edit mode for this object
		/// </summary>
		public void EndEdit()
		{
			// Clearing isNew means a later cancel reverts the row instead of removing it.
			this.isNew = false;
			this.editing = false;
		}

		/// <summary>
		/// Cancel editing
		/// </summary>
		public void CancelEdit()
		{
			this.editing = false;
			// A row created by AddNew is removed from both lists. Any other row gets the values
			// captured by BeginEdit.
			if (this.isNew)
			{
				this._owner.Remove(this);
			}
			else
			{
				this._realSortBy.Direction = this._oldDirection;
				this._realSortBy.SortExpression = Enterprise.Data.Expressions.ExpressionInfo.FromString(this._oldSortExpression);
			}
		}

		/// <summary>
		/// Enter edit mode for this object
		/// </summary>
		public void BeginEdit()
		{
			// A nested BeginEdit is ignored, so a cancel always reverts to the state before the
			// first call.
			if (this.editing)
			{
				return;
			}

			this.editing = true;
			StringExpressionInfoConverter expressionConverter = new StringExpressionInfoConverter();
			// The snapshot is stored as text, so CancelEdit rebuilds a new ExpressionInfo with
			// FromString instead of restoring the original instance.
			this._oldSortExpression = expressionConverter.ConvertToString(this._realSortBy.SortExpression);
			this._oldDirection = this._realSortBy.Direction;
		}

		#endregion

		readonly SortBy _realSortBy;
		readonly SortByCollectionBindingList _owner;

		public const string DirectionProperty = "Direction";

		public const string SortExpressionProperty = "SortExpression";

		bool isNew;
		bool editing;
		SortByDirection _oldDirection;
		string _oldSortExpression;
	}
}
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools {
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Proxies;


	/// <summary>
	/// A strongly-typed collection that implements binding related interfaces 
	/// to support binding where changes of
	/// an individual instance being wrapped is also notified
	/// </summary>
	/// <remarks>
	/// The reasoning behind this instead of simply deriving from List(Of SortByWrapper) 
	/// is that we do not want to implement interfaces using explicit interface implementation,
	/// which is what we would possibly do if we derive from List(Of SortByWrapper) for the 
	/// ease of collection implementation and getting implementation of the methods that aren't 
	/// needed
	/// </remarks>
	internal sealed class SortByCollectionBindingList : CollectionBase, IBindingList, System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable
	{
		public static string MappingName
		{
			get
			{
				return "SortByCollectionBindingList";
			}
		}

		public SortByCollectionBindingList(SortByCollection sortByCollection, ReportItem owner)
		{
			this._owner = owner;
			this._realCollection = sortByCollection;
			if (sortByCollection != null)
			{
				foreach (SortBy sortBy in sortByCollection)
				{
					// Wrappers are added through InnerList so that loading raises no ItemAdded,
					// sends no component change and does not append to the real collection a
					// second time. A null collection leaves the list empty.
					this.InnerList.Add(this.CreateDesignWrapper(sortBy));
				}
			}
		}

		/// <summary>
		/// Updates underlying SortByCollection to reflect current state of the
		/// Wrapper collection
		/// </summary>
		private void UpdateRealCollection()
		{
			this._realCollection.Clear();
			for (int i = 0; i < this.List.Count; i++)
			{
				this._realCollection.Add((SortBy) this[i]);
			}
		}

		/// <summary>
		/// Creates the collection's item wrapper given the actual SortBy instance
		/// </summary>
		/// <param name="realObject">the actual SortBy instance</param>
		/// <returns>the wrapper instance</returns>
		private SortByWrapper CreateDesignWrapper(SortBy realObject)
		{
			return new SortByWrapper(this, realObject);
		}

		/// <summary>
		/// Adds a SortByWrapper instance
		/// </summary>
		/// <param name="sortBy">A SortByWrapper instance</param>
		/// <returns>The position into which the new element was inserted</returns>
		public int Add(SortByWrapper sortBy)
		{
			// The real collection is appended here because List.Add only reaches OnInsertComplete,
			// which does not touch it. Order matters, so both lists end with the new item at the
			// same index.
			this._realCollection.Add((SortBy) sortBy);
			return List.Add(sortBy);
		}

		/// <summary>
		/// Removes given SortByWrapper
		/// </summary>
		/// <param name="sortBy">A SortByWrapper instance</param>
		/// <remarks>External callers should call this instead of RemoveAt() to
		/// remove an item from the collection</remarks>
		public void Remove(SortByWrapper sortBy)
		{
			List.Remove(sortBy);
		}

		/// <summary>
		/// Moves item at given position one position up the list
		/// </summary>
		public void MoveUp(int index)
		{

			// Valid range is 1 to Count-1, because the first item cannot move up. On an empty list
			// every index throws.
			if (index <= 0 || index >= this.Count)
			{
				throw new ArgumentOutOfRangeException("index");
			}

			// The RemoveAt below runs OnRemove and OnRemoveComplete. These drop the item from the
			// real collection at the same index and report ItemDeleted plus a component change to
			// the host.
			object currentItem = this.InnerList[index];
			if (currentItem is null)
			{
				return;
			}

			// Update the InnerList copy
			this.RemoveAt(index);
			// InnerList.Insert bypasses the CollectionBase hooks, so the reinsert raises no
			// ItemAdded and does not touch the real collection. UpdateRealCollection then rebuilds
			// the real collection from the wrappers. Example: [A,B,C] with index 2 becomes [A,B]
			// after RemoveAt, then [A,C,B] after the insert.
			this.InnerList.Insert(index - 1, currentItem);

			this.UpdateRealCollection();

			// Fire ListChanged event
			ListChangedEventHandler listChanged = this.ListChanged;
			if (listChanged != null)
			{
				// ItemMoved is raised directly rather than through OnListChanged. The host was
				// already notified by the removal, so no second component change is sent. The new
				// index is index-1 and the old index is index.
				listChanged(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index - 1, index));
			}
		}

		public void MoveDown(int index)
		{
			// Valid range is 0 to Count-2, because the last item cannot move down. On an empty
			// list every index throws, since Count-1 is -1.
			if (index < 0 || index >= this.Count - 1)
			{
				throw new ArgumentOutOfRangeException("index");
			}

			object currentItem = this.InnerList[index];
			if (currentItem is null)
			{
				return;
			}

			this.RemoveAt(index);
			// Example: [A,B,C] with index 0 becomes [B,C] after RemoveAt, then [B,A,C] after the
			// insert. The insert bypasses the hooks, so only UpdateRealCollection brings the model
			// back in line.
			this.InnerList.Insert(index + 1, currentItem);
			this.UpdateRealCollection();

			// Fire ListChanged event
			ListChangedEventHandler listChanged = this.ListChanged;
			if (listChanged != null)
			{
				// The new index is index+1 and the old index is index. As in MoveUp, the component
				// change was already sent by the removal.
				listChanged(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index + 1, index));
			}
		}

		/// <summary>
		/// Gets SortByWrapper at give index
		/// </summary>
		public SortByWrapper this[int index]
		{
			get
			{
				return this.List[index] as SortByWrapper;
			}
		}

		#region CollectionBase methods

		/// <summary>
		/// Overriden to update real collection
		/// </summary>
		protected override void OnClear()
		{
			// The real collection is cleared first, so it is already empty when the base clears
			// the wrappers.
			this._realCollection.Clear();

			base.OnClear();
		}

		/// <summary>
		/// Ovrriden to update real collection
		/// </summary>
		protected override void OnRemove(int index, object value)
		{
			// This removes by position, so the wrapper list and the real collection must always
			// hold the same items in the same order.
			this._realCollection.RemoveAt(index);

			base.OnRemove(index, value);
		}

		#endregion

		#region IBindingList And IEnumerable Implementation

		//
		// We implement all interface members even though we don't
		// support all the functionalities.
		//
		public void AddIndex(PropertyDescriptor property)
		{
			// No op
			return;
		}

		public bool AllowNew
		{
			get
			{
				return true;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}


		public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{
			// No op
			return;
		}

		public PropertyDescriptor SortProperty
		{
			get
			{
				// Not supported
				return null;
			}
		}

		public int Find(PropertyDescriptor property, object key)
		{
			// Not supported
			return 0;
		}

		public bool SupportsSorting
		{
			get
			{
				// Not supported
				return false;
			}
		}

		public bool IsSorted
		{
			get
			{
				// Not supported
				return false;
			}
		}

		public bool AllowRemove
		{
			get
			{
				return true;
			}
		}

		public bool SupportsSearching
		{
			get
			{
				// Not supported
				return false;
			}
		}

		/// <summary>
		/// The returned value is meaningless since the method SupportsSorting()
		/// returns False
		/// </summary>
		public ListSortDirection SortDirection
		{
			get
			{
				// Not supported
				return ListSortDirection.Ascending;
			}
		}

		/// <summary>
		/// Raised when the user adds/removes an item, or when an individual item is changed.
		/// </summary> 
		// Parameters: ListChangedEventArgs
		public event ListChangedEventHandler ListChanged;

		public bool SupportsChangeNotification
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// No op just because we don't support sorting
		/// </summary>
		/// <remarks>The InnerList does not re-arranged its items since we don't support sorting</remarks>
		public void RemoveSort()
		{
			return;
		}

		public object AddNew()
		{
			SortByWrapper sortBy = new SortByWrapper(this, null);
			// The new row is added to the model immediately. If the grid cancels the row,
			// CancelEdit calls Remove, which takes it out of both lists because the wrapper is
			// still marked new.
			this._realCollection.Add((SortBy) sortBy);
			List.Add(sortBy);
			return sortBy;
		}

		public bool AllowEdit
		{
			get
			{
				return true;
			}
		}

		public void RemoveIndex(PropertyDescriptor property)
		{
			// No op
			return;
		}

		internal void NotifyListItemChanged(SortByWrapper sortBy)
		{
			int index = this.InnerList.IndexOf(sortBy);
			// A wrapper that is no longer in the list, for example one just removed by CancelEdit,
			// reports nothing.
			if (index < 0)
			{
				return;
			}

			this.OnListChanged(ListChangedType.ItemChanged, index, -1);
		}

		#endregion

		/// <summary>
		/// Raises ListChanged and notifies the component change service
		/// </summary>
		private void OnListChanged(ListChangedType listChangedType, int newIndex, int oldIndex)
		{
			// ListChanged is raised before the host is notified, so bound controls see the new
			// state first.
			if (this.ListChanged != null)
			{
				this.ListChanged(this, new ListChangedEventArgs(listChangedType, newIndex, oldIndex));
			}
			this.RaiseComponentChanged();
		}

		#region CollectionBase methods

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			// A replacement through the indexer raises no ListChanged, updates neither the real
			// collection nor the host, and is left to the base.
			base.OnSetComplete(index, oldValue, newValue);
			return;
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			this.OnListChanged(ListChangedType.ItemAdded, index, -1);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			this.OnListChanged(ListChangedType.ItemDeleted, index, -1);
		}
		#endregion

		private SortByCollection _realCollection;
		private ReportItem _owner;

		#region Component change notification

		private void RaiseComponentChanged()
		{
			// The host is told only that the owner changed, with no member or values. Without an
			// owner, a site or a change service the call does nothing.
			if (this._owner != null && this._owner.Site != null)
			{
				IComponentChangeService changeService = this._owner.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (changeService == null)
				{
					return;
				}
				else
				{
					changeService.OnComponentChanged(this._owner, null, null, null);
				}
			}
		}
		#endregion
	}
}
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools {
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Proxies;


	/// <summary>
	/// Wrapper class for the Parameter instances
	/// </summary>
	internal sealed class ParameterWrapper : IEditableObject
	{
		private ParameterWrapper()
		{
			this.editing = false;
			this._realParameter = new Parameter();
			this._converter = new VariantExpressionInfoConverter();
		}

		/// <summary>
		/// Creates a new instance of ParameterWrapper
		/// </summary>
		/// <param name="owner">reference to the list</param>
		/// <param name="parameter">instance of Parameter we wrap around</param>
		public ParameterWrapper(ParameterCollectionBindingList owner, Parameter parameter)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("component");
			}

			this._owner = owner;
			if (parameter != null)
			{
				this.isNew = false;
				this._realParameter = parameter;
			}
			else
			{
				this.isNew = true;
				this._realParameter = new Parameter();
			}

			this._converter = new VariantExpressionInfoConverter();
		}

		/// <summary>
		/// Returns true if this is a placeholder for new
		/// </summary>
		public bool IsNew
		{
			get
			{
				return this.isNew;
			}
		}

		/// <summary>
		/// Gets the header value for the name column in the UI
		/// </summary>
		public static string NameColumnHeaderText
		{
			get
			{
				return CommonSmartPanel.ParameterNameColumnHeaderText;
			}
		}

		/// <summary>
		/// Gets the header value for the value column in the UI
		/// </summary>
		public static string ValueColumnHeaderText
		{
			get
			{
				return CommonSmartPanel.ParameterValueColumnHeaderText;
			}
		}

		/// <summary>
		/// Gets or sets the value of the parameter
		/// </summary>
		public string Value
		{
			get
			{
				return this._converter.ConvertTo(this._realParameter.Value, typeof(string)) as string;
			}
			set
			{
				// The converter result is stored only if it is an ExpressionInfo. Any other result
				// stores null.
				this._realParameter.Value = this._converter.ConvertFrom(value) as ExpressionInfo;
				this.RaiseItemChanged();
			}
		}

		/// <summary>
		/// Gets or sets the name of the parameter
		/// </summary>
		public string Name
		{
			get
			{
				return this._realParameter.Name;
			}
			set
			{
				this._realParameter.Name = value;
				this.RaiseItemChanged();
			}
		}

		/// <summary>
		/// Raises item changed event
		/// </summary>
		private void RaiseItemChanged()
		{
			if (this._owner != null)
			{
				this._owner.NotifyListItemChanged(this);
			}
		}

		/// <summary>
		/// Explicitly cast operator to return the wrapped Parameter instance
		/// </summary>
		/// <param name="parameter">the target ParameterWrapper</param>
		/// <returns>the wrapped Parameter instance</returns>
		public static explicit operator Parameter(ParameterWrapper parameter)
		{
			return parameter._realParameter;
		}

		#region IEditableObject Members

		/// <summary>
		/// Exit edit mode for this object
		/// <para>
		/// Ends the edit operation on an object and accepts changes made during the edit.
		/// </para>
		/// </summary>
		public void EndEdit()
		{
			this.isNew = false;
			this.editing = false;
		}

		/// <remarks>
		/// Ends the edit operation on an object and reverses changes made during the edit.
		/// </remarks> 
		public void CancelEdit()
		{
			this.editing = false;
			// A row still marked new is removed from both lists. Otherwise Name and Value return
			// to their BeginEdit snapshot.
			if (this.isNew)
			{
				this._owner.Remove(this);
			}
			else
			{
				this._realParameter.Value = this._oldParameterValue;
				this._realParameter.Name = this._oldParameterName;
			}
		}

		/// <remarks>
		/// Starts an edit operation on an object.
		/// </remarks>
		public void BeginEdit()
		{
			// A nested BeginEdit is ignored, so the snapshot is not overwritten mid-edit.
			if (this.editing)
			{
				return;
			}

			this.editing = true;
			this._oldParameterName = this._realParameter.Name;
			// Value is kept by reference. Restoring it works because the setter replaces Value
			// rather than changing it in place.
			this._oldParameterValue = this._realParameter.Value;
		}

		#endregion

		public const string NameProperty = "Name";

		public const string ValueProperty = "Value";

		bool isNew;
		bool editing;
		ExpressionInfo _oldParameterValue;
		string _oldParameterName;

		VariantExpressionInfoConverter _converter;

		private Parameter _realParameter;
		private readonly ParameterCollectionBindingList _owner;
	}
}
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools {
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Proxies;


	/// <summary>
	/// A strongly-typed collection that implements binding related interfaces 
	/// to support binding where changes of
	/// an individual instance being wrapped is also notified
	/// </summary>
	/// <remarks>
	///  The reasoning behind this instead of simply deriving from List(Of ParameterWrapper) 
	/// is that we do not want to implement interfaces using explicit interface implementation,
	/// which is what we would possibly do if we derive from List(Of ParameterWrapper) for the 
	/// ease of collection implementation and getting implementation of the methods that aren't 
	/// needed
	/// </remarks>
	internal sealed class ParameterCollectionBindingList : CollectionBase, IBindingList, System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable
	{
		public static string MappingName
		{
			get
			{
				return "ParameterCollectionBindingList";
			}
		}

		public ParameterCollectionBindingList(ParameterCollection parameterCollection, ReportItem owner)
		{
			this._owner = owner;
			this._realCollection = parameterCollection;
			if (parameterCollection != null)
			{
				foreach (Parameter parameter in parameterCollection)
				{
					// Loading goes through InnerList, so it raises no events and does not re-add
					// items to the real collection.
					this.InnerList.Add(this.CreateDesignWrapper(parameter));
				}
			}
		}

		/// <summary>
		/// Updates underlying ParameterCollection to reflect current state of the
		/// Wrapper collection
		/// </summary>
		private void UpdateRealCollection()
		{
			this._realCollection.Clear();
			for (int i = 0; i < this.List.Count; i++)
			{
				this._realCollection.Add((Parameter) this[i]);
			}
		}

		/// <summary>
		/// Creates the collection's item wrapper given the actual Parameter instance
		/// </summary>
		/// <param name="realObject">the actual Parameter instance</param>
		/// <returns>the wrapper instance</returns>
		private ParameterWrapper CreateDesignWrapper(Parameter realObject)
		{
			return new ParameterWrapper(this, realObject);
		}

		/// <summary>
		/// Adds a ParameterWrapper instance
		/// </summary>
		/// <param name="parameter">A ParameterWrapper instance</param>
		/// <returns>The position into which the new element was inserted</returns>
		public int Add(ParameterWrapper parameter)
		{
			// The real collection is appended here because List.Add only reaches OnInsertComplete,
			// which does not touch it.
			this._realCollection.Add((Parameter) parameter);
			return List.Add(parameter);
		}

		/// <summary>
		/// Removes given ParameterWrapper
		/// </summary>
		/// <param name="parameter">A ParameterWrapper instance</param>
		/// <remarks>External callers should call this instead of RemoveAt() to
		/// remove an item from the collection</remarks>
		public void Remove(ParameterWrapper parameter)
		{
			List.Remove(parameter);
		}

		/// <summary>
		/// Moves item at given position one position up the list
		/// </summary>
		public void MoveUp(int index)
		{

			// Valid range is 1 to Count-1. On an empty list every index throws.
			if (index <= 0 || index >= this.Count)
			{
				throw new ArgumentOutOfRangeException("index");
			}

			object currentItem = this.InnerList[index];
			if (currentItem is null)
			{
				return;
			}

			// Update the InnerList copy
			this.RemoveAt(index);
			// InnerList.Insert bypasses the CollectionBase hooks, so only UpdateRealCollection
			// puts the moved Parameter back into the model, in the new order.
			this.InnerList.Insert(index - 1, currentItem);

			this.UpdateRealCollection();

			// Fire ListChanged event
			ListChangedEventHandler listChanged = this.ListChanged;
			if (listChanged != null)
			{
				// ItemMoved is raised directly. The component change was already reported by the
				// removal above.
				listChanged(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index - 1, index));
			}
		}

		public void MoveDown(int index)
		{
			// Valid range is 0 to Count-2. On an empty list every index throws.
			if (index < 0 || index >= this.Count - 1)
			{
				throw new ArgumentOutOfRangeException("index");
			}

			object currentItem = this.InnerList[index];
			if (currentItem is null)
			{
				return;
			}

			this.RemoveAt(index);
			this.InnerList.Insert(index + 1, currentItem);
			this.UpdateRealCollection();

			// Fire ListChanged event
			ListChangedEventHandler listChanged = this.ListChanged;
			if (listChanged != null)
			{
				// The new index is index+1 and the old index is index. No extra component change
				// is sent.
				listChanged(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index + 1, index));
			}
		}

		/// <summary>
		/// Gets ParameterWrapper at give index
		/// </summary>
		public ParameterWrapper this[int index]
		{
			get
			{
				return this.List[index] as ParameterWrapper;
			}
		}

		#region CollectionBase methods

		/// <summary>
		/// Overriden to update real collection
		/// </summary>
		protected override void OnClear()
		{
			this._realCollection.Clear();

			base.OnClear();
		}

		/// <summary>
		/// Ovrriden to update real collection
		/// </summary>
		protected override void OnRemove(int index, object value)
		{
			// This removes by position, so the wrapper list and the real collection must always
			// hold the same items in the same order.
			this._realCollection.RemoveAt(index);

			base.OnRemove(index, value);
		}

		#endregion

		#region IBindingList And IEnumerable Implementation

		//
		// We implement all interface members even though we don't
		// support all the functionalities.
		//
		public void AddIndex(PropertyDescriptor property)
		{
			// No op
			return;
		}

		public bool AllowNew
		{
			get
			{
				return true;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}


		public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{
			// No op
			return;
		}

		public PropertyDescriptor SortProperty
		{
			get
			{
				// Not supported
				return null;
			}
		}

		public int Find(PropertyDescriptor property, object key)
		{
			// Not supported
			return 0;
		}

		public bool SupportsSorting
		{
			get
			{
				// Not supported
				return false;
			}
		}

		public bool IsSorted
		{
			get
			{
				// Not supported
				return false;
			}
		}

		public bool AllowRemove
		{
			get
			{
				return true;
			}
		}

		public bool SupportsSearching
		{
			get
			{
				// Not supported
				return false;
			}
		}

		/// <summary>
		/// The returned value is meaningless since the method SupportsSorting()
		/// returns False
		/// </summary>
		public ListSortDirection SortDirection
		{
			get
			{
				// Not supported
				return ListSortDirection.Ascending;
			}
		}

		/// <summary>
		/// Raised when the user adds/removes an item, or when an individual item is changed.
		/// </summary> 
		// Parameters: ListChangedEventArgs
		public event ListChangedEventHandler ListChanged;

		public bool SupportsChangeNotification
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// No op just because we don't support sorting
		/// </summary>
		/// <remarks>The InnerList does not re-arranged its items since we don't support sorting</remarks>
		public void RemoveSort()
		{
			return;
		}

		public object AddNew()
		{
			// A null Parameter is passed in, so the wrapper creates its own model object and is
			// marked new. Cancelling the row removes it from both lists.
			ParameterWrapper parameter = this.CreateDesignWrapper(null);
			this._realCollection.Add((Parameter) parameter);
			List.Add(parameter);
			return parameter;
		}

		public bool AllowEdit
		{
			get
			{
				return true;
			}
		}

		public void RemoveIndex(PropertyDescriptor property)
		{
			// No op
			return;
		}

		internal void NotifyListItemChanged(ParameterWrapper parameter)
		{
			int index = this.InnerList.IndexOf(parameter);
			// A wrapper that is no longer in the list reports nothing.
			if (index < 0)
			{
				return;
			}

			this.OnListChanged(ListChangedType.ItemChanged, index, -1);
		}

		#endregion

		/// <summary>
		/// Raises ListChanged and notifies the component change service
		/// </summary>
		private void OnListChanged(ListChangedType listChangedType, int newIndex, int oldIndex)
		{
			if (this.ListChanged != null)
			{
				this.ListChanged(this, new ListChangedEventArgs(listChangedType, newIndex, oldIndex));
			}
			this.RaiseComponentChanged();
		}

		#region CollectionBase methods

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);
			return;
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			this.OnListChanged(ListChangedType.ItemAdded, index, -1);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			this.OnListChanged(ListChangedType.ItemDeleted, index, -1);
		}
		#endregion

		private ParameterCollection _realCollection;
		private ReportItem _owner;

		#region Component change notification

		private void RaiseComponentChanged()
		{
			// The host is told only that the owner changed, with no member or values. Without an
			// owner, a site or a change service the call does nothing.
			if (this._owner != null && this._owner.Site != null)
			{
				IComponentChangeService changeService = this._owner.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (changeService == null)
				{
					return;
				}
				else
				{
					changeService.OnComponentChanged(this._owner, null, null, null);
				}
			}
		}
		#endregion
	}
}
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools {
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;


	/// <summary>
	/// Wrapper class for the contained ExpressionInfo instances
	/// </summary>
	internal sealed class ExpressionInfoWrapper : IEditableObject
	{
		/// <summary>
		/// Creates a new instance of ExpressionInfoWrapper
		/// </summary>
		/// <param name="owner">reference to the list</param>
		/// <param name="expression">instance of ExpressionInfo we wrap around</param>
		/// <param name="index">position of the item in the list</param>
		public ExpressionInfoWrapper(ExpressionInfoCollectionBindingList owner, ExpressionInfo expression, int index)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("component");
			}

			this._owner = owner;
			this._index = index;
			// Null and empty expressions both mark a placeholder row. The placeholder starts as an
			// empty-string expression.
			if ((expression != null) && !Utils.IsEmptyExpression(expression))
			{
				this.isNew = false;
				this._realExpression = expression;
			}
			else
			{
				this.isNew = true;
				this._realExpression = ExpressionInfo.FromString(string.Empty);
			}
		}

		/// <summary>
		/// Gets the value of the 'expression' column header text
		/// </summary>
		public static string ExpressionColumnHeaderText
		{
			get
			{
				return CommonSmartPanel.ExpressionColumnHeaderText;
			}
		}

		/// <summary>
		/// Gets or sets the ExpressionInfo
		/// </summary>
		[TypeConverter(typeof(StringExpressionInfoConverter)), Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public string Expression
		{
			get
			{
				StringExpressionInfoConverter expressionConverter = new StringExpressionInfoConverter();
				return Utils.ShortenDisplayText(expressionConverter.ConvertToString(this._realExpression));
			}
			set
			{
				StringExpressionInfoConverter expressionConverter = new StringExpressionInfoConverter();
				ExpressionInfo item = (ExpressionInfo) expressionConverter.ConvertFromString(Utils.ExpandShortenedText(value));
				// The wrapper is not changed in place. A new wrapper built from the parsed text
				// replaces this one at _index in the owner list, so _index must match the actual
				// position, which SetIndex keeps current. The new wrapper counts as new if the
				// text parses to an empty expression.
				this._owner[this._index] = new ExpressionInfoWrapper(this._owner, item, this._index);
				this.RaiseItemChanged();
			}
		}

		public void SetIndex(int index)
		{
			this._index = index;
		}

		/// <summary>
		/// Raises item changed event
		/// </summary>
		private void RaiseItemChanged()
		{
			if (this._owner != null)
			{
				this._owner.NotifyListItemChanged(this, this._index);
			}
		}

		/// <summary>
		/// Explicitly cast operator to return the wrapped ExpressionInfo instance
		/// </summary>
		/// <param name="expressionInfo">the ExpressionInfoWrapper</param>
		/// <returns>the wrapped ExpressionInfo instance</returns>
		public static explicit operator ExpressionInfo(ExpressionInfoWrapper expressionInfo)
		{
			return expressionInfo._realExpression;
		}

		/// <summary>
		/// Returns true if this is placeholder for new
		/// </summary>
		public bool IsNew
		{
			get
			{
				return this.isNew;
			}
		}

		#region IEditableObject

		/// <summary>
		/// Exit edit mode for this object
		/// <para>
		/// Ends the edit operation on an object and accepts changes made during the edit.
		/// </para>
		/// </summary>
		public void EndEdit()
		{
			// An empty expression is not kept. A row that was new is removed, and an existing one
			// is reverted to its BeginEdit text.
			if (Utils.IsEmptyExpression(this._realExpression))
			{
				this.CancelEdit();
			}
			else
			{
				this.isNew = false;
			}

			this.editing = false;
		}

		/// <summary>
		/// Ends the edit operation on an object and reverses changes made during the edit.
		/// </summary>
		public void CancelEdit()
		{
			this.editing = false;
			if (this.isNew)
			{
				this._owner.Remove(this);
			}
			else
			{
				this._realExpression = (ExpressionInfo) this._oldExpression;
			}
		}

		/// <summary>
		/// Starts an edit operation on an object.
		/// </summary>
		public void BeginEdit()
		{
			// A nested BeginEdit is ignored, so the snapshot always comes from the first call.
			if (this.editing)
			{
				return;
			}

			this.editing = true;
			StringExpressionInfoConverter expressionConverter = new StringExpressionInfoConverter();
			// The snapshot is kept as display text, and CancelEdit restores from it rather than
			// from the original instance.
			this._oldExpression = expressionConverter.ConvertToString(this._realExpression);
		}

		#endregion

		public const string ExpressionPropertyName = "Expression";

		ExpressionInfo _realExpression;
		ExpressionInfoCollectionBindingList _owner;
		int _index;
		bool isNew;

		bool editing;
		string _oldExpression;
	}
}
