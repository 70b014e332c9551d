/*
 * Reads one numeric cell stored in compact RK form, decoding the 4-byte value to a double and
 * applying row, column and format index; writing is refused with NotSupportedException.
 */
using System;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class RkRecordSerializer : RecordSerializer
	{
		public RkRecordSerializer():base(RecordId.Rk)
		{}

		public override void Read(SerializationManager manager, Context context)
		{
			WorksheetContext rc=(WorksheetContext)context;
			BinaryReader binaryReader=manager.BinaryReader;
			// Skips the record length, since the payload is fixed at row, column, format index and
			// the RK value.
			binaryReader.ReadInt16();
			// Row and column are read as unsigned shorts here, as in MulRk, so indexes above 32767
			// stay positive.
			int rw=(int)binaryReader.ReadUInt16();
			int col=(int)binaryReader.ReadUInt16();
			int xf =(int)binaryReader.ReadUInt16();
			// Decoding is left to Utility.RkToDouble, which takes the raw 32-bit RK word.
			double rkValue = Utility.RkToDouble(binaryReader.ReadInt32());
			Cell cell=rc.Worksheet.GetCell(rw, col);
			cell.Value=rkValue;
			cell.CellXf.Reset(xf);
		}

		public override void Write(SerializationManager manager, Context context)
		{
			throw new NotSupportedException(String.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("InvalidUsage"), "Rk record", "Number record"));
		}
	}
}
