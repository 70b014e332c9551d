/*
 * How an annotation relates to another: as a reply or as a group member.
 */
namespace GrapeCity.Documents.Pdf.Annotations
{
    public enum AnnotationReferenceType
    {
        Reply,
        Group,
    }
}
