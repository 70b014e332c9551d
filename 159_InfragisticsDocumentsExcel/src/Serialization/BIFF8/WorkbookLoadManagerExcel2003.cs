using System;
using System.Collections.Generic;
using System.IO;
using Infragistics.Documents.Excel.Serialization.BIFF8;
using OpenMcdf;

namespace Infragistics.Documents.Excel.Serialization
{
    /// <summary>
    /// Reads an Excel 97-2003 (.xls) file: the BIFF8 workbook stream of its compound document. The
    /// globals section gives the sheets, their stream offsets, the shared strings and the sheet
    /// references; each sheet's section gives its cells. Formulas are calculated again from the
    /// loaded cells; one whose expression uses what this library can't read keeps its last result.
    /// </summary>
    internal sealed class WorkbookLoadManagerExcel2003 : WorkbookLoadManager
    {
        private readonly BinaryReader input;
        private readonly List<string> sharedStrings = new List<string>();
        private readonly List<ushort> sheetReferences = new List<ushort>();
        private readonly List<KeyValuePair<string, uint>> sheets = new List<KeyValuePair<string, uint>>();

        private WorkbookLoadManagerExcel2003(BinaryReader input)
            : base(new Workbook(WorkbookFormat.Excel97To2003))
        {
            this.input = input;
        }

        internal static Workbook Load(byte[] data)
        {
            MemoryStream workbookStream = new MemoryStream();
            using (RootStorage root = RootStorage.Open(new MemoryStream(data), StorageModeFlags.None))
            {
                CfbStream stream;
                // Files of Excel 5 and 95 name the stream "Book"; their records are not BIFF8.
                if (!root.TryOpenStream(WorkbookSaveManagerExcel2003.WorkbookStreamName, out stream))
                    throw new InvalidDataException(Utilities.GetString("LE_ArgumentException_InvalidFileFormat"));

                using (stream)
                    stream.CopyTo(workbookStream);
            }

            workbookStream.Position = 0;
            return new WorkbookLoadManagerExcel2003(new BinaryReader(workbookStream)).Load();
        }

        private Workbook Load()
        {
            Biff8RecordStream bof = Biff8RecordStream.Read(this.input);
            if (bof.RecordType != BIFF8RecordType.BOF || bof.ReadUInt16() != 0x0600)
                throw new InvalidDataException(Utilities.GetString("LE_ArgumentException_InvalidFileFormat"));

            this.ReadGlobals();

            // All sheets exist before any formula is read, so that references between them resolve.
            List<Worksheet> worksheets = new List<Worksheet>();
            foreach (KeyValuePair<string, uint> sheet in this.sheets)
                worksheets.Add(this.Workbook.Worksheets.Add(sheet.Key));

            for (int i = 0; i < this.sheets.Count; i++)
            {
                this.input.BaseStream.Position = this.sheets[i].Value;
                this.ReadWorksheet(worksheets[i]);
            }
            return this.Workbook;
        }

        private void ReadGlobals()
        {
            while (true)
            {
                Biff8RecordStream record = Biff8RecordStream.Read(this.input);
                switch (record.RecordType)
                {
                    case BIFF8RecordType.EOF:
                        return;

                    case BIFF8RecordType.DATEMODE:
                        if (record.ReadUInt16() == 1)
                            this.Workbook.DateSystem = DateSystem.From1904;
                        break;

                    case BIFF8RecordType.BOUNDSHEET:
                        uint offset = record.ReadUInt32();
                        record.ReadByte();
                        byte sheetType = record.ReadByte();
                        string name = record.ReadUnicodeString(true);
                        // Only worksheets are read; chart and macro sheets are skipped.
                        if (sheetType == 0)
                            this.sheets.Add(new KeyValuePair<string, uint>(name, offset));
                        break;

                    case BIFF8RecordType.SST:
                        record.ReadUInt32();
                        uint count = record.ReadUInt32();
                        for (uint i = 0; i < count && record.Position < record.Length; i++)
                            this.sharedStrings.Add(record.ReadUnicodeString());
                        break;

                    case BIFF8RecordType.EXTERNSHEET:
                        ushort references = record.ReadUInt16();
                        for (int i = 0; i < references; i++)
                        {
                            record.ReadUInt16();
                            this.sheetReferences.Add(record.ReadUInt16());
                            record.ReadUInt16();
                        }
                        break;
                }
            }
        }

        private string GetReferencedSheetName(ushort referenceIndex)
        {
            ushort sheetIndex = this.sheetReferences[referenceIndex];
            return this.sheets[sheetIndex].Key;
        }

        private void ReadWorksheet(Worksheet worksheet)
        {
            Biff8RecordStream bof = Biff8RecordStream.Read(this.input);
            if (bof.RecordType != BIFF8RecordType.BOF)
                throw new InvalidDataException(Utilities.GetString("LE_ArgumentException_InvalidFileFormat"));

            WorksheetRow pendingStringRow = null;
            short pendingStringColumn = 0;
            while (true)
            {
                Biff8RecordStream record = Biff8RecordStream.Read(this.input);
                if (record.RecordType == BIFF8RecordType.EOF)
                    return;

                if (record.RecordType == BIFF8RecordType.STRING)
                {
                    // The text result of the formula before it, kept where the formula can't be read.
                    string text = record.ReadUnicodeString();
                    if (pendingStringRow != null && !(pendingStringRow.GetCellValueRaw(pendingStringColumn) is Formula))
                        pendingStringRow.SetCellValue(pendingStringColumn, text);
                    pendingStringRow = null;
                    continue;
                }

                if (record.RecordType != BIFF8RecordType.NUMBER && record.RecordType != BIFF8RecordType.RK
                    && record.RecordType != BIFF8RecordType.MULRK && record.RecordType != BIFF8RecordType.LABEL
                    && record.RecordType != BIFF8RecordType.LABELSST && record.RecordType != BIFF8RecordType.BOOLERR
                    && record.RecordType != BIFF8RecordType.FORMULA)
                    continue;

                WorksheetRow row = worksheet.Rows[record.ReadUInt16()];
                short column = (short)record.ReadUInt16();
                switch (record.RecordType)
                {
                    case BIFF8RecordType.NUMBER:
                        record.ReadUInt16();
                        row.SetCellValue(column, record.ReadDouble());
                        break;

                    case BIFF8RecordType.RK:
                        record.ReadUInt16();
                        row.SetCellValue(column, DecodeRK(record.ReadUInt32()));
                        break;

                    case BIFF8RecordType.MULRK:
                        // Format and RK value pairs for consecutive columns, then the last column.
                        int pairs = (int)(record.Length - 6) / 6;
                        for (int i = 0; i < pairs; i++)
                        {
                            record.ReadUInt16();
                            row.SetCellValue(column + i, DecodeRK(record.ReadUInt32()));
                        }
                        break;

                    case BIFF8RecordType.LABEL:
                        record.ReadUInt16();
                        row.SetCellValue(column, record.ReadUnicodeString());
                        break;

                    case BIFF8RecordType.LABELSST:
                        record.ReadUInt16();
                        row.SetCellValue(column, this.sharedStrings[(int)record.ReadUInt32()]);
                        break;

                    case BIFF8RecordType.BOOLERR:
                        record.ReadUInt16();
                        byte value = record.ReadByte();
                        row.SetCellValue(column, record.ReadByte() == 0
                            ? (object)(value != 0)
                            : ErrorValue.FromCalcErrorCode(Biff8FormulaTokens.GetErrorCode(value)));
                        break;

                    case BIFF8RecordType.FORMULA:
                        record.ReadUInt16();
                        byte[] result = record.ReadBytes(8);
                        record.ReadUInt16();
                        record.ReadUInt32();
                        byte[] expression = record.ReadBytes(record.ReadUInt16());
                        try
                        {
                            row.SetCellValue(column, Biff8FormulaTokens.Decode(expression, this.GetReferencedSheetName));
                        }
                        catch (NotSupportedException)
                        {
                            row.SetCellValue(column, DecodeFormulaResult(result));
                            if (result[6] == 0xFF && result[7] == 0xFF && result[0] == 0)
                            {
                                pendingStringRow = row;
                                pendingStringColumn = column;
                            }
                        }
                        break;
                }
            }
        }

        private static object DecodeFormulaResult(byte[] result)
        {
            if (result[6] != 0xFF || result[7] != 0xFF)
                return BitConverter.ToDouble(result, 0);

            switch (result[0])
            {
                case 1: return result[2] != 0;
                case 2: return ErrorValue.FromCalcErrorCode(Biff8FormulaTokens.GetErrorCode(result[2]));
                default: return null;
            }
        }

        // An RK number: bit 0 says the value is a hundredth of what is stored, bit 1 that the
        // upper 30 bits are an integer rather than the top of a double.
        private static double DecodeRK(uint rk)
        {
            double value = (rk & 0x02) != 0
                ? (double)((int)rk >> 2)
                : BitConverter.Int64BitsToDouble((long)(rk & 0xFFFFFFFC) << 32);

            return (rk & 0x01) != 0 ? value / 100 : value;
        }
    }
}
