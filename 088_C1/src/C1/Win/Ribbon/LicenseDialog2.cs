/*
 * A pressable button, generic over a framework style type, that reports the color of its
 * ColorSwatch as the selected color through IColorValue.
 */
using C1.Framework;
using C1.Win.Themes;
using C1.Win.C1Themes;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    internal class LicenseDialog2<T0> : PressableButton<T0>, IColorValue 
        where T0 : BaseC1FrameworkStyle
    {

        private int cachedState;
        private readonly ColorSwatch themeProvider;
        private static Size DefaultSize;

        // The color of the swatch this button shows.
        Color IColorValue.SelectedColor => themeProvider.SwatchColor;
    }
}
