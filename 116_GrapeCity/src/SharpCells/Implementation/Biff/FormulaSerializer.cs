using System;
using System.IO;
using GrapeCity.SharpCells.Implementation.Formulas;
using GrapeCity.SharpCells.Implementation.Biff.Formulas;


namespace GrapeCity.SharpCells.Implementation.Biff
{
    /// <summary>
    /// Summary description for FormulaSerializer.
    /// </summary>
    internal class FormulaSerializer : RecordSerializer
    {
        public FormulaSerializer()
            : base(RecordId.Formula)
        {
        }

        public override void Write(SerializationManager manager, Context context)
        {
            CellContext c = (CellContext)context;
            BinaryWriter bw = manager.BinaryWriter;

            Cell cell = c.Cell;
            bw.Write(Id);
            // Record size, written after the record data.
            long posRecordLength = bw.BaseStream.Position;
            bw.Write((short)0);

            bw.Write((ushort)cell.Row);
            bw.Write((ushort)cell.Column);
            bw.Write((ushort)cell.CellXf.Index);
            // Former 0, 0 numbers. It is reference value.
            bw.Write((int)0);
            bw.Write((int)0);

            // Option flags and the 4 reserved bytes come before the formula length.
            bw.Write((short)3);
            bw.Write((int)0);
            // Length of formula, not include 20-byte header of formula.
            long posFormulaLength = bw.BaseStream.Position;
            bw.Write((short)0);

            int formulaLength = manager.FormulaFormatter.Write(manager, cell.FormulaInternal);

            // End of formula.
            long posEnd = bw.BaseStream.Position;

            // Write record size.
            bw.BaseStream.Seek(posRecordLength, SeekOrigin.Begin);
            bw.Write((short)(posEnd - posRecordLength - 2));

            // Write formula length.
            bw.BaseStream.Seek(posFormulaLength, SeekOrigin.Begin);
            // The formula length leaves out the data written after the tokens.
            bw.Write((short)formulaLength);

            // Go to end of record data.
            bw.BaseStream.Seek(posEnd, SeekOrigin.Begin);
        }

        public override void Read(SerializationManager manager, Context context)
        {
            WorksheetContext c = (WorksheetContext)context;
            BinaryReader br = manager.BinaryReader;

            // Record size.
            short iRecordSize = br.ReadInt16();
            long posStart = br.BaseStream.Position;

            ushort iRow = br.ReadUInt16();
            ushort iCol = br.ReadUInt16();
            ushort ixfe = br.ReadUInt16();
            int unknValue1 = br.ReadInt32();
            int unknValue2 = br.ReadInt32();
            ushort unknValue3 = br.ReadUInt16();
            int unknValue4 = br.ReadInt32();
            ushort iFormulaSize = br.ReadUInt16();

            var workbook = c.Workbook;
            var worksheet = c.Worksheet;
            Cell cell = worksheet.GetCell((int)iRow, (int)iCol);
            cell.CellXf.Reset(ixfe);

            // It is start of Formula data block.
            long posFormulaStart = br.BaseStream.Position;
            // This is the number of record bytes left after the 20-byte header, which is the full
            // size passed on for raw reading.
            int iPassedDataSize = (int)(iRecordSize - (posFormulaStart - posStart));
            // parsedState is false, so formulas are always kept as raw bytes on read.
            Formula f = manager.FormulaFormatter.Read(manager, workbook, iFormulaSize, iPassedDataSize, false);

            cell.Value = f;
        }
    }
}
