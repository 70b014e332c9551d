/*
 * Computes a Lab color difference from lightness, chroma and hue differences. The chroma and hue
 * parts are divided by scales that grow with the first color's chroma, so the argument order
 * matters. The weights come from a CmcParameters chosen by Application at construction, with
 * graphic arts as the default.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class CmcColorDifference : IColorComparer
    {
        public enum Application
        {
            GraphicArts,
            Textiles
        }

        internal class CmcParameters
        {
            internal double LightnessWeight { get; private set; }

            internal double ChromaCoefficient { get; private set; }

            internal double HueCoefficient { get; private set; }

            public CmcParameters(Application application)
            {
                // An Application value outside the two cases leaves all three properties at 0.
                switch (application)
                {
                    case Application.GraphicArts:
                        LightnessWeight = 1.0;
                        ChromaCoefficient = 0.045;
                        HueCoefficient = 0.015;
                        break;

                    case Application.Textiles:
                        LightnessWeight = 2.0;
                        ChromaCoefficient = 0.048;
                        HueCoefficient = 0.014;
                        break;
                }
            }
        }

        internal CmcParameters Parameters { get; private set; }

        public CmcColorDifference() => Parameters = new CmcParameters(Application.GraphicArts);

        public CmcColorDifference(Application application) => Parameters = new CmcParameters(application);

        public double Compare(IColor colorA, IColor colorB)
        {
            LabColor lab1 = colorA.To<LabColor>();
            LabColor lab2 = colorB.To<LabColor>();
            double deltaL = lab1.L - lab2.L;
            double deltaA = lab1.A - lab2.A;
            double deltaB = lab1.B - lab2.B;
            double chroma1 = Math.Sqrt(lab1.A * lab1.A + lab1.B * lab1.B);
            double chroma2 = Math.Sqrt(lab2.A * lab2.A + lab2.B * lab2.B);
            double deltaC = chroma1 - chroma2;
            // The hue difference is what remains of the squared A-B distance after the chroma
            // difference is removed. Rounding can make it slightly negative, so it is clamped to 0
            // before the square root to avoid NaN.
            double deltaH = deltaA * deltaA + deltaB * deltaB - deltaC * deltaC;
            deltaH = deltaH < 0 ? 0 : Math.Sqrt(deltaH);
            // With graphic-arts settings and chroma1 = 20, chromaScale is 1.9 and hueScale is 1.3.
            double chromaScale = 1 + Parameters.ChromaCoefficient * chroma1;
            double hueScale = 1 + Parameters.HueCoefficient * chroma1;
            double termL = deltaL / (Parameters.LightnessWeight * 1);
            double termC = deltaC / (1 * chromaScale);
            double termH = deltaH / (1 * hueScale);
            double sum = termL * termL + termC * termC + termH * termH;
            if (sum < 0) return 0;
            return Math.Sqrt(sum);
        }
    }
}
