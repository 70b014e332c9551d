/*
 * Stores an axis's scale as a 42-byte record: five doubles (minimum, maximum, major unit, minor
 * unit and crossing value) and a flag word for the automatic settings, crossing mode, reverse
 * order and logarithmic scale.
 */
using System.Xml.Serialization;
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	internal class ValueRangeProcessor
	{
		public static void WriteItem(GrapeCity.SharpCells.Implementation.Charts.Axis axis,BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.ValueRange);
			bw.Write((ushort)42);
			bw.Write((double)axis.MinimumScale);
			bw.Write((double)axis.MaximumScale);
			bw.Write((double)axis.MajorUnit);
			bw.Write((double)axis.MinorUnit);
			bw.Write((double)axis.CrossesAt);
			ushort fAxis = 0;
			if(axis.MinimumScaleIsAuto)
			{
				fAxis |= 0x01;
			}
			if(axis.MaximumScaleIsAuto)
			{
				fAxis |= 0x02;
			}
			if(axis.MajorUnitIsAuto)
			{
				fAxis |= 0x04;
			}
			if(axis.MinorUnitIsAuto)
			{
				fAxis |= 0x08;
			}
			// Automatic sets 0x10 and Maximum sets 0x80; any other crossing mode sets neither. For
			// example, an automatic minimum, automatic crossing and a logarithmic scale give 0x01
			// | 0x10 | 0x20 = 0x31.
			if(axis.Crosses == AxisCrosses.Automatic)
			{
				fAxis |= 0x10;
			}
			else if(axis.Crosses == AxisCrosses.Maximum)
			{
				fAxis |= 0x80;
			}
			if(axis.ReversePlotOrder)
			{
				fAxis |= 0x40; 
			}
			if(axis.ScaleType == ScaleType.Logarithmic)
			{
				fAxis |= 0x20;
			}
			bw.Write((ushort)fAxis);
		}

		/// <summary>
		/// The four auto flags are assigned on every read, but Crosses, ReversePlotOrder and
		/// ScaleType change only when their bit is set and otherwise keep their current values.
		/// </summary>
		public static void ReadItem(GrapeCity.SharpCells.Implementation.Charts.Axis axis,BinaryReader br)
		{
			ushort len = br.ReadUInt16();
			axis.MinimumScale = (double)br.ReadDouble();
			axis.MaximumScale = (double)br.ReadDouble();
			axis.MajorUnit = (double)br.ReadDouble();
			axis.MinorUnit = (double)br.ReadDouble();
			axis.CrossesAt = (double)br.ReadDouble();
			ushort fAuto = br.ReadUInt16();
			if((fAuto & 0x01) > 0)
			{
				axis.MinimumScaleIsAuto = true;
			}
			else
			{
				axis.MinimumScaleIsAuto = false;
			}

			if((fAuto & 0x02) > 0)
			{
				axis.MaximumScaleIsAuto = true;
			}
			else
			{
				axis.MaximumScaleIsAuto = false;
			}
			if((fAuto & 0x04) > 0)
			{
				axis.MajorUnitIsAuto = true;
			}
			else
			{
				axis.MajorUnitIsAuto = false;
			}
			if((fAuto & 0x08) > 0)
			{
				axis.MinorUnitIsAuto = true;
			}
			else
			{
				axis.MinorUnitIsAuto = false;
			}
			if((fAuto & 0x10) > 0)
			{
				axis.Crosses = AxisCrosses.Automatic;
			}
			// Checked after 0x10, so a word with both bits set yields Maximum.
			if((fAuto & 0x80) > 0)
			{
				axis.Crosses = AxisCrosses.Maximum;
			}
			if((fAuto & 0x40) > 0)
			{
				axis.ReversePlotOrder = true;
			}
			if((fAuto & 0x20) > 0)
			{
				axis.ScaleType = ScaleType.Logarithmic;
			}
		}
	}
}
