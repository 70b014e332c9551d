/*
 * Internal unit codes run from 1 to 5, so default(Unit), which is zero, matches no name.
 */
namespace GrapeCity.QuaveRen.BarCodes
{
  internal enum Unit
  {
    MilliMetric = 1,
    Inch = 2,
    Point = 3,
    Twips = 4,
    Pixel = 5
  }
}
