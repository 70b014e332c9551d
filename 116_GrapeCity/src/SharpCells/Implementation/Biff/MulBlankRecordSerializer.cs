/*
 * Maps a run of blank cells in one row to and from a single record. Reading gives each cell in the
 * run its format index, and writing emits the format indexes of the cells a MultiCellContext has
 * collected.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class MulBlankRecordSerializer:RecordSerializer
	{
		public MulBlankRecordSerializer():base(RecordId.MulBlank)
		{}

		public override void Read(SerializationManager manager, Context context)
		{
			WorksheetContext rc=(WorksheetContext)context;
			BinaryReader reader=manager.BinaryReader;

			// The payload is row, first column and last column (6 bytes) plus 2 bytes per cell, so
			// a length of 12 gives 3 cells.
			int nCount=(ushort)((reader.ReadUInt16()-6)/2);
			int rw=(int)reader.ReadUInt16();
			int colFirst=(int)reader.ReadUInt16();
			int xf=0;
			for(int col=0;col<nCount;col++)
			{
				xf = reader.ReadUInt16();
				rc.Worksheet.GetCell(rw, colFirst + col).CellXf.Reset(xf);
			}
			// Consumes the trailing last-column field; the run's end is already implied by the
			// count.
			reader.ReadUInt16();
		}

		public override void Write(SerializationManager manager, Context context)
		{
			BinaryWriter binaryWriter=manager.BinaryWriter;
			IList<Cell> cells=((MultiCellContext)context).Cells;

			binaryWriter.Write(Id);
			binaryWriter.Write((short)(cells.Count*2+6));
			binaryWriter.Write((ushort)cells[0].Row);
			binaryWriter.Write((ushort)cells[0].Column);
			for (int i = 0; i < cells.Count; i++)
			{
				binaryWriter.Write((ushort)cells[i].CellXf.Index);
			}
			// Only the first cell's column is written, so a reader places the cells at consecutive
			// columns from it; the list needs at least one cell.
			binaryWriter.Write((ushort)cells[cells.Count-1].Column);
		}
	}
}
