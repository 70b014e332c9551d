/*
 * Moves a number format string between the format record and the workbook's number format table,
 * keyed by a 16-bit index. The base class handles the record layout and table access. The ANSI
 * subclass supplies the string encoding and its byte count.
 */
using System;
using System.Linq;
using GrapeCity.SharpCells.Implementation.Biff;
using GrapeCity.SharpCells.Implementation;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class AnsiNumberFormatRecord : NumberFormatRecordBase
    {
        protected override void WriteFormatString( BinaryWriter bw, string str )
        {
            BiffCodec.WriteN1AnsiString( bw, str );
        }

        protected override string ReadFormatString( BinaryReader br )
        {
            return BiffCodec.ReadN1AnsiString( br );
        }

        protected override int GetFormatByteCount( string str )
        {
            // One byte is added to the ANSI byte count of the text, and Write adds 2 more for the
            // index, so a 4-byte format gives a record length of 7.
            return BiffCodec.AnsiCountBytes( str ) + 1;
        }
    }

    abstract class NumberFormatRecordBase : BiffRecord
    {
        protected abstract void WriteFormatString( BinaryWriter bw, string str );
        protected abstract string ReadFormatString( BinaryReader br );
        protected abstract int GetFormatByteCount( string str );

        public NumberFormatRecordBase ()
            : base( RecordId.Format )
        {
        }

        public override void Read( SerializationManager manager, Context context )
        {
            BinaryReader br = manager.BinaryReader;
            WorkbookContext ctx = (WorkbookContext)context;

            // The record length is skipped; the string reader consumes the text on its own.
            br.ReadUInt16();
            Int16 index = br.ReadInt16();
            string format = this.ReadFormatString( br );


            // The format is registered under the index read from the record, not under the next
            // free slot.
            ctx.Workbook.NumberFormatTable.CreateReserveNumberFormat( format, index );
        }

        public override void Write( SerializationManager manager, Context context )
        {
            BinaryWriter bw = manager.BinaryWriter;
            bw.Write( this.Id );
            WorkbookIndexContext ctx = (WorkbookIndexContext)context;
            string format = ctx.Workbook.NumberFormatTable[ctx.Index].Format;
            bw.Write( (UInt16)( 2 + this.GetFormatByteCount( format ) ) );
            // The context's index is written as the record's format index and is truncated to 16
            // bits.
            bw.Write( (UInt16)ctx.Index );
            this.WriteFormatString( bw, format );
        }
    }
}
