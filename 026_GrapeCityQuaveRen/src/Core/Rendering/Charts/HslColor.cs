using System;
using System.Drawing;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Layout;
using IReportItem = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem;
using ILayoutArea = GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea;
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Helps hiding of color definition details.
    /// </summary>
    internal sealed class HslColor
    {
        #region Constants

        /// <summary>The light color constant value.</summary>
        private const byte LightValue = 0xF0;

        /// <summary>The biggest byte value.</summary>
        private const byte MaxByteValue = 0xFF;

        /// <summary>The hue assigned to achromatic colors.</summary>
        private const byte NeutralHue = 0xA0;

        #endregion

        #region Fields

        private byte red;
        private byte green;
        private byte blue;
        private float hue;
        private float luminance;
        private float saturation;

        #endregion

        #region .ctor

        /// <summary>Initializes a new instance of the <see cref="HslColor" /> class.</summary>
        /// <param name="c">The color to be lightened.</param>
        /// <param name="lightenBaseColor">Indicates whether the <paramref name="c">base color</paramref> must be lightened also.</param>
        /// <remarks>
        /// Note: Minimum luminosity is forced when <paramref name="lightenBaseColor ">lightening of the base color</paramref> is required.
        /// </remarks>
        public HslColor(Color c, bool lightenBaseColor = false)
        {
            // Alpha is dropped, and every returned color is fully opaque.
            red = c.R;
            green = c.G;
            blue = c.B;

            ComputeHsl();

            // HSL values here are on a 0–240 scale, so 85 is about 35% luminance. This lets very
            // dark colors still lighten visibly.
            if (lightenBaseColor && luminance < 85) luminance = 85;
        }

        #endregion

        /// <summary>Lightens the specified color.</summary>
        /// <param name="baseColor">The base color.</param>
        /// <param name="lightenBy">The value by which the base color must be lightened.</param>
        /// <returns>
        /// A <see cref="System.Drawing.Color">color</see> lighter than the <paramref name="baseColor"/>.
        /// </returns>
        public static Color LightenColor(Color baseColor, float lightenBy)
        {
            var r = new HslColor(baseColor);
            return r.LightenColor(lightenBy);
        }

        /// <summary>Lightens the color this instance is bound to.</summary>
        /// <param name="lightenBy">The value by which the color is to be lightened.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="lightenBy"/> is beyond its accepted range.</exception>
        public Color LightenColor(float lightenBy)
        {
            if (lightenBy < 0f) throw new ArgumentOutOfRangeException("lightenBy");
            if (lightenBy > 1f) throw new ArgumentOutOfRangeException("lightenBy");

            // This moves luminance the given fraction of the way toward white (240). For example,
            // L=100 with 0.5 gives 170, and 1 gives pure white.
            luminance += lightenBy*(240f - luminance);

            ComputeRgb();

            return Color.FromArgb(0xFF, red, green, blue);
        }

        /// <summary>Darkens the specified color.</summary>
        /// <param name="baseColor">The base color.</param>
        /// <param name="darkenBy">The value by which the base color must be darkened.</param>
        /// <returns>
        /// A <see cref="System.Drawing.Color">color</see> darker than the <paramref name="baseColor"/>.
        /// </returns>
        public static Color DarkenColor(Color baseColor, float darkenBy)
        {
            var r = new HslColor(baseColor);
            return r.DarkenColor(darkenBy);
        }

        /// <summary>Darkens the color this instance is bound to.</summary>
        /// <param name="darkenBy">The value by which the color is to be darkened.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="darkenBy"/> is beyond its accepted range.</exception>
        public Color DarkenColor(float darkenBy)
        {
            if (darkenBy < 0f) throw new ArgumentOutOfRangeException("darkenBy");
            if (darkenBy > 1f) throw new ArgumentOutOfRangeException("darkenBy");

            // This scales luminance toward black. For example, L=100 with 0.25 gives 75, and 1
            // gives black.
            luminance -= darkenBy*luminance;

            ComputeRgb();

            return Color.FromArgb(0xFF, red, green, blue);
        }

        #region Calculation methods

        /// <summary>
        /// This converts RGB to HSL on a 0–240 scale with integer-style rounding. The adds of half
        /// the divisor round to nearest.
        /// </summary>
        private void ComputeHsl()
        {
            byte low = Math.Min(red, Math.Min(green, blue));
            byte high = Math.Max(red, Math.Max(green, blue));
            int dif = high - low;
            var idx = high + low;

            // For example, white (255+255) gives (510·240+255)/510, which is 240. The division is
            // in int, so the result is already whole.
            luminance = (idx*240 + 0xFF)/0x1FE;

            // Grays have no hue; the neutral hue is stored so that a later ComputeRgb, with
            // saturation 0, ignores it.
            if (high == low)
            {
                saturation = 0;
                hue = 0xA0;

                return;
            }

            saturation = luminance <= 120
                      ? (((dif*240) + idx/2)/idx)
                      : ((dif*240) + (0x1FE - idx)/2)/(0x1FE - idx);

            // Each delta measures how far a channel sits below the maximum, scaled to 40, which is
            // one sixth of the 240 hue circle.
            float redDelta = ((high - red)*40 + dif/2)/dif;
            float greenDelta = ((high - green)*40 + dif/2)/dif;
            float blueDelta = ((high - blue)*40 + dif/2)/dif;

            if (red == high)
                hue = blueDelta - greenDelta;
            else if (green == high)
                hue = 80 + redDelta - blueDelta;
            else
                hue = 160 + greenDelta - redDelta;

            if (hue < 0)
                hue += 240;

            if (hue > 240)
                hue -= 240;
        }

        /// <summary>
        /// This reads the rounded byte accessors, so each lighten or darken call rounds hue,
        /// saturation and luminance to whole numbers first.
        /// </summary>
        private void ComputeRgb()
        {
            var s = Saturation;
            if (s == 0)
            {
                red = green = blue = ToByte(Luminance*0xFF/240);
                return;
            }

            float magic2;
            float magic1;

            if (Luminance <= 120)
            {
                // magic2 = luminance * (240 + saturation) / 240
                magic2 = (Luminance*(240 + Saturation) + 120)/240;
            }
            else
            {
                // magic2 = luminance + saturation - luminance * saturation / 240
                magic2 = Luminance + Saturation - (Luminance*Saturation + 120)/240;
            }

            magic1 = 2*Luminance - magic2;

            red = HueToRgb(magic1, magic2, Hue + 80);
            // This uses the raw hue field rather than the rounded Hue accessor used for red and
            // blue, so green can differ slightly in rounding.
            green = HueToRgb(magic1, magic2, hue);
            blue = HueToRgb(magic1, magic2, Hue - 80);
        }

        private static byte HueToRgb(float magic1, float magic2, float hue)
        {
            // Only one wrap is applied; inputs stay within −80..320, so a single ±240 adjustment
            // is enough.
            if (hue < 0f)
                hue += 240;

            else if (hue > 240f)
                hue -= 240;

            Single res;

            if (hue < 40f)
                res = magic1 + ((magic2 - magic1)*hue + 20)/40;
            else if (hue < 120f)
                res = magic2;
            else if (hue < 160f)
                res = magic1 + ((magic2 - magic1)*(160 - hue) + 20)/40;
            else
                res = magic1;

            if (res > 240f)
                res = 240;

            // This maps 0–240 back to 0–255 with rounding. Values below 0 are not clamped before
            // the cast.
            return (byte) ((res*0xFF + 120)/240);
        }

        private static byte ToByte(double value)
        {
            return Convert.ToByte(Math.Round(value));
        }

        #endregion

        #region Accessors

        /// <remarks>
        /// Due to rounding, the value may differ from the stored hue.
        /// </remarks>
        public byte Hue
        {
            get { return ToByte(hue); }
        }


        /// <remarks>
        /// Due to rounding, the value may differ from the stored saturation.
        /// </remarks>
        public byte Saturation
        {
            get { return ToByte(saturation); }
        }


        /// <remarks>
        /// Due to rounding, the value may differ from the stored luminance.
        /// </remarks>
        public byte Luminance
        {
            get { return ToByte(luminance); }
        }

        #endregion
    }
}
