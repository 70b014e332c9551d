/*
 * Reads a run of numeric cells stored in compact RK form from one row, decoding each value and
 * applying its format index; writing such records is refused with NotSupportedException.
 */
using System;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class MulRkRecordSerializer:RecordSerializer
	{
		public MulRkRecordSerializer():base(RecordId.MulRk)
		{}

		public override void Read(SerializationManager manager, Context context)
		{
			WorksheetContext rc=(WorksheetContext)context;
			BinaryReader binaryReader=manager.BinaryReader;

			int nLength = binaryReader.ReadUInt16();

			int xf=0;
			int rw=(int)binaryReader.ReadUInt16();
			int colFirst=(int)binaryReader.ReadUInt16();
			// Each cell takes 6 bytes (format index plus 4-byte RK value) after 6 bytes of row and
			// column fields, so a length of 18 gives 2 cells.
			int nCells=(nLength-6)/6;
			double rkValue=0.0d;

			for(int i=0;i<nCells;i++)
			{
				xf = binaryReader.ReadUInt16();
				rkValue=Utility.RkToDouble(binaryReader.ReadInt32());
				Cell cell=rc.Worksheet.GetCell(rw, colFirst + i);
				cell.Value=rkValue;
				cell.CellXf.Reset(xf);
			}
			// Consumes the trailing last-column field.
			binaryReader.ReadUInt16();
		}

		public override void Write(SerializationManager manager, Context context)
		{
			throw new NotSupportedException(String.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("InvalidUsage"), "MulRk record", "Number record")); 
		}
	}
}
