using GrapeCity.QuaveRen.BarCodes;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Description of the Designer Options for the Data Matrix barcode.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public struct DesignDataMatrixOptions
    {
        /// <summary>
        /// The struct holds settings for two error correction families; which size field applies
        /// depends on EccMode, but all are kept regardless.
        /// </summary>
        private readonly DataMatrixEccMode _eccMode;
        private readonly DataMatrixEcc200SymbolSize _ecc200SymbolSize;
        private readonly DataMatrixEcc200EncodingMode _ecc200EncodingMode;
        private readonly DataMatrixEcc000_140SymbolSize _ecc000140SymbolSize;
        private readonly bool _structuredAppend;
        private readonly int _structureNumber;
        /// <summary>
        /// The file identifier is a byte, so callers must narrow any wider value before
        /// construction.
        /// </summary>
        private readonly byte _fileIdentifier;
        private readonly int _encoding;

        /// <summary>
        /// Initializes a new instance of the struct.
        /// </summary>
        /// <param name="ecc000_140SymbolSize">The ecc000_140SymbolSize used for this instance.</param>
        /// <param name="ecc200EncodingMode">The ecc200EncodingMode used for this instance.</param>
        /// <param name="ecc200SymbolSize">The ecc200SymbolSize used for this instance.</param>
        /// <param name="eccMode">The eccMode used for this instance.</param>
        /// <param name="fileIdentifier">The fileIdentifier used for this instance.</param>
        /// <param name="structureNumber">The structureNumber used for this instance.</param>
        /// <param name="structuredAppend">The structuredAppend used for this instance.</param>
        /// <param name="encoding">The Encoding value used for this instance.</param>
        public DesignDataMatrixOptions(DataMatrixEcc000_140SymbolSize ecc000_140SymbolSize, DataMatrixEcc200EncodingMode ecc200EncodingMode, DataMatrixEcc200SymbolSize ecc200SymbolSize, DataMatrixEccMode eccMode, byte fileIdentifier, int structureNumber, bool structuredAppend, int encoding)
        {
            // Assignment order differs from the parameter order; each field is matched by name, so
            // reordering these lines has no effect.
            _eccMode = eccMode;
            _ecc200SymbolSize = ecc200SymbolSize;
            _ecc200EncodingMode = ecc200EncodingMode;
            _ecc000140SymbolSize = ecc000_140SymbolSize;
            // Structured append, structure number and file identifier are stored independently;
            // nothing here requires the number or identifier to be unused when the flag is off.
            _structuredAppend = structuredAppend;
            _structureNumber = structureNumber;
            _fileIdentifier = fileIdentifier;
            // Encoding is a plain int and passes through unchecked.
            _encoding = encoding;
        }

        /// <summary>
        /// Gets the <see cref="DataMatrixEccMode"/> of the data symbol.
        /// </summary>
        [Description("Desc_DataMatrix_EccMode")]
        public DataMatrixEccMode EccMode => _eccMode;

        /// <summary>
        /// Gets the <see cref="DataMatrixEcc200SymbolSize"/> of the data symbol.
        /// </summary>
        [Description("Desc_DataMatrix_Ecc200SymbolSize")]
        public DataMatrixEcc200SymbolSize Ecc200SymbolSize => _ecc200SymbolSize;

        /// <summary>
        /// Gets the <see cref="DataMatrixEcc200EncodingMode"/> of the data symbol.
        /// </summary>
        [Description("Desc_DataMatrix_Ecc200EncodingMode")]
        public DataMatrixEcc200EncodingMode Ecc200EncodingMode => _ecc200EncodingMode;

        /// <summary>
        /// Gets the <see cref="DataMatrixEcc000_140SymbolSize"/> of the data symbol.
        /// </summary>
        [Description("Desc_DataMatrix_Ecc000_140SymbolSize")]
        public DataMatrixEcc000_140SymbolSize Ecc000_140SymbolSize => _ecc000140SymbolSize;

        /// <summary>
        /// Gets a value indicating whether the data symbol is part of an ordered sequence.
        /// </summary>
        [Description("Desc_DataMatrix_StructuredAppend")]
        public bool StructuredAppend => _structuredAppend;

        /// <summary>
        /// Gets the equential position of the data symbol.
        /// </summary>
        [Description("Desc_DataMatrix_StructureNumber")]
        public int StructureNumber => _structureNumber;

        /// <summary>
        /// Gets the file identifier of the data symbol.
        /// </summary>
        [Description("Desc_DataMatrix_FileIdentifier")]
        public byte FileIdentifier => _fileIdentifier;

        /// <summary>
        /// Gets the encoding of the data symbol.
        /// </summary>
        [Description("Desc_DataMatrix_Encoding")]
        public int Encoding => _encoding;
    }
}
