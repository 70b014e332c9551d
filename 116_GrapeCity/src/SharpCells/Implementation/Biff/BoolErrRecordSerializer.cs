/*
 * Converts a boolean-or-error cell record to and from a worksheet cell. On read the trailing flag
 * byte decides whether the value byte becomes a BoolErr code or a bool. On write, cells of any
 * other type produce no output at all.
 */
using System;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class BoolErrRecordSerializer : RecordSerializer
	{
		public BoolErrRecordSerializer() : base((RecordId)(short)517){}

		#region RecordSerializer

		public override void Read(SerializationManager manager, Context context)
		{
			WorksheetContext wc=(WorksheetContext)context;
			BinaryReader br = manager.BinaryReader;

			// The declared length is kept so that bytes beyond the 8 parsed here can be skipped.
			ushort recordSize = br.ReadUInt16();
			int row = br.ReadUInt16();
			int column = br.ReadUInt16();
			int xfIndex = br.ReadUInt16();
			byte bValue = br.ReadByte();
			bool isError = (br.ReadByte() == 1);
			// Consumes any payload past the eight parsed bytes. For a standard 8-byte record this
			// reads zero bytes.
			br.ReadBytes(recordSize - 8);
            
			Cell cell = wc.Worksheet.GetCell(row, column);

			if (isError)
			{
				cell.Value = (BoolErr)bValue;
			}
			else
			{
				// Only a value byte of exactly 1 becomes true. For example, 0 and 2 both give
				// false.
				cell.Value = (bValue == 1);
			}

			cell.CellXf.Reset(xfIndex);
		}

		public override void Write(SerializationManager manager, Context context)
		{
			BinaryWriter bw = manager.BinaryWriter;
			Cell cell = ((CellContext)context).Cell;
            byte bValue;
            byte iserr = 0;

			// Example: a Boolean cell holding true is written with value byte 1 and error flag 0.
			// An error cell is written with its BoolErr code and error flag 1.
			if (cell.CellType == CellType.Boolean)
			{
                bValue = ((bool)cell.Value) ? (byte)1 : (byte)0;
			}
			else if (cell.CellType == CellType.Error)
			{
                iserr = 1;
				bValue = (byte)(BoolErr)cell.Value;
			}
			else
			{
                // Skip this cell
                return;
			}

			// The header is written only after the cell type has been accepted, so skipped cells
			// leave the stream untouched.
			bw.Write(this.Id);
			bw.Write((short)8);
            bw.Write((ushort)cell.Row);
            bw.Write((ushort)cell.Column);
            bw.Write((ushort)cell.CellXf.Index);
			bw.Write(bValue);
            bw.Write(iserr);
		}

		#endregion

	}
}
