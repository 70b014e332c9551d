/*
 * Names the five standard axes: primary and secondary X and Y, plus Z.
 */
namespace GrapeCity.QuaveRen.Chart
{
    public enum StandardAxis
    {
        AxisX,
        AxisX2,
        AxisY,
        AxisY2,
        AxisZ
    }
}
