/*
 * Alignment along one axis: near, center or far, with Near as the default.
 */
namespace GrapeCity.QuaveRen.Document.Section
{
    public enum AlignmentTypes
    {
        Near,
        Center,
        Far
    }
}
