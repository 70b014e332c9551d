/*
 * Supplies the color table for the border tool strip's professional renderer. It replaces the
 * gradients for selected menu items and for selected, checked and pressed buttons. Every Begin
 * property returns ChartPalette2.HighlightColor and every End property returns
 * ChartPalette2.WarmHighlightColor.
 */
using System.Windows.Forms;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Win.Support
{
    /// <summary>
    /// Hover, checked and pressed buttons therefore share one gradient. Colors that are not
    /// overridden, such as ButtonSelectedBorder, come from ProfessionalColorTable.
    /// </summary>
    internal class BorderColorTable : ProfessionalColorTable
    {
        public override Color MenuItemSelectedGradientBegin
        {
            get
            {
                return ChartPalette2.HighlightColor;
            }
        }
        public override Color MenuItemSelectedGradientEnd
        {
            get
            {
                return ChartPalette2.WarmHighlightColor;
            }
        }
        public override Color ButtonSelectedGradientBegin
        {
            get
            {
                return ChartPalette2.HighlightColor;
            }
        }
        public override Color ButtonSelectedGradientEnd
        {
            get
            {
                return ChartPalette2.WarmHighlightColor;
            }
        }
        public override Color ButtonCheckedGradientBegin
        {
            get
            {
                return ChartPalette2.HighlightColor;
            }
        }
        public override Color ButtonCheckedGradientEnd
        {
            get
            {
                return ChartPalette2.WarmHighlightColor;
            }
        }
        public override Color ButtonPressedGradientBegin
        {
            get
            {
                return ChartPalette2.HighlightColor;
            }
        }
        public override Color ButtonPressedGradientEnd
        {
            get
            {
                return ChartPalette2.WarmHighlightColor;
            }
        }
    }
}
