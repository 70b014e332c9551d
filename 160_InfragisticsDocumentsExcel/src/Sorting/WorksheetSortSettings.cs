namespace Infragistics.Documents.Excel.Sorting
{
	using System;
	using System.Diagnostics;

	#region WorksheetSortSettings Class

	/// <summary>
	/// Represents the sort settings for a <see cref="Worksheet"/>.
	/// </summary>
	/// <remarks>
	/// <p class="body">To get an instance of the <b>WorksheetSortSettings</b> class, use the <see cref="Worksheet.SortSettings"/> 
	/// property.</p>
	/// </remarks>
	/// <seealso cref="Worksheet.SortSettings"/>
	public class WorksheetSortSettings : RelativeIndexSortSettings, IChangeInfoContext, IWorkbookProvider, ISheetProvider
	{
		#region Constructor

		/// <summary>
		/// The validation delegate goes to the base class, while the owner is kept here for region
		/// lookups, the format limits and the table checks.
		/// </summary>
		internal WorksheetSortSettings( Worksheet owner, Action<RelativeIndex> validateIndex )
			: base( owner, validateIndex )
		{
			this._owner = owner;
		}

		#endregion Constructor

		#region Member Variables

		private Worksheet _owner;

		private WorksheetSortType _sortType;
		
		/// <summary>
		/// Null means no region is set, which the Region property reports as the whole worksheet.
		/// An invalid address is never stored; it is turned into null.
		/// </summary>
		private WorksheetRegionAddress? _regionAddress;

		/// <summary>
		/// Nesting depth of SuspendSorting calls. ResumeSorting reapplies a pending sort only when
		/// the depth falls back to zero or below.
		/// </summary>
		private int _suspendSortingCount;
		private WorksheetSortFlags _flags;
		#region WorksheetSortFlags Enum

		private enum WorksheetSortFlags : byte
		{
			SortRequired = 0x01
		}

		#endregion // WorksheetSortFlags Enum

		/// <summary>
		/// Region recorded by a snapshot. SnapshotRegionBegin stores the region at its start in the
		/// Begin field, and SnapshotRegionEnd moves that value here before setting the live value
		/// through its change info.
		/// </summary>
		private WorksheetRegionAddress? _regionAddressSnaphot;
		private WorksheetRegionAddress? _regionAddressSnaphotBegin;
		/// <summary>
		/// While this is true, ReapplySortConditions does nothing and ShiftRegion changes
		/// _regionAddress directly, without change notifications or undo entries.
		/// </summary>
		private bool _isSnapshottingRegion;


		#endregion // Member Variables

		#region Base Class Overrides

		#region InitializeRegion

		/// <summary>
		/// Initializes the actual range value to the default value.
		/// </summary>
		protected override void InitializeRegion()
		{
			this._regionAddress = null;
		}

		#endregion // InitializeRegion

		#region SortTypeInternal

		internal override WorksheetSortType SortTypeInternal
		{
			get { return this.SortType; }
		}

		#endregion // SortTypeInternal

		#endregion // Base Class Overrides

		#region Region

		/// <summary>
		/// Gets the <see cref="WorksheetRegion"/> that the current sort settings applies to or null reference if the sort settings apply to the whole worksheet.
		/// </summary>
		/// <seealso cref="SetRegion(string)"/>
		/// <seealso cref="SetRegion(string, CellReferenceMode)"/>
		/// <seealso cref="ClearRegion"/>
		public WorksheetRegion Region
		{
			get
			{
				if ( this._regionAddress == null )
					return null;
				else
					return this._owner.GetCachedRegion( this._regionAddress.Value );
			}
		}

		#endregion // Region

		#region SortType

		/// <summary>
		/// Gets/sets how the worksheet sort is performed.
		/// </summary>
		public WorksheetSortType SortType
		{
			get
			{
				return this._sortType;
			}
			set
			{
				// Returning early on an unchanged value means the sort conditions are not cleared
				// when the same sort type is assigned again.
				if ( this._sortType == value )
					return;

				Utilities.VerifyEnumValue<WorksheetSortType>( value );

				// Changing the sort type clears every sort condition, so the clear and the
				// property change form one undoable transaction.
				object state = this.OnTransactionalChangeBegin( ExcelChangeAction.ClearSortConditions );

				if ( this.SortConditions.Count > 0 )
					this.ClearSortCriteria();
				else
					this.OnSortSettingsModified();

				_ChangeInfos[SortTypeID].UpdateProperty( this, value );

				this.OnTransactionalChangeEnd( state );
			}
		}

		/// <summary>
		/// Sets the stored SortType value.
		/// </summary>
		/// <param name="value">The value.</param>
		private void SetSortTypeCore( WorksheetSortType value )
		{
			this._sortType = value;
		}

		#endregion // SortType

		#region RegionAddress

		private WorksheetRegionAddress RegionAddress
		{
			get 
			{
				if ( this._regionAddress == null )
					return WorksheetRegionAddress.InvalidReference;
				
				return this._regionAddress.Value; 
			}
			set 
			{
				// No change in either case: an invalid value while no region is set, or a value
				// equal to the stored region. Otherwise the write goes through the change info so
				// that it can be undone.
				if ( value.IsValid == false && this._regionAddress == null ||
					this._regionAddress != null && this._regionAddress == value )
					return;

				_ChangeInfos[RegionID].UpdateProperty( this, value );
			}
		}

		private void SetRegionAddressCore( WorksheetRegionAddress value )
		{
			if ( value.IsValid == false )
				this._regionAddress = null;
			else
				this._regionAddress = value;

			// Reset the snapshot state.
			this._isSnapshottingRegion = false;
			this._regionAddressSnaphot = null;
		}

		#endregion // RegionAddress

		#region RegionAddressSnapshot

		private WorksheetRegionAddress RegionAddressSnapshot
		{
			get 
			{
				if ( this._regionAddressSnaphot == null )
					return WorksheetRegionAddress.InvalidReference;

				return this._regionAddressSnaphot.Value; 
			}
			set 
			{
				_ChangeInfos[RegionSnapshotID].UpdateProperty( this, value );
			}
		}

		private void SetRegionAddressSnapshotCore( WorksheetRegionAddress value )
		{
			if ( value.IsValid == false )
				this._regionAddressSnaphot = null;
			else
				this._regionAddressSnaphot = value;
		}


		#endregion	// RegionAddressSnapshot

		#region ClearRegion

		/// <summary>
		/// Clears the address of the cell region that the sort applies to and 
		/// reverts back to sorting the entire worksheet.
		/// </summary>
		/// <seealso cref="Region"/>
		/// <seealso cref="SetRegion(string)"/>
		/// <seealso cref="SetRegion(string, CellReferenceMode)"/>
		public void ClearRegion()
		{
			this.SetRegionInternal( null );
		}

		#endregion // ClearRegion

		#region ReapplySortConditions

		/// <summary>
		/// Recomputes the worksheet sorting.
		/// </summary>
		/// <remarks>
		/// <p class="note">
		/// <b>Note: </b> Nothing is done when no region is set or there are no sort conditions.</p>
		/// </remarks>
		/// <seealso cref="WorksheetSortConditionCollection"/>
		/// <seealso cref="WorksheetSortCondition"/>
		/// <seealso cref="SortConditions"/>
		/// <seealso cref="ClearRegion"/>
		public void ReapplySortConditions()
		{
			// Sorting waits until snapshotting ends, because the region may still shift during a
			// snapshot.
			if ( this._isSnapshottingRegion )
				return;

			if ( this._regionAddress == null || 
				this.SortConditions.Count == 0 )
				return;

			this.ReapplySortConditionsToCells();
		}

		#endregion // ReapplySortConditions

		#region SetRegion

		/// <summary>
		/// Sets the address of the cell region that the sort applies to.
		/// </summary>
		/// <param name="address">The address of the cell region.</param>
		/// <seealso cref="Region"/>
		/// <seealso cref="ClearRegion"/>
		/// <seealso cref="SetRegion(string, CellReferenceMode)"/>
		public void SetRegion( string address )
		{
			this.SetRegion( address, this._owner.CellReferenceMode );
		}

		/// <summary>
		/// Sets the address of the cell region that the sort applies to.
		/// </summary>
		/// <param name="address">The address of the cell region.</param>
		/// <param name="cellReferenceMode">The cell reference mode used to parse the address.</param>
		/// <seealso cref="Region"/>
		/// <seealso cref="ClearRegion"/>
		/// <seealso cref="SetRegion(string)"/>
		public void SetRegion( string address, CellReferenceMode cellReferenceMode )
		{
			this.SetRegionInternal( this._owner.GetRegion( address, cellReferenceMode, (WorksheetCell)null ) );
		}


		internal void SetRegionInternal( WorksheetRegion region )
		{
			WorksheetRegionAddress address;
			if ( region != null )
			{
				address = region.Address;

				// Setting the same region again is a no-op and keeps the existing sort conditions.
				if ( this._regionAddress != null && this._regionAddress.Value == address )
					return;
			}
			else
			{
				if ( this._regionAddress == null )
					return;

				address = WorksheetRegionAddress.InvalidReference;
			}

			// If not a valid region then no validation is needed.
			if ( region != null )
			{
				// Validation runs before the transaction begins, so a rejected region leaves the
				// conditions and the address unchanged.
				if ( region.Worksheet != this._owner )
					throw new InvalidOperationException( Utilities.GetString( "LE_ArgumentException_RegionMustBeOnSameWorksheet" ) );

				foreach ( WorksheetTable table in this._owner.Tables )
				{
					if ( region.IntersectsWith( table.WholeTableRegion ) == true )
						throw new InvalidOperationException( Utilities.GetString( "LE_InvalidOperationException_OverlappingTable") );  
				}

				// Each cell in the region is checked for table membership and for values that
				// block regions, such as cells owned by multi-cell components.
				foreach ( WorksheetRow row in this._owner.Rows.GetItemsInRange( region.FirstRow, region.LastRow ) )
				{
					for ( int i = region.FirstColumnInternal; i <= region.LastColumnInternal; i++ )
					{
						if ( row.GetCellAssociatedTableInternal( (short)i ) != null )
							throw new InvalidOperationException( Utilities.GetString( "LE_InvalidOperationException_OverlappingTable" ) );

						IRegionBlockingSingleCellComponent regionBlockingSingleCellComponent = row.GetCellValueInternal((short)i) as IRegionBlockingSingleCellComponent;
						if (regionBlockingSingleCellComponent != null)
							regionBlockingSingleCellComponent.OwningValue.ThrowBlockingException();
					}
				}
			}

			object state = this.OnTransactionalChangeBegin( ExcelChangeAction.ClearSortConditions );

			try
			{
				// Sorting is suspended so that clearing the conditions does not trigger a re-sort.
				// The finally block keeps the suspend count balanced even if the clear throws.
				this.SuspendSorting();

				this.ClearSortCriteria();
			}
			finally
			{
				this.ResumeSorting();
			}

			// The address is assigned after the conditions are cleared, so it becomes part of the
			// same transaction.
			this.RegionAddress = address;

			this.OnTransactionalChangeEnd( state );
		}

		#endregion // SetRegion

		#region OnCurrentFormatChanged

		internal void OnCurrentFormatChanged( WorkbookFormat oldFormat )
		{
			if ( this._regionAddress == null )
				return;

			// Clipping applies only when the format changes from a newer format to the 97-2003
			// format, which has smaller row and column limits.
			if ( oldFormat == WorkbookFormat.Excel97To2003 || oldFormat == WorkbookFormat.Excel97To2003Template )
				return;

			WorkbookFormat format = this._owner.CurrentFormat;

			if ( format != WorkbookFormat.Excel97To2003 && format != WorkbookFormat.Excel97To2003Template )
				return;

			int rowMax = this._owner.Rows.MaxCount;
			int columnMax = this._owner.Columns.MaxCount;

			var existing = this._regionAddress.Value;

			// if the whole region is off the end then clear it
			if ( existing.FirstRowIndex >= rowMax-1 ||
				existing.FirstColumnIndex >= columnMax )
			{
				this._regionAddress = null;
				this._suspendSortingCount = 0;
				this._isSnapshottingRegion = false;
				this._regionAddressSnaphot = null;
				this._regionAddressSnaphotBegin = null;

				return;
			}

			// if any part is off the end, then clip it
			if ( existing.LastRowIndex >= rowMax ||
				existing.LastColumnIndex >= columnMax )
			{
				// Only the ends that run past the limits are clipped. For example, rows 10 to
				// 70000 with 65536 rows become rows 10 to 65535.
				if ( existing.LastRowIndex >= rowMax )
					existing = existing.WithLastRowIndex( rowMax - 1 );

				if ( existing.LastColumnIndex >= columnMax )
					existing = existing.WithLastColumnIndex( (short)( columnMax - 1 ) );

				this._regionAddress = existing;
				this._suspendSortingCount = 0;

				// The base class is told the new width so that it can adjust column-relative
				// state.
				this.OnWidthChanged( existing.Width );

				this._isSnapshottingRegion = false;
				this._regionAddressSnaphot = null;
				this._regionAddressSnaphotBegin = null;
			}
		}

		#endregion // OnCurrentFormatChanged

		#region ResumeSorting



		/// <summary>
		/// The count can fall below zero without an error; a pending sort runs at any count of zero
		/// or less.
		/// </summary>
		internal void ResumeSorting()
		{
			this._suspendSortingCount--;
			if ( this._suspendSortingCount <= 0 && this.SortRequired ) 
			{
				this.SortRequired = false;

				this.ReapplySortConditions();
			}
		}

		#endregion // ResumeSorting

		#region ShiftRegion

		internal ShiftAddressResult ShiftRegion(CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
		{
			Workbook workbook = this._owner.Workbook;

			WorksheetRegionAddress deletedRegionAddress = shiftOperation.RegionAddressBeforeShift;
			WorksheetRegionAddress existingAddress = this.RegionAddress;

			// Only a whole-row shift, a whole-column shift, or a shift whose source contains the
			// sort region affects the region.
			if ( deletedRegionAddress.IsFullColumnAddress( workbook ) == false &&
				deletedRegionAddress.IsFullRowAddress( workbook ) == false &&
				deletedRegionAddress.Contains( existingAddress ) == false )
			{
				return ShiftAddressResult.NoShiftResult;
			}

			WorksheetRegionAddress newAddress = existingAddress;
			bool updateRegionAddress = true;
			bool isSnapshotting = this._isSnapshottingRegion;

			// During a snapshot, a stored snapshot address is used as the result without being
			// shifted.
			if ( isSnapshotting )
			{
				if ( this._regionAddressSnaphot == null &&
					this._regionAddress == null )
				{
					return ShiftAddressResult.NoShiftResult;
				}

				if ( this._regionAddressSnaphot != null )
				{
					updateRegionAddress = false;
					newAddress = _regionAddressSnaphot.Value;
				}
			}
			else if ( this._regionAddress == null )
			{
				return ShiftAddressResult.NoShiftResult;
			}

			if (updateRegionAddress)
			{
				ShiftAddressResult shiftResult = shiftOperation.ShiftRegionAddress(ref newAddress, false);

				if (existingAddress == newAddress)
					return ShiftAddressResult.NoShiftResult;

				// Don't resize the region along the sort type dimension.
				//
				if (this.SortType == WorksheetSortType.Rows)
				{
					if (existingAddress.FirstColumnIndex < newAddress.FirstColumnIndex)
					{
						// If the old region was to the left of the deleted region, then the start remained unchanged.
						//
						newAddress = newAddress.WithFirstColumnIndex(Math.Max(existingAddress.FirstColumnIndex, shiftOperation.RegionAddressBeforeShift.FirstColumnIndex));
					}
				}
				else
				{
					if (existingAddress.FirstRowIndex < newAddress.FirstRowIndex)
					{
						// If the old region was above the deleted region, then the start remained unchanged.
						//
						newAddress = newAddress.WithFirstRowIndex(Math.Max(existingAddress.FirstRowIndex, shiftOperation.RegionAddressBeforeShift.FirstRowIndex));
					}
				}
			}

			if ( existingAddress == newAddress )
				return ShiftAddressResult.NoShiftResult;

			// A region with no width or no height left is cleared along with its conditions.
			bool clear = newAddress.Width < 1 || newAddress.Height < 1;

			if ( clear )
				this.ClearSortCriteria();
			else
				this.OnShiftRegion( newAddress, existingAddress, shiftOperation );

			// We do not want to fire property change notifications/tell the undo state about
			// the change since we're only modifying the "snapshot".
			//
			if ( isSnapshotting )
			{
				// During a snapshot only the field is written, so no notification or undo entry is
				// created.
				this._regionAddress = clear ? null : (WorksheetRegionAddress?)newAddress;
			}
			else
				this.RegionAddress = clear ? WorksheetRegionAddress.InvalidReference : newAddress;

			return ShiftAddressResult.DidShiftResult;
		}

		#endregion // ShiftRegion

		#region SnapshotRegionBegin / SnapshotRegionEnd

		internal void SnapshotRegionBegin( bool columns )
		{
			// Snapshots cannot nest; Begin must not be called again before End.
			Debug.Assert( this._isSnapshottingRegion == false );
			
			this._isSnapshottingRegion = true;
			this._regionAddressSnaphotBegin = this._regionAddress;
		}

		internal void SnapshotRegionEnd()
		{
			if ( this._isSnapshottingRegion == false )
				return;

			this._isSnapshottingRegion = false;

			// Set the snapshot address to the begin state. 
			this._regionAddressSnaphot = this._regionAddressSnaphotBegin;

			// Then set the snapshot through its change info to the
			// actual object model state.
			this.RegionAddressSnapshot = this.RegionAddress;

			this._regionAddressSnaphotBegin = null;
		}

		#endregion // SnapshotRegionBegin / SnapshotRegionEnd

		#region SuspendSorting



		internal void SuspendSorting()
		{
			this._suspendSortingCount++;
		}

		#endregion // SuspendSorting

		#region ClearSortCriteria
		/// <summary>
		/// Clear all of the sorting criteria from the SortConditions collection
		/// </summary>
		private void ClearSortCriteria()
		{
			this.SortConditions.Clear();
		}
		#endregion // ClearSortCriteria

		#region Private Methods

		#region GetFlag/SetFlag

		private bool GetFlag(WorksheetSortFlags flag)
		{
			return ( this._flags & flag ) == flag;
		}

		private bool SortRequired
		{
			get { return this.GetFlag( WorksheetSortFlags.SortRequired ); }
			set { this.SetFlag( WorksheetSortFlags.SortRequired, value ); }
		}

		private void SetFlag(WorksheetSortFlags flag, bool value)
		{
			if ( value )
			{
				this._flags |= flag;
			}
			else
			{
				// The flag is cleared through byte arithmetic, because C# has no complement
				// operator for enum values.
				this._flags = (WorksheetSortFlags)((byte)this._flags & ~(byte)flag);
			}
		}

		#endregion // GetFlag/SetFlag

		#region ValidateRelativeColumnIndex

		private void ValidateRelativeColumnIndex( int relativeColumnIndex )
		{
			if ( this._regionAddress == null )
				throw new InvalidOperationException( "No region specified." );
			
			// A relative column index must be in the range from 0 to the region width minus 1.
			if (relativeColumnIndex < 0 || relativeColumnIndex >= this._regionAddress.Value.Width)
				throw new ArgumentOutOfRangeException("relativeColumnIndex");
		}

		#endregion // ValidateRelativeColumnIndex

		#endregion // Private Methods

		#region Static

		#region CreateChangeInfo

		private static ChangeInfo CreateChangeInfo<TValue>(
			string name,
			ExcelChangeAction action,
			Func<WorksheetSortSettings, TValue> getter,
			Action<WorksheetSortSettings, TValue> setter,
			Action<WorksheetSortSettings, TValue> setterCore = null,
			bool isUndoable = true,
			bool isTransactional = false,
			WorksheetPermissions permissionsRequired = WorksheetPermissions.None)
		{
			return new ChangeInfo<WorksheetSortSettings, TValue>(name, action, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional, null, null);
		}

		private static ChangeInfo CreateChangeInfo<TContext, TValue>(
			string name,
			ExcelChangeAction action,
			Func<TContext, TValue> getter,
			Action<TContext, TValue> setter,
			Action<TContext, TValue> setterCore = null,
			bool isUndoable = true,
			bool isTransactional = false,
			WorksheetPermissions permissionsRequired = WorksheetPermissions.EditObjects | WorksheetPermissions.EditScenarios)
			where TContext : IChangeInfoContext
		{
			return new ChangeInfo<TContext, TValue>(name, action, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional, null, null);
		}

		#endregion // CreateChangeInfo

		#region CreateChangeInfos

		private static ChangeInfo[] CreateChangeInfos()
		{
			// The array size must equal NextID, and each slot must be filled at the index given by
			// its ID constant.
			var changeInfos = new ChangeInfo[3];

			ChangeInfo.PopulateArray(changeInfos, RegionID,
				WorksheetSortSettings.CreateChangeInfo(
					"RegionAddress",
					ExcelChangeAction.WorksheetRegionAddress,
					d => d.RegionAddress, (d, v) => d.RegionAddress = v, (d, v) => d.SetRegionAddressCore(v)));

			ChangeInfo.PopulateArray(changeInfos, RegionSnapshotID,
				WorksheetSortSettings.CreateChangeInfo(
					"RegionAddress",
					ExcelChangeAction.WorksheetRegionAddress,
					d => d.RegionAddressSnapshot, (d, v) => d.RegionAddressSnapshot = v, (d, v) => d.SetRegionAddressSnapshotCore(v)));

			ChangeInfo.PopulateArray(changeInfos, SortTypeID,
				WorksheetSortSettings.CreateChangeInfo(
					"SortType",
					ExcelChangeAction.WorksheetRegionAddress,
					d => d.SortType, (d, v) => d.SortType = v, (d, v) => d.SetSortTypeCore(v)));

			return changeInfos;
		}

		#endregion // CreateChangeInfos

		#endregion // Static

		#region ChangeInfos

		/// <summary>
		/// This static field depends on the ID constants below; because they are const values, they
		/// are available here despite being declared later in the file.
		/// </summary>
		private static readonly ChangeInfo[] _ChangeInfos = WorksheetSortSettings.CreateChangeInfos();

		// order of ids must match creation order starting with first as zero
		private const int RegionID = 0;
		private const int RegionSnapshotID = 1;
		private const int SortTypeID = 2;
		private const int NextID = 3;

		#endregion // ChangeInfos		

		#region IChangeInfoContext Members

		object IChangeInfoContext.Source
		{
			get { return this; }
		}

		#endregion // IChangeInfoContext Members

		#region IWorkbookProvider Members

		Workbook IWorkbookProvider.Workbook
		{
			get { return this._owner.Workbook; }
		}

		#endregion IWorkbookProvider

		#region ISheetProvider Members

		Sheet ISheetProvider.Sheet
		{
			get { return this._owner; }
		}

		#endregion ISheetProvider
	}
	#endregion // WorksheetSortSettings Class
}
