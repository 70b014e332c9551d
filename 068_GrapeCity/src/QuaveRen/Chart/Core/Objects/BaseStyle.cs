/*
 * Two base looks: Plain (0), which is the default value, or Framed (1).
 */
namespace GrapeCity.QuaveRen.Chart.Core.Objects {
    internal enum BaseStyle {
        Plain,
        Framed
    }
}
