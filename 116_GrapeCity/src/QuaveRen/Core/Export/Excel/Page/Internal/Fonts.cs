/*
 * Converts a font entry between the binary font record and the workbook's font table. Read takes
 * the fixed fields, builds a FontData, adds it to the table and advances the shared index. Write
 * takes the font at the context's index and emits the same field layout. Subclasses supply only
 * the name's string encoding and byte count; the ANSI subclass can write names but cannot read
 * them.
 */
using System;
using System.Drawing;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.FontTable;
using GrapeCity.SharpCells.Implementation.Biff;
using System.IO;
using GrapeCity.SharpCells.Implementation.Formulas;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	class AnsiFontRecord : FontRecordBase
	{
		protected override void WriteString( BinaryWriter bw, string str )
		{
			BiffCodec.WriteAnsiString( bw, str );
		}

		protected override int CountString( string str )
		{
			return BiffCodec.AnsiCountBytes( str );
		}

		/// <summary>
		/// Reading through this class throws once Read reaches the name, after the fixed fields
		/// have already been consumed.
		/// </summary>
		protected override string ReadFontName( BinaryReader br )
		{
			throw new NotSupportedException();
		}
	}

    abstract class FontRecordBase : BiffRecord
    {
        protected const short boldnessBold = 700;
        protected const short boldnessNormal = 400;
        protected abstract void WriteString( BinaryWriter bw, string str );
        protected abstract int CountString( string str );
        protected abstract string ReadFontName( BinaryReader br );

        public FontRecordBase ()
            : base( RecordId.Font )
        {
        }

        public override void Read( SerializationManager manager, Context context )
        {
            WorkbookIndexContext bctx = (WorkbookIndexContext)context;
            BinaryReader br = manager.BinaryReader;

            // The leading 16-bit value is the record length; it is skipped because every field is
            // read in sequence and the subclass reads the name itself.
            br.ReadUInt16();
            Int16 height = br.ReadInt16();
            // Height is in twentieths of a point and is divided with integer division, so 230
            // gives 11 and the half point is dropped.
            int size = (int)( height / 20 );
            Int16 grbit = br.ReadInt16();
            int colorIndex = ColorIndexConverter.TransformIndexFromBiff( br.ReadInt16() );
            int boldness = br.ReadUInt16();
            // Only a weight of exactly 700 counts as bold; a value such as 600 or 800 reads as not
            // bold.
            bool bold = boldness == boldnessBold;
            short sss = br.ReadInt16();
            // A value of 2 means subscript and 1 means superscript; any other value sets neither.
            bool subScript = sss == 2;
            bool superScript = sss == 1;
            UnderlineStyle underline = (UnderlineStyle)br.ReadByte();
            br.ReadByte();
            br.ReadByte();
            br.ReadByte();
            string fontName = ReadFontName( br );

            bool italic = ( grbit & (Int16)FontAttributes.Italic ) != 0;
            bool strikeOut = ( grbit & (Int16)FontAttributes.Strikeout ) != 0;

            FontData fd = new FontData( Background.Automatic, bold, colorIndex, fontName, italic, false, false, size, strikeOut, subScript, superScript, underline );
            bctx.Workbook.FontTable.CreateFont( fd );

            // The index counts the fonts read; when the increment reaches 4 it is bumped again to
            // 5, so index 4 is never given to a font read here.
            bctx.Index++;

            if ( bctx.Index == 4 )
                bctx.Index++;
        }

        public override void Write( SerializationManager manager, Context context )
        {
            BinaryWriter bw = manager.BinaryWriter;
            bw.Write( this.Id );
            WorkbookIndexContext ac = (WorkbookIndexContext)context;
            Font2 font = ac.Workbook.FontTable[ac.Index];

            // The length covers the 14 bytes of fixed fields that follow the length, plus the
            // encoded bytes of the name.
            bw.Write( (UInt16)( 14 + CountString( font.FontStyle ) ) );
            // Size is stored in twentieths of a point, so 10.5 is written as 210.
            bw.Write( (UInt16)( font.Size * (double)20 ) );
            FontAttributes attr = 0;
            if ( (bool)font.Italic )
                attr |= FontAttributes.Italic;
            if ( (bool)font.OutlineFont )
                attr |= FontAttributes.Outline;
            if ( (bool)font.Shadow )
                attr |= FontAttributes.Shadow;
            if ( (bool)font.Strikethrough )
                attr |= FontAttributes.Strikeout;
            bw.Write( (UInt16)attr );

            bw.Write( ColorIndexConverter.TransformIndexToBiff( font.ColorIndex ) );
            if ( (bool)font.Bold )
                bw.Write( (UInt16)boldnessBold );
            else
                bw.Write( (UInt16)boldnessNormal );

            // Subscript adds 2 and superscript adds 1, so a font with both flags set writes 3.
            UInt16 sss = 0;
            if ( (bool)font.Subscript )
                sss += 2;
            if ( (bool)font.Superscript )
                sss++;

            bw.Write( (UInt16)sss );
            bw.Write( (byte)font.Underline );
            bw.Write( this.GetFontReserved1( font ) );
            bw.Write( this.GetFontReserved2( font ) );
            bw.Write( (byte)0 );
            // The text written as the name is the font's FontStyle value.
            WriteString( bw, font.FontStyle );
        }

        /// <summary>
        /// Both reserved bytes are written as 0 whatever the font holds.
        /// </summary>
        protected byte GetFontReserved1 ( Font2 data )
        {
            return 0;
        }

        protected byte GetFontReserved2 ( Font2 data )
        {
            return 0;
        }
    }
}
