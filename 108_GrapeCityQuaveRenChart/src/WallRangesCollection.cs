/*
 * Holds an ordered list of WallRange items and links each one into the graph's parent chain, so
 * that changes mark the attached parent dirty. Items added through Add, Insert or AddRange pass
 * through OnInsert, which sets this collection as their parent, while the integer indexer's setter
 * attaches its value directly. Clearing or removing items marks the collection dirty, and that
 * flag is passed up to the attached parent. GetWallPointsAt collects the wall point at one index
 * from every range.
 */
using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Rendering;
using GrapeCity.QuaveRen.Chart.InternalC;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Collection of the <see cref="WallRange"/> instances
	/// </summary>
	[Serializable, 
	Editor("GrapeCity.QuaveRen.Chart.Win.Editors.ComponentlessCollectionEditor, GrapeCity.QuaveRen.Chart.Win, Version=18.0.4.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"), 
	TypeConverter(typeof(StdCollectionTypeConverter))]
	public sealed class WallRangesCollection : CollectionBase, IGraphItem, ICloneable
	{

		#region Clone
		/// <summary>
		/// See <see cref="ICloneable"/>.
		/// </summary>
		public object Clone()
		{
			// Each range is cloned, so the copy shares no WallRange objects with this collection,
			// and the copy's Add makes it the parent of the cloned ranges.
			WallRangesCollection ret = new WallRangesCollection();
			foreach(WallRange op in this)
			{
				ret.Add((WallRange)op.Clone());
			}
			return ret;
		}
		#endregion

		#region IGraphItem Members

		bool isAttachable = true;
		/// <summary>
		/// NonSerialized keeps the parent link out of serialized data, so after deserialization it
		/// stays null until AttachParent runs again.
		/// </summary>
		[NonSerialized]
		internal IGraphItem attachedParent;

		bool IGraphItem.IsAttachable 
		{ 
			get { return this.isAttachable; } 
			set { this.isAttachable = value; }
		}
 
		IGraphItem IGraphItem.Parent
		{
			get { return this.attachedParent; }
		}
 
		void IGraphItem.AttachParent(IGraphItem g)
		{
			// When attaching is turned off, both the parent link and the dirty state are left as
			// they were.
			if(!((IGraphItem)this).IsAttachable)return;
			this.attachedParent = g;
			((IGraphItem)this).IsDirty = true;
		}

		bool IGraphItem.IsDirty
		{
			get
			{
				// The getter always reports dirty; only the setter does any work, by passing the
				// flag upward.
				return true;
			}
			set
			{
				// Setting false does nothing, and with no parent attached the call is a no-op, so
				// dirtiness only travels upward.
				if(value && this.attachedParent != null)
				{
					this.attachedParent.IsDirty = true;
				}
			}
		}

		#endregion
		#region Constructor + Collection implementation
		internal WallRangesCollection(){}
		/// <summary>
		/// Collection size
		/// </summary>
		[Browsable(false)]
		public new int Count {get{return base.Count;}}
		/// <summary>
		/// Collection capacity - for inner use
		/// </summary>
		[Browsable(false)]
		public new int Capacity{get{return base.Capacity;}set{base.Capacity=value;}}
		/// <summary>
		/// Indexer
		/// </summary>
		public WallRange this[int index]
		{
			get
			{
				return (WallRange)this.List[index];
			}
			set
			{
				// Replacing an item does not go through OnInsert, so the new item is attached here
				// instead.
				this.List[index]=value;
				((IGraphItem)value).AttachParent(this);
			}
		}

		/// <summary>
		/// Indexer
		/// </summary>
		public WallRange this[string wallRangeName]
		{
			get
			{
				// A linear search with ==, where the first match wins if names repeat and null is
				// returned when no name matches.
				foreach(WallRange wallRange in this.List)
				{
					if(wallRange.Name == wallRangeName)
						return wallRange;
				}
				return null;
			}
		}

		/// <summary>
		/// Add
		/// </summary>
		public int Add(WallRange value)
		{
			return this.List.Add(value);
		}
		/// <summary>
		/// Add range
		/// </summary>
		public void AddRange(WallRange[] value)
		{
			// Null or empty input adds nothing and raises no error.
			if(value==null || value.Length==0)
			{
				return;
			}
			foreach(WallRange op in value)
			{
				this.Add(op);
			}
		}

		/// <summary>
		/// Contains
		/// </summary>
		public bool Contains(WallRange value)
		{
			return this.List.Contains(value);
		}
		/// <summary>
		/// CopyTo
		/// </summary>
		public void CopyTo(WallRange[] array,int index)
		{
			this.List.CopyTo(array,index);
		}
		/// <summary>
		/// IndexOf
		/// </summary>
		public int IndexOf(WallRange value)
		{
			return this.List.IndexOf(value);
		}
		/// <summary>
		/// Insert
		/// </summary>
		public void Insert(int index,WallRange value)
		{
			this.List.Insert(index,value);
		}

		/// <summary>
		/// Remove
		/// </summary>
		public void Remove(WallRange value)
		{
			// Dirty is set here even when the value was not in the list.
			this.List.Remove(value);
			((IGraphItem)this).IsDirty=true;
		}
		/// <summary>
		/// OnInsert
		/// </summary>
		protected override void OnInsert(int index, Object value)
		{
			// Only WallRange values get this collection attached as their parent.
			if(value is WallRange)
				((IGraphItem)(WallRange)value).AttachParent(this);

			base.OnInsert (index, value);
		}
		/// <summary>
		/// OnClear
		/// </summary>
		protected override void OnClearComplete()
		{
			((IGraphItem)this).IsDirty=true;
			base.OnClearComplete ();
		}
		/// <summary>
		/// OnRemove
		/// </summary>
		protected override void OnRemoveComplete(int index,Object value)
		{
			((IGraphItem)this).IsDirty=true;
			base.OnRemoveComplete (index,value);
		}

        internal WallPointCollection GetWallPointsAt(int index)
        {
            WallPointCollection result = new WallPointCollection();
            foreach (object item in this)
            {
                // Each range supplies its point at the same index, and nulls are skipped. For
                // example, three ranges where one has no point at index 2 give a result holding
                // two points.
                WallPoint point = (WallPoint)((WallRange)item).GetWallPoint(index);
                if (point != null)
                {
                    result.Add(point);
                }
            }
            return result;
        }

    #endregion
  }
}
