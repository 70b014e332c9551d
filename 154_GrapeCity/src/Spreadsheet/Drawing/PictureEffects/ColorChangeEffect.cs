/*
 * Wraps a pixel shader, loaded by name through EffectHelper, as a WPF effect driven by two colors.
 * The static constructor maps Input to sampler register 0, ColorFrom to constant register 0 and
 * ColorTo to constant register 1, then loads one PixelShader that all instances share. Later
 * property changes reach the shader through the constant callbacks.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace GrapeCity.Spreadsheet.Drawing.PictureEffects
{
    using Color = System.Windows.Media.Color;
    internal class ColorChangeEffect : ShaderEffect
    {
        static private PixelShader _pixelShader;
        static ColorChangeEffect()
        {
            InputProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(ColorChangeEffect), 0);
            ColorFromProperty = DependencyProperty.Register("ColorFrom", typeof(Color), typeof(ColorChangeEffect), new UIPropertyMetadata(Color.FromArgb(255, 0, 0, 0), ShaderEffect.PixelShaderConstantCallback(0)));
            ColorToProperty = DependencyProperty.Register("ColorTo", typeof(Color), typeof(ColorChangeEffect), new UIPropertyMetadata(Color.FromArgb(255, 0, 0, 0), ShaderEffect.PixelShaderConstantCallback(1)));
            _pixelShader = EffectHelper.CreatePixelShader("ColorChange");
        }

        /// <summary>
        /// Private, so instances come only from the two-color constructor. The UpdateShaderValue
        /// calls are needed because the constant callbacks fire only on change, so without them the
        /// registered defaults would never reach the shader.
        /// </summary>
        private ColorChangeEffect()
        {
            PixelShader = _pixelShader;
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(ColorFromProperty);
            UpdateShaderValue(ColorToProperty);
        }

        public ColorChangeEffect(Color colorFrom, Color colorTo) : this()
        {
            this.ColorFrom = colorFrom;
            this.ColorTo = colorTo;
        }

        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        public static readonly DependencyProperty InputProperty;

        public Color ColorFrom
        {
            get { return (Color)GetValue(ColorFromProperty); }
            set { SetValue(ColorFromProperty, value); }
        }

        public static readonly DependencyProperty ColorFromProperty;

        public Color ColorTo
        {
            get { return (Color)GetValue(ColorToProperty); }
            set { SetValue(ColorToProperty, value); }
        }
        public static readonly DependencyProperty ColorToProperty;

    }
}
