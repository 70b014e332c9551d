namespace GrapeCity.QuaveRen.Chart
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.ComponentModel.Design;
	using GrapeCity.QuaveRen.Chart.Graphics;
	using GrapeCity.QuaveRen.Chart.Core;
	using GrapeCity.QuaveRen.Chart.Core.Objects;
	using GrapeCity.QuaveRen.Chart.InternalC;

	/// <summary>
	/// WallRange collection.
	/// </summary>
	[ SerializableAttribute() ]
	[ Editor("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ComponentlessCollectionEditor, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.Drawing.Design.UITypeEditor) ) ]
	[ TypeConverter(typeof(GrapeCity.QuaveRen.Chart.InternalC.StdCollectionTypeConverter)) ]
	public sealed class WallRangesCollection : CollectionBase, IGraphItem, ICloneable
	{
		/// <summary>
		/// Parent object reference
		/// </summary>
		[ NonSerialized ]
		internal	IGraphItem	parent;

        public object Clone()
        {
            // Each range is cloned; the clones share axis objects with the originals as
            // WallRange.Clone does.
            var clone = new WallRangesCollection();
            foreach (WallRange range in this)
                clone.Add((WallRange)range.Clone());
            return clone;
        }

		/// <summary>
		/// <see cref="IGraphItem.IsAttachable"/>
		/// </summary>
		bool IGraphItem.IsAttachable
		{
			get
			{
				return isAttachable;
			}
			set
			{
				isAttachable=value;
			}
		}

		/// <summary>
		/// <see cref="IGraphItem.Parent"/>
		/// </summary>
		IGraphItem IGraphItem.Parent
		{
			get
			{
				return this.parent;
			}
		}

		/// <summary>
		/// <see cref="IGraphItem.AttachParent"/>
		/// </summary>
		void IGraphItem.AttachParent( IGraphItem parent )
		{
			if (!isAttachable)
				return;

			this.parent = parent;
			((IGraphItem)this).IsDirty = true;
		}

		/// <summary>
		/// <see cref="IGraphItem.IsDirty"/>
		/// </summary>
		bool IGraphItem.IsDirty
		{
			get
			{
				// Always reports dirty, so the owner rebuilds the ranges every time it checks.
				return true;
			}
			set
			{
				// Only a true value is passed on to the parent; there is no change event here.
				if( value && this.parent != null )
					this.parent.IsDirty = true;
			}
		}

		private bool isAttachable = true;

		/// <summary>
		/// Constructor
		/// </summary>
		internal WallRangesCollection()
		{
		}

		/// <summary>
		/// Count of elements in the collection
		/// </summary>
		[ Browsable( false )]
		public int Count 
		{ 
			get
			{
				return base.Count;
			}
		}
		
		/// <summary>
		/// Number of elements the collection can hold
		/// </summary>
		[ Browsable( false )]
		public int Capacity
		{
			get
			{
				return base.Capacity;
			}
			set
			{
				base.Capacity = value;
			}
		}

		/// <summary>
		/// Indexer
		/// </summary>
		public WallRange this[ int index ]
		{
			get
			{
				return (WallRange)this.List[index];
			}
			set
			{
				// OnInsert is not raised by a set, so the attach is done here by hand.
				this.List[ index ] = (Object)value;
				((IGraphItem)value).AttachParent( this );
			}
		}
		/// <summary>
		/// Indexer. Returns a named element
		/// </summary>
		/// <param name="wallRangeName">Element name</param>
		/// <returns>Element</returns>
		public WallRange this[ string wallRangeName ]
		{
			get
			{
				foreach( WallRange wallRange in this.List )
				{
					// Returns the first match by name; nothing here keeps names unique.
					if( wallRange.Name == wallRangeName )
						return wallRange;
				}
				return null;
			}
		}
		/// <summary>
		/// Add a element to the collection
		/// </summary>
		/// <param name="value">Element to be added</param>
		/// <returns>Index of new element</returns>
		public int Add( WallRange value )
		{
			return this.List.Add( value );
		}
		/// <summary>
		/// Add stored elements to the collection
		/// </summary>
		/// <param name="value">Element array</param>
		public void AddRange( WallRange[] value )
		{
			if( value != null && value.Length > 0 )
			{
				foreach( WallRange wallRange in value )
					this.Add( wallRange );
			}
		}
		/// <summary>
		/// Determine whether the element is in the collection
		/// </summary>
		/// <param name="value">Element object</param>
		/// <returns>true - the element in the collection</returns>
		public bool Contains( WallRange value )
		{
			return this.List.Contains( value );
		}
		/// <summary>
		/// Copy the collection elements to specified array
		/// </summary>
		/// <param name="array">Array</param>
		/// <param name="index">Starting index</param>
		public void CopyTo( WallRange[] array, int index )
		{
			this.List.CopyTo( array, index );
		}
		/// <summary>
		/// Return index of the element in the collection
		/// </summary>
		/// <param name="value">Element object</param>
		/// <returns>Element index</returns>
		public int IndexOf( WallRange value )
		{
			return this.List.IndexOf( value );
		}
		/// <summary>
		/// Insert an element into the collection
		/// </summary>
		/// <param name="index">Insert index</param>
		/// <param name="value">Element object</param>
		public void Insert( int index, WallRange value )
		{
			this.List.Insert( index,  value );
		}
		/// <summary>
		/// Remove element from the collection
		/// </summary>
		/// <param name="value">Element object</param>
		public void Remove( WallRange value )
		{
			// Marks dirty even when the range was not in the list.
			this.List.Remove( value );
			((IGraphItem)this).IsDirty = true;
		}

		#region Methods
		protected override void OnInsert(int index, object value)
		{
			// Attaches before the base list stores the item, so a range is already parented when
			// its list position becomes visible.
			if (value is WallRange)
				((IGraphItem)value).AttachParent(this);
			base.OnInsert(index, value);
		}

		/// <summary>
		/// Called after the collection is cleared
		/// </summary>
		protected override void OnClearComplete()
		{
			((IGraphItem)this).IsDirty = true;
			base.OnClearComplete ();
		}//OnClearComplete

		/// <summary>
		/// Called after a element is removed
		/// </summary>
		/// <param name="index">Index of element</param>
		/// <param name="value">Element value</param>
		protected override  void OnRemoveComplete(int index, object value)
		{
			((IGraphItem)this).IsDirty = true;
			base.OnRemoveComplete(index, value);
		}//OnRemoveComplete
		#endregion //Methods

		#region Internal part
		/// <summary>
		/// Returns collection of WallRanges in a form of core rasterizable objects
		/// </summary>
		/// <param name="generation">Core object generation index</param>
		/// <returns>Collection of core WallsRange objects</returns>
		internal WallRanges getCoreWallsRangeCollection(int generation)
		{
			WallRanges coreWallRanges = new WallRanges();
			foreach (WallRange wallRange in this)
			{
				GrapeCity.QuaveRen.Chart.Core.Objects.WallRange coreWallRange = (GrapeCity.QuaveRen.Chart.Core.Objects.WallRange)wallRange.GetCoreObject(generation);
				// Ranges that give back no drawing object are skipped, so the result can be
				// shorter than this collection.
				if (coreWallRange != null)
				{
					coreWallRanges.Add(coreWallRange);
				}
			}
			return coreWallRanges;
		}//getCoreWallsRangeCollection
		#endregion //Internal part	

	}//WallRangesCollection
}//GrapeCity.QuaveRen.Chart
