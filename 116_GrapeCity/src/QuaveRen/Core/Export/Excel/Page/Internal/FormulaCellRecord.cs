/*
 * Writes and reads a formula cell record: the row, column and format index, a zeroed value block,
 * then the formula bytes. Write leaves two length fields as placeholders and backfills them once
 * the formula has been written. Read works out the formula's byte count from the record length and
 * keeps those bytes unparsed.
 */
using System;
using System.Linq;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;
using System.IO;
using GrapeCity.SharpCells.Implementation.Formulas;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	class FormulaCellRecord : BiffRecord
	{
		public FormulaCellRecord()
			: base(RecordId.Formula)
		{
		}

		public override void Write(SerializationManager manager, Context context)
		{

			CellContext ctx = (CellContext)context;
			BinaryWriter w = manager.BinaryWriter;
			Cell cell = ctx.Cell;
			w.Write(this.Id);
			// Both length fields are written as 0 first and their positions kept, because neither
			// size is known until the formula bytes are out.
			long pos = w.BaseStream.Position;
			w.Write((Int16)0);//NOTE:Write data length later
			//record data
			w.Write((UInt16)cell.Row);
			w.Write((UInt16)cell.Column);
			w.Write((UInt16)cell.CellXf.Index);
			w.Write((Int32)0);
			w.Write((Int32)0);
			w.Write((Int16)3);
			w.Write((Int32)0);

			long pos2 = w.BaseStream.Position;
			w.Write((Int16)0);//NOTE:Write FmlaLength later

			//write formula
			manager.FormulaFormatter.Write(manager, cell.FormulaInternal);

			long end = w.BaseStream.Position;

			w.BaseStream.Seek(pos, SeekOrigin.Begin);
			// The record length counts everything after its own 2-byte field; an 11-byte formula
			// gives 2+2+2+8+2+4+2+11 = 33.
			w.Write((Int16)(end - pos - 2));
			w.BaseStream.Seek(pos2, SeekOrigin.Begin);

			// For a parsed formula the length is the number of token bytes just written; raw data
			// keeps its stored length, because its byte array can be longer than the formula
			// itself.
			if (cell.FormulaInternal.IsParsed)
				w.Write((Int16)(end - pos2 - 2));
			else
				w.Write((Int16)cell.FormulaInternal.Data.FormulaLength);


			// Seeking back to the end leaves the writer after this record, so the next record
			// follows it.
			w.BaseStream.Seek(end, SeekOrigin.Begin);

		}

		public override void Read(SerializationManager manager, Context context)
		{
			WorksheetContext ctx = (WorksheetContext)context;

			BinaryReader r = manager.BinaryReader;
			Int16 length = r.ReadInt16();
			long pos = r.BaseStream.Position;
			UInt16 rw = r.ReadUInt16();
			UInt16 column = r.ReadUInt16();
			UInt16 xfindex = r.ReadUInt16();
			//ReadValue			
			r.ReadInt32();
			r.ReadInt32();
			r.ReadUInt16();
			r.ReadInt32();
			UInt16 formulaLen = r.ReadUInt16();


			Cell cell = ctx.Worksheet.GetCell((int)rw, (int)column);
			cell.CellXf.Reset(xfindex);
			long end = r.BaseStream.Position;
			// The fixed fields after the length take 22 bytes, so a record length of 33 leaves 11
			// bytes of formula data.
			int formulaSize = (int)(length - (end - pos));
			// Passing false keeps the bytes unparsed: formulaSize bytes are read and formulaLen is
			// stored as the formula length.
			FormulaExpression formula = manager.FormulaFormatter.Read(manager, ctx.Workbook, formulaLen, formulaSize, false);
			cell.Value = formula;
		}
	}
}
