/*
 * Reads and writes the workbook's font records, turning each one into a FontTable entry and back,
 * while subclasses decide how the font name is read, written and sized. Read walks the fixed
 * fields in stream order after the record length, registers the font and advances the shared
 * context index. Write looks up the font at that same index and emits the fixed 14 bytes followed
 * by the name.
 */
using System;
using GrapeCity.SharpCells.Implementation.Formulas;
using GrapeCity.SharpCells.Implementation.Charts;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	/// <summary>
	/// Summary description for FontRecordSerializer.
	/// </summary>
	internal abstract class FontRecordSerializerBase : RecordSerializer
	{
		/// <summary>
		/// Only a stored weight of exactly 700 reads back as bold; any other weight, such as 600,
		/// reads as normal.
		/// </summary>
		protected const short boldnessBold = 700;
		protected const short boldnessNormal = 400;

		protected abstract void WriteFontName(System.IO.BinaryWriter bw, string fontStyle);
		protected abstract int GetFontNameLength(string fontStyle);
		protected abstract string ReadFontName(System.IO.BinaryReader br);

		public FontRecordSerializerBase() : base(RecordId.Font)
		{
		}

		public override void Read(SerializationManager manager, Context context)
		{
			System.IO.BinaryReader br = manager.BinaryReader;

			WorkbookIndexedItemContext c = (WorkbookIndexedItemContext) context;

			br.ReadInt16();
			int size = br.ReadInt16();
			// Heights are stored in twentieths of a point, so 240 becomes 12; integer division
			// drops any fraction, so 230 becomes 11.
			size = size / 20;
			short attr = br.ReadInt16();
			int colorIndex = Colors.TransformIndexFromBiff(br.ReadInt16());
			bool bold = br.ReadInt16() == boldnessBold;
			short sups = br.ReadInt16();
			bool extype = (sups == 2) ;
			bool exsub = (sups == 1);
			UnderlineStyle und = (UnderlineStyle) br.ReadByte();

			br.ReadByte(); //These members are not used in .NET
			br.ReadByte(); //
			br.ReadByte(); //

			string fontName = ReadFontName(br);


			// Only these two attribute bits are inspected; FontData receives false for its two
			// other flags.
			bool italic = (attr & 0x0002) != 0;
			bool strikethrough = (attr & 0x0008) != 0;
			

			FontTable.FontData f = new FontTable.FontData(Background.Automatic, bold, colorIndex, fontName, italic, false, false, size, strikethrough, extype, exsub, und);
			c.Workbook.FontTable.CreateFont(f);
			c.Index++;

			// Index 4 is skipped, so the fifth font read is numbered 5.
			if(c.Index == 4)
			{
				 c.Index++;
			}
		}

		public override void Write(SerializationManager manager, Context context)
		{
			System.IO.BinaryWriter bw = manager.BinaryWriter;

			bw.Write(Id);

			WorkbookIndexedItemContext c = (WorkbookIndexedItemContext) context;
			Font factFont = c.Workbook.FontTable[c.Index];
			string name = factFont.FontStyle;
			

			// The 14 fixed bytes are height, attributes, colour, weight and escapement (2 bytes
			// each), then underline, family, charset and a zero byte (1 byte each).
			bw.Write((short)(14 + GetFontNameLength(factFont.FontStyle)));

			bw.Write((short)(factFont.Size*20));

			FontAttributes fa = 0;

			if ((bool)factFont.Italic)
				fa |= FontAttributes.Italic;
			if ((bool)factFont.OutlineFont)
				fa |= FontAttributes.Outline;
			if ((bool)factFont.Shadow)
				fa |= FontAttributes.Shadow;

			if ((bool)factFont.Strikethrough)
				fa |= FontAttributes.Strikeout;

			bw.Write((short)fa);
			bw.Write(Colors.TransformIndexToBiff(factFont.ColorIndex));
			if((bool)factFont.Bold)
				bw.Write(boldnessBold);
			else
				bw.Write(boldnessNormal);

			// Subscript adds 2 and superscript adds 1, so a font marked as both writes 3, which
			// Read matches against neither 2 nor 1.
			short sub = 0;
			if((bool)factFont.Subscript)
				sub +=2;
			if((bool)factFont.Superscript)
				sub += 1;
			bw.Write(sub);

			bw.Write((byte)factFont.Underline);
			bw.Write(WinApiFontFamily(factFont));
			bw.Write(WinApiCharset(factFont));
			bw.Write((byte)0);

			WriteFontName(bw, factFont.FontStyle);
		}
		protected byte WinApiFontFamily(Font font)
		{
			return 0;
		}

		protected byte WinApiCharset(Font font)
		{
			return 0;
		}
	}
}
