/*
 * Writes and reads one chart axis as a record group: an Axis header record, a Begin record, the
 * range, tick and line-format records, and an End record. Reading follows the same order, and the
 * header's axis type chooses which axis of the chart receives the contents. Records inside the
 * group that are not handled here are passed to UnknownBlock.Read.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using System;
	using System.Globalization;
	using System.IO;

	using GrapeCity.SharpCells.Implementation.Charts;

	internal class AxisBlock
	{
		static public void Write( Axis axis, BinaryWriter bw )
		{
			WriteBlockHeader( axis, bw );
			WriteBegin( bw );
			WriteBlockContents( axis, bw );
			WriteEnd( bw );
		}

		static public void Read( ChartData chart, BinaryReader br )
		{
			AxisType axisType;
			// Precondition: the Axis record id has already been consumed, as AxisBlockTable.Read
			// does. The End record is consumed inside ReadBlockContents.
			ReadBlockHeader( chart, out axisType, br );
			ReadBegin( br );
			ReadBlockContents( chart, axisType, br );
		}

		static private void ReadBlockContents( ChartData chart,AxisType axisType, BinaryReader br )
		{
			Axis axis;

			axis = chart.Axes( axisType );
			if( axis == null )
			{
				// A missing axis is replaced by a new primary series axis, whatever type the
				// header named.
				axis = chart.Axes().NewAxis( AxisType.SeriesAxis, AxisGroup.Primary );
			}
			// Each processor is entered after its record id has been read here, and it must leave
			// the stream at the next record id.
			RecordId nextRecord = (RecordId) br.ReadUInt16();//get first RecordID
			while( nextRecord != RecordId.End ) 
			{
				switch( nextRecord )
				{
					case RecordId.CatSerRange:
						CatSerRangeProcessor.ReadItem( axis, br );
						break;
					case RecordId.ValueRange:
						ValueRangeProcessor.ReadItem( axis, br );
						break;
					case RecordId.AxcExt:
						AxcExtProcessor.ReadItem( axis, br );
						break;
					case RecordId.Tick:
						TickProcessor.ReadItem( axis, br );
						break;
					case RecordId.AxisLineFormat:
						AxisLineFormatTable.Read( axis, br );
						break;
					default:
						UnknownBlock.Read( br );						
						break;
				}
				nextRecord = (RecordId) br.ReadUInt16();//get next RecordID
			}
			// The End id ended the loop; its zero length word is read here so the stream sits past
			// the block.
			br.ReadUInt16();//AxisEnd length( = 0 )
		}

		private static void ReadBlockHeader( ChartData chart, out AxisType axisType, BinaryReader br )
		{
			ushort length = br.ReadUInt16();
			axisType = (AxisType) br.ReadUInt16();
			// Everything after the 2-byte axis type is skipped, so a header of length 18 skips 16
			// bytes.
			br.ReadBytes( length - 2 );
		}

		static private void WriteBlockContents( Axis axis, BinaryWriter bw )
		{
			// Category axes get CatSerRange and AxcExt, series axes get CatSerRange only, and
			// value axes get ValueRange. Any other type gets no range record, but every axis gets
			// tick and line-format records.
			switch( axis.Type )
			{
				case AxisType.Category:
					CatSerRangeProcessor.WriteItem( axis, bw );
					AxcExtProcessor.WriteItem( axis, bw );
					break;
				case AxisType.SeriesAxis:
					CatSerRangeProcessor.WriteItem( axis, bw );
					break;
				case AxisType.Value:
					ValueRangeProcessor.WriteItem( axis, bw );
					break;
			}
			TickProcessor.WriteItem( axis, bw );
			AxisLineFormatTable.Write( axis, bw );
		}

		static private void WriteBlockHeader( Axis axis, BinaryWriter bw )
		{
			bw.Write( (ushort) RecordId.Axis );//sid
			// Length 18 = 2-byte axis type + 16 zero bytes.
			bw.Write( (short) 18 );//length
			bw.Write( (short) axis.Type );
			for( int i = 0; i < 16; i++ )
				bw.Write( (byte) 0 );
		}

		static public void WriteBegin( BinaryWriter bw )
		{
			bw.Write( (ushort) RecordId.Begin );//Axis begin length
			bw.Write( (ushort) 0 );
		}

		static private void ReadBegin( BinaryReader br )
		{
			RecordId record = (RecordId) br.ReadUInt16();
			// Anything other than Begin right after the header is reported as a file format error.
			// The Begin body is skipped by its length.
			if( record != RecordId.Begin )
				throw new ApplicationException( string.Format( CultureInfo.InvariantCulture, Resources.GetString( "FileFormatError" ), "begin of axis block" ) );
			ushort len = br.ReadUInt16();
			br.ReadBytes( len );
		}

		static public void WriteEnd( BinaryWriter bw )
		{
            bw.Write( (ushort) RecordId.End );//AxisEnd length
			bw.Write( (ushort) 0 );
		}
	}
}
