namespace GrapeCity.Documents.Pdf.Annotations
{
    /// <summary>
    /// Icon to be used when displaying file attachment annotation.
    /// </summary>
    internal enum FileAttachmentAnnotationIcon
    {
        /// <summary>
        /// Paper clip icon.
        /// </summary>
        Paperclip,

        /// <summary>
        /// Pushpin icon.
        /// </summary>
        PushPin,

        /// <summary>
        /// Tag icon.
        /// </summary>
        Tag,

        /// <summary>
        /// Graph icon.
        /// </summary>
        Graph
    }
}
