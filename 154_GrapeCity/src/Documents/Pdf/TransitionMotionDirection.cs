/*
 * Whether a page transition moves inward or outward, or is Unknown.
 */
namespace GrapeCity.Documents.Pdf
{
    public enum TransitionMotionDirection
    {
        Inward,
        Outward,
        Unknown
    }
}
