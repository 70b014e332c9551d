
/*
 * Internal enums for arrow types and standard legend markers, each with None at zero.
 */
namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
    internal enum ArrowType
    {
        None = 0,
        Triangle = 1,
        Lines = 2
    }

    internal enum StdLegendMarkers { None = 0, Line, Bar, Area }
}
