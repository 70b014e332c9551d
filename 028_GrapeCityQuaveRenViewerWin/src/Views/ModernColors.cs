/*
 * Two shared RGB colors, main and secondary, held as public static fields that any code can
 * reassign.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
    static class ModernColors
    {
        public static Color Main = Color.FromArgb(32, 95, 120);
        public static Color Secondary = Color.FromArgb(206, 220, 229);
    }
}
