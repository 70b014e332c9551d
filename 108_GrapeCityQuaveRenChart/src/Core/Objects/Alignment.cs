using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Core.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Runtime;
using GrapeCity.QuaveRen.Chart.Core.Compatibility;
using GrapeCity.QuaveRen.Chart.Core.Language;
using RefStrings = GrapeCity.QuaveRen.Chart.Core.Resources.Strings;
using GrapeCity.QuaveRen.Chart.Core.Objects.Annotations;
using GrapeCity.QuaveRen.Chart.Core.Objects.Threed;
using GrapeCity.QuaveRen.Chart.Utils;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
    /// <summary>
    /// Auto is 0, so a default-initialized value means automatic alignment.
    /// </summary>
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
