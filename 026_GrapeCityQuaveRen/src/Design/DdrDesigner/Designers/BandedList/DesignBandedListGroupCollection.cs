/*
 * Wraps a banded list's GroupCollection so designer grids and editors can bind to it and edit it.
 * DesignBandedListGroupCollection keeps one DesignBandedListGroup per model Group, in the same
 * order as the model. It copies every add, remove, clear and move onto the model collection and
 * raises IBindingList ListChanged events. Each DesignBandedListGroup hands out a cached
 * GroupWrapper over the same Group. The wrapper reports edits as component changes on the report
 * item, while the list wrapper tells the owning collection to raise ItemChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList
{
	internal class DesignBandedListGroup
	{
		private readonly DesignBandedListGroupCollection _owner;
		private Group _realGroup;		
		public const string DisplayMemberPropertyName = "Name";
		/// <summary>
		/// Built on the first read of Group and then cached; it edits the same Group instance as
		/// _realGroup, so changes made through either one show in both.
		/// </summary>
		private GroupWrapper _group;		

		public DesignBandedListGroup(Group Group, DesignBandedListGroupCollection owner)
		{			
			_realGroup = Group;			
			_owner = owner;
		}

		public GroupWrapper Group
		{
			get
			{
				// The constructor used here builds a throwaway Group with header and footer.
				// Initialize then points the wrapper at _realGroup and at the banded list's
				// CustomReportItem, whose change service is told about edits.
				if(_group == null)
				{
					_group = new GroupWrapper(_realGroup.BandedListComponent);
					_group.Initialize(_realGroup, _realGroup.BandedListComponent.CustomReportItem);
				}
				return _group;
			}
		}
        public SortByCollection Sorting
        {
            get { return _realGroup.Sorting; }            
        }
        public Visibility Visibility
        {
            get { return _realGroup.Visibility; }
        }
		public string Name
		{
			get
			{
				return Group.Name;
			}
			set
			{
				// A value is written only when the name really changes. The wrapper reports the
				// designer change first, then RaiseItemChanged makes the owning list raise
				// ItemChanged.
				if (Group.Name != value)
				{
					Group.Name = value;
					RaiseItemChanged();
				}
			}
		}

		public HeaderFooterBand Header
		{
			get { return _realGroup.Header; }
		}
		public HeaderFooterBand Footer
		{
			get { return _realGroup.Footer; }
		}

		public bool KeepTogether
		{
			get { return _realGroup.KeepTogether; }
			set
			{
				// The value is written through the Group type's property descriptor. If no
				// property of that name is found the write is skipped, but ItemChanged is still
				// raised, as on every set, even when the value is unchanged.
				PropertyDescriptor property = TypeDescriptor.GetProperties(typeof (Group))[
					"KeepTogether"];
				if(property != null)
				{
					property.SetValue(_realGroup, value);
				}
				RaiseItemChanged();
			}
		}

		public bool PreventOrphanedHeader
		{
			get { return _realGroup.PreventOrphanedHeader; }
			set
			{
				PropertyDescriptor property = TypeDescriptor.GetProperties(typeof (Group))[
					nameof(PreventOrphanedHeader)];
				if (property != null)
				{
					property.SetValue(_realGroup, value);
				}
				RaiseItemChanged();
			}
		}

		public bool PreventOrphanedFooter
		{
			get { return _realGroup.PreventOrphanedFooter; }
			set
			{
				PropertyDescriptor property = TypeDescriptor.GetProperties(typeof (Group))[
					nameof(PreventOrphanedFooter)];
				if (property != null)
				{
					property.SetValue(_realGroup, value);
				}
				RaiseItemChanged();
			}
		}
		
		private void RaiseItemChanged()
		{
			// A group made without an owner collection raises nothing.
			if (_owner != null)
			{
				_owner.NotifyListItemChanged(this);
			}
		}

		/// <summary>
		/// Returns the model group this wrapper stands for; the collection uses it to add to and
		/// rebuild the GroupCollection.
		/// </summary>
		public static explicit operator Group(DesignBandedListGroup designBandedListGroup)
		{
			return designBandedListGroup._realGroup;
		}
	}

	/// <summary>
	/// Shows one Group's output, filter, paging and expression settings as a component for property
	/// editors. Each setter writes only when the value differs, then reports a change on the owning
	/// report item.
	/// </summary>
	internal class GroupWrapper : Component
	{
		private Group _realGroup;
		private ReportItem _owner;

		/// <summary>
		/// Makes a standalone Group with header and footer but no owner, so edits to it notify
		/// nothing until Initialize supplies an owner.
		/// </summary>
		public GroupWrapper(BandedListComponent bandedList)
		{
			_realGroup = new Group(bandedList);
			_realGroup.CreateHeader();
			_realGroup.CreateFooter();
		}

		public GroupWrapper(Group group, ReportItem owner)
		{
			Initialize(group, owner);
		}

		public void Initialize(Group realGroup, ReportItem owner)
		{
			_realGroup = realGroup;
			_owner = owner;
		}

		private void RaiseComponentChanged()
		{
			// The change is reported for the whole owner, with null member and values, and only
			// when the owner is sited and offers IComponentChangeService.
			if (_owner != null && _owner.Site != null)
			{
				var changeService =
					_owner.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				changeService?.OnComponentChanged(_owner, null, null, null);
			}
		}

        public string DataCollectionName
        {
			get { return _realGroup.DataCollectionName; }
			set
			{
				if(_realGroup.DataCollectionName != value)
				{
					_realGroup.DataCollectionName = value;
					RaiseComponentChanged();
				}
			}
		}

        public string DataElementName
        {
			get { return _realGroup.DataElementName; }
		    set
			{
				if(_realGroup.DataElementName != value)
				{
					_realGroup.DataElementName = value;
					RaiseComponentChanged();
				}
			}
		}

        public DataElementOutput DataElementOutput
        {
			get { return _realGroup.DataElementOutput; }
		    set
			{
				if(_realGroup.DataElementOutput != value)
				{
					_realGroup.DataElementOutput = value;
					RaiseComponentChanged();
				}
			}
		}

        public bool NewSection
        {
			get { return _realGroup.NewSection; }
		    set
			{
				if(_realGroup.NewSection != value)
				{
					_realGroup.NewSection = value;
					RaiseComponentChanged();
				}
			}
		}

        public IList<Filter> Filters
        {
            get { return _realGroup.Filters; }
        }

		public Tools.ExpressionInfoCollectionBindingList GroupExpressions
		{
			// Each read makes a new binding list over the model's expression collection, passing
			// the owner for change reporting.
			get { return new Tools.ExpressionInfoCollectionBindingList(_realGroup.GroupExpressions, _owner); }
		}

		[TypeConverter(typeof(Tools.FieldsListStringExpressionInfoConverter))]
		[Editor(typeof(Tools.ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Label
		{
			get { return _realGroup.Label; }
			set
			{
				if (_realGroup.Label != value)
				{
					_realGroup.Label = value;
					RaiseComponentChanged();
				}
			}
		}

		public string Name
        {
			get { return _realGroup.Name; }
			set
			{
				if(_realGroup.Name != value)
				{
					_realGroup.Name = value;
					RaiseComponentChanged();
				}
			}
		}

		public bool PageBreakAtStart
        {
			get { return _realGroup.PageBreakAtStart; }
		    set
			{
				if(_realGroup.PageBreakAtStart != value)
				{
					_realGroup.PageBreakAtStart = value;
					RaiseComponentChanged();
				}
			}
		}

		public bool PageBreakAtEnd
		{
			get { return _realGroup.PageBreakAtEnd; }
            set
            {
                if (_realGroup.PageBreakAtEnd != value)
                {
                    _realGroup.PageBreakAtEnd = value;
                    RaiseComponentChanged();
                }
            }
        }

		[TypeConverter(typeof(Tools.FieldsListStringExpressionInfoConverter))]
		[Editor(typeof(Tools.ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Parent
		{
			get { return _realGroup.Parent; }
			set
			{
				if (_realGroup.Parent != value)
				{
					_realGroup.Parent = value;
					RaiseComponentChanged();
				}
			}
		}

		public static explicit operator Group(GroupWrapper group)
		{
			return group._realGroup;
		}

		/// <summary>
		/// These members hide the Component ones when called through a GroupWrapper reference: Site
		/// reads as null and ignores writes, and Dispose does nothing.
		/// </summary>
		public new event EventHandler Disposed;

		public new ISite Site
		{
			get { return null; }
			set { }
		}

		public new void Dispose()
		{
		}
	}

	/// <summary>
	/// Every change to the wrapper list is applied to the model collection at the same index, so
	/// both lists hold the same groups in the same order.
	/// </summary>
	internal class DesignBandedListGroupCollection : CollectionBase, IBindingList
	{
		private GroupCollection _realCollection;

		public DesignBandedListGroupCollection(GroupCollection bandedListGroupCollection)
		{			
			_realCollection = bandedListGroupCollection;
			if (bandedListGroupCollection != null)
			{
				foreach (Group realObject in bandedListGroupCollection)
				{
					// Items are added through InnerList so that building the list raises no
					// ListChanged events.
					InnerList.Add(CreateDesignWrapper(realObject));
				}
			}
		}

		private void UpdateRealCollection()
		{
			// The model is cleared and refilled in wrapper order. Example: [A, B, C] after
			// MoveUp(1) becomes [B, A, C], and the model is refilled as B, A, C.
			_realCollection.Clear();
			for (int i = 0; i < List.Count; i++)
			{
				_realCollection.Add((Group)this[i]);
			}
		}

		private DesignBandedListGroup CreateDesignWrapper(Group realObject)
		{
			return new DesignBandedListGroup(realObject, this);
		}

		public int Add(DesignBandedListGroup group)
		{
			// OnInsert is not overridden, so the model group is appended here before List.Add,
			// whose OnInsertComplete raises ItemAdded.
			_realCollection.Add((Group)group);
			return List.Add(group);
		}

		public void Remove(DesignBandedListGroup group)
		{
			// List.Remove finds the index and runs OnRemove, which removes the model group at that
			// index before the wrapper is removed.
			List.Remove(group);
		}

		/// <summary>
		/// Valid index is 1 to Count-1. InnerList.RemoveAt and InnerList.Insert skip the hooks and
		/// raise no event, so the model is rebuilt afterwards. Example: with Count 3, MoveUp(2)
		/// raises ItemMoved with new index 1 and old index 2.
		/// </summary>
		public void MoveUp(int index)
		{
			if (index <= 0 || index >= Count)
			{
				throw new ArgumentOutOfRangeException("index");
			}

			object item = InnerList[index];
			if (item == null)
			{
				return;
			}
			InnerList.RemoveAt(index);
			InnerList.Insert(index - 1, item);
			
			UpdateRealCollection();

			var handler = ListChanged;
			if (handler != null)
				handler(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index - 1, index));
		}

		/// <summary>
		/// Valid index is 0 to Count-2. Example: with Count 3, MoveDown(1) swaps items 1 and 2,
		/// rebuilds the model and raises ItemMoved with new index 2 and old index 1.
		/// </summary>
		public void MoveDown(int index)
		{
			if (index < 0 || index >= Count - 1)
				throw new ArgumentOutOfRangeException("index");
			object item = InnerList[index];
			if (item == null)
				return;
			InnerList.RemoveAt(index);
			InnerList.Insert(index + 1, item);
			
			UpdateRealCollection();

			var handler = ListChanged;
			if (handler != null)
				handler(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index + 1, index));
		}

		public DesignBandedListGroup this[int index]
		{
			get { return List[index] as DesignBandedListGroup; }
		}

		protected override void OnClear()
		{			
			_realCollection.Clear();
			base.OnClear();
		}

		protected override void OnRemove(int index, object value)
		{			
			// The index is the same in both lists because they are kept in the same order.
			_realCollection.RemoveAt(index);
			base.OnRemove(index, value);
		}

		internal void NotifyListItemChanged(DesignBandedListGroup bandedListGroup)
		{
			// IndexOf compares by reference here; a group no longer in the list raises nothing.
			int index = InnerList.IndexOf(bandedListGroup);
			if (index < 0)
			{
				return;
			}
			OnListChanged(ListChangedType.ItemChanged, index, -1);
		}

		private void OnListChanged(ListChangedType listChangedType, int newIndex, int oldIndex)
		{
			if (ListChanged != null)
				ListChanged(this, new ListChangedEventArgs(listChangedType, newIndex, oldIndex));
		}
				

		/// <summary>
		/// Indexing, sorting and searching are not supported: these members do nothing or return
		/// fixed values, and Find returns 0.
		/// </summary>
		public void AddIndex(PropertyDescriptor property)
		{
		}

		public bool AllowNew
		{
			get { return true; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{
		}

		public PropertyDescriptor SortProperty
		{
			get { return null; }
		}

		public int Find(PropertyDescriptor property, object key)
		{
			return 0;
		}

		public bool SupportsSorting
		{
			get { return false; }
		}

		public bool IsSorted
		{
			get { return false; }
		}

		public bool AllowRemove
		{
			get { return true; }
		}

		public bool SupportsSearching
		{
			get { return false; }
		}

		public ListSortDirection SortDirection
		{
			get { return ListSortDirection.Ascending; } 
		}

		public event ListChangedEventHandler ListChanged;

		public bool SupportsChangeNotification
		{
			get { return true; }
		}

		public void RemoveSort()
		{
		}

		public object AddNew()
		{
			// The new model group gets header and footer bands before it is wrapped, as
			// GroupWrapper's standalone constructor does.
			Group realObject = new Group(_realCollection.BandedListComponent);
			realObject.CreateHeader();
			realObject.CreateFooter();

			DesignBandedListGroup designObject = CreateDesignWrapper(realObject);
			_realCollection.Add((Group)designObject);
			// The model already holds the group when List.Add raises ItemAdded through
			// OnInsertComplete.
			List.Add(designObject);
			
			return designObject;
		}

		public bool AllowEdit
		{
			get { return true; }
		}

		public void RemoveIndex(PropertyDescriptor property)
		{
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);

			OnListChanged(ListChangedType.ItemChanged, index, -1);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);

			OnListChanged(ListChangedType.ItemAdded, index, -1);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);

			OnListChanged(ListChangedType.ItemDeleted, index, -1);
		}
	}
}
