/*
 * Abstract base for printer access that exposes the default paper size, the available sizes, the
 * current size and its width and height.
 */
using System.Drawing.Printing;

namespace GrapeCity.QuaveRen.Win.Internal
{
    internal abstract class PrinterBackend
    {
        protected PaperSize _defaultPaperSize;
        public abstract PaperSize DefaultPaperSize { get; }
        public abstract PrinterSettings.PaperSizeCollection PaperSizes { get; }
        public abstract float PaperWidth { get; }
        public abstract float PaperHeight { get; }
        public abstract PaperSize PaperSize { get; set; }
    }
}
