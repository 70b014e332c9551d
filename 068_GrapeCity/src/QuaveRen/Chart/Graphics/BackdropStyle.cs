/*
 * Background fill kinds; an unset field defaults to Transparent (0).
 */
namespace GrapeCity.QuaveRen.Chart.Graphics {
    public enum BackdropStyle {
        Transparent,
        Solid,
        Gradient,
        Pattern,
        Picture
    }
}
