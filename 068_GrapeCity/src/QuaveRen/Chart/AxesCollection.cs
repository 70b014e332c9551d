/*
 * Holds the chart's axes and, when built in controlling mode, enforces a fixed layout. Up to five
 * standard Axis objects are named and given directions by the order they are added: two X, two Y
 * and one Z. CustomAxis objects are accepted only after all five exist, and each one without a
 * parent is tied to the first axis. The CollectionBase hooks refuse replacing or removing a
 * standard axis and inserting into the first five slots. They also attach each new item to the
 * collection as its parent and push dirty state up to the collection's own parent, while Clear
 * resets the standard-axis count.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Rendering;
using GrapeCity.QuaveRen.Chart.InternalC;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Represents a collection of <see cref="GrapeCity.QuaveRen.Chart.AxisBase"/> objects.
	/// </summary>
	/// <seealso cref="GrapeCity.QuaveRen.Chart.Axis"/>
	/// <seealso cref="GrapeCity.QuaveRen.Chart.CustomAxis"/>
	/// <include file="Doc/Objects.uex" path="docs/doc[@for='AxesCollection']/ctor/*" />
	/// <include file="Doc/Objects.uex" path="docs/doc[@for='AxesCollection']/CtorString/*" />
	/// <include file="Doc/AxesCollection.uex" path="docs/doc[@for='AxesCollection']/Example/*" />
	/// <include file="Doc/FigureBase.uex" path="docs/doc[@for='AxesCollection']/See/*" />
	[Serializable]
	[TypeConverter( typeof( StdCollectionTypeConverter ) )]
	[Editor( "GrapeCity.QuaveRen.Chart.Win.Editors.AxesEditor, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof( UITypeEditor ) )]
	public sealed class AxesCollection : CollectionBase, IGraphItem, ICloneable, IDisposable
	{
		/// <summary>
		/// Set only through AttachParent and read back through IGraphItem.Parent; dirty
		/// notifications from the collection are forwarded to it.
		/// </summary>
		[NonSerialized]
		private IGraphItem parentItem;

		internal AxesCollection() : this( true )
		{
		}

		/// <summary>
		/// When true, which is what the parameterless constructor gives, Add, OnSet, OnInsert and
		/// OnRemove apply the standard and custom axis rules, and OnRemoveComplete makes removed
		/// items clear references to themselves. When false, Add accepts any AxisBase without
		/// checks.
		/// </summary>
		private bool controlStdAxes = true;
		internal AxesCollection( bool mode )
		{
			this.controlStdAxes = mode;
		}

		#region Clone

		/// <include file='Doc\ICloneable.uex' path='docs/doc[@for="AxesCollection.Clone"]/*' />
		public object Clone()
		{
			// The clone keeps this collection's mode and rebuilds through Add.
			var c = new AxesCollection( this.controlStdAxes );
			// Each axis is cloned and passed through Add, so the copies go through the same slot
			// naming and custom-axis checks, in the same order as in the source.
			foreach ( AxisBase fr in this )
			{
				c.Add( (AxisBase)fr.Clone() );
			}

			return c;
		}		

		#endregion

		/// <summary>
		/// Counts the standard Axis objects accepted by Add, from 0 to MAX_STD_AXES_COUNT, and
		/// picks each new axis's slot. Only Add raises it and only OnClearComplete resets it;
		/// Insert leaves it unchanged.
		/// </summary>
		private int curStdAxesCount = 0;
		private const int MAX_STD_AXES_COUNT = 5;

		#region Standart items
		/// <exclude/>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		bool IGraphItem.IsAttachable
		{
			get
			{
				return this.isAttachable;
			}
			set
			{
				this.isAttachable = value;
			}
		}

		/// <summary>
		/// When false, AttachParent ignores every call, so the collection keeps whatever parent it
		/// already has.
		/// </summary>
		bool isAttachable = true;

		/// <include file='Doc\IGraphItem.uex' path='docs/doc[@for="AxesCollection.Parent"]/*' />
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		IGraphItem IGraphItem.Parent
		{
			get
			{
				return this.parentItem;
			}
		}

		/// <include file='Doc\IGraphItem.uex' path='docs/doc[@for="AxesCollection.AttachParent"]/*' />
		void IGraphItem.AttachParent( IGraphItem parent )
		{
			if ( !this.isAttachable )
				return;
			this.parentItem = parent;
			( (IGraphItem)this ).IsDirty = true;
		}

		/// <include file='Doc\IGraphItem.uex' path='docs/doc[@for="AxesCollection.IsDirty"]/*' />
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		bool IGraphItem.IsDirty
		{
			// The getter always reports dirty. Setting false is ignored, and setting true is
			// forwarded to the parent, so a change anywhere in the axes marks the owning item
			// dirty; a null parent ends the propagation.
			get
			{
				return true;
			}
			set
			{
				if ( !value )
					return;
				if ( this.parentItem != null )
					this.parentItem.IsDirty = true;
			}
		}

		#endregion

		/// <include file='Doc\AxesCollection.uex' path='docs/doc[@for="AxesCollection.this"]/*'/>
		public AxisBase this[int index]
		{
			get
			{
				return ( (AxisBase)( List[index] ) );
			}
			set
			{
				List[index] = value;
			}
		}

		/// <include file='Doc\AxesCollection.uex' path='docs/doc[@for="AxesCollection.this Axis"]/*'/>		
		public AxisBase this[string axisName]
		{
			get
			{
				// Linear search by Name that returns the first match, or null when nothing
				// matches, which includes an empty collection.
				foreach ( AxisBase axis in List )
				{
					if ( axis.Name == axisName )
						return axis;
				}
				return null;
			}
		}

		/// <summary>
		/// Gives an unnamed standard axis its slot name. An axis that already carries that same
		/// name is accepted, and any other name throws, so a standard axis can never sit in a slot
		/// whose name differs from its own.
		/// </summary>
		void SetStdAxName( Axis ax, string name )
		{
			string axName = ax.Name;
			if ( axName == null )
				ax.SetNameInternal( name );
			else if ( axName != name )
				throw new InvalidOperationException( StringTable.GetString( 33806 ) );
		}

		/// <include file='Doc\AxesCollection.uex' path='docs/doc[@for="AxesCollection.Add"]/*'/>
		public int Add( AxisBase value )
		{
			// In controlling mode the argument must be an Axis or a CustomAxis; anything else,
			// null included, falls to the ArgumentException below.
			if ( this.controlStdAxes )
			{
				var axis = value as Axis;
				if ( axis != null )
				{
					// A sixth standard axis is refused before the counter moves, so a failed Add
					// leaves the count at 5.
					if ( curStdAxesCount >= MAX_STD_AXES_COUNT )
						throw new InvalidOperationException( String.Format( CultureInfo.CurrentCulture, StringTable.GetString( 33868 ), MAX_STD_AXES_COUNT ) );

					// Incrementing first turns the counter into the 1-based slot number. For
					// example, the third Axis added sees count 3 and becomes a Y axis.
					this.curStdAxesCount++;
					Axis stdAxis = (Axis)value;
					// Slot order by count: 1 and 2 are X, 3 and 4 are Y, 5 is Z.
					switch ( this.curStdAxesCount )
					{
						case 1:
							SetStdAxName( stdAxis, StringTable.GetString( 34185 ) );
							stdAxis.Direction = AxisDirection.X;
							break;
						case 2:
							SetStdAxName( stdAxis, StringTable.GetString( 34195 ) );
							stdAxis.Direction = AxisDirection.X;
							break;
						case 3:
							SetStdAxName( stdAxis, StringTable.GetString( 34196 ) );
							stdAxis.Direction = AxisDirection.Y;
							break;
						case 4:
							SetStdAxName( stdAxis, StringTable.GetString( 34206 ) );
							stdAxis.Direction = AxisDirection.Y;
							break;
						case MAX_STD_AXES_COUNT:
							SetStdAxName( stdAxis, StringTable.GetString( 34215 ) );
							stdAxis.Direction = AxisDirection.Z;
							break;
					}
				}
				else if ( value is CustomAxis )
				{
					// A CustomAxis is accepted only when exactly five standard axes exist; with
					// three, for example, this throws.
					if ( this.curStdAxesCount != MAX_STD_AXES_COUNT )
						throw new InvalidOperationException( String.Format( CultureInfo.CurrentCulture, StringTable.GetString( 34217 ), MAX_STD_AXES_COUNT ) );

					var customAxis = (CustomAxis)value;

					InsertCustomAxisBefore( customAxis );
				}
				else
					throw new ArgumentException( StringTable.GetString( 34286 ) );
			}
			// List.Add runs OnInsert and OnInsertComplete, which also attach the parent and mark
			// the collection dirty. The returned value is the new index.
			int res = List.Add( value );
			( (IGraphItem)value ).AttachParent( this );
			return res;
		}

		/// <summary>
		/// Gives a parentless custom axis the item at index 0 as its parent; under Add that item is
		/// the first standard axis, an X axis. A parent already set by the caller is kept.
		/// </summary>
		private void InsertCustomAxisBefore( CustomAxis ax )
		{
			if ( this.controlStdAxes )
			{
				if ( this.curStdAxesCount > 0 )
				{
					if ( ax.Parent == null )
						ax.Parent = (Axis)this[0];
				}
			}
		}

		/// <include file='Doc\AxesCollection.uex' path='docs/doc[@for="AxesCollection.AddRange"]/*'/>
		public void AddRange( AxisBase[] value )
		{
			// Null or empty arrays are ignored. Otherwise items go through Add one at a time, so a
			// failure part-way leaves the earlier items added.
			if ( value == null )
				return;
			if ( value.Length == 0 )
				return;
			foreach ( AxisBase fr in value )
				this.Add( fr );
		}

		/// <include file='Doc\AxesCollection.uex' path='docs/doc[@for="AxesCollection.ToArray"]/*'/>
		public AxisBase[] ToArray()
		{
			// Returns a new array in list order; reordering the array does not affect the
			// collection.
			var res = new AxisBase[Count];
			List.CopyTo( res, 0 );
			return res;
		}

		/// <include file='Doc\AxesCollection.uex' path='docs/doc[@for="AxesCollection.Contains"]/*'/>
		public bool Contains( AxisBase value )
		{
			return List.Contains( value );
		}

		/// <include file='Doc\AxesCollection.uex' path='docs/doc[@for="AxesCollection.Remove"]/*'/>
		public void Remove( AxisBase value )
		{
			// Removing an item that is not present does nothing. A present item still passes
			// through OnRemove, which refuses standard axes in controlling mode.
			if ( List.Contains( value ) )
				List.Remove( value );
		}

		/// <include file='Doc\AxesCollection.uex' path='docs/doc[@for="AxesCollection.Insert"]/*'/>
		public void Insert( int index, AxisBase value )
		{
			// Goes straight to the list, so Add's naming and counting are skipped; OnInsert still
			// guards the first five slots.
			List.Insert( index, value );
		}

		/// <include file='Doc\AxesCollection.uex' path='docs/doc[@for="AxesCollection.IndexOf"]/*'/>
		public int IndexOf( AxisBase value )
		{
			return List.IndexOf( value );
		}

		/// <exclude/>
		protected override void OnSet( int index, object oldValue, object newValue )
		{
			// Replacing by index is refused whenever the current item is a standard Axis. A custom
			// axis at any index may be replaced, and the new item is attached to this collection
			// in OnSetComplete.
			if ( this.controlStdAxes )
			{
				if ( List[index] is Axis )
					throw new InvalidOperationException( String.Format( strings.LocalizedText336, ( (Axis)oldValue ).Name ) );
			}

			base.OnSet( index, oldValue, newValue );
		}

		/// <exclude/>
		protected override void OnSetComplete( int index, object oldValue, object newValue )
		{
			base.OnSetComplete( index, oldValue, newValue );
			( (IGraphItem)newValue ).AttachParent( this );
		}

		/// <exclude/>
		protected override void OnClearComplete()
		{
			// Clear goes through OnClear and OnClearComplete rather than OnRemove, so standard
			// axes can be cleared this way. Resetting the counter lets five new standard axes be
			// added afterwards.
			this.curStdAxesCount = 0;
			base.OnClearComplete();
			( (IGraphItem)this ).IsDirty = true;
		}

		/// <exclude/>
		protected override void OnRemove( int index, object value )
		{
			// In controlling mode a standard Axis can never be removed on its own; only custom
			// axes get past this check.
			if ( this.controlStdAxes )
			{
				if ( value is Axis )
					throw new InvalidOperationException( String.Format( strings.LocalizedText335, ( (Axis)value ).Name ) );
			}

			base.OnRemove( index, value );
		}

		/// <exclude/>
		[Browsable( false )]
		public int Count
		{
			get
			{
				return base.Count;
			}
		}

		/// <exclude/>
		[Browsable( false )]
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

		/// <exclude/>
		protected override void OnRemoveComplete( int index, object value )
		{
			base.OnRemoveComplete( index, value );
			( (IGraphItem)this ).IsDirty = true;
			// Only in controlling mode does a removed item drop references pointing at it. A
			// removed CustomAxis, for example, moves series that used it back to its parent axis.
			if ( this.controlStdAxes )
				( (Item)value ).ClearIngoingReferences();
		}

		/// <exclude/>
		protected override void OnInsert( int index, object value )
		{
			if ( this.controlStdAxes )
			{
				// Once five items exist, inserting at any index below 5 is refused so the standard
				// slots stay at the front, while appending at index Count still passes. For
				// example, with Count 6, Insert(2, x) throws but Add places the item at index 6.
				if ( Count >= 5 )
				{
					if ( index < 5 )
						throw new InvalidOperationException( String.Format( strings.LocalizedText334, 5 ) );
				}
			}

			base.OnInsert( index, value );
		}

		/// <exclude/>
		protected override void OnInsertComplete( int index, object value )
		{
			// Attaching the collection as parent and marking it dirty happens for every insertion
			// path, Add and Insert alike.
			base.OnInsertComplete( index, value );
			( (IGraphItem)value ).AttachParent( this );
			( (IGraphItem)this ).IsDirty = true;
		}

		/// <exclude/>
		public void Dispose()
		{
			// Disposes every axis held; the collection itself stays populated.
			foreach ( AxisBase axis in this )
				axis.Dispose();
			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// Builds an ItemCollection2 holding, in collection order, the AxisBase2 that each axis
		/// returns from __nbc07fdc0d074166add6118ab for the given dirtyOption.
		/// </summary>
		internal ItemCollection2 CollectItems( int dirtyOption )
		{
			var res = new ItemCollection2();
			foreach ( AxisBase axis in this )
				res.Add( (AxisBase2)axis.__nbc07fdc0d074166add6118ab( dirtyOption ) );
			return res;
		}

		/// <summary>
		/// Called from Axis.IsDirty whenever a standard axis's flag changes, and marks every custom
		/// axis in the collection that is not already dirty. Skipping already dirty items keeps the
		/// notification from bouncing back and forth between a custom axis and its parent.
		/// </summary>
		internal void MarkCustomAxesDirty()
		{
			foreach ( IGraphItem item in this )
				if ( !item.IsDirty && item is CustomAxis )
					item.IsDirty = true;
		}
	}
}
