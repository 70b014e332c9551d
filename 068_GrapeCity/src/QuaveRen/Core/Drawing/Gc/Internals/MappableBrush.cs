/*
 * Base for brushes that build a document brush for a given target rectangle.
 */
namespace GrapeCity.QuaveRen.Core.Drawing.Gc.Internals
{
    internal abstract class MappableBrush : GrapeCity.QuaveRen.Drawing.BrushEx
    {
        public abstract Documents.Drawing.Brush MapBrush(System.Drawing.RectangleF targetRect);
    }
}
