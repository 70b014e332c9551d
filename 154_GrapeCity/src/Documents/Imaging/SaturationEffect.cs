/*
 * Builds a color matrix that blends each channel between a luminance-weighted gray (weights 0.213,
 * 0.715, 0.072) and the original color. A saturation of 0 gives gray and a saturation of 1 leaves
 * the nine RGB coefficients as identity.
 */
namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// Changes the saturation effect of the specified bitmap. This class cannot be inherited.
    /// </summary>
    internal class SaturationEffect : ColorMatrixEffect
    {
        /// <summary>
        /// At saturation 0.5, M11 = 0.6065 and M12 = 0.1065, which is halfway to gray. At
        /// saturation 2, M11 = 1.787 and M12 = -0.213, which pushes colors past the original.
        /// </summary>
        public static SaturationEffect Get(float saturation)
        {
            return new SaturationEffect(new ColorMatrix5x4() { 
                M11 = 0.213f + saturation * 0.787f,
                M12 = 0.213f - saturation * 0.213f,
                M13 = 0.213f - saturation * 0.213f,
                M21 = 0.715f - saturation * 0.715f, 
                M22 = 0.715f + saturation * 0.285f, 
                M23 = 0.715f - saturation * 0.715f, 
                M31 = 0.072f - saturation * 0.072f, 
                M32 = 0.072f - saturation * 0.072f, 
                M33 = 0.072f + saturation * 0.928f,
            });
        }

        private SaturationEffect(ColorMatrix5x4 colorMatrix) : base(colorMatrix)
        {
        }
    }
}
