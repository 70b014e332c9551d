using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Represents options of Micro-QR Code barcode symbology.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public struct DesignMicroQRCodeOptions
    {
        /// <summary>
        /// Version, error level and mask use micro-QR-specific enums rather than the full QR ones,
        /// so values from DesignQRCodeOptions cannot be passed here without conversion.
        /// </summary>
        private readonly MicroQRVersion version;
        private readonly MicroQRErrorLevel errorLevel;
        private readonly MicroQRMask mask;
        private readonly int encoding;

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignMicroQRCodeOptions"/> struct with the specified version, error level, mask and encoding.
        /// </summary>
        /// <param name="version">The <see cref="MicroQRVersion"/> of the data symbol.</param>
        /// <param name="errorLevel">The <see cref="MicroQRErrorLevel"/> of the data symbol.</param>
        /// <param name="mask">The <see cref="MicroQRMask"/> of the data symbol.</param>
        /// <param name="encoding">The encoding of the data symbol.</param>
        public DesignMicroQRCodeOptions(MicroQRVersion version, MicroQRErrorLevel errorLevel, MicroQRMask mask, int encoding)
        {
            // All four arguments are stored as given; no combination of version and error level is
            // checked here.
            this.version = version;
            this.errorLevel = errorLevel;
            this.mask = mask;
            // Encoding is a plain int, so any integer value is accepted and exposed unchanged.
            this.encoding = encoding;
        }

        /// <summary>
        /// Gets the <see cref="MicroQRVersion"/> of the data symbol.
        /// </summary>
        [Description("Desc_microQRCodeOptions_Version")]
        public MicroQRVersion Version => version;

        /// <summary>
        /// Gets the <see cref="MicroQRErrorLevel"/> of the data symbol.
        /// </summary>
        [Description("Desc_microQRCodeOptions_ErrorLevel")]
        public MicroQRErrorLevel ErrorLevel => errorLevel;

        /// <summary>
        /// Gets the <see cref="MicroQRMask"/> of the data symbol.
        /// </summary>
        [Description("Desc_microQRCodeOptions_Mask")]
        public MicroQRMask Mask => mask;

        /// <summary>
        /// Gets the encoding of the data symbol.
        /// </summary>
        [Description("Desc_microQRCodeOptions_Encoding")]
        public int Encoding => encoding;
    }
}
