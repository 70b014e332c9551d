/*
 * Moves a single numeric cell to and from a record holding row, column, format index and an 8-byte
 * double.
 */
using System;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class NumberRecordSerializer : RecordSerializer
	{
		public NumberRecordSerializer():base(RecordId.Number)
		{}

		public override void Read(SerializationManager manager, Context context)
		{
			WorksheetContext rc=(WorksheetContext)context;
			BinaryReader reader=manager.BinaryReader;
			// Skips the record length; the payload layout is fixed.
			reader.ReadInt16();
			int rw=(int)reader.ReadUInt16();
			int col=(int)reader.ReadUInt16();
			int xf =(int)reader.ReadUInt16();
			double number = reader.ReadDouble();
			Cell cell=rc.Worksheet.GetCell(rw,col);
			cell.Value=number;
			cell.CellXf.Reset(xf);
		}

		public override void Write(SerializationManager manager, Context context)
		{
			// Only a CellContext is written; any other context writes nothing at all, not even the
			// record id and length.
			if(context is CellContext)
			{
				CellContext cellContext=(CellContext)context;
				BinaryWriter binaryWriter=manager.BinaryWriter;
				binaryWriter.Write(Id);
				binaryWriter.Write((short)RecordSizes.Number);
				binaryWriter.Write((ushort)cellContext.Cell.Row);
				binaryWriter.Write((ushort)cellContext.Cell.Column);
				binaryWriter.Write((ushort)cellContext.Cell.CellXf.Index);
				// The cell's Value goes through a cast to double, so the cell must hold a value
				// that this cast accepts when a Number record is chosen.
				binaryWriter.Write((double)cellContext.Cell.Value);
			}
		}
	}
}
