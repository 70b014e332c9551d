using System.Drawing;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// A drawing device for barcodes.
    /// </summary>
    internal sealed class BarcodeDrawingDevice2 : DrawingDeviceBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BarcodeDrawingDevice2"/> class.
        /// </summary>
        /// <param name="direction">The barcode's direction.</param>
        /// <param name="bounds">The barcode's bounds.</param>
        public BarcodeDrawingDevice2(Direction direction, RectangleF bounds)
            : base(direction, bounds)
        {
        }
    }
}
