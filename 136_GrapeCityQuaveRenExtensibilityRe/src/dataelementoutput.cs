/*
 * Lists data element output choices; Output comes first and so is the zero default.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public enum DataElementOutput
    {
        Output,
        NoOutput,
        ContentsOnly,
    }
}
