using GrapeCity.QuaveRen.Document.Section.Annotations;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations
{
    /// <summary>
    /// Provides anchor element for annotation renderers.
    /// </summary>
    internal static class AnnotationRendererFactory
    {
        /// <summary>
        /// Creates the renderer for the specified annotation.
        /// </summary>
        /// <param name="annotation">The annotation.</param>
        /// <returns>Returns the renderer object for the specified annotation.</returns>
        public static IGdiPainter CreateRenderer(Annotation annotation)
        {
            // Only the exact kinds listed here are supported. Patterns are checked in order, so a
            // subclass must come before its base type. Any other kind, including null, throws
            // NotImplementedException.
            switch (annotation)
            {
                case AnnotationArrow a: return new ArrowAnnotationRenderer(a);
                case AnnotationBalloon b: return new BalloonAnnotationRenderer(b);
                case AnnotationCircle c: return new CircleAnnotationRenderer(c);
                case AnnotationImage d: return new ImageAnnotationRenderer(d);
                case AnnotationLine e: return new LineAnnotationRenderer(e);
                case AnnotationRectangle f: return new RectangleAnnotationRenderer(f);
                // Plain text uses the generic renderer closed over AnnotationText.
                case AnnotationText g: return new TextAnnotationRenderer<AnnotationText>(g);
                default: throw new System.NotImplementedException();
            }
        }
    }
}
