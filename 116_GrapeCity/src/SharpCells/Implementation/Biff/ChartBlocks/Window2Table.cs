using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.SharpCells.Implementation.Biff;
using GrapeCity.SharpCells.Implementation.Biff.Biff8;
using GrapeCity.SharpCells.Implementation.Biff.ChartBlocks;
using GrapeCity.SharpCells.Implementation.Formulas;

namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks {
	/// <summary>
	/// Reads and writes runs of consecutive Window2 records, each optionally followed by an Scl
	/// zoom record.
	/// </summary>
	internal class Window2Table {
		/// <summary>
		/// Writes collection with Window2 records
		/// </summary>
		/// <param name="windows">Windows collection</param>
		/// <param name="bw">Output stream</param>
		public static void Write( IList<Window2Data> windows, BinaryWriter bw ) {
			for ( int i = 0; i < windows.Count; i++ )
				WriteRow( windows[i], bw );
		}

		#region WriteRow
		/// <summary>
		/// Writes Window2 record
		/// </summary>
		/// <param name="window">Window record</param>
		/// <param name="bw">Output stream</param>
		private static void WriteRow( Window2Data window, BinaryWriter bw ) {
			// Fixed 0x12-byte body: flags (2), top row (2), left column (2), header color (4 if
			// HeaderColorIndex is 32-bit), two zooms (2 each), reserved (4).
			bw.Write( (UInt16)RecordId.Window2 );
			bw.Write( (Int16)0x12 );

			// Bit positions here must match the masks in ReadRow, or flags will not survive a
			// round trip.
			UInt16 flagsData = 0;
			if ( window.DisplayFormulas )
				flagsData |= 1;
			if ( window.DisplayGridlines )
				flagsData |= 2;
			if ( window.DisplayHeadings )
				flagsData |= 4;
			if ( window.FreezePanes )
				flagsData |= 8;
			if ( window.DisplayZeros )
				flagsData |= 0x10;
			if ( window.HeadersColorNotDefault )
				flagsData |= 0x20;
			if ( window.Arabic )
				flagsData |= 0x40;
			if ( window.DisplayGuts )
				flagsData |= 0x80;
			if ( window.FrozenNoSplit )
				flagsData |= 0x100;
			if ( window.Selected )
				flagsData |= 0x200;
			if ( window.Paged )
				flagsData |= 0x400;
			if ( window.SavedInPageBreakPreview )
				flagsData |= 0x800;
			bw.Write( flagsData );
			// Row and column are truncated to 16 bits, so values above 32767 wrap to negative.
			bw.Write( (Int16)window.TopVisibleRow );
			bw.Write( (Int16)window.LeftVisibleColumn );
			bw.Write( window.HeaderColorIndex );
			bw.Write( (Int16)window.ZoomInPageBreakPreview );
			bw.Write( (Int16)window.ZoomInNormalView );
			bw.Write( (Int32)0 );

			// Only the zoom of the view the sheet was saved in gets an Scl record; a zero
			// normal-view zoom writes none.
			if ( window.SavedInPageBreakPreview ) {
				SclProcessor.WriteItem( window.ZoomInPageBreakPreview, bw );
			}
			else {
				if ( window.ZoomInNormalView != 0 )
					SclProcessor.WriteItem( window.ZoomInNormalView, bw );
			}
		}
		#endregion //WriteRow
		
		/// <summary>
		/// Reads Window2 records, while they are available and fill the Windows collection.
		/// Read method stopped after first record, that isn't Window2, and returns previous position.
		/// </summary>
		/// <param name="windowsCollection">Colling for Window2 records</param>
		/// <param name="br">Input data stream</param>
		public static void Read( IList<Window2Data> windowsCollection, BinaryReader br ) {
			// Read all Window2 records while they're present
            
			for ( RecordId recordId = RecordId.Window2; recordId == RecordId.Window2;
				recordId = (RecordId)br.ReadUInt16() ) {
				// The loop reads the next id after each row, so it always consumes one id past the
				// last Window2; the caller must already have read the first Window2 id.
				windowsCollection.Add( ReadRow( br ) );
			}
			// Rewinds over the non-Window2 id so the next reader sees it.
			br.BaseStream.Position -= 2;// Return to end of previous block
		}

		
		#region ReadRow
		/// <summary>
		/// Expects the stream at the size field, just after the record id.
		/// </summary>
		private static Window2Data ReadRow( BinaryReader br ) {
			UInt16 size = br.ReadUInt16();
			Window2Data tmpWnd = new Window2Data();
			UInt16 flags = br.ReadUInt16();
			tmpWnd.DisplayFormulas = ( flags & 1 ) != 0;
			tmpWnd.DisplayGridlines = ( flags & 2 ) != 0;
			tmpWnd.DisplayHeadings = ( flags & 4 ) != 0;
			tmpWnd.FreezePanes = ( flags & 8 ) != 0;
			tmpWnd.DisplayZeros = ( flags & 0x10 ) != 0;
			tmpWnd.HeadersColorNotDefault = ( flags & 0x20 ) != 0;
			tmpWnd.Arabic = ( flags & 0x40 ) != 0;
			tmpWnd.DisplayGuts = ( flags & 0x80 ) != 0;
			tmpWnd.FrozenNoSplit = ( flags & 0x100 ) != 0;
			tmpWnd.Selected = ( flags & 0x200 ) != 0;
			tmpWnd.Paged = ( flags & 0x400 ) != 0;
			tmpWnd.SavedInPageBreakPreview = ( flags & 0x800 ) != 0;

			// Skips the rest of the body using the declared size, so the fixed fields written
			// above are not parsed back here.
			br.ReadBytes( size - 2 );

			// Peeks at the next id; a following Scl record (0xA0) carries the zoom for whichever
			// view the flags say was saved.
			if ( (Int16)br.ReadUInt16() == 0xA0 ) {
				if (tmpWnd.SavedInPageBreakPreview)
					tmpWnd.ZoomInPageBreakPreview = SclProcessor.ReadItem( br );
				else
					tmpWnd.ZoomInNormalView = SclProcessor.ReadItem( br );
			}
			else {// Return to start position
				// Not an Scl record, so the peeked id is left for Read to see.
				br.BaseStream.Position -= 2;
			}


			return tmpWnd;
		}
		#endregion //ReadRow
	}
}
