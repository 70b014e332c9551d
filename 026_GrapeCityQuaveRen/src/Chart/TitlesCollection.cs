namespace GrapeCity.QuaveRen.Chart
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Collections.Generic;
	/// <summary>
	/// Title collection.
	/// </summary>
	[ SerializableAttribute() ]
	[ Editor("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ComponentlessCollectionEditor, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.Drawing.Design.UITypeEditor) ) ]
	[ TypeConverter(typeof(InternalC.StdCollectionTypeConverter)) ]
	public sealed class TitlesCollection : CollectionBase, IGraphItem, ICloneable
    {
		/// <summary>
		/// Parent object reference
		/// </summary>
		[NonSerialized]
		private IGraphItem	parent;
		//create default name if name.Trim().Length == 0
		private const int MAX_NAME_COUNT = 1000;
		private bool isAttachable = true;

		/// <summary>
		/// Constructor
		/// </summary>
		public TitlesCollection()
		{
		}

        public object Clone()
        {
            // Titles are cloned one by one and added through Add, so each copy is renamed if blank
            // and attached to the new collection, not to this one.
            var clone = new TitlesCollection();
            foreach (Title title in this)
                clone.Add((Title)title.Clone());
            return clone;
        }

		internal event EventHandler Change;

		/// <summary>
		/// <see cref="IGraphItem.IsAttachable"/>
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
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
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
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
			// When attaching is switched off the parent stays as it was and no change is raised.
			if (!isAttachable)
				return;

			this.parent = parent;
			((IGraphItem)this).IsDirty = true;
		}

		/// <summary>
		/// <see cref="IGraphItem.IsDirty"/>
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		bool IGraphItem.IsDirty
		{
			get
			{
				// Always reports dirty, so any owner that checks this rebuilds its titles every
				// time.
				return true;
			}
			set
			{
                // A dirty flag bubbles up to the parent and raises Change; setting false does
                // nothing, so the flag can never be cleared here.
                if (value && parent != null)
                    parent.IsDirty = true;
                if (value && this.Change != null)
                    this.Change(this, EventArgs.Empty);
            }
        }

		/// <summary>
		/// Indexer to collection
		/// </summary>
		public Title this[ int index ]
		{
			get
			{
				return (Title)this.List[index];
			}
			set
			{
				// The base list raises OnSetComplete, which already attaches the title; this
				// second attach marks the owner dirty once more.
				this.List[ index ] = (Object)value;
				((IGraphItem)value).AttachParent( this );
			}
		}

		/// <summary>
		/// Indexer. Returns a named element
		/// </summary>
		/// <param name="titleName">Element name</param>
		/// <returns>Element</returns>
		public Title this[ string titleName ]
		{
			get
			{
				foreach( Title t in this.List )
				{
					// Returns the first match by name; with duplicate names later titles can't be
					// reached this way.
					if( t.Name == titleName )
						return t;
				}
				return null;
			}
		}

		/// <summary>
		/// Add a element to the collection
		/// </summary>
		/// <param name="value">Element to be added</param>
		/// <returns>Index of new element</returns>
		public int Add( Title value )
		{
			return this.List.Add( value );
		}

		/// <summary>
		/// Add stored elements to the collection
		/// </summary>
		/// <param name="value">Element array</param>
		public void AddRange( Title[] value )
		{
			if( value != null && value.Length > 0 )
			{
				for( int i = 0; i < value.Length; i++ )
				{
					this.Add( value[i] );
				}
			}
		}

		/// <summary>
		/// Determine whether the element is in the collection
		/// </summary>
		/// <param name="value">Element object</param>
		/// <returns>true - the element in the collection</returns>
		public bool Contains( Title value )
		{
			return this.List.Contains( value );
		}

		/// <summary>
		/// Copy the collection elements to specified array
		/// </summary>
		/// <param name="array">Array</param>
		/// <param name="index">Starting index</param>
		public void CopyTo( Title[] array, int index )
		{
			this.List.CopyTo( array, index );
		}

		/// <summary>
		/// Return index of the element in the collection
		/// </summary>
		/// <param name="value">Element object</param>
		/// <returns>Element index</returns>
		public int IndexOf( Title value )
		{
			return this.List.IndexOf( value );
		}

		/// <summary>
		/// Insert an element into the collection
		/// </summary>
		/// <param name="index">Insert index</param>
		/// <param name="value">Element object</param>
		public void Insert( int index, Title value )
		{
			this.List.Insert( index,  value );
		}

		/// <summary>
		/// Remove element from the collection
		/// </summary>
		/// <param name="value">Element object</param>
		public void Remove( Title value )
		{
			// Removing a title not in the list is a no-op and marks nothing dirty.
			if( this.List.Contains( value ) )
			{
				this.List.Remove( value );
				((IGraphItem)this).IsDirty = true;
			}
		}

		#region Methods
		/// <summary>
		/// Called after a element is set
		/// </summary>
		/// <param name="index">Index of element</param>
		/// <param name="oldValue">Old value</param>
		/// <param name="newValue">New value</param>
		protected override void OnSetComplete( int index, object oldValue, object newValue )
		{
            var title = (Title)newValue;
            // The name is checked before attaching, so a blank name is replaced before the parent
            // is told of the change.
            CheckName(title);
            ((IGraphItem)title).AttachParent(this);

		}//OnSetComplete

		/// <summary>
		/// Called after a element is inserted
		/// </summary>
		/// <param name="index">Index of element</param>
		/// <param name="value">Element value</param>
		protected override  void OnInsertComplete( int index, object value)
		{
            var title = (Title)value;
            CheckName(title);
            ((IGraphItem)title).AttachParent(this);

            var chart = this.ParentControl;
            if (chart != null)
            {
                // A title with no explicitly set dock area is docked to the chart's default area;
                // if the chart has none the area stays as it was.
                if (!title.dockAreaSetExplicitly)
                {
                    var area = chart.GetDefaultChartArea();
                    if (area != null)
                        title.DockArea = area;
                }
                else if (chart.CurrentDesigner != null && title.DockArea != null && !chart.ChartAreas.Contains(title.DockArea))
                {
                    // In the designer a title may carry an area object from another chart, such as
                    // after a copy; it is swapped for this chart's area of the same name, or null
                    // if none matches.
                    title.DockArea = chart.ChartAreas[title.DockArea.Name];
                }
            }

        }//OnInsertComplete

        private void CheckName(Title t)
        {
            // Only null or whitespace names are replaced; a non-blank duplicate name is left as is
            // and is caught later by CheckValidity.
            if (t.Name == null || t.Name.Trim().Length == 0)
            {
                // Tries Title1 through Title999; the first name not in use wins, so with Title1
                // and Title3 taken a blank title becomes Title2.
                for (int i = 1; i < MAX_NAME_COUNT; ++i)
                {
                    string newName = "Title" + i.ToString();
                    if (this[newName] == null)
                    {
                        t.Name = newName;
                        return;
                    }
                }
                // Reached only when all 999 generated names are taken.
                throw (new ArgumentException("Name should be unique", "Name"));
            }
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
		#endregion

		/// <summary>
		/// Throws on the first name seen twice; two blank names do not get through since insertion
		/// renames them.
		/// </summary>
		internal void CheckValidity()
		{
			var names = new ArrayList();
			foreach (var item in this)
			{
				var name = ((Title)item).Name;
				if (names.Contains(name))
					throw new ArgumentException(Globalization.SR.GetString("Exception_NonUniqueName", "Title", name), "Name");
				names.Add(name);
			}
		}

		internal SharpGraph ParentControl
		{
			get
			{
				// Only a SharpGraphPropertyHolder parent yields a chart; any other parent, or
				// none, gives null, and the dock-area steps on insert are then skipped.
				var holder = this.parent as SharpGraphPropertyHolder;
				return holder != null ? holder.control : null;
			}
		}
	}
}
