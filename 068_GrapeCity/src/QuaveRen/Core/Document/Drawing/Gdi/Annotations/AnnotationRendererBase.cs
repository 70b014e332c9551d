using System;
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section.Annotations;


namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations
{
    /// <summary>
    /// Provides base class for the <see cref="Annotation"/> drawing on GDI surface.
    /// </summary>
    /// <typeparam name="T0">Type of supported annotation.</typeparam>
    internal class AnnotationRendererBase<T0> : IGdiPainter
        where T0 : Annotation
    {
        /// <summary>
        /// The drawing scale.
        /// </summary>
        protected PointF Scale = new PointF(AnnotationDefaults.bcam, AnnotationDefaults.bcan);

        /// <summary>
        /// Gets the annotation that must be rendered.
        /// </summary>
        /// <value>The annotation that must be rendered.</value>
        public T0 Annotation { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationRendererBase{T0}"/> class.
        /// </summary>
        /// <param name="annotation">The annotation that must be rendered.</param>
        /// <exception cref="ArgumentNullException"><paramref name="annotation"/> is <c>null</c>.</exception>
        public AnnotationRendererBase(T0 annotation)
        {
            // The null check runs first, so Annotation is never null after construction.
            if (annotation == null) {
                throw new ArgumentNullException(nameof(annotation));
            }
            this.Annotation = annotation;
        }

        /// <summary>
        /// Draws the annotation on GDI surface.
        /// </summary>
        /// <param name="g">The graphics.</param>
        /// <param name="pt">The location of annotation group.</param>
        /// <param name="isAnnotationGroup">if set to <c>true</c> the annotation is part of the annotation group.</param>
        public virtual void Paint(Graphics g, PointF pt, bool isAnnotationGroup, bool printing)
        {
            // Borders other than circle or rectangle, including null, draw nothing.
            BorderRenderer.DrawBorder(Annotation.Border, g, pt, isAnnotationGroup);
        }
    }
}
