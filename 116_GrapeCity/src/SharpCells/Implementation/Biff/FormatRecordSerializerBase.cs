/*
 * Reads and writes number format records. Read registers the format text under the index found in
 * the record, and Write emits the format stored at the context's index, with subclasses choosing
 * how the text is encoded.
 */
using System;
using GrapeCity.SharpCells.Implementation.Formulas;
using GrapeCity.SharpCells.Implementation.Charts;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	/// <summary>
	/// Summary description for FormatRecordSerializer.
	/// </summary>
	internal abstract class FormatRecordSerializerBase : RecordSerializer
	{
		protected abstract void WriteFormatString(System.IO.BinaryWriter bw, string format);
		protected abstract string ReadFormatString(System.IO.BinaryReader br);
		protected abstract int GetFormatStringLength(string format);

		public FormatRecordSerializerBase() : base(RecordId.Format)
		{
		}

		public override void Read(SerializationManager manager, Context context)
		{
			System.IO.BinaryReader br = manager.BinaryReader;

			
			WorkbookContext c = (WorkbookContext) context;


			br.ReadInt16();
			short ind = br.ReadInt16();

			string format = ReadFormatString(br);
			c.Workbook.NumberFormatTable.CreateReserveNumberFormat(format, ind);
		}

		public override void Write(SerializationManager manager, Context context)
		{
			System.IO.BinaryWriter bw = manager.BinaryWriter;

			bw.Write(Id);

			WorkbookIndexedItemContext c = (WorkbookIndexedItemContext) context;

			string text = c.Workbook.NumberFormatTable[c.Index].Format;
			// The record length is 2 for the index plus whatever the subclass counts for the text;
			// the context index also serves as the format number that is written.
			bw.Write((short)(2 + GetFormatStringLength(text)));
			bw.Write((short)c.Index);
			
			WriteFormatString(bw, text );
		}
	}
}
