namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// Changes the temperature and tint of the specified bitmap. This class cannot be inherited.
    /// </summary>
    internal class TemperatureAndTintEffect : ColorMatrixEffect
    {
        public static TemperatureAndTintEffect Get(float temperature, float tint)
        {
            // Only the offset row is set: temperature is added to red and subtracted from blue,
            // tint is added to green.
            return new TemperatureAndTintEffect(new ColorMatrix5x4() { M51 = temperature, M52 = tint, M53 = -temperature });
        }

        private TemperatureAndTintEffect(ColorMatrix5x4 colorMatrix) : base(colorMatrix)
        {
        }
    }
}
