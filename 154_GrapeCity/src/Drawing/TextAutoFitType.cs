/*
 * Text autofit modes; None is zero, so a zeroed value means none.
 */
namespace GrapeCity.Drawing{
    enum TextAutoFitType
    {
        None,
        Auto,
        Shape
    }
}
