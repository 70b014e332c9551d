/*
 * Measures once how many pixels thick the themed edit border is, and publishes the result as
 * ComboBorderLineWidth; the static constructor fills the field before its first read. Without
 * visual styles, or below the checked OS level, the width is 1; otherwise it is read from a test
 * rendering.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace GrapeCity.Win.Views.Drawing
{
    internal static class BorderDrawHelper
    {
        public static readonly int ComboBorderLineWidth;

        static BorderDrawHelper()
        {
            ComboBorderLineWidth = GetBorderLineWidth();
        }

        private static int GetBorderLineWidth()
        {
            int lineWidth = 0;
            if (!VisualStyleRenderer.IsSupported)
                return 1;

            var OSName = GrapeCity.Framework.Spread.InputMan.CellType.OSInfo.Current.Name;
            //Win10v1709 以前不處理
            if (OSName < GrapeCity.Framework.Spread.InputMan.CellType.OSLevel.Win10v1709)
                return 1;

            var renderer = new VisualStyleRenderer("Edit", 6, 2);
            using (Bitmap bm = new Bitmap(100, 100))
            using (Graphics g = Graphics.FromImage(bm))
            {
                renderer.DrawBackground(g, new Rectangle(0, 0, 100, 100));
                var baseColor = bm.GetPixel(0, 0);
                int centerX = bm.Width / 2;

                // Counts the centre-column pixels that match the corner colour. Halving treats the
                // top and bottom edges as equal, so 4 matches give 2 and a single match gives 0.
                for (int y = 0; y < bm.Height; y++)
                {
                    if (baseColor == bm.GetPixel(centerX, y))
                        lineWidth += 1;
                }
            }

            return lineWidth / 2;
        }
    }
}
