/*
 * Supplies the font name handling for FontRecordSerializerBase: names are written and measured as
 * ANSI strings.
 */
using System;
using System.IO;
 

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class FontRecordSerializer: FontRecordSerializerBase
    {
		public	FontRecordSerializer(){}
        protected override void WriteFontName(System.IO.BinaryWriter bw, string fontStyle)
        {
            Utility.WriteAnsiString(bw, fontStyle);
        }
                
        protected override int GetFontNameLength(string fontStyle)
        {
            return Utility.AnsiCountBytes(fontStyle);
        }

        /// <summary>
        /// Reading a font name through this class always throws NotSupportedException.
        /// </summary>
        protected override string ReadFontName(BinaryReader br)
        {
            throw new NotSupportedException();
        }
    }

}
