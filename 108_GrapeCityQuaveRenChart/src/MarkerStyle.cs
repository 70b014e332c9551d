/*
 * Marker shapes, with None as the default zero value.
 */
namespace GrapeCity.QuaveRen.Chart
{
    public enum MarkerStyle
    {
        None,
        Point,
        Square,
        Circle,
        Triangle,
        InvTriangle,
        Diamond,
        Pyramid,
        Cross
    }
}
