/*
 * Holds the text, position, font and color of an evaluation banner, which defaults to red Arial,
 * size 9, at the top.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
    internal class EvaluationBannerSettings
    {
        public string Text;
        public EvalPosition Position = EvalPosition.Top;
        public FontInfo Font = new FontInfo("Arial, sans-serif", 9.00f);
        public Color Color = Color.Red;
    }
}
