/*
 * Two numeric helpers: a multiply-then-divide carried out in 64 bits, and rounding to the nearest
 * multiple of a step.
 */
namespace GrapeCity.SpreadBuilder.Tools
{
  using System;

  // Newly add for internal math operations.
  internal class DDMath
  {
    /// <summary>
    /// Returns -1 when nDenominator is zero. The product is formed as long, so nNumber*nNumerator
    /// may exceed int range before the division, e.g. 100000*100000/1000 = 10000000.
    /// </summary>
    internal static int MulDiv(int nNumber, int nNumerator, int nDenominator)
    {
      if (nDenominator == 0)
        return -1;

      try
      {
        return (int)System.Math.Round((double)((long)nNumber * (long)nNumerator / nDenominator));
      }
      catch (Exception)
      {
        return -1;
      }
    }

    /// <summary>
    /// Rounds dNum to a multiple of dDelta, with halves going up. For example, 7.6 with step 0.5
    /// gives 15.2, then 15, then 7.5, while 7.8 gives 15.6, then 16, then 8.0.
    /// </summary>
    internal static double RoundNear(double dNum, double dDelta)
    {
      double dResult;
      int nNum = (int)(dNum / dDelta);
      double dLeft = (dNum / dDelta) - nNum;
      if (dLeft >= 0.5)
        dResult = dDelta * (nNum + 1);
      else
        dResult = dDelta * nNum;
      return dResult;
    }
  }
}
