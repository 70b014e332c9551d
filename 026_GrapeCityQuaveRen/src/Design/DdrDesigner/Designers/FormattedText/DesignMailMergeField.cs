using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FormattedText
{
	/// <summary>
	/// Represents a Mail Merge Field of the design time.
	/// </summary>
	sealed internal class DesignMailMergeField
	{
		/// <summary>
		/// The wrapped definition. Edits go straight to it inside a ComponentUpdate so the change
		/// is recorded against the report item's CustomProperties.
		/// </summary>
		private CustomPropertyDefinition _realField;
		private DesignMailMergeFields _owner;

		/// <summary>
		/// Initializes a new instance of the <see cref="DesignMailMergeField"/> class.
		/// </summary>
		/// <param name="realField">The <see cref="CustomPropertyDefinition"/> which has Mail Merge Fields markup in its Value.</param>
		/// <param name="owner">The owner collection of this instance.</param>
		public DesignMailMergeField(CustomPropertyDefinition realField, DesignMailMergeFields owner)
		{
			_realField = realField;
			_owner = owner;
		}
		
		/// <summary>
		/// Gets or sets the name of the field.
		/// </summary>
		/// <value>The name of the field.</value>
		public string Name
		{
			get
			{
				return _realField.Name;
			}
			set
			{
				// The owner is notified after the update scope closes, so listeners see the
				// committed name.
				using (new ComponentUpdate(_owner.ReportItem, _owner.PropertyDescriptor))
				{
					_realField.Name = value;
				}

				_owner.NotifyListItemChanged(this);
			}
		}

		/// <summary>
		/// Gets or sets the value of the field. This value can be a reference to a bound data field.
		/// </summary>
		/// <value>The <see cref="ExpressionInfo"/> of the field.</value>
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor)),
			TypeConverter(typeof(StringExpressionInfoConverter))]
		public ExpressionInfo Value
		{
			get
			{
				return _realField.Value;
			}
			set
			{
				using (new ComponentUpdate(_owner.ReportItem, _owner.PropertyDescriptor))
				{
					_realField.Value = value ;
				}
				_owner.NotifyListItemChanged(this);
			}
		}

		/// <summary>
		/// Converts a <see cref="DesignMailMergeField"/> instance to <see cref="CustomPropertyDefinition"/>.
		/// </summary>
		/// <param name="field">The field.</param>
		public static explicit operator CustomPropertyDefinition(DesignMailMergeField field)
		{
			// Returns the wrapped instance itself, so changes through either reference affect the
			// same definition.
			return field._realField;
		}
	}

	/// <summary>
	/// Represents a collection of field at design time.
	/// </summary>
	sealed internal class DesignMailMergeFields : CollectionBase, IBindingList
	{
		#region Fields (5) 

		private CustomPropertyDefinitionCollection _realCollection;
		/// <summary>
		/// MinValue means the property was not found, so it never matches a real index when
		/// removing.
		/// </summary>
		private int _indexOfHtmlProperty = int.MinValue;
		private int _indexOfEncodeProperty = int.MinValue;
		private CustomReportItem _reportItem;
		private PropertyDescriptor _propertyDescriptor;

		#endregion Fields 

		#region Constructors (1) 

		/// <summary>
		/// Initializes a new instance of the <see cref="DesignMailMergeFields"/> class.
		/// This collection provides design part of Mail Merge functionality.
		/// </summary>
		/// <param name="realCollection">The real collection with actual designt information.</param>
		/// <param name="reportItem">The report item which owns the ListView.</param>
		public DesignMailMergeFields(CustomPropertyDefinitionCollection realCollection, CustomReportItem reportItem)
		{
			_realCollection = realCollection;
			_reportItem = reportItem;
			_propertyDescriptor = TypeDescriptor.GetProperties(_reportItem.GetType())["CustomProperties"];
			Synchronize();
		}

		/// <summary>
		/// Synchronizes items.
		/// </summary>
		private void Synchronize()
		{
			// Items are rebuilt from scratch; null entries are skipped, and a null collection
			// yields an empty list.
			InnerList.Clear();
			if (_realCollection == null)
			{
				return;
			}
			foreach (CustomPropertyDefinition field in _realCollection)
			{
				if (field == null)
				{
					continue;
				}
				if (string.Compare(field.Name, "html", true) == 0)
				{
					// Records the position in the underlying collection, which differs from
					// positions in this list.
					_indexOfHtmlProperty = _realCollection.IndexOf(field);
				}
				else if (string.Compare(field.Name, "EncodeMailMergeFields", true) == 0)
				{
					_indexOfEncodeProperty = _realCollection.IndexOf(field);
				}
                else
				{
					DesignMailMergeField mailMergeField = new DesignMailMergeField(field, this);
					InnerList.Add(mailMergeField);
				}
			}
		}

		#endregion Constructors 

		#region Properties (3) 

		/// <summary>
		/// Gets the report item which owns the ListView.
		/// </summary>
		/// <value>The report item which owns the ListView.</value>
		public CustomReportItem ReportItem
		{
			get
			{
				return _reportItem;
			}
		}

		/// <summary>
		/// Gets the <see cref="PropertyDescriptor"/> associated with this collection.
		/// </summary>
		/// <value>The <see cref="PropertyDescriptor"/> associated with this collection.</value>
		public PropertyDescriptor PropertyDescriptor
		{
			get
			{
				return _propertyDescriptor;
			}
		}

		/// <summary>
		/// Gets the mail merge field object by index.
		/// </summary>
		/// <param name="index">The index.</param>
		public DesignMailMergeField this[int index]
		{
			get
			{
				return (DesignMailMergeField)InnerList[index];
			}
		}

		/// <summary>
		/// Setting through IList replaces only the design-time item; the underlying collection is
		/// not changed, but ItemChanged is still raised.
		/// </summary>
		object IList.this[int index]
		{
			get
			{
				return InnerList[index];
			}
			set
			{
				InnerList[index] = value;
			}
		}

		#endregion Properties 

		#region Methods (4) 

		/// <summary>
		/// Removes the specified field.
		/// </summary>
		/// <param name="mailMergeField">The field.</param>
		public void Remove(DesignMailMergeField mailMergeField)
		{
			List.Remove(mailMergeField);
		}

		/// <summary>
		/// Adds the specified field.
		/// </summary>
		/// <param name="field">The field.</param>
		public int Add(DesignMailMergeField field)
		{
			using (new ComponentUpdate(_reportItem, _propertyDescriptor))
			{
				_realCollection.Add((CustomPropertyDefinition)field);
			}

			return List.Add(field);
		}

		/// <summary>
		/// Called when list is being cleared.
		/// </summary>
		protected override void OnClear()
		{
			using (new ComponentUpdate(_reportItem, _propertyDescriptor))
			{
				for (int i = _realCollection.Count - 1; i >= 0; i--)
				{
					if (i != _indexOfHtmlProperty && i != _indexOfEncodeProperty)
					{
						_realCollection.RemoveAt(i);
					}
				}
			}
			Synchronize();
			base.OnClear();
		}

		/// <summary>
		/// Called when item is being removed.
		/// </summary>
		/// <param name="index">The index of item to remove.</param>
		/// <param name="value">The value of item to remove.</param>
		protected override void OnRemove(int index, object value)
		{
			// offset the index past each reserved 'Html' or 'EncodeMailMergeFields' slot at or before it
			int fixedIndex = index;
			for (int r = 0; r <= fixedIndex; r++)
			{
				if (r == _indexOfHtmlProperty || r == _indexOfEncodeProperty)
				{
					fixedIndex++;
				}
			}
			using (new ComponentUpdate(_reportItem, _propertyDescriptor))
			{
				_realCollection.RemoveAt(fixedIndex);
			}
			if (_indexOfHtmlProperty > fixedIndex)
			{
				_indexOfHtmlProperty--;
			}
			if (_indexOfEncodeProperty > fixedIndex)
			{
				_indexOfEncodeProperty--;
			}
			// The shifted index is passed on, so ItemDeleted may report a different index than the
			// one removed from this list.
			base.OnRemove(fixedIndex, value);
		}
		#endregion Methods 

		#region Events (1) 

		/// <summary>
		/// Occurs when the list changes or an item in the list changes.
		/// </summary>
		[field:NonSerialized]
		public event ListChangedEventHandler ListChanged;

		/// <summary>
		/// Called when item is set.
		/// </summary>
		/// <param name="index">The index of item.</param>
		/// <param name="oldValue">The old value of item.</param>
		/// <param name="newValue">The new value of item.</param>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);
			OnListChanged(ListChangedType.ItemChanged, index, -1);
		}

		/// <summary>
		/// Called after item has been inserted into collection.
		/// </summary>
		/// <param name="index">The index of item.</param>
		/// <param name="value">The value of item.</param>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			OnListChanged(ListChangedType.ItemAdded, index, -1);
		}

		/// <summary>
		/// Called after item has been removed.
		/// </summary>
		/// <param name="index">The index of item.</param>
		/// <param name="value">The value of item.</param>
		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			OnListChanged(ListChangedType.ItemDeleted, index, -1);
		}
		#endregion Events 

        #region Helpers (2)

        /// <summary>
        /// Notifies listener about item change.
        /// </summary>
        /// <param name="mailMergeField">The mail merge field that has been changed.</param>
        internal void NotifyListItemChanged(DesignMailMergeField mailMergeField)
		{
			int itemIndex = InnerList.IndexOf(mailMergeField);
			if (itemIndex < 0)
			{
				return;
			}
			OnListChanged(ListChangedType.ItemChanged, itemIndex, -1);
		}

		/// <summary>
		/// Raises the <see cref="ListChanged"/> event.
		/// </summary>
		/// <param name="listChangedType">Type of the change.</param>
		/// <param name="newIndex">The new index.</param>
		/// <param name="oldIndex">The old index.</param>
		private void OnListChanged(ListChangedType listChangedType, int newIndex, int oldIndex)
		{
			if (ListChanged != null)
			{
				ListChanged(this, new ListChangedEventArgs(listChangedType, newIndex, oldIndex));
			}
		}

		#endregion

        #region IBindingList

        void IBindingList.AddIndex(PropertyDescriptor property)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Creates a field with a unique "FieldN" name and an empty expression, stores it in the
        /// underlying collection, and returns the new item.
        /// </summary>
        public object AddNew()
        {
            CustomPropertyDefinition realField = new CustomPropertyDefinition(NextName(), ExpressionInfo.FromString(string.Empty));
            using (new ComponentUpdate(_reportItem, _propertyDescriptor))
            {
                _realCollection.Add(realField);
            }

            var mailMergeField = new DesignMailMergeField(realField, this);

            List.Add(mailMergeField);
            return mailMergeField;
        }

        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            throw new System.NotSupportedException();
        }

        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            throw new System.NotSupportedException();
        }

        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
            throw new System.NotSupportedException();
        }

        void IBindingList.RemoveSort()
        {
            throw new System.NotSupportedException();
        }

        bool IBindingList.AllowNew => true;

        bool IBindingList.AllowEdit => true;

        bool IBindingList.AllowRemove => true;

        bool IBindingList.SupportsChangeNotification => true;

        bool IBindingList.SupportsSearching => false;

        bool IBindingList.SupportsSorting => false;

        bool IBindingList.IsSorted => false;

        PropertyDescriptor IBindingList.SortProperty => throw new System.NotSupportedException();

        ListSortDirection IBindingList.SortDirection => throw new System.NotSupportedException();

        #endregion

        #region Private methods

        /// <summary>
        /// Generates new name
        /// </summary>
        /// <returns>New unique name</returns>
        private string NextName()
        {
            if (_realCollection == null)
            {
                return "Field";
            }

            int newCount = 1;
            string suffix;
            bool found;

            do
            {
                suffix = string.Format("{0}{1}", "Field", newCount++);
                found = false;

                foreach (CustomPropertyDefinition field in _realCollection)
                {
                    if (field.Name == suffix)
                    {
                        found = true;
                        break;
                    }
                }
            } while (found);

            return suffix;
        }
        #endregion

        /// <summary>
        /// True only when two or more definitions share the name, so a field that already carries
        /// the name counts once and is not a clash by itself.
        /// </summary>
        internal bool NameExist(string name)
        {
            int count = 0;
            foreach (CustomPropertyDefinition item in _realCollection)
            {
                if (item.Name == name)
                    count++;
            }
            return count > 1;
        }
    }
}
