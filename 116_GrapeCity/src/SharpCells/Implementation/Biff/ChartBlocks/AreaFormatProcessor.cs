/*
 * Writes and reads the AreaFormat record that holds a chart interior's pattern, colours and
 * invert-if-negative flag. An interior that is null or in its default state is written as a fixed
 * default body. Reading a body with flag bit 0 set puts the interior back into that same default
 * state, so the default round-trips.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using System.IO;

	using GrapeCity.SharpCells.Implementation.Charts;

	internal class AreaFormatProcessor
	{
		static public void WriteItem( IInterior interior, BinaryWriter bw )
		{
			bw.Write( (ushort) RecordId.AreaFormat ); //sid
			bw.Write( (short) 16 );//length
			// Both branches produce 16 body bytes: either 8 zero bytes followed by pattern, flags,
			// pattern colour and colour at 2 bytes each, or the fixed default body.
			if( interior == null || IsDefault( interior ) )
			{
				WriteDefault( bw );
				return;
			}
			bw.Write( (long) 0 );//not used
			ushort patternNumber = GetPatternNumber( interior.Pattern );
			bw.Write( patternNumber );//pattern pattern
			ushort flags = 0;
			// Flag value 2 marks invert-if-negative. The flags written here never carry bit 0,
			// which ReadItem treats as a reset to default.
			if( (bool)interior.InvertIfNegative )
				flags |= 2;

			bw.Write( (ushort) flags );

			bw.Write( (ushort) Colors.TransformIndexToBiff( interior.PatternColorIndex ) );

			bw.Write( (ushort) Colors.TransformIndexToBiff( interior.ColorIndex ) );
			
		}

		private static bool IsDefault( IInterior interior )
		{
			// Default means both colour indexes are 0, invert is off and the pattern is Automatic,
			// which is the state ReadItem produces when flag bit 0 is set.
			if( interior.ColorIndex == 0 && interior.PatternColorIndex == 0 &&
				!(bool)interior.InvertIfNegative && interior.Pattern == Pattern.Automatic )
				return true;
			return false;
		}
		private static ushort GetPatternNumber( Pattern pattern )
		{
			return (ushort) pattern;
		}

		/// <summary>
		/// Traced through ReadItem, this body gives pattern number 1 (Automatic) and flags 1, so
		/// bit 0 resets the interior to its default.
		/// </summary>
		private static void WriteDefault( BinaryWriter bw )
		{
			bw.Write( (int) 0 );
			bw.Write( (int) 0x00FFFFFF );
			bw.Write( (ushort) 1 );
			bw.Write( (ushort) 1 );
			bw.Write( (ushort) 77 );
			bw.Write( (ushort) 78 );
		}

		static public IInterior ReadItem( IInterior interior, BinaryReader br )
		{
			// The record id has been consumed by the caller, so this first word is the body
			// length. The body is then read field by field rather than by that length.
			br.ReadInt16();//sid
			br.ReadInt64();//not used;
			interior.Pattern = GetPattern( br.ReadUInt16() );
			ushort flags = br.ReadUInt16();
			interior.PatternColorIndex = Colors.TransformIndexFromBiff( br.ReadUInt16() );//pattern foreground index
			interior.ColorIndex = Colors.TransformIndexFromBiff( br.ReadUInt16() );//pattern background index
			interior.InvertIfNegative = (BooleanWrapper)((flags&2)>0);
			if( (flags & 0x1 ) > 0 )
			{
				interior.ColorIndex = 0;
				interior.PatternColorIndex = 0;
				interior.Pattern = Pattern.Automatic;
				interior.InvertIfNegative = (BooleanWrapper)false;
			}
			return interior;
		}

		private static Pattern GetPattern( ushort number )
		{
			// Only numbers 1 and 2 are told apart; any other pattern number reads as Automatic.
			switch( number )
			{
				case 1:
					return Pattern.Automatic;
				case 2:
					return Pattern.Gray50;
				default:
					return Pattern.Automatic;
			}
		}
	}
}
