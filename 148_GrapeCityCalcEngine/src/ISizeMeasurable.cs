/*
 * An internal contract for objects that report their own instance size as an int.
 */
namespace GrapeCity.CalcEngine
{
    interface ISizeMeasurable
    {
        int GetInstanceSize();
    }
}
