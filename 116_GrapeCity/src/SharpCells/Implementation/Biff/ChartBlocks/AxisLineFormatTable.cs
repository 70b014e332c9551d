/*
 * Writes and reads the line and area formats attached to an axis. Each group starts with an
 * AxisLineFormat record whose id picks the target: 0 the axis line, 1 major gridlines, 2 minor
 * gridlines, 3 the walls or floor of a 3D chart. Writing emits only groups that carry information,
 * in id order. Reading walks any run of groups and routes each following LineFormat or AreaFormat
 * record to the object its id names.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using System;
	using System.IO;

	using GrapeCity.SharpCells.Implementation.Charts;

	internal class AxisLineFormatTable
	{
		static public void Write( Axis axis, BinaryWriter bw )
		{
			for (int i = 0; i < 4; i++)
				WriteRow(axis, i, bw);
		}

		static private void WriteRow( Axis axis, int index, BinaryWriter bw )
		{
			// Row 0 is skipped for a default axis border, rows 1 and 2 when the gridlines are
			// absent, and row 3 unless the chart is 3D. So a 2D value axis with only major
			// gridlines writes just the id 1 group.
			switch (index)
			{
				case 0:
					if(!IsDefault( axis.Border ))
					{
						AxisLineFormatProcessor.WriteItem(0, bw);
						LineFormatProcessor.WriteItem( axis.Border, bw );
					}
					break;
				case 1:
					if( axis.HasMajorGridlines )
					{
						AxisLineFormatProcessor.WriteItem(1, bw);
						LineFormatProcessor.WriteItem( axis.MajorGridlines.Border, bw );
					}
					break;
				case 2:
					if( axis.HasMinorGridlines )
					{
						AxisLineFormatProcessor.WriteItem(2, bw);
						LineFormatProcessor.WriteItem( axis.MinorGridlines.Border, bw );
					}
					break;
				case 3:
					// For 3D charts the value axis carries the floor and the type 0 axis carries
					// the walls, each as a line format and an area format.
					if( axis.Type == AxisType.Value && Is3DChart( axis.Chart ) )
					{
						AxisLineFormatProcessor.WriteItem( 3,bw );
						LineFormatProcessor.WriteItem( axis.Chart.Floor.Border, bw );
						AreaFormatProcessor.WriteItem( axis.Chart.Floor.Interior, bw );
					}
					else if( axis.Type == 0 && Is3DChart( axis.Chart ) )
					{
						AxisLineFormatProcessor.WriteItem( 3, bw );
						LineFormatProcessor.WriteItem( axis.Chart.Walls.Border, bw );
						AreaFormatProcessor.WriteItem( axis.Chart.Walls.Interior, bw );
					}
					break;
			}
		}

		private static bool Is3DChart( ChartData chart )
		{
			ChartType type = chart.ChartType;
			if( type == ChartType.Line3D ||
				type == ChartType.Bar3DClustered ||
				type == ChartType.Bar3DStacked ||
				type == ChartType.Bar3DStacked100 ||
				type == ChartType.Column3D ||
				type == ChartType.Area3DStacked ||
				type == ChartType.Area3DStacked100 ||
				type == ChartType.Area3D ||
				// The 3D pie kinds, under the names the chart types have.
				type == ChartType.Pie3D ||
				type == ChartType.Pie3DExploded
				)
				return true;
			return false;
			
		}

		private static bool IsDefault( IBorders border )
		{
			// A border counts as default only when its colour index is 0 and both style and weight
			// are Undefined.
			if( border.ColorIndex == 0 &&
				border.LineStyle == BorderLineStyle.Undefined &&
				border.Weight == BorderWeight.Undefined )
				return true;
			return false;
		}

		public static void Read( Axis axis, BinaryReader br )
		{
			// Entered after the first AxisLineFormat id has been consumed. The loop stops at the
			// first other id and rewinds 2 bytes for the caller.
			RecordId readed = RecordId.AxisLineFormat;
			int index = 0;
			while( readed == RecordId.AxisLineFormat )
			{
				ReadRow( axis, index, br );
				index++;
				readed = (RecordId)br.ReadUInt16();
			}
			br.BaseStream.Position -= 2;
		}

		private static void ReadRow( Axis axis, int index, BinaryReader br )
		{
			ushort id = ( ushort ) AxisLineFormatProcessor.ReadItem( br );	//id
			RecordId readed = (RecordId) br.ReadUInt16();
			// Every LineFormat or AreaFormat record directly after the id record belongs to that
			// id. The first other id ends the group and is rewound for Read.
			while( readed == RecordId.LineFormat || readed == RecordId.AreaFormat )
			{
				switch( readed )
				{
					case RecordId.LineFormat:
						ReadLineFormat( axis, id, br );
						break;
					case RecordId.AreaFormat:
						ReadAreaFormat( axis, id, br );
						break;
				}
				readed = (RecordId) br.ReadUInt16();//sid
			}
			br.BaseStream.Position -= 2;
		}

		private static void ReadAreaFormat( Axis axis, ushort id, BinaryReader br )
		{
			// Only id 3 takes an area format; for other ids the body is skipped by its length
			// word.
			if( id == 3 )
			{
				if( axis.Type == AxisType.SeriesAxis || axis.Type == 0 )
				{
					AreaFormatProcessor.ReadItem( axis.Chart.Walls.Interior, br );
				}else if( axis.Type == AxisType.Value )
				{
					AreaFormatProcessor.ReadItem( axis.Chart.Floor.Interior, br );
				}
			}
			else
			{
				ushort len = br.ReadUInt16();
				br.BaseStream.Position += len;
			}
		}

		private static void ReadLineFormat( Axis axis, ushort id, BinaryReader br )
		{
			// Ids 0 to 2 go to the axis line and the two gridline borders.
			switch( id )
			{
				case 0:
					LineFormatProcessor.ReadItem( axis.Border, br );
					break;
				case 1:
					LineFormatProcessor.ReadItem( axis.MajorGridlines.Border, br );
					break;
				case 2:
					LineFormatProcessor.ReadItem( axis.MinorGridlines.Border, br );
					break;
				case 3:
					// Series and type 0 axes read into the walls border here, and writing takes
					// the value axis line from the floor.
					if( axis.Type == AxisType.SeriesAxis || axis.Type == 0 )
					{
						LineFormatProcessor.ReadItem( axis.Chart.Walls.Border, br );
					}else if( axis.Type == AxisType.Value )
					{
						LineFormatProcessor.ReadItem( axis.Chart.Floor.Border, br );
					}	
					break;
			}
		}
	}
}
