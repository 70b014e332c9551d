using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode;
using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Represents options of QR Code barcode symbology.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public struct DesignQRCodeOptions
    {
        /// <summary>
        /// Fields use plain camel-case names and are assigned through this., unlike the underscored
        /// fields in the sibling option structs.
        /// </summary>
        private readonly bool connection;
        private readonly int connectionNumber;
        private readonly int version;
        private readonly ErrorLevel errorLevel;
        private readonly Mask mask;
        private readonly Model model;
        private readonly int encoding;

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignQRCodeOptions"/> struct with the specified alue for each params.
        /// </summary>
        /// <param name="connection">Indicates whether the barcode is in the sequence in a structured append mode.</param>
        /// <param name="connectionNumber">Indicates the maximum number of codes in the sequence.</param>
        /// <param name="version">The version of the data symbol.</param>
        /// <param name="errorLevel">The <see cref="Designers.Barcode.ErrorLevel"/> of the data symbol.</param>
        /// <param name="mask">The <see cref="Mask"/> of the data symbol. </param>
        /// <param name="model">The <see cref="Model"/> of the data symbol.</param>
        /// <param name="encoding">The encoding of the data symbol.</param>
        public DesignQRCodeOptions(bool connection, int connectionNumber, int version, ErrorLevel errorLevel, Mask mask, Model model, int encoding)
        {
            // Every argument is copied straight into its field; version, connection number and
            // encoding are not range-checked.
            this.connection = connection;
            this.connectionNumber = connectionNumber;
            this.version = version;
            this.errorLevel = errorLevel;
            this.mask = mask;
            this.model = model;
            // Encoding is kept as a plain int rather than an enum, so any integer passes through
            // to the consumer.
            this.encoding = encoding;
        }

        /// <summary>
        /// Indicates whether the barcode is in the sequence in a structured append mode.
        /// </summary>
        [Description("Desc_QRCodeOptions_Connection")]
        public bool Connection => connection;  

        /// <summary>
        /// Indicates the maximum number of codes in the sequence.
        /// </summary>
        [Description("Desc_QRCodeOptions_ConnectionNumber")]
        public int ConnectionNumber => connectionNumber; 

        /// <summary>
        /// Gets the version of the data symbol.
        /// </summary>
        [Description("Desc_QRCodeOptions_Version")]
        public int Version => version;  

        /// <summary>
        /// Gets the <see cref="Designers.Barcode.ErrorLevel"/> of the data symbol.
        /// </summary>
        [Description("Desc_QRCodeOptions_ErrorLevel")]
        public ErrorLevel ErrorLevel => errorLevel; 

        /// <summary>
        /// Gets the <see cref="Mask"/> of the data symbol.
        /// </summary>
        [Description("Desc_QRCodeOptions_Mask")]
        public Mask Mask => mask;

        /// <summary>
        /// Gets the <see cref="Model"/> of the data symbol.
        /// </summary>
        [Description("Desc_QRCodeOptions_Model")]
        public Model Model => model;

        /// <summary>
        /// Gets the encoding value of the data symbol.
        /// </summary>
        [Description("Desc_QRCodeOptions_Encoding")]
        public int Encoding => encoding;
    }
}
