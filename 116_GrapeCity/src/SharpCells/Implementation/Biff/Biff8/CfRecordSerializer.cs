/*
 * Writes and reads one conditional formatting rule of a worksheet. Write lays out the type and
 * operator bytes and two formula length placeholders. Next comes a flags word that decides which
 * formatting blocks follow: the font block always, borders and pattern only when some value is
 * non-zero. Then it writes the two formulas, patching each length and finally the record length.
 * Read works in another order: it jumps to the end of the body to parse the formulas, goes back to
 * parse the formatting, then leaves the stream after the formulas. The block order (font, border,
 * pattern) and flag bits 26, 28 and 29 must agree between WriteFlags and ReadFormatting.
 */
using System;
using GrapeCity.SharpCells.Implementation.Formulas;
using System.IO;
using GrapeCity.SharpCells.Implementation.Biff.Biff8;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
	/// <summary>
	/// Serializer for Cf record.
	/// </summary>
	internal class CfRecordSerializer : RecordSerializer
	{
		#region constructors
		public CfRecordSerializer()
			: base( RecordId.CF )
		{
		}
		#endregion

		#region methods

		public override void Write( SerializationManager manager, Context context )
		{
			FormatConditionContext tempContext = (FormatConditionContext)context;

			// The rule is picked in two steps: ConditionIndex chooses the FormatConditions group
			// in the worksheet list, and Index chooses the rule inside it.
			FormatCondition fc = (FormatCondition)( tempContext.Worksheet.FormatConditions[tempContext.ConditionIndex] as FormatConditions ).Conditions[tempContext.Index];

			BinaryWriter bw = manager.BinaryWriter;

			bw.Write( Id );
			Label size = new Label( bw.BaseStream.Position );
			bw.Write( (UInt16)0 );

			bw.Write( (Byte)fc.Type );
			bw.Write( (Byte)fc.CondOperator );

			// Both formula lengths start as zero and are patched after the formulas, which come
			// after the formatting blocks.
			ModifyedLabel formula1iSizePos = new ModifyedLabel( bw.BaseStream.Position );
			bw.Write( (UInt16)0 );
			ModifyedLabel formula2iSizePos = new ModifyedLabel( bw.BaseStream.Position );
			bw.Write( (UInt16)0 );

			WriteFormatting( bw, fc );

			// CountPosition marks the first formula byte, so WriteInt16 can store the number of
			// bytes written since then into the placeholder.
			formula1iSizePos.CountPosition = bw.BaseStream.Position;
			this.WriteFormula( fc.Formula1, manager );
			formula1iSizePos.WriteInt16( bw );

			formula2iSizePos.CountPosition = bw.BaseStream.Position;
			this.WriteFormula( fc.Formula2, manager );
			formula2iSizePos.WriteInt16( bw );

			// Patched last so the record length includes both formulas.
			size.WriteInt16( bw );
		}

		private void WriteFormula( Formula formula, SerializationManager manager )
		{
			FormulaFormatter ff = new FormulaFormatter();
			ff.Write( manager, formula );			
		}

		/// <summary>
		/// Writes the flags, then a zero UInt16 that ReadFormatting skips, then only the blocks the
		/// flags announce, always in the order font, border, pattern.
		/// </summary>
		private void WriteFormatting( BinaryWriter bw, FormatCondition fc )
		{
			bool isBorderBlock;
			bool isFontBlock;
			bool isPatternBlock;

			this.WriteFlags( bw, fc, out isBorderBlock, out isPatternBlock, out isFontBlock );

			bw.Write( (UInt16)0 );

			if ( isFontBlock ) {
				this.WriteFontBlock( bw, fc );
			}

			if ( isBorderBlock ) {
				this.WriteBorderBlock( bw, fc );
			}

			if ( isPatternBlock ) {
				this.WritePatternBlock( bw, fc );
			}
		}

		private void WriteFontBlock( BinaryWriter bw, FormatCondition fc )
		{
			// The first 64 bytes of the font block stay zero; ReadFontBlock skips them.
			byte[] unused = new byte[64];
			bw.Write( unused );

			// All ones in the size slot reads back as -1, which ReadFontBlock treats as no size,
			// leaving Font.Size unchanged.
			bw.Write( UInt32.MaxValue );

			// Bit 0x02 carries italic and bit 0x80 cancellation; ReadFontBlock tests the same
			// bits.
			UInt32 fdata = 0;
			// Save italic
			if ( fc.Font.Italic )
				fdata |= 0x02;
			// Save Cancellation
			if ( fc.Font.Cancellation )
				fdata |= 0x80;

			bw.Write( fdata );
			bw.Write( (UInt16)fc.Font.Weight );
			bw.Write( (UInt16)fc.Font.Escapement );
			bw.Write( (Byte)fc.Font.Underline );

			bw.Write( new byte[] { 0, 0, 0 } );// неизвестные поля 3 байта
			bw.Write( (UInt32)fc.Font.ColorIndex );

			// The 34 bytes from here to the end (4+4+4+4+16+2) are what ReadFontBlock skips after
			// the color index. This keeps the block at 118 bytes in both directions.
			bw.Write( new byte[] { 0, 0, 0, 0 } );// неизвестные поля 4 байта

			bw.Write( (UInt32)0x18 );

			bw.Write( (UInt32)0x00000000 );
			bw.Write( (UInt32)0x00000000 );
			bw.Write( new byte[] { 
								   0x00,	0x00,	0x00,	0x00,	0x00,	0x00,	0x00,	0x00,	0x00,	0x00,	0x00,	0x00,	0x00,	0x00,	0x00,	0x00 } );
			bw.Write( (UInt16)0x01 );
		}

		private void WriteBorderBlock( BinaryWriter bw, FormatCondition fc )
		{
			// Packs four 4-bit styles into a UInt16: side 2 in bits 0-3, side 3 in 4-7, side 0 in
			// 8-11, side 1 in 12-15. For example, styles 1, 2, 3, 4 for sides 2, 3, 0, 1 give
			// 0x4321.
			UInt32 data = 0;

			data |= (UInt32)fc.Borders.BorderStyles[2];
			data |= (UInt32)fc.Borders.BorderStyles[3] << 4;
			data |= (UInt32)fc.Borders.BorderStyles[0] << 8;
			data |= (UInt32)fc.Borders.BorderStyles[1] << 12;

			bw.Write( (UInt16)data );

			// Colors take seven bits each, at bit offsets 0, 7, 16 and 23 for sides 2, 3, 0 and 1,
			// matching the masks in ReadBorderBlock.
			data = 0;

			data |= (UInt16)Colors.TransformIndexToBiff( fc.Borders.BorderColors[2] );
			data |= (UInt32)( Colors.TransformIndexToBiff( fc.Borders.BorderColors[3] ) << 7 );
			data |= (UInt32)( Colors.TransformIndexToBiff( fc.Borders.BorderColors[0] ) << 16 );
			data |= (UInt32)( Colors.TransformIndexToBiff( fc.Borders.BorderColors[1] ) << 23 );

			bw.Write( data );
			bw.Write( (UInt16)0 );// reserved value
		}

		private void WritePatternBlock( BinaryWriter bw, FormatCondition fc )
		{
			// The pattern goes into the top six bits of the UInt16, so pattern 1 gives 0x0400;
			// ReadPatternBlock undoes this with mask 0xFC00.
			UInt32 tmp = (UInt32)fc.Interior.Pattern << 10;
			bw.Write( (UInt16)tmp );

			// Pattern color fills bits 0-6 and background color bits 7-13; ReadPatternBlock splits
			// them with masks 127 and 0x3F80.
			Int32 data = Colors.TransformIndexToBiff( fc.Interior.PatternColorIndex );
			data |= Colors.TransformIndexToBiff( fc.Interior.ColorIndex ) << 7;

			bw.Write( (UInt16)data );
		}

		// calculate modification flags
		private void WriteFlags( BinaryWriter bw, FormatCondition fc, out bool hasBorderBlock, out bool hasPatternBlock, out bool hasFontBlock )
		{
			UInt32 data = 0x38C3FF; // Save flags

			// Each side whose color and style are both zero sets one bit from 10 to 13, in side
			// order 2, 3, 0, 1. When all four are set (0x3C00), the border block is left out.
			if ( fc.Borders.BorderColors[2] == 0 && fc.Borders.BorderStyles[2] == 0 )
				data |= 1 << 10;

			if ( fc.Borders.BorderColors[3] == 0 && fc.Borders.BorderStyles[3] == 0 )
				data |= 1 << 11;

			if ( fc.Borders.BorderColors[0] == 0 && fc.Borders.BorderStyles[0] == 0 )
				data |= 1 << 12;

			if ( fc.Borders.BorderColors[1] == 0 && fc.Borders.BorderStyles[1] == 0 )
				data |= 1 << 13;

			if ( ( data & 0x3c00 ) == 0x3c00 )
				hasBorderBlock = false;
			else
				hasBorderBlock = true;

			// Bits 16, 17 and 18 mark a zero pattern, pattern color and background color. Only
			// when all three are set (0x70000) is the pattern block left out.
			if ( fc.Interior.Pattern == 0 )
				data |= 1 << 16;

			if ( fc.Interior.PatternColorIndex == 0 )
				data |= 1 << 17;

			if ( fc.Interior.ColorIndex == 0 )
				data |= 1 << 18;

			if ( ( data & 0x70000 ) != 0x70000 )
				hasPatternBlock = true;
			else
				hasPatternBlock = false;
			// The font block is written for every rule, so bit 26 is set on every write.
			hasFontBlock = true;

			if ( hasFontBlock )
				data |= 1 << 26;

			// Bits 28 and 29 announce the border and pattern blocks that WriteFormatting then
			// writes; ReadFormatting uses them to know which blocks follow.
			if ( hasBorderBlock )
				data |= 1 << 28;

			if ( hasPatternBlock )
				data |= 1 << 29;

			bw.Write( data );
		}

		public override void Read( SerializationManager manager, Context context )
		{
			BinaryReader br = manager.BinaryReader;
			FormatConditionContext fcContext = (FormatConditionContext)context;
			UInt16 size = br.ReadUInt16();
			// pos is the start of the body just after the length, the base for locating the
			// formulas.
			Int64 pos = br.BaseStream.Position;
			FormatConditionType ctype = (FormatConditionType)br.ReadByte();
			FormatConditionOperator coperator = (FormatConditionOperator)br.ReadByte();
			UInt16 formula1_size = br.ReadUInt16();
			UInt16 formula2_size = br.ReadUInt16();
			// oldpos is where the formatting flags begin. The formulas sit at the end of the body,
			// so with size 100 and formula sizes 10 and 5, reading jumps to pos + 85.
			Int64 oldpos = br.BaseStream.Position;
			// set position to begin of 'Write'
			br.BaseStream.Position = pos + size - formula1_size - formula2_size;
			Formula f1 = null, f2 = null;

			FormulaFormatter formulaReader = new FormulaFormatter();
			// A zero length yields a formula with no tokens instead of a read; the second formula
			// is read right after the first.
			if ( formula1_size != 0 )
				f1 = formulaReader.Read( manager, fcContext.Workbook, formula1_size, formula1_size, false );
			else
				f1 = new Formula( new Token[0], fcContext.Workbook );
			if ( formula2_size != 0 )
				f2 = formulaReader.Read( manager, fcContext.Workbook, formula2_size, formula2_size, false );
			else
				f2 = new Formula( new Token[0], fcContext.Workbook );

			// The rule is appended to the last FormatConditions entry of the worksheet, so that
			// entry must exist before this record is read.
			FormatConditions inconds = fcContext.Worksheet.FormatConditions[fcContext.Worksheet.FormatConditions.Count - 1] as FormatConditions;
			FormatCondition outcond = new FormatCondition();

			outcond.Type = ctype;
			outcond.CondOperator = coperator;
			outcond.Formula1 = f1;
			outcond.Formula2 = f2;
			// Parse formatting
			long position = br.BaseStream.Position;
			// The position after the formulas is saved, the formatting is parsed from oldpos, then
			// the stream returns past the formulas.
			br.BaseStream.Position = oldpos;
			this.ReadFormatting( outcond, br );
			br.BaseStream.Position = position;
			inconds.Conditions.Add( outcond );

		}

		private void ReadFormatting( FormatCondition fc, BinaryReader br )
		{
			// The UInt16 after the flags is the zero that WriteFormatting puts there and is
			// ignored here.
			UInt32 flags = br.ReadUInt32();

			br.ReadUInt16();

			if ( ( flags & ( 1 << 26 ) ) != 0 ) {
				this.ReadFontBlock( fc, br );
			}
			if ( ( flags & ( 1 << 28 ) ) != 0 ) {
				this.ReadBorderBlock( fc, br );
			}
			if ( ( flags & ( 1 << 29 ) ) != 0 ) {
				this.ReadPatternBlock( fc, br );
			}	
		}

		private void ReadBorderBlock( FormatCondition fc, BinaryReader br )
		{
			UInt32 data = br.ReadUInt16();

			fc.Borders.BorderStyles[2] = (BorderLineStyle)( data & 0xF );
			fc.Borders.BorderStyles[3] = (BorderLineStyle)( ( data & 0xF0 ) >> 4 );
			fc.Borders.BorderStyles[0] = (BorderLineStyle)( ( data & 0xF00 ) >> 8 );
			fc.Borders.BorderStyles[1] = (BorderLineStyle)( ( data & 0xF000 ) >> 12 );

			Int32 tmpdata = br.ReadInt32();
			fc.Borders.BorderColors[2] = Colors.TransformIndexFromBiff( (Int16)( tmpdata & 127 ) );
			fc.Borders.BorderColors[3] = Colors.TransformIndexFromBiff( (Int16)( tmpdata >> 7 & 127 ) );
			fc.Borders.BorderColors[0] = Colors.TransformIndexFromBiff( (Int16)( tmpdata >> 16 & 127 ) );
			fc.Borders.BorderColors[1] = Colors.TransformIndexFromBiff( (Int16)( tmpdata >> 23 & 127 ) );

			br.ReadUInt16();
		}

		private void ReadFontBlock( FormatCondition fc, BinaryReader br )
		{
			// font info
			br.ReadBytes( 64 ); // font info
			// The size is divided by 20, so 240 becomes 12; -1 keeps the previous Font.Size.
			Int32 size = br.ReadInt32(); // size
			if ( size != -1 )
				fc.Font.Size = size / 20;

			Int32 data = br.ReadInt32();
			// Italic is only set, never cleared, here, while cancellation is set either way.
			if ( ( data & 0x2 ) != 0 )
				fc.Font.Italic = true;

			if ( ( data & 0x80 ) != 0 )
				fc.Font.Cancellation = true;
			else
				fc.Font.Cancellation = false;

			fc.Font.Weight = (Int16)br.ReadUInt16(); // font weight
			fc.Font.Escapement = (FormatCondition.CfFont.CfEscapement)br.ReadUInt16();
			fc.Font.Underline = (UnderlineStyle)br.ReadByte();
			br.ReadBytes( 3 );
			fc.Font.ColorIndex = br.ReadInt32();

			// Skips the 34 trailing bytes that WriteFontBlock writes after the color index.
			br.ReadBytes( 34 );
		}

		private void ReadPatternBlock( FormatCondition fc, BinaryReader br )
		{
			UInt16 fdata = br.ReadUInt16();
			fc.Interior.Pattern = (Pattern)( ( fdata & 0xFC00 ) >> 10 );
			Int16 cdata2 = br.ReadInt16();
			// Both the pattern color and the background color go through TransformIndexFromBiff.
			fc.Interior.PatternColorIndex = Colors.TransformIndexFromBiff( cdata2 & 127 );
			fc.Interior.ColorIndex = (byte)Colors.TransformIndexFromBiff( ( cdata2 & 0x3F80 ) >> 7 );
		}

		#endregion
	}
}
