/*
 * Annotation border effects: None (value 0, the default) or cloudy.
 */
namespace GrapeCity.Documents.Pdf.Annotations
{
    internal enum BorderEffectType
    {
        None,
        Cloudy,
    }
}
