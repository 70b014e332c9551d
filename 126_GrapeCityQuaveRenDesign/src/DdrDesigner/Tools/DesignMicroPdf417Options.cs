using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Represents options of micro PDF-417 barcode symbology.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public struct DesignMicroPdf417Options
    {
        /// <summary>
        /// The field name is spelled differently from its property Version; renaming either changes
        /// nothing outside this struct.
        /// </summary>
        private readonly SymbolCompactionMode _compactionMode;
        private readonly SymbolVersion _verion;
        private readonly int _segmentIndex;
        private readonly int _segmentCount;
        private readonly int _fileID;

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignMicroPdf417Options"/> struct with the specified compact mode, symbol version, segment index, segment count and file id.
        /// </summary>
        /// <param name="compactionMode"><see cref="SymbolCompactionMode"/> value for this instance.</param>
        /// <param name="version"><see cref="SymbolVersion"/> value for this instance.</param>
        /// <param name="segmentIndex">The number for this instance.</param>
        /// <param name="segmentCount">The count for this instance.</param>
        /// <param name="fileID">The id for this instance.</param>
        public DesignMicroPdf417Options(SymbolCompactionMode compactionMode, SymbolVersion version, int segmentIndex, int segmentCount, int fileID)
        {
            // Segment index, segment count and file id are stored without checks, so an index
            // outside the count is accepted here.
            _compactionMode = compactionMode;
            _verion = version;
            _segmentIndex = segmentIndex;
            _segmentCount = segmentCount;
            _fileID = fileID;
        }

        /// <summary>
        /// Indicates the compaction mode of the data symbol.
        /// </summary>
        [Description("Desc_MicroPDF417_CompactionMode")]
        public SymbolCompactionMode CompactionMode => _compactionMode;

        /// <summary>
        /// Indicates the version of the data symbol.
        /// </summary>
        [Description("Desc_MicroPDF417_SymbolVersion")]
        public SymbolVersion Version => _verion;

        /// <summary>
        /// Indicates the segment number of the data symbol.
        /// </summary>
        [Description("Desc_MicroPDF417_SegmentIndex")]
        public int SegmentIndex => _segmentIndex;

        /// <summary>
        /// Indicates the segment count of the data symbol.
        /// </summary>
        [Description("Desc_MicroPDF417_SegmentCount")]
        public int SegmentCount => _segmentCount;

        /// <summary>
        /// Indicates the file id of the data symbol.
        /// </summary>
        [Description("Desc_MicroPDF417_FileID")]
        public int FileID => _fileID;
    }
}
