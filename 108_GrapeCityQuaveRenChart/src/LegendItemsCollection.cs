using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Collection of LegendItem objects
	/// </summary>
	[Serializable]
	[Editor("GrapeCity.QuaveRen.Chart.Win.Editors.ComponentlessCollectionEditor, GrapeCity.QuaveRen.Chart.Win, Version=18.0.4.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[TypeConverter(typeof(InternalC.StdCollectionTypeConverter))]
	public sealed class LegendItemsCollection : CollectionBase, IGraphItem, ICloneable
	{
		internal LegendItemsCollection()
			: base()
		{
		}

		public LegendItemsCollection(LegendItem[] itemsArray)
			: this()
		{
			// A null or empty array adds nothing, so this constructor never throws for it.
			AddRange(itemsArray);
		}
		#region IGraphItem Members
		/// <summary>
		/// When cleared, AttachParent is ignored and the collection keeps its current owner.
		/// </summary>
		bool _isAttachable = true;
		[NonSerialized]
		internal IGraphItem ownerItem;

		/// <summary>
		/// Clone this
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// Each item is cloned, so the copy shares no LegendItem with this collection; the
			// owner is not copied and stays null until the copy is attached.
			LegendItemsCollection res = new LegendItemsCollection();
			foreach (LegendItem item in this)
				res.Add((LegendItem)item.Clone());
			return res;
		}

		bool IGraphItem.IsAttachable
		{
			get { return _isAttachable; }
			set { _isAttachable = value; }
		}

		IGraphItem IGraphItem.Parent
		{
			get { return ownerItem; }
		}

		void IGraphItem.AttachParent(IGraphItem newParent)
		{
			if (!_isAttachable)
				return;
			ownerItem = newParent;
			((IGraphItem)this).IsDirty = true;
		}

		bool IGraphItem.IsDirty
		{
			// Always reports dirty, so an owner checking this flag always rebuilds from the
			// collection.
			get { return true; }
			set
			{
				// Dirtiness only propagates upward; setting false, or having no owner, does
				// nothing.
				if (value && ownerItem != null)
					ownerItem.IsDirty = true;
			}
		}
		#endregion

		#region ICollection members
		/// <summary>
		/// Gets a count of current items in the collection
		/// </summary>
		[Browsable(false)]
		public new int Count
		{
			get { return base.Count; }
		}

		/// <summary>
		/// Gets or sets capacity of the collection
		/// </summary>
		[Browsable(false)]
		public new int Capacity
		{
			get { return base.Capacity; }
			set { base.Capacity = value; }
		}

		/// <summary>
		/// Return LegendItem object from indexed place in the collection
		/// </summary>
		public LegendItem this[int index]
		{
			get { return List[index] as LegendItem; }
			set
			{
				// List's setter also runs OnSet/OnInsert hooks; the explicit AttachParent here
				// gives the replacement item this collection as parent. A null value reaches
				// AttachParent through the cast.
				List[index] = value;
				((IGraphItem)value).AttachParent(this);
			}
		}

		/// <summary>
		/// Return LegendItem object by name
		/// </summary>
		public LegendItem this[string legendItemName]
		{
			get
			{
				// Linear scan; with duplicate names the first match wins, and an unknown name
				// gives null rather than an exception.
				foreach (LegendItem item in List)
					if (item.Name == legendItemName)
						return item;
				return null;
			}
		}

		/// <summary>
		/// Add new LegendItem element to the end of collection
		/// </summary>
		/// <param name="item">Element to add</param>
		/// <returns>The position where new element inserted</returns>
		public int Add(LegendItem item)
		{ return List.Add(item); }

		/// <summary>
		/// Add new LegendItem elements to the end of collection
		/// </summary>
		/// <param name="items">Element array to add</param>
		public void AddRange(LegendItem[] items)
		{
			if ((items == null) || (items.Length == 0))
				return;
			foreach (LegendItem item in items)
				Add(item);
		}
		/// <summary>
		/// Check whether collection contains specific element
		/// </summary>
		/// <param name="value">Item to check for</param>
		/// <returns>True if collection contains the given item</returns>
		public bool Contains(LegendItem value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Copy the elements of the ICollection to the specified one-dimensional Array, starting at the specified index of the target array
		/// </summary>
		/// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from ICollection. The Array must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		public void CopyTo(LegendItem[] array, int index)
		{ List.CopyTo(array, index); }

		/// <summary>
		/// Return index of LegendItem element in the list
		/// <para/>
		/// Return (-1) if item not found
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public int IndexOf(LegendItem value)
		{ return List.IndexOf(value); }

		/// <summary>
		/// Insert a LegendItem element at the specified position into the collection
		/// </summary>
		/// <param name="index">Zero-based index</param>
		/// <param name="item">Element to insert</param>
		public void Insert(int index, LegendItem item)
		{ List.Insert(index, item); }

		/// <summary>
		/// Locate and remove the given item from the collection
		/// </summary>
		/// <param name="item">LegendItem object to remove</param>
		public void Remove(LegendItem item)
		{
			// Removal is also marked dirty by OnRemoveComplete, so the owner is notified twice;
			// both are harmless because IsDirty only forwards true.
			List.Remove(item);
			((IGraphItem)this).IsDirty = true;
		}
		#endregion

		protected override void OnInsert(int index, object item)
		{
			LegendItem li = item as LegendItem;
			// Non-LegendItem values pass through without a parent; the base list decides whether
			// they are accepted.
			if (li != null)
				((IGraphItem)li).AttachParent(this);
			base.OnInsert(index, item);
		}


		protected override void OnClearComplete()
		{
			((IGraphItem)this).IsDirty = true;
			base.OnClearComplete();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			((IGraphItem)this).IsDirty = true;
			base.OnRemoveComplete(index, value);
		}

		internal Rendering.LegendEntryList BuildLegendEntries(int pointIndex)
		{
			Rendering.LegendEntryList itemsArray = new Rendering.LegendEntryList();
			foreach (object objItem in this)
			{
				// Items that yield null for this point are left out, so the result may be shorter
				// than Count.
				Rendering.LegendEntry item = ((LegendItem)objItem).GetIILegendItem(pointIndex);
				if (item != null)
					itemsArray.Add(item);
			}
			return itemsArray;
		}

		/// <summary>
		/// Returns a value indicating whether this instance is equal to a specified object.
		/// </summary>
		/// <param name="obj">An System.Object to compare to this instance.</param>
		/// <returns>true if obj is a LegendItemsCollection with the same number of items; otherwise false.</returns>
		public override bool Equals(object obj)
		{
			if (obj is LegendItemsCollection)
			{
				LegendItemsCollection toCompare = obj as LegendItemsCollection;
				// Only item counts are compared: two collections with different items but the same
				// size are equal.
				if (this.Count != toCompare.Count)
					return false;
				return true;
			}
			return base.Equals(obj);
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// A constant hash keeps equal collections in the same bucket whatever their contents.
			return 0;
		}
	}
}
