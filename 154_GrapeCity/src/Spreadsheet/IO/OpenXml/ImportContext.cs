using System;
using GrapeCity.Spreadsheet.IO.Biff12;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// The state one file import shares between the part readers: the workbook and sheet being
    /// read, the unit converter, the import options, the style index maps from the file's indexes
    /// to the workbook's, and the package reader. (The state part of the class, written from its
    /// callers; the import steps that fill it are still to be written.)
    /// </summary>
    public class ImportContext
    {
        internal Workbook Workbook;
        internal Worksheet Worksheet;
        internal UnitConverter UnitConverter;
        internal ImportOptions _options;
        internal CalcFeatures CalcFeatures;
        internal ImportContextData Biff12Data;
        internal ExcelPackageReader _xlsxReader;
        internal DifferentialFormatStorage DifferentialFormats;
        /// <summary>File style index -> workbook index maps.</summary>
        internal int[] StyleIndexMapper;
        internal int[] NamedStyleIndexMapper;
        internal int[] DifferentialFormatIDMapper;
        internal int[] ExtendDxfsIDMapper;
        internal int[] FontIDMapper;
        internal int[] FillIDMapper;
        internal int[] BorderMapper;
        internal int[] NumberFormatMapper;
        internal int DxfIDMapperLength;
        /// <summary>Major version of the application that wrote the file (appVersion); 0 = not given.</summary>
        internal int _AppVersion;
        internal bool _pureWorkbook;
        internal bool _fullCalculateOnLoad;
        internal bool _keepWorksheetDimension;
        internal bool _updatingExternalWorkbookValues;
        internal bool IsLegacyClipboard;
        internal Func<string> _passwordRequestDelegate;

        public ImportContext()
            : this(null, null)
        {
        }

        /// <summary>Without a converter, sizes are read at 96 dpi.</summary>
        public ImportContext(UnitConverter unitConverter, Func<string> passwordRequest)
        {
            UnitConverter = unitConverter ?? new UnitConverter(96);
            _passwordRequestDelegate = passwordRequest;
        }

        public ImportOptions Options { get => _options; set => _options = value; }
    }
}
