/*
 * Input shape for a parameter: choose from many, multi-value, multi-line or single value.
 */
namespace GrapeCity.Viewer.Common.ViewModel
{
    public enum VisualRepresentation
    {
        SelectOneFromMany,
        MultiValue,
        MultiLine,
        SingleValue
    }
}
