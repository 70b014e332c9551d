using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Win.Support
{
	/// <summary>
	/// Contains additional methods for the color work.
	/// </summary>
	internal sealed class HsbColor
	{
		#region Constants

		/// <summary>
		/// Максимальное значение угла в HSL палитре.
		/// </summary>
		public const int HueMax = 360;

		/// <summary>
		/// Максимально возможное значение насыщенности.
		/// </summary>
		public const float SaturationMax = 1f;

		/// <summary>
		/// Максимально возможное значение яркости.
		/// </summary>
		public const float BrightnessMax = 1f;

		/// <summary>
		/// Максимальное значение компоненты <see cref="System.Drawing.Color"/> RGB.
		/// </summary>
		public const int ChannelMax = 255;

		#endregion

		#region Обертки методов System.Drawing.Color

		/// <summary>
		/// Структура, хранящая 2 значения цвета:
		/// Start - верхний цвет в срезе, End - нижний.
		/// </summary>
		internal struct GradientPair
        {
            public readonly System.Drawing.Color Start;
            public readonly System.Drawing.Color End;

            public GradientPair (System.Drawing.Color color1, System.Drawing.Color color2)
            {
                this.Start = color1;
                this.End = color2;
            }

            public GradientPair (System.Drawing.Color color)
            {
                this.Start = color;
                this.End = color;
            }
        }


		private System.Drawing.Color color = System.Drawing.Color.Red;

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public HsbColor() { }

        /// <summary>
        /// Исходный цвет для всех операций.
        /// </summary>
        public System.Drawing.Color Color { get => color; set => color = value; }

        /// <summary>
        /// Красная компонента цвета.
        /// </summary>
        public byte Red { get => color.R; set => color = System.Drawing.Color.FromArgb(value, Green, Blue); }

        /// <summary>
        /// Зелёная компонента цвета.
        /// </summary>
        public byte Green { get => color.G; set => color = System.Drawing.Color.FromArgb(Red, value, Blue); }

        /// <summary>
        /// Синяя компонента цвета.
        /// </summary>
        public byte Blue { get => color.B; set => color = System.Drawing.Color.FromArgb(Red, Green, value); }

        /// <summary>
        /// Оттенок.
        /// </summary>
        public int Hue
        {
            get => (int)color.GetHue();
            set => color = FromHsb(value, Saturation, Brightness);
        }

        /// <summary>
        /// Возвращает угол на колесе цветов в HLS палитре.
        /// </summary>
        /// <returns>Значение угла.</returns>
        public float GetHueAngle()
        {
            // Numerator 2R-G-B is scaled by 510, twice the channel maximum, so x stays within
            // -1..1.
            float x = (2 * Red - Green - Blue) / 510.0f;
            // The sum of products is scaled by 255 squared, so y is in the same units as x.
            float y = (float)Math.Sqrt(((Red - Green) * (Red - Green) +
                (Red - Blue) * (Green - Blue)) / 65025.0f);
            if (y == 0)
                return 0;

            // Result is in radians, 0..π, not the 0..360 degrees of Hue. The ratio is kept within
            // -1..1, as float rounding can step past it when green equals blue.
            return (float)Math.Acos(Math.Max(-1f, Math.Min(1f, x / y)));
        }

        /// <summary>
        /// Возвращает отношение разницы между максимально возможной яркостью 
        /// и минимальной компонентой цвета.
        /// </summary>
        /// <returns>Значение яркости.</returns>
        public float GetWhiteness()
        {
            // For pure white (255,255,255) this gives (255 - 255)/255 = 0, a 0..1
            // ratio.
            return ((byte.MaxValue -
                Math.Min(Red, Math.Min(Green, Blue))) / (float)byte.MaxValue);
        }

        /// <summary>
        /// Вычисляет обобщенное значение яркости цвета.
        /// </summary>
        /// <returns>Значение яркости.</returns>
        public float GetIntensity()
        {
            // Mean of the channels over 0..1; e.g. (255,0,0) gives 255/765 ≈ 0.333.
            return ((Red + Green + Blue) / (3.0f * byte.MaxValue));
        }

        /// <summary>
        /// Насыщенность.
        /// </summary>
        public float Saturation
        {
            // Computed from max and min channel in the HSB sense, which differs from
            // Color.GetSaturation (HSL); a black color yields 0 to avoid dividing by zero.
            get
            {
                float max = this.Brightness;
                if (max == 0)
                    return 0;

                float min = Math.Min(Red, Math.Min(Green, Blue)) / (float)byte.MaxValue;
                return ((max - min) / max);
            }
            // The setter keeps the current hue and HSB brightness and feeds them to FromHsb
            // as HSB.
            set => color = FromHsb((int)color.GetHue(), value, Brightness);
        }

        /// <summary>
        /// Яркость.
        /// </summary>
        public float Brightness
        {
            // The maximum channel over 255; e.g. (0,128,64) gives about 0.502.
            get => Math.Max(Red, Math.Max(Green, Blue)) / (float)byte.MaxValue;
            set => color = FromHsb((int)color.GetHue(), Saturation, value);
        }

        /// <summary>
        /// Создает цвет. Метод из палитры HLS
        /// </summary>
        /// <param name="hue">Параметр из которого будет вычисляться оттенок цвета.</param>
        /// <param name="saturation">Параметр из которого будет вычисляться насыщенность цвета.</param>
        /// <param name="lightness">Параметр из которого будет вычисляться яркость цвета.</param>
        /// <returns>Цвет созданный из вычисленного оттенка, насыщенности и яркости.</returns>
        public static System.Drawing.Color FromHsb(int hue, float saturation, float lightness)
        {
            int r, g, b;

            if (saturation == 0)
                r = g = b = ((int)(lightness * byte.MaxValue));
            else
            {
                // t2 is the 60-degree sector index and t3 the fraction within it; hue 90 gives
                // t2=1, t3=0.5.
                float t1 = hue / 60f;
                float t2 = (float)Math.Floor(t1);
                float t3 = t1 - t2;
                float l = lightness * byte.MaxValue;
                float s = saturation;

                // Adding 0.5 before the byte cast rounds to nearest instead of truncating.
                byte x = (byte)(0.5f + l * (1 - s));
                byte y = (byte)(0.5f + l * (1 - s * t3));
                byte z = (byte)(0.5f + l * (1 - s * (1 - t3)));

                switch ((int)t2)
                {
                    case 0:
                        // The sector's dominant channel is truncated, not rounded like x, y and z.
                        r = (int)(lightness * byte.MaxValue);
                        g = z;
                        b = x;
                        break;
                    case 1:
                        r = y;
                        g = (int)(lightness * byte.MaxValue);
                        b = x;
                        break;
                    case 2:
                        r = x;
                        g = (int)(lightness * byte.MaxValue);
                        b = z;
                        break;
                    case 3:
                        r = x;
                        g = y;
                        b = (int)(lightness * byte.MaxValue);
                        break;
                    case 4:
                        r = z;
                        g = x;
                        b = (int)(lightness * byte.MaxValue);
                        break;
                    case 5:
                        r = (int)(lightness * byte.MaxValue);
                        g = x;
                        b = y;
                        break;
                    // Hue of 360 or more, or negative, falls here and yields black.
                    default:
                        r = 0;
                        g = 0;
                        b = 0;
                        break;
                }
            }
            // FromArgb throws if lightness or saturation push a channel outside 0..255.
            return System.Drawing.Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// Создает цвет линейным смешением между двух цветов.
		/// </summary>
        /// <param name="alphaTransparency">Прозрачность цвета. Нормируется от 255 (непрозрачный цвет) до 0 (полностью прозрачный).</param>
        /// <param name="firstColor">Первый цвет.</param>
        /// <param name="secondColor">Второй цвет.</param>
        /// <returns>Смесь между двумя полученными цветами.</returns>
        public static System.Drawing.Color Blend(System.Drawing.Color firstColor,
            System.Drawing.Color secondColor, int alphaTransparency)
        {
            // Inputs are forced opaque so their own alpha does not affect the mix; the result is
            // always opaque.
            var color1 = System.Drawing.Color.FromArgb(byte.MaxValue, firstColor);
            var color2 = System.Drawing.Color.FromArgb(byte.MaxValue, secondColor);

            byte r1 = color1.R;
            byte g1 = color1.G;
            byte b1 = color1.B;

            byte r2 = color2.R;
            byte g2 = color2.G;
            byte b2 = color2.B;

            // Weight 255 returns the first color, 0 the second; e.g. 200 and 100 with weight 128
            // give 200*128/255 + 100*127/255 = 100 + 49 = 149 with integer division.
            return System.Drawing.Color.FromArgb(byte.MaxValue, r1 * alphaTransparency / byte.MaxValue + r2 * (byte.MaxValue - alphaTransparency) / byte.MaxValue,
                g1 * alphaTransparency / byte.MaxValue + g2 * (byte.MaxValue - alphaTransparency) / byte.MaxValue,
                b1 * alphaTransparency / byte.MaxValue + b2 * (byte.MaxValue - alphaTransparency) / byte.MaxValue);
        }

        #endregion
    }
}
