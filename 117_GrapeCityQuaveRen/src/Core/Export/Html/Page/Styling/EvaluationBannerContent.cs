/*
 * Holds the text and look of an evaluation banner, defaulting to red Arial at size 9, placed at
 * the bottom.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    internal class EvaluationBannerContent
    {
        public string Text;
        public GrapeCity.QuaveRen.Extensibility.Layout.EvalPosition Position = EvalPosition.Bottom;
        public FontInfo Font = new FontInfo("Arial, sans-serif", 9f);
        public Color Color = Color.Red;
    }


}
