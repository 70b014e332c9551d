using System;
using System.Globalization;
using System.IO;
using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// A spreadsheet document: its worksheets, the format it is saved in and the settings its
    /// formulas are calculated with. Load reads an .xlsx or .xls file; Save writes the current format.
    /// </summary>
    public class Workbook
    {
        internal const int MaxExcel2007RowCount = 1048576;
        internal const int MaxExcel2007ColumnCount = 16384;
        internal const int MaxExcelRowCount = 65536;
        internal const int MaxExcelColumnCount = 256;

        private readonly WorksheetCollection worksheets;
        private WorkbookFormat currentFormat;
        private CellReferenceMode cellReferenceMode = CellReferenceMode.A1;
        private DateSystem dateSystem = DateSystem.From1900;
        private CultureInfo culture;
        private ushort nextSheetId = 1;

        public Workbook()
            : this(WorkbookFormat.Excel97To2003)
        {
        }

        public Workbook(WorkbookFormat format)
        {
            this.currentFormat = format;
            this.worksheets = new WorksheetCollection(this);
        }

        public WorksheetCollection Worksheets { get { return this.worksheets; } }

        public WorkbookFormat CurrentFormat { get { return this.currentFormat; } }

        public CellReferenceMode CellReferenceMode
        {
            get { return this.cellReferenceMode; }
            set { this.cellReferenceMode = value; }
        }

        public DateSystem DateSystem
        {
            get { return this.dateSystem; }
            set { this.dateSystem = value; }
        }

        /// <summary>The culture formulas are calculated with; the current culture when none is set.</summary>
        public CultureInfo Culture
        {
            get { return this.culture; }
            set { this.culture = value; }
        }

        internal CultureInfo CultureResolved { get { return this.culture ?? CultureInfo.CurrentCulture; } }

        public int MaxRowCount { get { return GetMaxRowCount(this.currentFormat); } }

        public int MaxColumnCount { get { return GetMaxColumnCount(this.currentFormat); } }

        public static int GetMaxRowCount(WorkbookFormat format)
        {
            return IsXlsFormat(format) ? MaxExcelRowCount : MaxExcel2007RowCount;
        }

        public static int GetMaxColumnCount(WorkbookFormat format)
        {
            return IsXlsFormat(format) ? MaxExcelColumnCount : MaxExcel2007ColumnCount;
        }

        internal static bool IsXlsFormat(WorkbookFormat format)
        {
            return format == WorkbookFormat.Excel97To2003 || format == WorkbookFormat.Excel97To2003Template;
        }

        /// <summary>
        /// Changes the format the workbook is saved in. Going to the 97-2003 format is refused while a
        /// worksheet holds a cell past its 65536 rows or 256 columns.
        /// </summary>
        public void SetCurrentFormat(WorkbookFormat format)
        {
            if (IsXlsFormat(format) && !IsXlsFormat(this.currentFormat))
            {
                foreach (Worksheet worksheet in this.worksheets)
                {
                    foreach (WorksheetRow row in worksheet.Rows)
                    {
                        if (row.Index >= MaxExcelRowCount)
                            throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_MaxRows", MaxExcelRowCount));

                        foreach (short column in row.PopulatedColumnIndexes)
                        {
                            if (column >= MaxExcelColumnCount)
                                throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_MaxColumns", MaxExcelColumnCount));
                        }
                    }
                }
            }
            this.currentFormat = format;
        }

        internal ushort GetNewSheetId()
        {
            return this.nextSheetId++;
        }

        internal void VerifySheetName(Sheet sheet, string name, string paramName)
        {
            if (string.IsNullOrEmpty(name) || name.Length > 31 || name.IndexOfAny(new[] { ':', '\\', '/', '?', '*', '[', ']' }) >= 0)
                throw new ArgumentException(Utilities.GetString("LE_ArgumentException_InvalidWorksheetName"), paramName);

            if (name[0] == '\'')
                throw new ArgumentException(Utilities.GetString("LE_ArgumentException_InvalidWorksheetNameStartingQuote"), paramName);

            foreach (Worksheet other in this.worksheets)
            {
                if (other != sheet && string.Equals(other.Name, name, StringComparison.CurrentCultureIgnoreCase))
                    throw new ArgumentException(Utilities.GetString("LE_ArgumentException_WorksheetNameAlreadyExists", name), paramName);
            }
        }

        /// <summary>Saves the workbook in its current format.</summary>
        public void Save(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            if (IsXlsFormat(this.currentFormat))
                WorkbookSaveManagerExcel2003.Save(this, stream);
            else
                WorkbookSaveManagerExcel2007.Save(this, stream);
        }

        public void Save(string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                this.Save(stream);
        }

        /// <summary>
        /// Reads a workbook from an .xlsx (Excel 2007 and later) or .xls (Excel 97-2003) file. A
        /// stream that holds neither gives an ArgumentException.
        /// </summary>
        public static Workbook Load(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            MemoryStream buffer = new MemoryStream();
            stream.CopyTo(buffer);
            byte[] data = buffer.ToArray();

            WorkbookFormat? format = GetWorkbookFormat(data);
            if (format == null)
                throw new ArgumentException(Utilities.GetString("LE_ArgumentException_InvalidFileFormat"), "stream");

            try
            {
                if (IsXlsFormat(format.Value))
                    return WorkbookLoadManagerExcel2003.Load(data);

                return WorkbookLoadManagerExcel2007.Load(data);
            }
            catch (Exception e) when (e is InvalidDataException || e is EndOfStreamException || e is System.Xml.XmlException
                || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException || e is FormatException || e is IOException)
            {
                throw new ArgumentException(Utilities.GetString("LE_ArgumentException_InvalidFileFormat"), "stream", e);
            }
        }

        public static Workbook Load(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
                return Load(stream);
        }

        // Tells the format by the file's signature: a zip package or a compound document.
        private static WorkbookFormat? GetWorkbookFormat(byte[] data)
        {
            if (data.Length >= 4 && data[0] == 0x50 && data[1] == 0x4B && data[2] == 0x03 && data[3] == 0x04)
                return WorkbookFormat.Excel2007;

            byte[] compoundFileSignature = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
            if (data.Length >= 512)
            {
                int i = 0;
                while (i < compoundFileSignature.Length && data[i] == compoundFileSignature[i])
                    i++;
                if (i == compoundFileSignature.Length)
                    return WorkbookFormat.Excel97To2003;
            }
            return null;
        }
    }
}
