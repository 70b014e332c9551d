using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Represents options of PDF-417 barcode symbology.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public struct DesignPdf417Options
    {
        /// <summary>
        /// A default instance has zero columns and zero rows and the first enum member for level
        /// and type.
        /// </summary>
        private readonly int _columns;
        private readonly int _rows;
        private readonly ErrorCorrectionLevel _errorCorrectionLevel;
        private readonly Pdf417Type _type;

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignPdf417Options"/> struct with the specified data column, row value, err value and type.
        /// </summary>
        /// <param name="columns">Indicates how many columns should be.</param>
        /// <param name="rows">Indicates how many rowss should be.</param>
        /// <param name="errorCorrectionLevel"><see cref="ErrorCorrectionLevel"/> value for this instance.</param>
        /// <param name="type"><see cref="Pdf417Type"/> value for this instance.</param>
        public DesignPdf417Options(int columns, int rows, ErrorCorrectionLevel errorCorrectionLevel, Pdf417Type type)
        {
            // Columns and rows are copied without validation; any limits on them are enforced by
            // whatever renders the symbol.
            _columns = columns;
            _rows = rows;
            _errorCorrectionLevel = errorCorrectionLevel;
            _type = type;
        }

        /// <summary>
        /// Indicates how many columns should be in the barcode data.
        /// </summary>
        [Description("Desc_PDF417Options_Column")]
        public int Columns => _columns;

        /// <summary>
        /// Indicates how many rows should be in the barcode data.
        /// </summary>
        [Description("Desc_PDF417Options_Row")]
        public int Rows => _rows;

        /// <summary>
        /// Indicates the error level of the barcode data.
        /// </summary>
        [Description("Desc_PDF417Options_ErrorLevel")]
        public ErrorCorrectionLevel ErrorCorrectionLevel => _errorCorrectionLevel;

        /// <summary>
        /// Indicates the type of the barcode symbology.
        /// </summary>
        [Description("Desc_PDF417Options_Type")]
        public Pdf417Type Type => _type;
    }
}
