/*
 * Three-state touch setting; True is zero, so an unset TouchMode field reads as True.
 */
namespace GrapeCity.Viewer.Common.Model
{
    public enum TouchMode
    {
        True,
        False,
        Auto
    }
}
