using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Annotations
{
    /// <summary>
    /// Represents the appearance stream of an annotation.
    /// </summary>
    /// <remarks>
    /// Appearance stream defines how an annotation will be displayed when the document is printed or viewed on a display. Some
    /// annotations defines a single appearance stream, but some other's (like <see cref="WidgetAnnotation"/>) may have multiple.
    /// You can use this class to re-define the annotation's appearance.
    /// </remarks>
    public class AppearanceStreams
    {
        /// <summary>
        /// Every Appearance created below reads its annotation through this owner.
        /// </summary>
        AnnotationBase m_Owner;
        Appearance m_Normal;
        Appearance m_Rollover;
        Appearance m_Down;

        internal AppearanceStreams(AnnotationBase owner)
        {
            m_Owner = owner;
            // One Appearance per PDF appearance type (normal, rollover, down), created once and
            // reused for the life of this object.
            m_Normal = new Appearance(this, PdfName.Std.N);
            m_Rollover = new Appearance(this, PdfName.Std.R);
            m_Down = new Appearance(this, PdfName.Std.D);
        }

        /// <summary>
        /// Clears appearance streams of the owner <see cref="AnnotationBase"/>.
        /// </summary>
        public void Clear()
        {
            // Clears the whole appearance dictionary, unlike Appearance.Clear, which removes a
            // single type.
            m_Owner.ClearAppearanceDict();
        }

        /// <summary>
        /// The owner <see cref="AnnotationBase"/> object.
        /// </summary>
        public AnnotationBase Owner => m_Owner;

        /// <summary>
        /// Gets the normal appearance of the annotation.
        /// </summary>
        public Appearance Normal => m_Normal;
        /// <summary>
        /// Gets the rollover appearance of the annotation.
        /// </summary>
        public Appearance Rollover => m_Rollover;
        /// <summary>
        /// Gets the down appearance of the annotation.
        /// </summary>
        public Appearance Down => m_Down;
    }
}
