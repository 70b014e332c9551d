/*
 * Three projection modes: Identical (0), Orthogonal (1) and Perspective (2).
 */
namespace GrapeCity.QuaveRen.Chart.Graphics {
    public enum ProjectionType {
        Identical,
        Orthogonal,
        Perspective
    }
}
