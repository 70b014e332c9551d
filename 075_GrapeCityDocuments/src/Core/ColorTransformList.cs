namespace GrapeCity.Documents.Core
{
    internal partial class ColorTransformList
    {
        /// <summary>
        /// The adjustments of a color, kept under the color's root key; each adjustment shares the
        /// color's formatting key.
        /// </summary>
        internal ColorTransformList(IFormattingSource2 store, string rootKey, string formattingKey)
            : base(store, rootKey, (s, k) => new ColorTransform(s, k, formattingKey))
        {
        }

        /// <summary>
        /// Appends a luminance modulation (lumMod) of the percent.
        /// </summary>
        internal ColorTransform SetHSLLuminanceModulation(float percent)
        {
            return AddAdjustment(ColorSpace.lum, ColorChannel.First, percent);
        }

        /// <summary>
        /// Appends a luminance offset (lumOff) of the percent.
        /// </summary>
        internal ColorTransform SetHSLLuminanceOffset(float percent)
        {
            return AddAdjustment(ColorSpace.lum, ColorChannel.Last, percent);
        }
    }
}
