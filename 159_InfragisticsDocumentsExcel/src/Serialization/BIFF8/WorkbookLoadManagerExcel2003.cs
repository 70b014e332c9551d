using System;
using System.Collections.Generic;
using System.IO;
using Infragistics.Documents.Excel.Serialization.BIFF8;
using Infragistics.Documents.Core;
using Infragistics.Documents.Core.MsoCrypto;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords;
using Infragistics.Documents.Core.StructuredStorage;
using Infragistics.Documents.Core.StructuredStorage.FileTypes;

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
        private readonly WorkbookLoadOptions loadOptions;
        private readonly List<string> sharedStrings = new List<string>();
        private readonly List<KeyValuePair<string, uint>> sheets = new List<KeyValuePair<string, uint>>();
        // The names of all the file's sheets, by their index in the file, which references use.
        private readonly List<string> sheetNamesInFile = new List<string>();
        private readonly ContextStack contextStack = new ContextStack();
        private readonly List<WorkbookReferenceBase> workbookReferences = new List<WorkbookReferenceBase>();
        private readonly List<WorksheetReference> worksheetReferences = new List<WorksheetReference>();
        private readonly Dictionary<WorksheetCellAddress, Formula> sharedFormulasInCurrentWorksheet = new Dictionary<WorksheetCellAddress, Formula>();
        private readonly Dictionary<WorksheetCellAddress, ExcelCalcValue> pendingSharedFormulaRoots = new Dictionary<WorksheetCellAddress, ExcelCalcValue>();
        private Biff8RecordStream currentRecordStream;
        // The filter areas of the sheets (their _FilterDatabase names), by the sheet's index in the file.
        private readonly Dictionary<int, WorksheetRegionAddress> filterRegions = new Dictionary<int, WorksheetRegionAddress>();
        private readonly List<DXFRecordInfo> deferredDXFRecords = new List<DXFRecordInfo>();
        private readonly List<WorksheetCellFormatData> dxfs = new List<WorksheetCellFormatData>();

        // The password hash of the PASSWORD record and the locks of PROTECT and WINDOWPROTECT.
        private ushort passwordHash;
        private bool lockStructure;
        private bool lockWindows;

        private WorkbookLoadManagerExcel2003(Workbook workbook, BinaryReader input, WorkbookLoadOptions loadOptions)
            : base(workbook)
        {
            this.input = input;
            this.loadOptions = loadOptions;
        }

        /// <summary>Reads the workbook stream and the document properties' streams.</summary>
        internal static void Load(Workbook workbook, byte[] data, WorkbookLoadOptions loadOptions)
        {
            Stream workbookStream;
            using (StructuredStorageManager storage = StructuredStorageManager.Open(new MemoryStream(data)))
            {
                // Files of Excel 5 and 95 name the stream "Book"; their records are not BIFF8.
                workbookStream = storage.OpenFile(WorkbookSaveManagerExcel2003.WorkbookStreamName);
                if (workbookStream == null)
                    throw new InvalidDataException(Utilities.GetString("LE_ArgumentException_InvalidFileFormat"));

                workbook.DocumentProperties.Load(
                    new SummaryInformation(storage.OpenFile("\u0005SummaryInformation")),
                    new DocumentSummaryInformation(storage.OpenFile("\u0005DocumentSummaryInformation")));
            }

            new WorkbookLoadManagerExcel2003(workbook, new BinaryReader(workbookStream), loadOptions).Load();
        }

        #region Record context

        /// <summary>
        /// Decrypts the records after the FILEPASS record of an encrypted file; null while the
        /// records are plain.
        /// </summary>
        internal WorkbookReadEncryptionTransform ReadRecordTransform { get; set; }

        /// <summary>The DXF records of the globals, applied once the globals are read.</summary>
        internal List<DXFRecordInfo> DeferredDXFRecords { get { return this.deferredDXFRecords; } }

        /// <summary>The differential formats of the DXF records, in file order.</summary>
        internal List<WorksheetCellFormatData> Dxfs { get { return this.dxfs; } }

        /// <summary>The open password of the load options as UTF-16LE bytes, or the default one.</summary>
        internal byte[] GetOpenPasswordUnicode()
        {
            return this.loadOptions.GetOpenPasswordUnicode();
        }

        /// <summary>The record being loaded.</summary>
        internal Biff8RecordStream CurrentRecordStream { get { return this.currentRecordStream; } }

        /// <summary>The workbook while its globals are read; a worksheet, on its rows and display options, while it is read.</summary>
        internal ContextStack ContextStack { get { return this.contextStack; } }

        /// <summary>The workbooks that the sheet references name (SUPBOOK records), in file order.</summary>
        internal List<WorkbookReferenceBase> WorkbookReferences { get { return this.workbookReferences; } }

        /// <summary>The sheet references that formulas name by index (the EXTERNSHEET record).</summary>
        internal List<WorksheetReference> WorksheetReferences { get { return this.worksheetReferences; } }

        /// <summary>The shared strings read from the SST record, which LABELSST records name by index.</summary>
        internal List<string> SharedStringTable { get { return this.sharedStrings; } }

        /// <summary>
        /// Where the SST record is, when its reading is put off until the cells need it; this
        /// loader reads it where it stands, so it is never put off.
        /// </summary>
        internal long? DeferredSstRecordPosition { get { return null; } }

        /// <summary>Where the EXTSST record is, when the SST record's reading is put off.</summary>
        internal long? DeferredExtSstRecordPosition { get; set; }

        /// <summary>The index of the worksheet read next.</summary>
        internal int NextWorksheetIndex { get; set; }

        /// <summary>The shared formulas of the worksheet being read, by the cell they were written for.</summary>
        internal Dictionary<WorksheetCellAddress, Formula> SharedFormulasInCurrentWorksheet { get { return this.sharedFormulasInCurrentWorksheet; } }

        /// <summary>Cells of the worksheet being read whose formula is given by a later record, with their last results.</summary>
        internal Dictionary<WorksheetCellAddress, ExcelCalcValue> PendingSharedFormulaRoots { get { return this.pendingSharedFormulaRoots; } }

        /// <summary>Work that ends once the globals' formats are read: they are read in order, so it is done.</summary>
        internal WorkItem VerifyFormatsLoaded()
        {
            return WorkItem.Completed;
        }

        /// <summary>Applies what the globals said about the workbook as a whole: its protection.</summary>
        internal void OnAfterLoadGlobalSettings()
        {
            if (this.lockStructure || this.lockWindows)
            {
                WorkbookProtection protection = this.Workbook.Protection;
                protection.AllowEditStructure = !this.lockStructure;
                protection.AllowEditWindows = !this.lockWindows;
                if (this.passwordHash != 0)
                    protection.PasswordInfo.PendingValidationInfo = ProtectionValidationInfo.Create(this.passwordHash);
                protection.PasswordInfo.InitializeIsProtected(true);
            }
        }

        /// <summary>
        /// Loads the record through its record class, where this library has one; false where it
        /// has none.
        /// </summary>
        private bool LoadRecord(Biff8RecordStream recordStream)
        {
            Biff8RecordBase record = Biff8RecordBase.GetBiffRecord(recordStream.RecordType);
            if (record == null)
                return false;

            this.currentRecordStream = recordStream;
            try
            {
                WorkItemScheduler.Synchronous().Execute(record.LoadAsync(this));
            }
            catch (NotSupportedException) when (record.Type != BIFF8RecordType.FILEPASS)
            {
                // A formula of the record uses what this library can't read: the record is left out.
            }
            this.currentRecordStream = null;
            return true;
        }

        #endregion // Record context

        private Workbook Load()
        {
            Biff8RecordStream bof = Biff8RecordStream.Read(this.input);
            if (bof.RecordType != BIFF8RecordType.BOF || bof.ReadUInt16() != 0x0600)
                throw new InvalidDataException(Utilities.GetString("LE_ArgumentException_InvalidFileFormat"));

            this.contextStack.Push(this.Workbook);
            this.ReadGlobals();
            foreach (DXFRecordInfo info in this.deferredDXFRecords)
                DXFRecord.LoadHelper(this, info);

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
                Biff8RecordStream record = Biff8RecordStream.Read(this.input, this.ReadRecordTransform);
                if (this.LoadRecord(record))
                {
                    if (record.RecordType == BIFF8RecordType.EOF)
                        return;
                    continue;
                }

                switch (record.RecordType)
                {

                    case BIFF8RecordType.PROTECT:
                        this.lockStructure = record.ReadUInt16() != 0;
                        break;

                    case BIFF8RecordType.WINDOWPROTECT:
                        this.lockWindows = record.ReadUInt16() != 0;
                        break;

                    case BIFF8RecordType.PASSWORD:
                        this.passwordHash = record.ReadUInt16();
                        break;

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
                        this.sheetNamesInFile.Add(name);
                        if (sheetType == 0)
                            this.sheets.Add(new KeyValuePair<string, uint>(name, offset));
                        break;

                    case BIFF8RecordType.SST:
                        record.ReadUInt32();
                        uint count = record.ReadUInt32();
                        for (uint i = 0; i < count && record.Position < record.Length; i++)
                            this.sharedStrings.Add(record.ReadUnicodeString());
                        break;

                    case BIFF8RecordType.NAME:
                        this.ReadFilterDatabaseName(record);
                        break;

                    case BIFF8RecordType.SUPBOOK:
                        this.workbookReferences.Add(ReadSupBook(record, this.Workbook));
                        break;
                }
            }
        }

        /// <summary>
        /// Keeps the filter area of a sheet that a NAME record gives: the hidden built-in name
        /// _FilterDatabase of the sheet, whose formula is the area (ptgArea3d). Other names are
        /// not read.
        /// </summary>
        private void ReadFilterDatabaseName(Biff8RecordStream record)
        {
            ushort flags = record.ReadUInt16();
            record.ReadByte();
            byte nameLength = record.ReadByte();
            ushort formulaLength = record.ReadUInt16();
            record.ReadUInt16();
            ushort sheet = record.ReadUInt16();
            record.ReadUInt32();
            if ((flags & 0x0020) == 0 || nameLength != 1 || sheet == 0 || formulaLength < 11)
                return;

            string name = record.ReadXLUnicodeStringNoCch(nameLength);
            if (name[0] != (char)BuiltInName.FilterDatabase || record.ReadByte() != 0x3B)
                return;

            record.ReadUInt16();
            ushort firstRow = record.ReadUInt16();
            ushort lastRow = record.ReadUInt16();
            ushort firstColumn = record.ReadUInt16();
            ushort lastColumn = record.ReadUInt16();
            this.filterRegions[sheet - 1] = new WorksheetRegionAddress(firstRow, lastRow, (short)(firstColumn & 0x3FFF), (short)(lastColumn & 0x3FFF));
        }

        /// <summary>
        /// The workbook a SUPBOOK record names: this one (0x0401 after the sheet count), or another
        /// file with its sheet names. Add-in functions (0x3A01) stand in no sheet.
        /// </summary>
        private static WorkbookReferenceBase ReadSupBook(Biff8RecordStream record, Workbook workbook)
        {
            ushort sheetCount = record.ReadUInt16();
            if (record.Length == 4)
            {
                ushort marker = record.ReadUInt16();
                if (marker == 0x0401)
                    return workbook.CurrentWorkbookReference;

                return new ExternalWorkbookReference(string.Empty, new string[0]);
            }

            string fileName = record.ReadUnicodeString();
            List<string> sheetNames = new List<string>();
            for (int i = 0; i < sheetCount; i++)
                sheetNames.Add(record.ReadUnicodeString());
            return new ExternalWorkbookReference(fileName, sheetNames);
        }

        /// <summary>
        /// Reads a formula's tokens of the given byte count at the offset of the data, reading
        /// from the current record what the data does not hold yet; null for an empty formula.
        /// </summary>
        internal Formula LoadFormula(FormulaType type, ushort length, ref byte[] data, ref int offset)
        {
            this.currentRecordStream.FillBuffer(ref data, offset, length);
            if (length == 0)
                return null;

            byte[] expression = new byte[length];
            Array.Copy(data, offset, expression, 0, length);
            offset += length;
            return Biff8FormulaTokens.Decode(expression, this.GetReferencedSheetName, type);
        }

        /// <summary>
        /// Reads the formula of an ARRAY record from the offset of the data on: its byte count and
        /// its tokens, reading from the current record what the data does not hold yet.
        /// </summary>
        internal ArrayFormula LoadArrayFormula(ref byte[] data, ref int offset)
        {
            ushort length = this.currentRecordStream.ReadUInt16FromBuffer(ref data, ref offset);
            Formula formula = this.LoadFormula(FormulaType.ArrayFormula, length, ref data, ref offset);
            if (formula == null)
                throw new InvalidDataException(Utilities.GetString("LE_ArgumentException_InvalidFileFormat"));
            return new ArrayFormula(formula);
        }

        // References to this workbook name its sheets by their index in the file.
        private string GetReferencedSheetName(ushort referenceIndex)
        {
            WorksheetReference reference = this.worksheetReferences[referenceIndex];
            if (reference.WorkbookReference == this.Workbook.CurrentWorkbookReference && reference.FirstWorksheetIndex == reference.LastWorksheetIndex)
            {
                int index = reference.FirstWorksheetIndex;
                return index >= 0 && index < this.sheetNamesInFile.Count ? this.sheetNamesInFile[index] : null;
            }
            return reference.Name;
        }

        private void ReadWorksheet(Worksheet worksheet)
        {
            Biff8RecordStream bof = Biff8RecordStream.Read(this.input, this.ReadRecordTransform);
            if (bof.RecordType != BIFF8RecordType.BOF)
                throw new InvalidDataException(Utilities.GetString("LE_ArgumentException_InvalidFileFormat"));

            this.contextStack.Push(worksheet.Rows);
            this.contextStack.Push(worksheet.DisplayOptions);
            this.contextStack.Push(worksheet);

            // The sheet's filter area comes before its AUTOFILTER records name its columns.
            WorksheetRegionAddress filterRegion;
            if (this.filterRegions.TryGetValue(this.sheetNamesInFile.IndexOf(worksheet.Name), out filterRegion))
                worksheet.FilterSettings.SetRegionInternal(worksheet.GetCachedRegion(filterRegion));

            WorksheetRow pendingStringRow = null;
            short pendingStringColumn = 0;
            while (true)
            {
                Biff8RecordStream record = Biff8RecordStream.Read(this.input, this.ReadRecordTransform);
                if (this.LoadRecord(record))
                {
                    if (record.RecordType == BIFF8RecordType.EOF)
                        return;
                    continue;
                }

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
                            // The cells of an array formula after its first name it (ptgExp):
                            // the ARRAY record after the first cell gave them their formula.
                            if (row.GetCellValueRaw(column) is ArrayInteriorFormula)
                                break;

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
