/*
 * Lists internal alignment choices: Auto at zero, then the center, the four sides and the four
 * corners.
 */
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Core.Objects.Annotations;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
    internal enum Alignment
    {
        Auto = 0,
        Center,
        Top,
        Bottom,
        Left,
        Right,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight

    }
}
