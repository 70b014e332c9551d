/*
 * Computes a Lab color difference that stretches the A axis according to mean chroma, works with
 * hue angles that wrap around, and combines the lightness, chroma and hue terms with a chroma-hue
 * cross term. The three weightings are fixed at 1, so each term is divided only by its own scale.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class Ciede2000ColorDifference : IColorComparer
    {
        public double Compare(IColor c1, IColor c2)
        {
            double yWeighting = 1.0;
            double xWeighting = 1.0;
            double zWeighting = 1.0;
            LabColor lab1 = c1.To<LabColor>();
            LabColor lab2 = c2.To<LabColor>();
            double Cstar1 = System.Math.Sqrt(lab1.A * lab1.A + lab1.B * lab1.B);
            double Cstar2 = System.Math.Sqrt(lab2.A * lab2.A + lab2.B * lab2.B);
            double CstarXab = (Cstar1 + Cstar2) / 2.0;
            double powCstarXab_7 = CstarXab * CstarXab * CstarXab;
            // The line above gives the cube, and multiplying it by the cube times the value gives
            // the seventh power: for 2 this is 8, then 8*8*2 = 128.
            powCstarXab_7 *= powCstarXab_7 * CstarXab;
            const double powerOf25_7 = 6103515625;
            // 6103515625 = 25^7
            double G = 0.5 * (1.0 - System.Math.Sqrt(powCstarXab_7 / (powCstarXab_7 + powerOf25_7)));
            double ap1 = (1 + G) * lab1.A;
            double ap2 = (1 + G) * lab2.A;
            double Cp1 = System.Math.Sqrt(ap1 * ap1 + lab1.B * lab1.B);
            double Cp2 = System.Math.Sqrt(ap2 * ap2 + lab2.B * lab2.B);
            // Adding 360 before taking the remainder maps Atan2's -180..180 degrees into 0..360.
            double hp1 = (System.Math.Atan2(lab1.B, ap1) * 180.0 / System.Math.PI + 360.0) % 360;
            double hp2 = (System.Math.Atan2(lab2.B, ap2) * 180.0 / System.Math.PI + 360.0) % 360;
            double delL = (lab2.L - lab1.L);
            double delC = (Cp2 - Cp1);
            double hpDiff = System.Math.Abs(hp1 - hp2);
            double delh;
            // If either chroma is zero the hue has no meaning, so the hue difference is taken as
            // 0.
            if (Cp1 * Cp2 == 0) {
                delh = 0;
            } else {
                // Differences over 180 wrap the short way round. For hp1=350 and hp2=10 the result
                // is 10-350+360=20; for hp1=10 and hp2=350 the last branch applies and gives -20.
                if (hpDiff <= 180) {
                    delh = hp2 - hp1;
                } else if (hpDiff > 180 && hp2 <= hp1) {
                    delh = hp2 - hp1 + 360;
                } else {
                    delh = hp2 - hp1 - 360;
                }
            }
            // Dividing by 360 instead of 180 halves the angle before the sine is taken.
            double delH = 2 * System.Math.Sqrt(Cp1 * Cp2) * System.Math.Sin(delh * System.Math.PI / (360));
            double Lp = (lab1.L + lab2.L) / 2.0;
            double Cp = (Cp1 + Cp2) / 2.0;
            double hp;
            if (Cp1 * Cp2 == 0) {
                hp = 0;
            } else {
                // The mean hue also wraps. 350 and 10 sum to 360, which is not below 360, so the
                // last branch gives 0 rather than 180.
                if (hpDiff <= 180) {
                    hp = (hp1 + hp2) / 2.0;
                } else if (hpDiff > 180 && hp1 + hp2 < 360) {
                    hp = (hp1 + hp2 + 360) / 2.0;
                } else {
                    hp = (hp1 + hp2 - 360) / 2.0;
                }
            }
            double temp1 = (Lp - 50);
            temp1 *= temp1;
            double Lx = 1 + (0.015 * temp1) / System.Math.Sqrt(20 + temp1);
            double Cx = 1 + 0.045 * Cp;
            double T = 1 - 0.17 * System.Math.Cos(ToRadian(hp - 30)) + 0.24 * System.Math.Cos(ToRadian(hp * 2)) + 0.32 * System.Math.Cos(ToRadian(hp * 3 + 6)) - 0.20 * System.Math.Cos(ToRadian(hp * 4 - 63));
            double Hx = 1 + 0.015 * T * Cp;
            double temp2 = (hp - 275.0) / 25;
            temp2 *= temp2;
            double deltatheta = 30 * System.Math.Exp(-temp2);
            double Cpow7 = Cp * Cp * Cp * Cp * Cp * Cp * Cp;
            // 6103515625 = 25^7
            double Rc = 2 * System.Math.Sqrt(Cpow7 / (Cpow7 + 6103515625));
            double RT = -System.Math.Sin(ToRadian(2 * deltatheta)) * Rc;
            double p1 = delL / (Lx * yWeighting);
            double p2 = delC / (Cx * xWeighting);
            double p3 = delH / (Hx * zWeighting);
            // RT is largest in magnitude near hue 275, where deltatheta peaks at 30, and it is 0
            // when the mean chroma is 0.
            double deltaE = System.Math.Sqrt(p1 * p1 + p2 * p2 + p3 * p3 + RT * p2 * p3);
            return deltaE;
        }
        private double ToRadian (double ang) => ang * System.Math.PI / 180.0;
    }
}
