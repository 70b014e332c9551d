/*
 * Arrowhead styles, valued 0 for None through 2 for Closed.
 */
namespace GrapeCity.QuaveRen.Chart.Core.Objects {
    internal enum ArrowType {
        None,
        Open,
        Closed
    }
}
