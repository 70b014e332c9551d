using System;
using Infragistics.Documents.Excel.FormulaUtilities;
using System.Collections.Generic;
using System.IO;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.Serialization.BIFF8;
using Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords;
using System.Linq;
using Infragistics.Documents.Core.StructuredStorage;
using Infragistics.Documents.Core.MsoCrypto;
using Infragistics.Documents.Excel.Filtering;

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
        private readonly WorkbookSaveFilter filter;
        private readonly List<Worksheet> worksheets;
        private readonly ContextStack contextStack = new ContextStack();
        private readonly List<WorkbookReferenceBase> workbookReferences = new List<WorkbookReferenceBase>();
        private readonly List<WorksheetReference> worksheetReferences = new List<WorksheetReference>();
        private readonly Dictionary<Worksheet, WorksheetSerializationCache> serializationCaches = new Dictionary<Worksheet, WorksheetSerializationCache>();
        private Biff8RecordStream currentRecordStream;
        private readonly List<string> sharedStrings = new List<string>();
        private readonly Dictionary<string, int> sharedStringIndexes = new Dictionary<string, int>(StringComparer.Ordinal);
        private readonly List<ExtSstItem> extSstData = new List<ExtSstItem>();
        private int totalSharedStringCount;

        private WorkbookSaveManagerExcel2003(Workbook workbook, BinaryWriter output, WorkbookSaveFilter filter)
            : base(workbook)
        {
            this.output = output;
            this.filter = filter;
            this.worksheets = filter.GetSheets(workbook).OfType<Worksheet>().ToList();

            // One sheet reference a saved worksheet, in order, for formulas that name a sheet.
            this.workbookReferences.Add(workbook.CurrentWorkbookReference);
            for (int i = 0; i < this.worksheets.Count; i++)
                this.worksheetReferences.Add(workbook.CurrentWorkbookReference.GetWorksheetReference(i));
        }

        #region Record context

        /// <summary>
        /// Encrypts the records after the FILEPASS record of a workbook with an open password;
        /// null while the records are written plain.
        /// </summary>
        internal InPlaceEncryptionTransform WriteRecordTransform { get; set; }

        /// <summary>The cell being saved: its row, column and raw value.</summary>
        internal CellContext CurrentCellContext { get; private set; }

        /// <summary>The cell being saved, for the records that need its column.</summary>
        internal CellContext CurrentCellDataContext { get { return this.CurrentCellContext; } }

        /// <summary>The record being saved.</summary>
        internal Biff8RecordStream CurrentRecordStream { get { return this.currentRecordStream; } }

        /// <summary>The workbook while its globals are written, and the worksheet while it is written.</summary>
        internal ContextStack ContextStack { get { return this.contextStack; } }

        internal List<WorkbookReferenceBase> WorkbookReferences { get { return this.workbookReferences; } }

        internal List<WorksheetReference> WorksheetReferences { get { return this.worksheetReferences; } }

        /// <summary>What is worked out once about a worksheet for saving it: the range of its cells.</summary>
        internal WorksheetSerializationCache GetSerializationCache(Worksheet worksheet)
        {
            WorksheetSerializationCache cache;
            if (this.serializationCaches.TryGetValue(worksheet, out cache) == false)
            {
                cache = new WorksheetSerializationCache(worksheet, this.filter);
                this.serializationCaches.Add(worksheet, cache);
            }
            return cache;
        }

        /// <summary>How many text cells the shared strings stand in, repeats counted.</summary>
        internal int TotalSharedStringCount { get { return this.totalSharedStringCount; } }

        /// <summary>Where each eighth shared string starts, for the EXTSST record.</summary>
        internal List<ExtSstItem> ExtSstData { get { return this.extSstData; } }

        /// <summary>
        /// The start of a shared string in the workbook stream, and its offset in the SST or
        /// CONTINUE record it starts in, the record's header included.
        /// </summary>
        internal struct ExtSstItem
        {
            internal long AbsolutePosition;
            internal int OffsetInRecordBlock;
        }

        /// <summary>Writes the record of the type through its record class.</summary>
        private void WriteRecord(BIFF8RecordType type)
        {
            Biff8RecordBase record = Biff8RecordBase.GetBiffRecord(type);
            this.currentRecordStream = new Biff8RecordStream(type);
            record.Save(this);
            this.currentRecordStream.WriteTo(this.output, this.WriteRecordTransform);
            this.currentRecordStream = null;
        }

        #endregion // Record context

        /// <summary>Writes the workbook stream and the document properties' streams.</summary>
        internal static void Save(Workbook workbook, Stream stream, WorkbookSaveFilter filter)
        {
            MemoryStream workbookStream = new MemoryStream();
            new WorkbookSaveManagerExcel2003(workbook, new BinaryWriter(workbookStream), filter).Save();

            using (StructuredStorageManager storage = StructuredStorageManager.Create(stream))
            {
                workbookStream.WriteTo(storage.AddFile(WorkbookStreamName));
                workbook.DocumentProperties.Save(storage);
            }
        }

        private void Save()
        {
            this.contextStack.Push(this.Workbook);
            this.WriteBof(0x0005);

            // A workbook with an open password is encrypted from the record after FILEPASS on.
            if (this.Workbook.GetOpenPasswordUnicode() != null)
                this.WriteRecord(BIFF8RecordType.FILEPASS);
            this.WriteRecord(BIFF8RecordType.CODEPAGE, r => r.Write((ushort)1200));
            this.WriteRecord(BIFF8RecordType.DSF);
            this.WriteRecord(BIFF8RecordType.EXCEL9FILE);
            this.WriteRecord(BIFF8RecordType.WINDOW1, r =>
            {
                foreach (ushort value in new ushort[] { 0, 0, 0x4000, 0x2000, 0x0038, 0, 0, 1, 600 })
                    r.Write(value);
            });
            this.WriteProtection();
            this.WriteRecord(BIFF8RecordType.BACKUP);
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
            foreach (Worksheet worksheet in this.worksheets)
            {
                offsetPositions.Add(this.output.BaseStream.Position + 4);
                this.WriteRecord(BIFF8RecordType.BOUNDSHEET, r =>
                {
                    r.Write((uint)0);
                    r.Write((ushort)0);
                    r.WriteUnicodeString(worksheet.Name, true);
                });
            }

            int sheetCount = this.worksheets.Count;
            this.WriteRecord(BIFF8RecordType.SUPBOOK, r =>
            {
                r.Write((ushort)sheetCount);
                r.Write((ushort)0x0401);
            });
            this.WriteRecord(BIFF8RecordType.EXTERNSHEET);
            this.WriteFilterDatabaseNames();
            this.WriteSharedStringTable();
            this.WriteRecord(BIFF8RecordType.EXTSST);
            this.WriteRecord(BIFF8RecordType.EOF);
            this.contextStack.Pop();

            for (int i = 0; i < sheetCount; i++)
            {
                long sheetStart = this.output.BaseStream.Position;
                this.output.BaseStream.Position = offsetPositions[i];
                this.output.Write((uint)sheetStart);
                this.output.BaseStream.Position = sheetStart;
                this.WriteWorksheet(this.worksheets[i]);
            }
            this.output.Flush();
        }

        /// <summary>
        /// The shared string table (SST): the text of the text cells, each text once, which the
        /// cells' LABELSST records name by index. A string that does not fit in the record goes on
        /// in a CONTINUE record, whose first byte repeats the string's flags.
        /// </summary>
        private void WriteSharedStringTable()
        {
            foreach (Worksheet worksheet in this.worksheets)
            {
                foreach (WorksheetRow row in this.filter.GetRows(worksheet, false))
                {
                    foreach (short column in row.PopulatedColumnIndexes)
                    {
                        string text = row.GetCellValueRaw(column) is Formula ? null : row.GetCellValue(column) as string;
                        if (text == null)
                            continue;

                        this.totalSharedStringCount++;
                        if (this.sharedStringIndexes.ContainsKey(text) == false)
                        {
                            this.sharedStringIndexes.Add(text, this.sharedStrings.Count);
                            this.sharedStrings.Add(text);
                        }
                    }
                }
            }

            MemoryStream block = new MemoryStream();
            BinaryWriter blockWriter = new BinaryWriter(block);
            BIFF8RecordType blockType = BIFF8RecordType.SST;
            Action flush = () =>
            {
                Biff8RecordStream.WriteRecord(this.output, blockType, block.ToArray(), this.WriteRecordTransform);
                block.SetLength(0);
                blockType = BIFF8RecordType.CONTINUE;
            };

            blockWriter.Write((uint)this.totalSharedStringCount);
            blockWriter.Write((uint)this.sharedStrings.Count);
            for (int i = 0; i < this.sharedStrings.Count; i++)
            {
                string text = this.sharedStrings[i];

                // The string's character count and flags stay in one record.
                if (block.Length + 3 > Biff8RecordStream.MaxRecordDataLength)
                    flush();

                if (i % 8 == 0)
                {
                    this.extSstData.Add(new ExtSstItem
                    {
                        AbsolutePosition = this.output.BaseStream.Position + 4 + block.Length,
                        OffsetInRecordBlock = (int)block.Length + 4,
                    });
                }

                blockWriter.Write((ushort)text.Length);
                blockWriter.Write((byte)0x01);
                foreach (char c in text)
                {
                    if (block.Length + 2 > Biff8RecordStream.MaxRecordDataLength)
                    {
                        flush();
                        blockWriter.Write((byte)0x01);
                    }
                    blockWriter.Write((ushort)c);
                }
            }
            flush();
        }

        /// <summary>
        /// The structure lock (PROTECT), the windows lock (WINDOWPROTECT) and the 16-bit hash of
        /// the password (PASSWORD), the only kind this format keeps.
        /// </summary>
        private void WriteProtection()
        {
            WorkbookProtection protection = this.Workbook.Protection;
            bool isProtected = protection.PasswordInfo.IsProtected;
            this.WriteRecord(BIFF8RecordType.WINDOWPROTECT, r => r.Write((ushort)(isProtected && !protection.AllowEditWindows ? 1 : 0)));
            this.WriteRecord(BIFF8RecordType.PROTECT, r => r.Write((ushort)(isProtected && !protection.AllowEditStructure ? 1 : 0)));
            ushort? password = isProtected ? protection.PasswordInfo.GetXorPasswordValue() : null;
            this.WriteRecord(BIFF8RecordType.PASSWORD, r => r.Write(password ?? 0));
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
            this.contextStack.Push(worksheet);
            this.WriteBof(0x0010);
            this.WriteRecord(BIFF8RecordType.DELTA);
            this.WriteRecord(BIFF8RecordType.DEFCOLWIDTH);
            this.WriteAutoFilters(worksheet);
            this.WriteRecord(BIFF8RecordType.DIMENSIONS);

            foreach (WorksheetRow row in this.filter.GetRows(worksheet, false))
            {
                foreach (short column in row.PopulatedColumnIndexes)
                    this.WriteCell(row, column);
            }

            this.WriteRecord(BIFF8RecordType.WINDOW2, r =>
            {
                r.Write((ushort)(this.worksheets.IndexOf(worksheet) == 0 ? 0x06B6 : 0x00B6));
                r.Write((ushort)0);
                r.Write((ushort)0);
                r.Write((uint)64);
                r.Write((ushort)0);
                r.Write((ushort)0);
                r.Write((uint)0);
            });
            this.WriteDataValidations(worksheet);
            this.WriteTables(worksheet);
            this.WriteRecord(BIFF8RecordType.EOF);
            this.contextStack.Pop();
        }

        /// <summary>
        /// The filter area of each worksheet with one: the hidden built-in name _FilterDatabase
        /// (NAME) of the worksheet, whose formula is the area (ptgArea3d).
        /// </summary>
        private void WriteFilterDatabaseNames()
        {
            for (int i = 0; i < this.worksheets.Count; i++)
            {
                WorksheetRegion region = this.worksheets[i].FilterSettings.Region;
                if (region == null)
                    continue;

                int sheet = i;
                ushort referenceIndex = (ushort)this.worksheetReferences.FindIndex(reference => reference.FirstWorksheetIndex == sheet);
                this.WriteRecord(BIFF8RecordType.NAME, r =>
                {
                    r.Write((ushort)0x0021);            // hidden, built in
                    r.Write((byte)0);
                    r.Write((byte)1);
                    r.Write((ushort)11);
                    r.Write((ushort)0);
                    r.Write((ushort)(sheet + 1));
                    r.Write((uint)0);
                    r.Write((byte)0);
                    r.Write((byte)BuiltInName.FilterDatabase);
                    r.Write((byte)0x3B);
                    r.Write(referenceIndex);
                    r.Write((ushort)region.FirstRow);
                    r.Write((ushort)region.LastRow);
                    r.Write((ushort)region.FirstColumn);
                    r.Write((ushort)region.LastColumn);
                });
            }
        }

        /// <summary>
        /// The filters of the worksheet's filter area: AUTOFILTERINFO, then an AUTOFILTER record
        /// for each filter that it can hold (conditions, top or bottom values, at most two text
        /// values) and an AUTOFILTER12 record for each other.
        /// </summary>
        private void WriteAutoFilters(Worksheet worksheet)
        {
            WorksheetRegion region = worksheet.FilterSettings.Region;
            if (region == null)
                return;

            this.WriteRecord(BIFF8RecordType.AUTOFILTERINFO);
            for (int i = 0; i < region.Width; i++)
            {
                Filter filter = worksheet.FilterSettings.GetFilter(i);
                if (filter == null)
                    continue;

                TableColumnFilterData filterData = new TableColumnFilterData(filter, null, new RelativeIndex(i));
                FixedValuesFilter fixedFilter = filter as FixedValuesFilter;
                bool isLegacy = filter is CustomFilter || filter is TopOrBottomFilter
                    || (fixedFilter != null && fixedFilter.IncludeBlanks == false && fixedFilter.DateGroups.Count == 0 && fixedFilter.DisplayValues.Count <= 2);

                this.contextStack.Push(filterData);
                this.WriteRecord(isLegacy ? BIFF8RecordType.AUTOFILTER : BIFF8RecordType.AUTOFILTER12);
                this.contextStack.Pop();
            }
        }

        /// <summary>The tables of the worksheet: the FEATHEADR11 record, then a FEAT11 record a table.</summary>
        private void WriteTables(Worksheet worksheet)
        {
            if (worksheet.Tables.Count == 0)
                return;

            this.WriteRecord(BIFF8RecordType.FEATHEADR11);
            foreach (WorksheetTable table in worksheet.Tables)
            {
                SortedList<int, TableColumnFilterData> filterData = new SortedList<int, TableColumnFilterData>();
                foreach (WorksheetTableColumn column in table.Columns)
                {
                    if (column.Filter != null)
                        filterData.Add(column.Index, new TableColumnFilterData(column.Filter, column, new RelativeIndex(column.Index)));
                }

                this.contextStack.Push(table);
                this.contextStack.Push(filterData);
                this.WriteRecord(BIFF8RecordType.FEAT11);
                this.contextStack.Pop();
                this.contextStack.Pop();
            }
        }

        /// <summary>
        /// Writes the DVAL record and a DV record of each data validation rule, more where a rule's
        /// cell ranges don't fit one record.
        /// </summary>
        private void WriteDataValidations(Worksheet worksheet)
        {
            if (worksheet.HasDataValidationRules == false)
                return;

            this.WriteRecord(BIFF8RecordType.DVAL);
            foreach (KeyValuePair<DataValidationRule, WorksheetReferenceCollection> rule in worksheet.DataValidationRules)
            {
                List<CellAddressRange> ranges = new List<CellAddressRange>();
                foreach (WorksheetRegionAddress region in rule.Value.Regions)
                {
                    ranges.Add(new CellAddressRange(
                        new CellAddress(region.FirstRowIndex, false, region.FirstColumnIndex, false),
                        new CellAddress(region.LastRowIndex, false, region.LastColumnIndex, false)));
                }

                this.contextStack.Push(rule.Key);
                this.contextStack.Push(ranges);
                do
                {
                    this.WriteRecord(BIFF8RecordType.DV);
                }
                while (ranges.Count != 0);
                this.contextStack.Pop();
                this.contextStack.Pop();
            }
        }

        /// <summary>
        /// Writes the formula's tokens to the current record, after their byte count where
        /// writeLength is set, and gives the byte count. The tokens of this codec carry no
        /// additional data, so writeAdditionalData adds nothing; only the formulas of objects
        /// (isObjectFormula) hold the ptgTbl token of an embedded object.
        /// </summary>
        internal int SaveFormula(Formula formula, bool writeLength, bool writeAdditionalData, bool isObjectFormula)
        {
            byte[] expression = Biff8FormulaTokens.Encode(formula, this.GetSheetReferenceIndex);
            if (writeLength)
                this.currentRecordStream.Write((ushort)expression.Length);

            this.currentRecordStream.Write(expression);
            return expression.Length;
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
                // A cell of an array formula names the array's first cell (ptgExp); the ARRAY
                // record after that cell's FORMULA record holds the array's formula.
                ArrayInteriorFormula interior = formula as ArrayInteriorFormula;
                WorksheetRegion arrayRange = interior != null ? interior.ArrayFormula.CellRange : null;
                byte[] expression = arrayRange != null
                    ? new byte[] { 0x01, (byte)arrayRange.FirstRow, (byte)(arrayRange.FirstRow >> 8), (byte)arrayRange.FirstColumn, (byte)(arrayRange.FirstColumn >> 8) }
                    : Biff8FormulaTokens.Encode(formula, this.GetSheetReferenceIndex);
                this.WriteRecord(BIFF8RecordType.FORMULA, r =>
                {
                    writeAddress(r);
                    WriteFormulaResult(r, value);
                    r.Write((ushort)0x0002);
                    r.Write((uint)0);
                    r.Write((ushort)expression.Length);
                    r.Write(expression);
                });

                if (arrayRange != null && arrayRange.FirstRow == row.Index && arrayRange.FirstColumn == column)
                {
                    this.CurrentCellContext = new CellContext { Row = row, ColumnIndex = column, Value = formula };
                    this.WriteRecord(BIFF8RecordType.ARRAY);
                    this.CurrentCellContext = null;
                }

                // A text result follows in its own record.
                if (value is string)
                    this.WriteRecord(BIFF8RecordType.STRING, r => r.WriteUnicodeString((string)value));
                return;
            }

            if (value is string)
            {
                this.WriteRecord(BIFF8RecordType.LABELSST, r =>
                {
                    writeAddress(r);
                    r.Write((uint)this.sharedStringIndexes[(string)value]);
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

        // The index of the sheet's reference: the references stand for the saved worksheets in order.
        private ushort GetSheetReferenceIndex(string sheetName)
        {
            for (int i = 0; i < this.worksheets.Count; i++)
            {
                if (string.Equals(this.worksheets[i].Name, sheetName, StringComparison.CurrentCultureIgnoreCase))
                    return (ushort)this.worksheetReferences.FindIndex(reference => reference.FirstWorksheetIndex == i);
            }
            throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_SheetNotFound", sheetName));
        }

        private void WriteRecord(BIFF8RecordType type, Action<Biff8RecordStream> write)
        {
            Biff8RecordStream record = new Biff8RecordStream(type);
            write(record);
            record.WriteTo(this.output, this.WriteRecordTransform);
        }
    }

    /// <summary>The cell a record is saved for: its row, column and raw value.</summary>
    internal sealed class CellContext
    {
        internal WorksheetRow Row;
        internal short ColumnIndex;
        internal object Value;
    }
}
