using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Generic data access object to the linear and two-dimensional barcodes supporting the Supplement.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public struct DesignSupplementOptions
    {
        /// <summary>
        /// All four fields are readonly, so a value is fixed at construction; to change one
        /// setting, build a new instance.
        /// </summary>
        private readonly ExpressionInfo _value;
        private readonly BarCodeCaptionPosition _captionLocation;
        private readonly Length _barHeight;
        private readonly Length _spacing;

        /// <summary>
        /// Generic data access object to the linear and two-dimensional barcodes supporting the Supplement.
        /// </summary>
        public DesignSupplementOptions(ExpressionInfo value, BarCodeCaptionPosition captionLocation, Length barHeight, Length spacing)
            : this()
        {
            // Calling this() first zeroes every field, so a field added later stays at its default
            // if the constructor does not set it.
            _value = value;
            _captionLocation = captionLocation;
            // Arguments are stored as given; no range or null check is done here, so a null
            // expression or zero length reaches the consumer unchanged.
            _barHeight = barHeight;
            _spacing = spacing;
        }

        /// <summary>
        /// Gets the text of the Supplements.
        /// </summary>
        [Description("Desc_Barcode_SupplementText")]
        public ExpressionInfo Value => _value;

        /// <summary>
        /// Gets the position of the Supplements relative to the Barcodes.
        /// </summary>
        [Description("Desc_Barcode_SupplementCaptionPosition")]
        public BarCodeCaptionPosition CaptionLocation => _captionLocation;

        /// <summary>
        /// Gets the height of the Supplements.
        /// </summary>
        [Description("Desc_Barcode_SupplementBarHeight")]
        public Length BarHeight => _barHeight;

        /// <summary>
        /// Gets the distance between linear barcodes and Supplements.
        /// </summary>
        [Description("Desc_Barcode_SupplementSpacing")]
        public Length Spacing => _spacing;
    }
}
