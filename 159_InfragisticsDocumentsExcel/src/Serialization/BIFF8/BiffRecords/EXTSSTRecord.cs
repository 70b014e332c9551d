namespace Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords
{
	using System;

	/// <summary>
	/// Defines a record in a biff8 file.
	/// </summary>
	internal class EXTSSTRecord : Biff8RecordBase
	{
		#region Constants

		private const ushort BucketSize = 8;

		#endregion Constants

		#region Methods

		#region Public Methods

		/// <summary>
		/// Loads the record into the specified workbook's load manager.
		/// </summary>
		/// <param name="loadManager">The load manager.</param>
		public override void Load( WorkbookLoadManagerExcel2003 loadManager )
		{
			// When the string table was deferred, this record is revisited later from its saved
			// start position.
			if ( loadManager.DeferredSstRecordPosition.HasValue )
			{
				// Save the position of this record and skip over it
				loadManager.DeferredExtSstRecordPosition = loadManager.CurrentRecordStream.GetStartOfRecord();
				return;
			}

			ushort extSstBucketSize = loadManager.CurrentRecordStream.ReadUInt16( );
			// A bucket size of zero would divide by zero below, so the body is skipped.
			if ( extSstBucketSize == 0 )
				return;

			int sstSize = loadManager.SharedStringTable.Count;
			if ( sstSize > 0 )
			{
				// One entry per bucket, rounding up: 20 strings in buckets of 8 give 3 entries.
				int extSstHeaderCount = ( sstSize - 1 ) / extSstBucketSize + 1;
				for ( int i = 0; i < extSstHeaderCount; i++ )
				{
					// Stops early when the record is shorter than the expected entry count.
					if ( loadManager.CurrentRecordStream.Position == loadManager.CurrentRecordStream.Length )
						break;

					loadManager.CurrentRecordStream.ReadUInt32( ); // Absolute position
					loadManager.CurrentRecordStream.ReadUInt16( ); // Offset in the SST record
					loadManager.CurrentRecordStream.ReadUInt16( ); // Unused
				}
			}

		}

		/// <summary>
		/// Saves the record into the workbook's save manager.
		/// </summary>
		/// <param name="saveManager">The workbook's save manager.</param>
		public override void Save( WorkbookSaveManagerExcel2003 saveManager )
		{
			// The saved bucket size must match the spacing used to build the entries.
			saveManager.CurrentRecordStream.Write( BucketSize );
			if ( saveManager.TotalSharedStringCount > 0 )
			{
				for ( int i = 0; i < saveManager.ExtSstData.Count; i++ )
				{
					WorkbookSaveManagerExcel2003.ExtSstItem extSstItem = saveManager.ExtSstData[ i ];
					saveManager.CurrentRecordStream.Write( (uint)extSstItem.AbsolutePosition );
					saveManager.CurrentRecordStream.Write( (ushort)extSstItem.OffsetInRecordBlock );
					saveManager.CurrentRecordStream.Write( (ushort)0 );
				}
			}
		}
		#endregion // Public Methods

		#endregion Methods

		#region Properties

		#region Public Properties

		/// <summary>
		/// Gets the type of this record.
		/// </summary>
		public override BIFF8RecordType Type
		{
			get { return BIFF8RecordType.EXTSST; }
		}
		#endregion // Public Properties

		#endregion Properties
	}
}
