using System;
using System.Collections.Generic;
using System.IO;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.Serialization.BIFF8;
using OpenMcdf;

namespace Infragistics.Documents.Excel.Serialization
{
    /// <summary>
    /// Writes a workbook as an Excel 97-2003 (.xls) file: a BIFF8 "Workbook" stream in a compound
    /// document. The globals section (fonts, formats, sheet list, sheet references) comes first,
    /// then one section a worksheet with its cells; a formula cell keeps its parsed expression
    /// and its calculated value.
    /// </summary>
    internal sealed class WorkbookSaveManagerExcel2003 : WorkbookSaveManager
    {
        internal const string WorkbookStreamName = "Workbook";

        // Cells use the first cell format, after the 15 style formats that BIFF8 requires.
        private const ushort CellFormatIndex = 15;

        private readonly BinaryWriter output;

        private WorkbookSaveManagerExcel2003(Workbook workbook, BinaryWriter output)
            : base(workbook)
        {
            this.output = output;
        }

        internal static void Save(Workbook workbook, Stream stream)
        {
            MemoryStream workbookStream = new MemoryStream();
            new WorkbookSaveManagerExcel2003(workbook, new BinaryWriter(workbookStream)).Save();

            using (RootStorage root = RootStorage.Create(stream, OpenMcdf.Version.V3, StorageModeFlags.LeaveOpen))
            {
                using (CfbStream cfbStream = root.CreateStream(WorkbookStreamName))
                    workbookStream.WriteTo(cfbStream);
            }
        }

        private void Save()
        {
            this.WriteBof(0x0005);
            this.WriteRecord(BIFF8RecordType.CODEPAGE, r => r.Write((ushort)1200));
            this.WriteRecord(BIFF8RecordType.WINDOW1, r =>
            {
                foreach (ushort value in new ushort[] { 0, 0, 0x4000, 0x2000, 0x0038, 0, 0, 1, 600 })
                    r.Write(value);
            });
            this.WriteRecord(BIFF8RecordType.DATEMODE, r => r.Write((ushort)(this.Workbook.DateSystem == DateSystem.From1904 ? 1 : 0)));

            // BIFF8 readers expect four fonts (the fifth index is never used).
            for (int i = 0; i < 4; i++)
            {
                this.WriteRecord(BIFF8RecordType.FONT, r =>
                {
                    foreach (ushort value in new ushort[] { 200, 0, 0x7FFF, 400, 0 })
                        r.Write(value);
                    r.Write(new byte[4]);
                    r.WriteUnicodeString("Arial", true);
                });
            }

            for (int i = 0; i <= CellFormatIndex; i++)
            {
                bool isStyle = i < CellFormatIndex;
                this.WriteRecord(BIFF8RecordType.XF, r =>
                {
                    r.Write((ushort)0);
                    r.Write((ushort)0);
                    r.Write((ushort)(isStyle ? 0xFFF5 : 0x0001));
                    r.Write((ushort)0x20);
                    r.Write((ushort)0);
                    r.Write(new byte[8]);
                    r.Write((ushort)0x20C0);
                });
            }
            this.WriteRecord(BIFF8RecordType.STYLE, r =>
            {
                r.Write((ushort)0x8000);
                r.Write((byte)0);
                r.Write((byte)0xFF);
            });

            // The sheets' stream offsets are known once they are written: they are filled in then.
            List<long> offsetPositions = new List<long>();
            foreach (Worksheet worksheet in this.Workbook.Worksheets)
            {
                offsetPositions.Add(this.output.BaseStream.Position + 4);
                this.WriteRecord(BIFF8RecordType.BOUNDSHEET, r =>
                {
                    r.Write((uint)0);
                    r.Write((ushort)0);
                    r.WriteUnicodeString(worksheet.Name, true);
                });
            }

            // One sheet reference a worksheet, in order, for formulas that name a sheet.
            int sheetCount = this.Workbook.Worksheets.Count;
            this.WriteRecord(BIFF8RecordType.SUPBOOK, r =>
            {
                r.Write((ushort)sheetCount);
                r.Write((ushort)0x0401);
            });
            this.WriteRecord(BIFF8RecordType.EXTERNSHEET, r =>
            {
                r.Write((ushort)sheetCount);
                for (int i = 0; i < sheetCount; i++)
                {
                    r.Write((ushort)0);
                    r.Write((ushort)i);
                    r.Write((ushort)i);
                }
            });
            this.WriteRecord(BIFF8RecordType.EOF, r => { });

            for (int i = 0; i < sheetCount; i++)
            {
                long sheetStart = this.output.BaseStream.Position;
                this.output.BaseStream.Position = offsetPositions[i];
                this.output.Write((uint)sheetStart);
                this.output.BaseStream.Position = sheetStart;
                this.WriteWorksheet(this.Workbook.Worksheets[i]);
            }
            this.output.Flush();
        }

        private void WriteBof(ushort substreamType)
        {
            this.WriteRecord(BIFF8RecordType.BOF, r =>
            {
                r.Write((ushort)0x0600);
                r.Write(substreamType);
                r.Write((ushort)0x0DBB);
                r.Write((ushort)0x07CC);
                r.Write((uint)0);
                r.Write((uint)0x06);
            });
        }

        private void WriteWorksheet(Worksheet worksheet)
        {
            int firstRow = int.MaxValue, lastRow = -1, firstColumn = int.MaxValue, lastColumn = -1;
            foreach (WorksheetRow row in worksheet.Rows)
            {
                foreach (short column in row.PopulatedColumnIndexes)
                {
                    firstRow = Math.Min(firstRow, row.Index);
                    lastRow = Math.Max(lastRow, row.Index);
                    firstColumn = Math.Min(firstColumn, column);
                    lastColumn = Math.Max(lastColumn, column);
                }
            }

            this.WriteBof(0x0010);
            // The used range's ends are one past the last used row and column.
            this.WriteRecord(BIFF8RecordType.DIMENSIONS, r =>
            {
                r.Write((uint)(lastRow < 0 ? 0 : firstRow));
                r.Write((uint)(lastRow + 1));
                r.Write((ushort)(lastColumn < 0 ? 0 : firstColumn));
                r.Write((ushort)(lastColumn + 1));
                r.Write((ushort)0);
            });
            this.WriteRecord(BIFF8RecordType.WINDOW2, r =>
            {
                r.Write((ushort)(worksheet.Workbook.Worksheets.IndexOf(worksheet) == 0 ? 0x06B6 : 0x00B6));
                r.Write((ushort)0);
                r.Write((ushort)0);
                r.Write((uint)64);
                r.Write((ushort)0);
                r.Write((ushort)0);
                r.Write((uint)0);
            });

            foreach (WorksheetRow row in worksheet.Rows)
            {
                foreach (short column in row.PopulatedColumnIndexes)
                    this.WriteCell(row, column);
            }
            this.WriteRecord(BIFF8RecordType.EOF, r => { });
        }

        private void WriteCell(WorksheetRow row, short column)
        {
            Formula formula = row.GetCellValueRaw(column) as Formula;
            object value = row.GetCellValue(column);
            Action<Biff8RecordStream> writeAddress = r =>
            {
                r.Write((ushort)row.Index);
                r.Write((ushort)column);
                r.Write(CellFormatIndex);
            };

            if (formula != null)
            {
                byte[] expression = Biff8FormulaTokens.Encode(formula, this.GetSheetReferenceIndex);
                this.WriteRecord(BIFF8RecordType.FORMULA, r =>
                {
                    writeAddress(r);
                    WriteFormulaResult(r, value);
                    r.Write((ushort)0x0002);
                    r.Write((uint)0);
                    r.Write((ushort)expression.Length);
                    r.Write(expression);
                });

                // A text result follows in its own record.
                if (value is string)
                    this.WriteRecord(BIFF8RecordType.STRING, r => r.WriteUnicodeString((string)value));
                return;
            }

            if (value is string)
            {
                this.WriteRecord(BIFF8RecordType.LABEL, r =>
                {
                    writeAddress(r);
                    r.WriteUnicodeString((string)value);
                });
            }
            else if (value is bool || value is ErrorValue)
            {
                this.WriteRecord(BIFF8RecordType.BOOLERR, r =>
                {
                    writeAddress(r);
                    WriteBoolOrError(r, value);
                });
            }
            else
            {
                double number = WorkbookSaveManagerExcel2007.ToDouble(this.Workbook, value);
                this.WriteRecord(BIFF8RecordType.NUMBER, r =>
                {
                    writeAddress(r);
                    r.Write(number);
                });
            }
        }

        private static void WriteBoolOrError(Biff8RecordStream r, object value)
        {
            if (value is bool)
            {
                r.Write((byte)((bool)value ? 1 : 0));
                r.Write((byte)0);
            }
            else
            {
                r.Write(Biff8FormulaTokens.GetErrorNumber(((ErrorValue)value).Code));
                r.Write((byte)1);
            }
        }

        // The 8 bytes of a formula's last result: a number, or a kind in the first byte
        // (0 text, 1 boolean, 2 error) with its value in the third and 0xFFFF in the last two.
        private static void WriteFormulaResult(Biff8RecordStream r, object value)
        {
            if (value is double)
            {
                r.Write((double)value);
                return;
            }

            r.Write((byte)(value is string ? 0 : value is bool ? 1 : 2));
            r.Write((byte)0);
            if (value is string)
                r.Write((byte)0);
            else
                r.Write(value is bool ? (byte)((bool)value ? 1 : 0) : Biff8FormulaTokens.GetErrorNumber(((ErrorValue)value).Code));
            r.Write((byte)0);
            r.Write((ushort)0);
            r.Write((ushort)0xFFFF);
        }

        private ushort GetSheetReferenceIndex(string sheetName)
        {
            for (int i = 0; i < this.Workbook.Worksheets.Count; i++)
            {
                if (string.Equals(this.Workbook.Worksheets[i].Name, sheetName, StringComparison.CurrentCultureIgnoreCase))
                    return (ushort)i;
            }
            throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_SheetNotFound", sheetName));
        }

        private void WriteRecord(BIFF8RecordType type, Action<Biff8RecordStream> write)
        {
            Biff8RecordStream record = new Biff8RecordStream(type);
            write(record);
            record.WriteTo(this.output);
        }
    }
}
