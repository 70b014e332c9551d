using GcDrawing = GrapeCity.Documents.Drawing;

namespace GrapeCity.QuaveRen.Core.Drawing.Gc.Pooling
{
    /// <summary>
    /// Defines attributes that are used to fill shapes.
    /// </summary>
    internal abstract class IBrushMapper : GrapeCity.QuaveRen.Drawing.BrushEx
    {
        /// <summary>
        /// Gradient coordinates are given relative to targetRect, so callers pass the bounds of the
        /// shape being filled.
        /// </summary>
        public abstract GcDrawing.Brush MapBrush(System.Drawing.RectangleF targetRect);
    }
}
