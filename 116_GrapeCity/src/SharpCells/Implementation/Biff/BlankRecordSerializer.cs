/*
 * Reads and writes the record for an empty but formatted cell. On read it applies only the stored
 * format index to the addressed worksheet cell. On write it emits the row, column and format index
 * of the cell in a CellContext.
 */
using System;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class BlankRecordSerializer : RecordSerializer
	{
		public BlankRecordSerializer() : base((RecordId)(short)513)
		{}

		#region RecordSerializer

		public override void Read(SerializationManager manager, Context context)
		{
			if (context is WorksheetContext)
			{
				WorksheetContext wc=(WorksheetContext)context;
				BinaryReader br = manager.BinaryReader;
                // Discards the record length, because the payload is read field by field.
                br.ReadUInt16();
				ushort rwacol = br.ReadUInt16();
				ushort rwbcol = br.ReadUInt16();
				ushort iXfIndex = br.ReadUInt16();

				wc.Worksheet.GetCell(rwacol, rwbcol).CellXf.Reset(iXfIndex);
			}
			else
			{
				// Outside a worksheet context the record is passed to EatRecord rather than
				// parsed.
				EatRecord(manager);
			}
		}

		public override void Write(SerializationManager manager, Context context)
		{
			BinaryWriter bw = manager.BinaryWriter;
			bw.Write(Id);
			// The payload length is fixed at 6: three 16-bit fields.
			bw.Write((short)6);

			Cell cell=((CellContext)context).Cell;
			

            bw.Write((ushort)cell.Row );
            bw.Write((ushort)cell.Column);
			bw.Write((ushort)cell.CellXf.Index);
		}

		#endregion
	}
}
