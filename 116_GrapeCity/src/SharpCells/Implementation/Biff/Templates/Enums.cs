/*
 * Layout direction and first, last or normal processing choices for templates.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
    enum Direction
    {
        Vertical,
        Horizontal,
        Unspecified
    }

    enum ProcessAs
    {
        First, 
        Last, 
        Normal
    }
}
