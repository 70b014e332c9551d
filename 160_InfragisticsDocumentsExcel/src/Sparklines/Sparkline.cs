using System;
using System.Collections.Generic;
using Infragistics.Documents.Excel.Formulas;
using Infragistics.Shared;
using System.Collections;

namespace Infragistics.Documents.Excel.Sparklines
{
	/// <summary>
	/// Represents a sparkline in a sparkline group.
	/// </summary>
	public class Sparkline
	{
		#region Member Variables

		private Worksheet _locationWs;
		private WorksheetCellAddress _locationAddress;
		private Worksheet _dataRegionWs;
		private WorksheetRegionAddress _dataRegionAddress;
		private string _dataRegionName;

		#endregion // Member Variables

		#region Constructor

		internal Sparkline()
		{
		}

		#endregion // Constructor

		#region Properties

		#region Public Properties

		/// <summary>
		/// Gets the data region of the sparkline.
		/// </summary>
		/// <remarks>
		/// <para class="body">
		/// In most cases, the <see cref="DataRegionName"/> property is more
		/// appropriate for determining the data range of sparkline.
		/// </para>
		/// </remarks>
		/// <seealso cref="DataRegionName">Sparkline.DataRegionName Property</seealso>
		public WorksheetRegion DataRegion
		{
			get 
			{
				// A data region exists only when both the worksheet and a valid address are
				// present.
				if ( this._dataRegionWs != null && 
					 this._dataRegionAddress.IsValid )
				{
					return _dataRegionWs.GetCachedRegion( _dataRegionAddress );
				}

				return null;
			}
		} 

		/// <summary>
		/// Gets a string representing the data range of the sparkline, in A1 format.
		/// </summary>
		/// <seealso cref="DataRegion">Sparkline.DataRegion Property</seealso>
		public string DataRegionName
		{
			get { return this._dataRegionName; }
		} 

		/// <summary>
		/// Gets the location worksheet region of the sparkline.
		/// </summary>
		/// <remarks>
		/// <para class="body">
		/// The region consists of the single cell that holds the sparkline.
		/// </para>
		/// </remarks>
		public WorksheetRegion Location
		{
			get 
			{
				if ( this._locationWs != null && this._locationAddress.IsValid )
					return this._locationWs.GetCachedRegion( 
						this._locationAddress.RowIndex, 
						this._locationAddress.ColumnIndex, 
						this._locationAddress.RowIndex,
						this._locationAddress.ColumnIndex );
				
				return null;
			}
		} 

		#endregion // Public Properties

		#region Internal Properties
		
		internal WorksheetRegionAddress DataRegionAddress
		{
			get { return this._dataRegionAddress; }
		} 

		internal Worksheet DataRegionWorksheet
		{
			get { return this._dataRegionWs; }
		} 

		internal WorksheetCellAddress LocationAddress
		{
			get { return this._locationAddress; }
		} 

		internal Worksheet LocationWorksheet
		{
			get { return this._locationWs; }
		} 

		#endregion // Internal Properties

		#endregion // Properties

		#region Methods

		#region Internal Methods

		/// <summary>
		/// Shallow copy: the worksheet references are shared and the address values are copied.
		/// </summary>
		internal Sparkline Clone()
		{
			Sparkline clone = new Sparkline();
			
			clone._dataRegionAddress = this._dataRegionAddress;
			clone._dataRegionName = this._dataRegionName;
			clone._dataRegionWs = this._dataRegionWs;
			clone._locationAddress = this._locationAddress;
			clone._locationWs = this._locationWs;

			return clone;
		} 

		/// <summary>
		/// A null location or data region is stored as a null worksheet plus an invalid address, so
		/// Location and DataRegion then return null. Only the top-left cell of location is kept.
		/// </summary>
		internal void InitializeRegions( WorksheetRegion location, WorksheetRegion dataRegion, string dataRegionName )
		{
			this._locationWs = ( location == null ) ? null : location.Worksheet;
			this._locationAddress = ( location == null ) ? WorksheetCellAddress.InvalidReference :
				new WorksheetCellAddress( location.Address.FirstRowIndex, location.Address.FirstColumnIndex );
			this._dataRegionWs = ( dataRegion == null ) ? null : dataRegion.Worksheet;
			this._dataRegionAddress = ( dataRegion == null ) ? WorksheetRegionAddress.InvalidReference : dataRegion.Address;
			this._dataRegionName = dataRegionName;
		} 

		/// <summary>
		/// Returns a copy and leaves this sparkline unchanged. The name is rebuilt from the new
		/// address in A1 form, and becomes null if the address no longer resolves.
		/// </summary>
		internal Sparkline WithDataRegionAddress( WorksheetRegionAddress newAddress )
		{
			Sparkline clone = this.Clone();
			
			clone._dataRegionAddress = newAddress;

			WorksheetRegion dataRegion = clone.DataRegion;
			clone._dataRegionName = ( dataRegion == null ) ? null : dataRegion.ToString( CellReferenceMode.A1, true, false, false );
			return clone;
		}

		/// <summary>
		/// Returns a copy with a new location cell on the same location worksheet. The data region
		/// and its name are unchanged.
		/// </summary>
		internal Sparkline WithLocationAddress( int row, short column )
		{
			Sparkline clone = this.Clone();
			clone._locationAddress = new WorksheetCellAddress( row, column );
			return clone;
		}

		#endregion // Internal Methods

		#endregion // Methods
	}

	/// <summary>
	/// Represents a collection of Sparklines in a SparklineGroup
	/// </summary>
	public class SparklineCollection : IEnumerable<Sparkline>
	{
		#region Constructors

		internal SparklineCollection( SparklineGroup owner )
		{
			this._owner = owner;
			this._sparklines = new List<Sparkline>();
		}

		internal SparklineCollection( SparklineGroup owner, Sparkline[] lines )
		{
			this._owner = owner;
			this._sparklines = new List<Sparkline>( lines );
		} 
		#endregion // Constructors

		#region Member Variables

		private SparklineGroup _owner;
		private List<Sparkline> _sparklines;

		#endregion Member Variables

		#region Change Infos
		
		private const int AddID = 0;
		private const int RemoveID = 1;
		private const int NextID = 2;

		static readonly ChangeInfo[] _ChangeInfos = SparklineCollection.CreateChangeInfos();

		private static ChangeInfo CreateChangeInfo<TValue>(
			string name,
			ExcelChangeAction changeType,
			Func<CollectionChangeContext, TValue> getter,
			Action<CollectionChangeContext, TValue> setter,
			Action<CollectionChangeContext, TValue> setterCore = null,
			bool isUndoable = true,
			bool isTransactional = true,
			WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
		{
			return new ChangeInfo<CollectionChangeContext, TValue>
				( name, changeType, getter, setter, setterCore, isUndoable,
				  permissionsRequired, isTransactional, null, null );
		}

		private static ChangeInfo[] CreateChangeInfos()
		{
			// The array size equals NextID, the number of change kinds defined.
			ChangeInfo[] infos = new ChangeInfo[2];
			
			ChangeInfo.PopulateArray(
				infos,
				AddID,
				CreateChangeInfo<int>(
					"Add",
					ExcelChangeAction.SparklineAdd,
					d => d._index,
					(d, v) => SparklineCollection.UndoAdd( d, v ) ) );

			ChangeInfo.PopulateArray(
				infos,
				RemoveID,
				CreateChangeInfo<int>(
					"Remove",
					ExcelChangeAction.SparklineRemove,
					d => d._index,
					( d, v ) => SparklineCollection.UndoRemove( d, v ) ) );

			return infos;
		}

		#endregion // Change Infos

		#region Structures

		private struct CollectionChangeContext : IChangeInfoContext, IWorkbookProvider, ISheetProvider
		{
			#region Member Variables

			internal readonly int _index;
			internal readonly SparklineCollection _collection;
			internal readonly Sparkline _sparkline;
			internal readonly int _row;
			internal readonly short _column;
			internal readonly string _dataRegionName;
			internal readonly WorksheetRegionAddress? _dataRegion;
			internal readonly Worksheet _dataRegionWorksheet;

			#endregion // Member Variables

			#region Constructor
			
			/// <summary>
			/// Captures everything needed to re-add the sparkline later: position, location cell
			/// and data region. The sparkline must have a valid Location here, or reading FirstRow
			/// throws.
			/// </summary>
			internal CollectionChangeContext( SparklineCollection collection, Sparkline sparkline, int index )
			{
				this._collection = collection;
				this._index = index;
				this._sparkline = sparkline;
				this._row = sparkline.Location.FirstRow;
				this._column = sparkline.Location.FirstColumnInternal;
				this._dataRegionName = sparkline.DataRegionName;
				// DataRegion is read twice and each read goes through GetCachedRegion. Only the
				// address and the worksheet are kept, and the region is looked up again on undo.
				this._dataRegion = sparkline.DataRegion == null ? (WorksheetRegionAddress?)null : sparkline.DataRegion.Address;
				this._dataRegionWorksheet = sparkline.DataRegion == null ? null : sparkline.DataRegion.Worksheet;
			}

			#endregion Constructor

			#region Interface Implementation

			#region IWorkbookProvider

			public Workbook Workbook { get { return this._collection.Workbook; } }

			#endregion // IWorkbookProvider

			#region ISheetProvider

			public Sheet Sheet { get { return this._collection.Worksheet; } }

			#endregion // ISheetProvider

			#region Source

			public object Source { get { return this._collection._owner; } }

			#endregion Source

			#endregion Interface Implementation
		}

		#endregion Structures

		#region Properties

		#region Public Properties

		/// <summary>
		/// Returns the number of sparklines in the group.
		/// </summary>
		/// <seealso cref="Add(int, int, string, Nullable&lt;CellReferenceMode&gt;)"/>
		/// <seealso cref="Clear"/>
		/// <seealso cref="Contains(Sparkline)"/>
		/// <seealso cref="IndexOf(Sparkline)"/>
		/// <seealso cref="Remove(Sparkline)"/>
		/// <seealso cref="RemoveAt(Int32)"/>
		public int Count
		{
			get { return this._sparklines.Count; }
		}

		/// <summary>
		/// Gets the sparkline at a particular index in collection.
		/// </summary>
		/// <param name="index">Zero-based location within the collection.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is out of range.</exception>
		/// <seealso cref="Add(int, int, string, Nullable&lt;CellReferenceMode&gt;)"/>
		/// <seealso cref="Clear()"/>
		/// <seealso cref="Contains(Sparkline)"/>
		/// <seealso cref="IndexOf(Sparkline)"/>
		/// <seealso cref="Remove(Sparkline)"/>
		/// <seealso cref="RemoveAt(Int32)"/>
		public Sparkline this[ int index ]
		{
			get { return this._sparklines[ index ]; }
			internal set { this._sparklines[ index ] = value; }
		}

		#endregion // Public Properties

		#region Internal Properties
		
		internal Workbook Workbook { get { return this._owner.Workbook; } }

		internal Worksheet Worksheet { get { return this._owner.Worksheet; } }

		#endregion Internal Properties
		#endregion Properties

		#region Methods

		#region Public Methods

		/// <summary>
		/// Creates and adds a new <see cref="Sparkline"/> to this group.
		/// </summary>
		/// <param name="row">The zero-based worksheet row index of the sparkline to be created.</param>
		/// <param name="column">The zero-based worksheet column index of the sparkline to be created.</param>
		/// <param name="dataRegion">A string describing the data region in 'A1' format.</param>
		/// <param name="cellReferenceMode">An optional rule to specify the mode to use when a sheet name needs to be added to the beginning of the<br /><paramref name="dataRegion " />parameter. If null, the value of <see cref="Workbook.CellReferenceMode">Workbook.CellReferenceMode</see> will be used.</param>
		/// <seealso cref="SparklineGroup.ChangeDataRange"/>
		public Sparkline Add( int row, int column, string dataRegion, CellReferenceMode? cellReferenceMode = null )
		{
			Worksheet sheet = this.Worksheet;
			Infragistics.Documents.Core.Utilities.VerifyNotNull(dataRegion, "dataRegion");
			if ( cellReferenceMode != null )
				Utilities.VerifyEnumValue( cellReferenceMode.Value, "cellReferenceMode" );

			// An explicit mode wins; otherwise the workbook's own reference mode is used to parse
			// dataRegion.
			CellReferenceMode rule = cellReferenceMode ?? sheet.Workbook.CellReferenceMode;

			WorksheetRegion dataRegionObj = null;
			WorksheetRegionAddress dataRegionAddress;
			// A shared scratch list owned by the worksheet. It is cleared before parsing and again
			// in finally so leftover entries never leak between callers.
			var list = Worksheet.TempRegionAddressWorkList;
			try
			{
				list.Clear();
				Formula formula = Utilities.ParseRegionAddressAsFormula(
					dataRegion,
					sheet,
					row,
					((short)column),
					rule,
					"dataRange",
					"LE_InvalidRegion",
					list,
					null,
					FormulaType.Formula );

				// The text must parse to exactly one valid region address. For example,
				// "A1:A5,B1:B5" yields two entries and is rejected.
				if ( formula == null || list.Count != 1 || !list[0].Item2.IsValid )
				{
					throw new ArgumentException( Utilities.GetString( "LE_InvalidRegion" ), "dataRegion" );
				}

				// A region object is only built when the parsed entry names a worksheet. Otherwise
				// the sparkline keeps just the address and the name.
				if ( list[0].Item1 != null )
					dataRegionObj = list[0].Item1.GetRegion( list[0].Item2.ToString( false, false, WorkbookFormat.Excel2007, rule, null ) );

				dataRegionAddress = list[0].Item2;
			}
			finally
			{
				list.Clear();
			}


			// verify that the data region is a single row or a single column
			if ( dataRegionAddress.Width > 0
				&& dataRegionAddress.Height > 0
				&& ( dataRegionAddress.Width == 1 || dataRegionAddress.Height == 1 ) )
			{
			}
			else
				throw new InvalidOperationException( Utilities.GetString( "LE_LocationOrDataAreaInvalid" ) );

			WorksheetRegion locationRegion = sheet.GetCachedRegion( row, column, row, column );
			Sparkline sparkline = new Sparkline();

			// The uninitialized path skips AddCore, so the sparkline is always appended to the end
			// with no change record.
			if ( !this._owner.IsInitialized )
			{
				sparkline.InitializeRegions( locationRegion, dataRegionObj, dataRegion );
				this._sparklines.Add( sparkline );
				return sparkline;
			}
			else
			{
				this.AddCore(
					this.Count,
					sparkline,
					locationRegion,
					dataRegionObj,
					dataRegion,
					notify: true );
			}

			return sparkline;
		}

		/// <summary>
		/// Removes all Sparklines in this group. If no Sparklines were in this group, the method takes no action.
		/// </summary>
		/// <seealso cref="Add(int, int, string, Nullable&lt;CellReferenceMode&gt;)"/>
		/// <seealso cref="Contains(Sparkline)"/>
		/// <seealso cref="IndexOf(Sparkline)"/>
		/// <seealso cref="Remove(Sparkline)"/>
		/// <seealso cref="RemoveAt(Int32)"/>
		public void Clear()
		{
			// Before the owning group is initialized, changes are made directly, without change
			// records or notifications. The same rule applies in Add, RemoveAt and AddCore.
			if ( !this._owner.IsInitialized )
			{
				this._sparklines.Clear();
				return;
			}

			// Several removals are grouped into one transaction so they undo as a single step. A
			// single removal needs no grouping, so context stays null and OnTransactionalChangeEnd
			// does nothing.
			object context = this._sparklines.Count > 1 ? this.OnTransactionalChangeBegin( ExcelChangeAction.SparklineRemove ) : null;
			
			// Removes from the end so the indexes of the sparklines still to be removed do not
			// shift.
			for (int i = this._sparklines.Count - 1; i >= 0; i--)
				this.RemoveAt( i );
			
			this.OnTransactionalChangeEnd( context );
		}

		/// <summary>
		/// Determines if a particular Sparkline is contained within this group.
		/// </summary>
		/// <param name="sparkline">Sparkline to search for in this group.</param>
		/// <returns>A value indicating whether the Sparkline instance is contained in this group.</returns>
		/// <seealso cref="Add(int, int, string, Nullable&lt;CellReferenceMode&gt;)"/>
		/// <seealso cref="Clear()"/>
		/// <seealso cref="IndexOf(Sparkline)"/>
		/// <seealso cref="Remove(Sparkline)"/>
		/// <seealso cref="RemoveAt(Int32)"/>
		public bool Contains( Sparkline sparkline )
		{
			return this._sparklines.Contains( sparkline );
		}

		/// <summary>
		/// Returns an enumerator used for iterating through this group.
		/// </summary>
		public IEnumerator<Sparkline> GetEnumerator()
		{
			return this._sparklines.GetEnumerator();
		}


		IEnumerator IEnumerable.GetEnumerator()
		{
			return this._sparklines.GetEnumerator();
		}

		/// <summary>
		/// Returns the zero-based index of a particular Sparkline in this group.
		/// </summary>
		/// <param name="sparkline">Sparkline to retrieve index of.</param>
		/// <returns>
		/// The zero-based index of a Sparkline instance, or -1 if the Sparkline instance is not found in this group.
		/// </returns>
		/// <seealso cref="Add(int, int, string, Nullable&lt;CellReferenceMode&gt;)"/>
		/// <seealso cref="Clear()"/>
		/// <seealso cref="Contains(Sparkline)"/>
		/// <seealso cref="Remove(Sparkline)"/>
		/// <seealso cref="RemoveAt(Int32)"/>
		public int IndexOf( Sparkline sparkline )
		{
			return this._sparklines.IndexOf( sparkline );
		}

		/// <summary>
		/// Removes a Sparkline instance from this group.
		/// </summary>
		/// <param name="sparkline">Sparkline to remove.</param>
		/// <returns>Value indicating if Sparkline instance was removed or not. Returns true if sparkline was removed. Otherwise false.</returns>
		/// <seealso cref="Add(int, int, string, Nullable&lt;CellReferenceMode&gt;)"/>
		/// <seealso cref="Clear()"/>
		/// <seealso cref="Contains(Sparkline)"/>
		/// <seealso cref="IndexOf(Sparkline)"/>
		/// <seealso cref="RemoveAt(Int32)"/>
		public bool Remove( Sparkline sparkline )
		{
			int index = this.IndexOf( sparkline );
			if ( index < 0 )
				return false;

			this.RemoveAt( index );
			return true;
		}

		/// <summary>
		/// Removes a sparkline from this group at a particular index.
		/// </summary>
		/// <param name="index">
		/// Zero-based index of Sparkline to remove.
		/// </param>
		/// <seealso cref="Add(int, int, string, Nullable&lt;CellReferenceMode&gt;)"/>
		/// <seealso cref="Clear()"/>
		/// <seealso cref="Contains(Sparkline)"/>
		/// <seealso cref="IndexOf(Sparkline)"/>
		/// <seealso cref="Remove(Sparkline)"/>
		public void RemoveAt( int index )
		{
			if ( !this._owner.IsInitialized )
			{
				this._sparklines.RemoveAt( index );
				return;
			}

			var sparkline = this._sparklines[ index ];
			ChangeInfo info = _ChangeInfos[ RemoveID ];
			CollectionChangeContext data = new CollectionChangeContext( this, sparkline, index );
			// OnBeforeChange runs before the list is modified and OnChangeProcessed runs after,
			// with the old index and -1 for removal. AddCore passes -1 and the new index for
			// insertion.
			object context = info.OnBeforeChange( this.Workbook, this.Worksheet, info.Name );
			this._sparklines.RemoveAt(index);
			info.OnChangeProcessed( data, index, -1 );

			// A null context means no change tracking is active, so there is no after-change step
			// to close.
			if ( context != null )
				info.OnAfterChange( this.Workbook, context );

			this._owner.NotifyWorkbookOnSparklineChanged();
		}

		#endregion Public Methods

		#region Internal Methods

		/// <summary>
		/// Sets the sparkline's regions and then inserts it at insertAtIndex. This is shared by Add
		/// and by undo of a removal, so that a restored sparkline returns to its original slot.
		/// Pass notify false to suppress the workbook notification.
		/// </summary>
		internal void AddCore( int insertAtIndex, Sparkline sparkline, WorksheetRegion location, WorksheetRegion dataRange, string dataRegionName, bool notify = true )
		{
			sparkline.InitializeRegions( location, dataRange, dataRegionName );
			if ( !this._owner.IsInitialized )
			{
				this._sparklines.Insert( insertAtIndex, sparkline );
				return;
			}
			
			ChangeInfo info = _ChangeInfos[ AddID ];
			CollectionChangeContext data = new CollectionChangeContext( this, sparkline, insertAtIndex );
			object context = info.OnBeforeChange( this.Workbook, this.Worksheet, info.Name );
			this._sparklines.Insert( insertAtIndex, sparkline );
			// The worksheet-level group collection is told of the addition only on the initialized
			// path. RemoveAt makes no matching call.
			this.Worksheet.SparklineGroups.OnSparklineAdded( sparkline );
			info.OnChangeProcessed( data, -1, insertAtIndex );
			
			if ( context != null )
				info.OnAfterChange( this.Workbook, context );

			if ( notify )
				this._owner.NotifyWorkbookOnSparklineChanged();
		}

		/// <summary>
		/// Swaps the contents in one step without change records or notifications, and returns the
		/// previous sparklines so the caller can restore them. A null argument leaves the
		/// collection empty.
		/// </summary>
		internal Sparkline[] ReplaceAll(Sparkline[] newSparklines)
		{
			Sparkline[] oldSparklines = this._sparklines.ToArray();
			this._sparklines.Clear();
			if ( newSparklines != null )
				this._sparklines.AddRange( newSparklines );

			return oldSparklines;
		}

		#endregion Internal Methods

		#region Private Methods
		#region ChangesSupport

		/// <summary>
		/// Returns null when there is no workbook or it has no owner. OnTransactionalChangeEnd then
		/// does nothing, so Clear pairs the two calls without checks.
		/// </summary>
		private object OnTransactionalChangeBegin( ExcelChangeAction changeType )
		{
			var workbook = this.Worksheet.Workbook;
			return workbook == null || !workbook.HasOwner ? null : workbook.OnTransactionalChangeBegin( this.Worksheet, changeType, null );
		} 

		private void OnTransactionalChangeEnd( object beginReturnValue )
		{
			if ( beginReturnValue != null )
			{
				var workbook = this.Worksheet.Workbook;
				if ( workbook != null )
					workbook.OnTransactionalChangeEnd( beginReturnValue );
			}
		} 

		#endregion // ChangesSupport
		#region Undoing

		/// <summary>
		/// Undo of an add removes by identity, not by the recorded index, so it still finds the
		/// sparkline if other edits have shifted positions since the add.
		/// </summary>
		private static void UndoAdd( CollectionChangeContext context, int index )
		{
			context._collection.Remove( context._sparkline );
		}

		/// <summary>
		/// Undo of a remove rebuilds the location and data regions from the values captured in the
		/// change context. It does not read them back from the sparkline, because InitializeRegions
		/// in AddCore overwrites them.
		/// </summary>
		private static void UndoRemove( CollectionChangeContext context, int index )
		{
			var location = context._collection.Worksheet.GetCachedRegion( context._row, context._column, context._row, context._column );
			// A null captured data region means the removed sparkline had no valid data region, so
			// it is restored with a null data range. Its DataRegionName is still restored.
			var dataRange = context._dataRegion == null ? null : context._dataRegionWorksheet.GetCachedRegion( context._dataRegion.Value );
			context._collection.AddCore(
				context._index,
				context._sparkline,
				location,
				dataRange,
				context._dataRegionName,
				notify: true );
		}

		#endregion // Undoing

		#endregion // Private Methods

		#endregion // Methods
	}
}
