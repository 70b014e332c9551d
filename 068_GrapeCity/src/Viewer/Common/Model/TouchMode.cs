/*
 * Touch mode setting; as the first member, True is the default value 0.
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
