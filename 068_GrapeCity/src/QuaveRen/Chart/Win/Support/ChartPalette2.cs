/*
 * A fixed set of chart UI colours, held as static readonly fields and assigned once in the static
 * constructor. Several of the values repeat: TitleStart/TitleEnd equal PanelStart/PanelEnd, and
 * SelectionColor equals HighlightColor. The panel gradient and border values match those
 * hard-coded on the panels in the titles page designer.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Win.Support {
    // Специфичные цвета Чарта
    internal sealed class ChartPalette2 {
        public static readonly Color BackgroundColor;
        public static readonly Color LightBlue;
        public static readonly Color MidBlue;
        public static readonly Color PanelStartColor;
        public static readonly Color PanelEndColor;
        public static readonly Color HighlightColor;
        public static readonly Color WarmHighlightColor;
        public static readonly Color TitleStartColor;
        public static readonly Color TitleEndColor;
        public static readonly Color SelectionColor;
        public static readonly Color SelectionEndColor;

        public static readonly Color BorderColor;

        /// <summary>
        /// Each field is set exactly once here and cannot be reassigned later.
        /// </summary>
        static ChartPalette2() {
            BackgroundColor = Color.AliceBlue;
            LightBlue = Color.FromArgb(202, 225, 252);
            MidBlue = Color.FromArgb(125, 165, 224);
            PanelStartColor = Color.FromArgb(89, 135, 214);
            PanelEndColor = Color.FromArgb(3, 56, 147);
            HighlightColor = Color.FromArgb(255, 244, 204);
            WarmHighlightColor = Color.FromArgb(255, 214, 154);
            TitleStartColor = Color.FromArgb(89, 135, 214);
            TitleEndColor = Color.FromArgb(3, 56, 147);
            SelectionColor = Color.FromArgb(255, 244, 204);
            SelectionEndColor = Color.FromArgb(3, 56, 147);
            BorderColor = Color.FromArgb(0, 45, 150);
        }
    }
}
