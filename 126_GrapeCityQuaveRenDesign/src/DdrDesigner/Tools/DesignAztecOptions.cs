using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Description of the Designer Options for the AztecCode.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public struct DesignAztecOptions
    {
        /// <summary>
        /// All three settings are plain ints, so a default instance holds zero for each.
        /// </summary>
        private readonly int _errorCorrection;
        private readonly int _layers;
        private readonly int _encoding;

        /// <summary>
        /// Initializes a new instance of this instance using the specified errorCorrection, layers and encoding.
        /// </summary>
        /// <param name="errorCorrection">The error correction value for this instance.</param>
        /// <param name="layers">The layers value for this instance.</param>
        /// <param name="encoding">The encoding value for this instance.</param>
        public DesignAztecOptions(int errorCorrection, int layers, int encoding)
        {
            // Values are copied without range checks; limits on error correction or layers are
            // left to the consumer.
            _errorCorrection = errorCorrection;
            _layers = layers;
            // Encoding is kept as an int like the QR and Data Matrix options, not as an enum.
            _encoding = encoding;
        }

        /// <summary>
        /// Gets the error correction of the data symbol.
        /// </summary>
        [Description("Desc_AztecOptions_ErrorCorrection")]
        public int ErrorCorrection => _errorCorrection;

        /// <summary>
        /// Gets the layersof the data symbol.
        /// </summary>
        [Description("Desc_AztecOptions_Layers")]
        public int Layers => _layers;

        /// <summary>
        /// Gets the encoding of the data symbol.
        /// </summary>
        [Description("Desc_AztecOptions_Encoding")]
        public int Encoding => _encoding;
    }
}
