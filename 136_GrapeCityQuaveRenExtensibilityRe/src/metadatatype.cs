/*
 * Kinds of metadata content, numbered from 1, so default(MetadataType) matches no member.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public enum MetadataType
    {
        MetaText = 1,
        MetaBlob = 2
    }
}
