using System;

namespace GrapeCity.SpreadBuilder.Tools
{
    class DDMath
    {
        /* 
         Description:
           multiply two of integers and divide by the last number using
           for computing date value. the internal product the first two of integers 
           is type int64 and doesn't overflow, it has been rounded to the 
           closest integer, The returned value is an integer,not a float. 

            MulDiv(-3, 4, 7) = Round(-3 * 4/7.0) = Round(-1.7) = -2.
            MulDiv(3, 5, 4) = ROUND(3 * 5 / 4.0) = Round(3.75) = 4
            MulDiv(6, 7, 3) = ROUND(6 * 7 / 3.0) = Round(14.0) = 14
        */
        /// <param name="nNumber"> The multiplicand.</param>
        /// <param name="nNumerator">The multiplier.</param>
        /// <param name="nDenominator">The number by which the result of the multiplicationoperation is to be divided.</param>
        /// <returns>Return -1 If the operation fails, return (nNumber * nNumerator/nDenominator). </returns>
        internal static int MulDiv(int nNumber, int nNumerator, int nDenominator)
        {
            // -1 is also a real result, e.g. MulDiv(-1, 1, 1), so callers cannot tell it apart
            // from a failure.
            if (nDenominator == 0)
                return -1;

            try
            {
                // Widening before multiplying keeps even int.MaxValue * int.MaxValue exact.
                Int64 qw = (Int64)nNumber * (Int64)nNumerator;
                double fTemp = (double)qw / nDenominator;
                // Ties round to even: MulDiv(5, 1, 2) is Round(2.5) = 2, not 3.
                return (int)Math.Round(fTemp);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Rounds dNum to the nearest multiple of dDelta with halves going up. RoundNear(7, 5) is 5
        /// and RoundNear(7.5, 5) is 10.
        /// </summary>
        internal static double RoundNear(double dNum, double dDelta)
        {
            double fNum = dNum / dDelta;
            int iNum = (int)fNum;

            if (fNum - iNum >= 0.5)
                return (dDelta * (iNum + 1));
            else
                return (dDelta * iNum);
        }
    }
}
