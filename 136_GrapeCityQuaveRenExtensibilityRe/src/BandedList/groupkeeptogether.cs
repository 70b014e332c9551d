/*
 * Lists which parts of a group are kept together, with None as zero.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList
{
    public enum GroupKeepTogether
    {
        None = 0,
        All = 1,
        FirstDetail = 2,
        LastDetail = 3
    }
}
