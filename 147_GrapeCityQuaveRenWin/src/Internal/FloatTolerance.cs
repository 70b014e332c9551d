/*
 * Declares a single float constant of 0.00001 named as a tolerance.
 */
namespace GrapeCity.QuaveRen.Win.Internal
{
    internal class FloatTolerance
    {
        public const float FLOATERROR = 0.00001f;
    }
}
