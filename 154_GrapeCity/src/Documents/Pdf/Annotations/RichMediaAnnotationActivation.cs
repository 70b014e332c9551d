using GrapeCity.Documents.Pdf.Spec;
using System.Linq;

// see 13.2.4.4 Rich Media Events
namespace GrapeCity.Documents.Pdf.Annotations
{
    /// <summary>
    /// Represents the RichMedia annotation activation event.
    /// </summary>
    /// <remarks>
    /// 13.2.4.4 Rich Media Events
    /// You can use these values to specify
    /// the events that trigger the activation of the annotation.
    /// </remarks>
    /// <seealso cref="AnnotationRichMediaEvents.Activation"/> 
    internal static class RichMediaAnnotationActivation
    {
        /// <summary>
        /// The activation event must be triggered by the user interacting with the document reader.
        /// This event includes events like mouse clicks, taps or keyboard actions.
        /// </summary>
        public static PdfName UserAction { get { return PdfName.Std.XA; } }
        /// <summary>
        /// The activation event will be triggered when the page containing the annotation becomes the primary focus.
        /// That may be the result of the page becoming visible or scrolling into view. 
        /// </summary>
        public static PdfName PageReceivesFocus { get { return PdfName.Std.PO; } }
        /// <summary>
        /// The activation event will be triggered when the page containing the annotation becomes visible,
        /// this includes the page being displayed for the first time, or scrolling into view. 
        /// </summary>
        public static PdfName PageBecomesVisible { get { return PdfName.Std.PV; } }
    }

    /// <summary>
    /// Represents the RichMedia annotation deactivation event.
    /// </summary>
    /// <remarks>
    /// 13.2.4.4 Rich Media Events
    /// You can use these values to specify
    /// the events that trigger the deactivation of the annotation.
    /// </remarks>
    /// <seealso cref="AnnotationRichMediaEvents.Deactivation"/> 
    internal static class RichMediaAnnotationDeactivation
    {
        /// <summary>
        /// The deactivation event must be triggered by the user interacting with the document reader.
        /// This event includes events like mouse clicks, taps or keyboard actions.
        /// </summary>
        public static PdfName UserAction { get { return PdfName.Std.XD; } }
        /// <summary>
        /// The deactivation event will be triggered when a page containing the annotation ceases to be the primary focus, i.e when another
        /// annotation or PDF object receives focus.
        /// </summary>
        public static PdfName PageLosesFocus { get { return PdfName.Std.PC; } }
        /// <summary>
        /// The deactivation event will be triggered when a page containing the annotation ceases to be visible, either because the
        /// reader application ceases to display it, or moves it away from the visible area.   
        /// </summary>
        public static PdfName PageBecomesInvisible { get { return PdfName.Std.PI; } }
    }

    /// <summary>
    /// Represents the RichMedia annotation presentation style
    /// </summary>
    /// <seealso cref="RichMediaPresentation.Style"/> 
    internal static class RichMediaAnnotationPresentationStyle
    {
        /// <summary>
        /// The media content will be displayed within the DA.
        /// </summary>
        public static PdfName Embedded { get { return PdfName.Std.Embedded; } }
        /// <summary>
        /// The media content will be displayed in a separate window from the DA.
        /// </summary>
        public static PdfName Windowed { get { return PdfName.Std.Windowed; } }
    }
}
