/*
 * Writes and reads the BOF and BoundSheet records of a BIFF8 workbook.
 * BoundSheetRecordSerializer.Write emits each sheet entry with a zeroed four-byte offset. It
 * stores where that offset sits in BoundSheetPositions, under the sheet index. When
 * BofRecordSerializer.Write later starts that sheet in a SheetContext, it seeks back to the stored
 * spot, writes the sheet's stream position there and returns. So every BoundSheet entry must be
 * written before its sheet's BOF. On reading, BoundSheet entries create chart or worksheet data
 * and keep the raw offset in SheetPositions, while BOF bodies are skipped.
 */
using System.IO;
using System;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Formulas;
using GrapeCity.SharpCells.Implementation.Biff.ChartBlocks;

namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
	#region Biff8

	/// <summary>
	/// Serializer for Biff8 version of Bof record.
	/// </summary>
    internal class BofRecordSerializer : RecordSerializer {
        /// <summary>
        /// Body length written after the record id. It equals the bytes that follow: version, type,
        /// build and year at two bytes each, plus two four-byte values, 2+2+2+2+4+4 = 16.
        /// </summary>
        private const short size = 16;
        private const short version = 0x600;
        private const short build = 0xDBB;
        private const short year = 0x7CC;
        private const int history = 0xC0C1;
        private const int lowest = 0x306;

        #region constructors
        public BofRecordSerializer()
            : base( RecordId.BofBiff8 ) {
        }
        #endregion

        #region methods
        /// <summary>
        /// Reads the body length into a local that hides the constant, then discards that many
        /// bytes, so nothing from the BOF body is kept.
        /// </summary>
        public override void Read( SerializationManager manager, Context context ) {
            BinaryReader br = manager.BinaryReader;

            Int16 size = br.ReadInt16();
            for ( int i = 0; i < size; i++ ) {
                br.ReadByte();
            }
        }

        public override void Write( SerializationManager manager,Context context ) {
            bool isSheetContext = context is SheetContext;
            BinaryWriter bw = manager.BinaryWriter;

            // for sheets only
            if ( isSheetContext )
            {
                // Captured before any BOF byte is written, so it is the absolute offset at which
                // this sheet's BOF begins.
                Int64 pos = bw.BaseStream.Position;
                SheetContext tempContext = (SheetContext)context;
                // Jumps to the four-byte slot that BoundSheetRecordSerializer.Write left zeroed
                // for this SheetIndex; that slot must already be recorded.
                bw.Seek( (Int32)(Int64)tempContext.BoundSheetPositions[tempContext.SheetIndex], SeekOrigin.Begin );
                // sheet absolute position
                bw.Write( (Int32)pos );
                // Returns to the captured offset so the BOF goes where the sheet starts, not over
                // the BoundSheet entry.
                bw.Seek( (Int32)pos, SeekOrigin.Begin );
            }

            bw.Write( Id );
            bw.Write( size );
            // 0x600 is a biff8 version version
            bw.Write( version );

            // Sheets of Worksheet type get 0x10, any other sheet type gets 0x20, and a non-sheet
            // context gets 5.
            if ( isSheetContext ) {
                if ( ( (SheetContext)context ).Sheet.Type == SheetType.Worksheet )
                    bw.Write( (Int16)0x10 );//Type
                else
                    bw.Write( (Int16)0x20 );//Type
            }
            else {
                bw.Write( (Int16)5 );//Type
            }

            bw.Write( build );		//Build
            bw.Write( year );		//Build year
            bw.Write( history );
            bw.Write( lowest ); // lowest version of Excel that can open document
        }

        #endregion
    }

	/// <summary>
	/// Serializer for Biff8 version of BoundSheet record.
	/// </summary>
	internal class BoundSheetRecordSerializer : RecordSerializer
	{
		#region constructors
		public BoundSheetRecordSerializer() : base( RecordId.BoundSheet )
		{
		}
		#endregion

		#region methods
        /// <summary>
        /// Parses one sheet entry: a length that is skipped, the four-byte stream offset, a
        /// visibility byte, a type byte and the name.
        /// </summary>
        public override void Read( SerializationManager manager, Context context ) {
            WorkbookContext tempContext = (WorkbookContext)context;
            BinaryReader sr = manager.BinaryReader;

            // skip size
            sr.ReadInt16();
            UInt32 pos = sr.ReadUInt32();
            byte visibility = sr.ReadByte();
            byte sheetType = sr.ReadByte();
            string name = Utility.ReadN1UnicodeString( sr );

            SheetData dt = null;
            // Type 2 adds a chart and type 0 a worksheet; the sheet is added to the workbook
            // before its name and visibility are set.
            if ( sheetType == 2 ) {
                dt = tempContext.Workbook.AddChart();
            }

            if ( sheetType == 0 ) {
                dt = tempContext.Workbook.AddWorksheet();
            }
            dt.Name = name;
            // Visibility 1 maps to hidden, 2 to very hidden, and any other value to visible.
            if ( visibility == 1 ) {
                dt.visible = SheetVisibility.SheetHidden;
            }
            else if ( visibility == 2 ) {
                dt.visible = SheetVisibility.SheetVeryHidden;
            }
            else {
                dt.visible = SheetVisibility.SheetVisible;
            }
            // The raw offset is stored as read, keyed by the new sheet's CodeName rather than by
            // its index.
            tempContext.SheetPositions.Add( dt.CodeName, pos );
        }

        public override void Write( SerializationManager manager, Context context ) {
            WorkbookIndexedItemContext tempContext = (WorkbookIndexedItemContext)context;
            SheetData worksheet = tempContext.Workbook.Sheets[tempContext.Index];

            manager.BinaryWriter.Write( Id );
            // The label remembers the two-byte length slot written next, so WriteInt16 at the end
            // can fill it once the name is out.
            Label sheetStartPosLabel = new Label( manager.BinaryWriter.BaseStream.Position );
            manager.BinaryWriter.Write( (Int16)0 );
            // Records where the zero offset placeholder sits, keyed by sheet index, so
            // BofRecordSerializer.Write can patch it.
            tempContext.BoundSheetPositions.Add( tempContext.Index, manager.BinaryWriter.BaseStream.Position );
            manager.BinaryWriter.Write( (Int32)0 );

            // Worksheets and unlisted types keep 0, a chart sets 2 and an Excel 4 macro sheet sets
            // 1; XOR on zero acts as a plain set.
            byte grbit = 0;
            switch ( worksheet.Type ) {
                case SheetType.Chart:
                    grbit ^= 0x2;
                    break;
                case SheetType.Excel4MacroSheet:
                    grbit ^= 0x1;
                    break;
            }

            // Visible and any unlisted value write 0; this is the inverse of the mapping in Read.
            byte outVis = 0x0;
            switch ( worksheet.Visible ) {
                case SheetVisibility.SheetHidden:
                    outVis = 1;
                    break;
                case SheetVisibility.SheetVeryHidden:
                    outVis = 2;
                    break;
            }
            manager.BinaryWriter.Write( outVis ); // Visibility
            manager.BinaryWriter.Write( grbit ); // Flags
            Utility.WriteN1UnicodeString( manager.BinaryWriter, worksheet.Name );
            sheetStartPosLabel.WriteInt16( manager.BinaryWriter );
        }
		#endregion
	}
	#endregion
}
