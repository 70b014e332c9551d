namespace GrapeCity.Documents.Pdf.Annotations
{
    /// <summary>
    /// Reply is 0, so default(AnnotationReferenceType) is Reply, not Group.
    /// </summary>
    internal enum AnnotationReferenceType
    {
        Reply,
        Group,
    }
}
