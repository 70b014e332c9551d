namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// Applies a sepia tone to the specified bitmap. This class cannot be inherited.
    /// </summary>
    internal class SepiaEffect : ColorMatrixEffect
    {
        public static SepiaEffect Get()
        {
            return _instance;
        }

        /// <summary>
        /// Each output channel is a weighted mix of the input red, green and blue; alpha passes
        /// through unchanged and no offset is added.
        /// </summary>
        private SepiaEffect() : base(
            new ColorMatrix5x4(
                0.393f, 0.349f, 0.272f, 0,
                0.769f, 0.686f, 0.534f, 0,
                0.189f, 0.168f, 0.131f, 0,
                0, 0, 0, 1,
                0, 0, 0, 0))
        {
        }

        /// <summary>
        /// The matrix is fixed, so one shared instance serves every caller.
        /// </summary>
        private static readonly SepiaEffect _instance = new SepiaEffect();
    }
}
