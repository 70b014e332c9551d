/*
 * Computes the CIEDE2000 colour difference between two colours after converting both to Lab. The
 * result is a non-negative distance, and 0 means the two Lab values are the same. The steps follow
 * the standard formula. First a* is rescaled by a factor that depends on chroma, and chroma and
 * hue are taken for each colour. Then the lightness, chroma and hue differences and means are
 * weighted, and a rotation term links the chroma and hue differences.
 */
using System;

namespace ColorMine.ColorSpaces.Comparisons
{
    internal class CieDe2000Comparison : IColorSpaceComparison
    {
        public double Compare(IColorSpace c1, IColorSpace c2)
        {
            // Weights for lightness, chroma and hue, all fixed at 1, so the three terms are not
            // scaled.
            var kl = 1.0;
            var kc = 1.0;
            var kh = 1.0;

            var lab1 = c1.To<Lab>();
            var lab2 = c2.To<Lab>();

            var averageCPrime = (Math.Sqrt((lab1.A * lab1.A) + (lab1.B * lab1.B)) + Math.Sqrt((lab2.A * lab2.A) + (lab2.B * lab2.B))) / 2;
            // These two steps raise the mean chroma to the seventh power: first c³, then c³·c³·c.
            // For c = 2 that is 8, then 128.
            var scalar = Math.Pow(averageCPrime, 3);
            scalar *= scalar * averageCPrime;
            var g = .5 * (1 - Math.Sqrt(scalar / (scalar + 6103515625)));

            var a1Prime = (1 + g) * lab1.A;
            var a2Prime = (1 + g) * lab2.A;
            var cPrime1 = Math.Sqrt((a1Prime * a1Prime) + (lab1.B * lab1.B));
            var cPrime2 = Math.Sqrt((a2Prime * a2Prime) + (lab2.B * lab2.B));
            // Atan2 gives −180..180 degrees; adding 360 and taking the remainder maps the hue into
            // 0..360.
            var hPrime1 = (Math.Atan2(lab1.B, a1Prime) * (180 / Math.PI) + 360) % 360;
            var hPrime2 = (Math.Atan2(lab2.B, a2Prime) * (180 / Math.PI) + 360) % 360;
            var deltaLPrime = lab2.L - lab1.L;
            var deltaCPrime = cPrime2 - cPrime1;
            var difference = Math.Abs(hPrime1 - hPrime2);

            double deltahPrime;
            // If either chroma is zero the hue is undefined, so both the hue difference and the
            // mean hue are taken as 0.
            if (cPrime1 * cPrime2 == 0)
            {
                deltahPrime = 0;
            }
            else if (difference <= 180)
            {
                deltahPrime = hPrime2 - hPrime1;
            }
            else if (difference > 180 && hPrime2 <= hPrime1)
            {
                // Takes the shorter way around the hue circle. For h1 = 350 and h2 = 10 the raw
                // gap is 340, so 10 − 350 + 360 gives 20.
                deltahPrime = hPrime2 - hPrime1 + 360;
            }
            else
            {
                deltahPrime = hPrime2 - hPrime1 - 360;
            }

            var deltaHPrime = 2 * Math.Sqrt(cPrime1 * cPrime2)
                * Math.Sin(DegToRad(deltahPrime) / 2);

            var lPrime = (lab1.L + lab2.L) / 2;
            var cPrime = (cPrime1 + cPrime2) / 2;

            double hPrime;
            if (cPrime1 * cPrime2 == 0)
            {
                hPrime = 0;
            }
            else if (difference <= 180)
            {
                hPrime = (hPrime1 + hPrime2) / 2;
            }
            else if (difference > 180 && hPrime1 + hPrime2 < 360)
            {
                // For example, h1 = 300 and h2 = 10 give a gap of 290 and a sum of 310 < 360, so
                // the mean is (310 + 360) / 2 = 335.
                hPrime = (hPrime1 + hPrime2 + 360) / 2;
            }
            else
            {
                hPrime = (hPrime1 + hPrime2 - 360) / 2;
            }

            var lPrimeM50 = lPrime - 50;
            lPrimeM50 *= lPrimeM50;

            var sl = 1 + ((0.015 * lPrimeM50) / Math.Sqrt(20 + lPrimeM50));
            var sc = 1 + 0.045 * cPrime;
            var t = 1 - 0.17 * Math.Cos(DegToRad(hPrime - 30))
                + 0.24 * Math.Cos(DegToRad(hPrime * 2))
                + 0.32 * Math.Cos(DegToRad((hPrime * 3) + 6))
                - 0.20 * Math.Cos(DegToRad((hPrime * 4) - 63));
            var sh = 1 + 0.015 * t * cPrime;

            var hPrimeM275D25 = (hPrime - 275) / 25;
            hPrimeM275D25 *= hPrimeM275D25;
            var deltaO = 30 * Math.Exp(-hPrimeM275D25);

            var rCScalar = Math.Pow(cPrime, 3);
            rCScalar *= rCScalar * cPrime;
            // Uses the same seventh-power ratio as g, so rC approaches 2 as the mean chroma grows.
            var rC = 2 * Math.Sqrt(rCScalar / (rCScalar + 6103515625));

            var rT = -Math.Sin(DegToRad(2 * deltaO)) * rC;

            var lTerm = deltaLPrime / (kl * sl);
            var cTerm = deltaCPrime / (kc * sc);
            var hTerm = deltaHPrime / (kh * sh);

            // The last term is the rotation correction. With equal inputs every difference is 0,
            // so the result is 0.
            return Math.Sqrt(lTerm * lTerm + cTerm * cTerm + hTerm * hTerm
                 + rT * cTerm * hTerm);
        }

        private double DegToRad(double degrees)
        {
            return (degrees * Math.PI) / 180;
        }
    }
}
