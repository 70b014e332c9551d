using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics;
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
    public class Appearance
    {
        /// <summary>
        /// Holds the appearance collection that owns this view; Annotation is read through it on
        /// every call.
        /// </summary>
        private readonly AppearanceStreams m_as;
        /// <summary>
        /// Which appearance sub-dictionary this instance edits (N, R or D); every call on the
        /// annotation passes it along.
        /// </summary>
        private readonly PdfName m_Type;

        internal Appearance(AppearanceStreams aS, PdfName type)
        {
            m_as = aS;
            m_Type = type;
        }
        /// <summary>
        /// Removes only this appearance type from the annotation; the other types are kept.
        /// </summary>
        public void Clear()
        {
            Annotation.RemoveAppearanceStream(m_Type);
        }
        /// <summary>
        /// Gets all the supported state names of this appearance.
        /// </summary>
        /// <remarks>
        /// <see cref="WidgetAnnotation"/> can have multiple states defined by the normal appearance stream. If the widget is part of a form field, one of these states corresponds to the "off" value, and other states represent "on" states.
        /// This method can be used to get the "on" states list of the form fields.
        /// </remarks>
        /// <returns>An array of names of the appearance states.</returns>
        public string[] GetStates()
        {
            // Names are converted in their original order, so an empty result means no states are
            // defined for this type.
            PdfName[] names = Annotation.GetAppearanceNames(m_Type);
            string[] result = new string[names.Length];
            for (int i = 0; i < names.Length; i++)
                result[i] = names[i].AsString();

            return result;
        }

        /// <summary>
        /// Gets the name of the appearance state that is not "Off" state.
        /// </summary>
        /// <remarks>
        /// This method should be called only for widget annotations of form fields of type <see cref="CheckBox"/> and <see cref="RadioButton"/>, and returns the name of the "on" appearance state if exists, or null.
        /// </remarks>
        /// <returns>The appearance state name.</returns>
        public string GetOnState()
        {
            // Returns null when the annotation has no current state for this type.
            var name = Annotation.GetCurrentAppearanceState(m_Type);
            if (name == null)
                return null;
            return name.AsString();
        }

        public AnnotationBase Annotation => m_as.Owner;

        /// <summary>
        /// Gets or sets the default appearance of the owner annotation.
        /// </summary>
        public FormXObject Default
        {
            get
            {
                // The empty state name addresses the appearance stored directly under this type,
                // not a named sub-state.
                return this[string.Empty];
            }
            set
            {
                this[string.Empty] = value;
            }
        }
        /// <summary>
        /// Gets or sets the appearance state with the specified state name.
        /// </summary>
        /// <param name="state">Name of the appearance state.</param>
        /// <returns>The <see cref="FormXObject"/> presenting the appearance state.</returns>
        public FormXObject this[string state]
        {
            get
            {
                return Annotation.GetAppearanceStream(m_Type, PdfName.GetOrCreate(state));
            }
            set
            {
                // Auto-generation is turned off only when the set call reports a change, so that a
                // later regeneration cannot overwrite a stream placed here by hand.
                if (Annotation.SetAppearanceStream(m_Type, PdfName.GetOrCreate(state), value))
                    Annotation.DisableAutoAppearance();
            }
        }
    }
}
