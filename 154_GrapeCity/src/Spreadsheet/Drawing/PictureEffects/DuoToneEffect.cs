/*
 * Wraps a pixel shader, loaded by name through EffectHelper, as a WPF effect driven by a light and
 * a dark color. Registration maps Input to sampler register 0, LightColor to constant register 0
 * and DarkColor to constant register 1, and loads one PixelShader that all instances share.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace GrapeCity.Spreadsheet.Drawing.PictureEffects
{
    using Color = System.Windows.Media.Color;
    internal sealed class DuoToneEffect : ShaderEffect
    {
        static private PixelShader _pixelShader;
        static DuoToneEffect()
        {
            InputProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(DuoToneEffect), 0);
            LightColorProperty = DependencyProperty.Register("LightColor", typeof(Color), typeof(DuoToneEffect), new UIPropertyMetadata(Color.FromArgb(255, 255, 255, 0), ShaderEffect.PixelShaderConstantCallback(0)));
            DarkColorProperty = DependencyProperty.Register("DarkColor", typeof(Color), typeof(DuoToneEffect), new UIPropertyMetadata(Color.FromArgb(255, 0, 0, 128), ShaderEffect.PixelShaderConstantCallback(1)));
            _pixelShader = EffectHelper.CreatePixelShader("DuoTone");
        }
        /// <summary>
        /// Public and parameterless, so an instance starts from the registered opaque defaults.
        /// UpdateShaderValue copies them into the shader, because the constant callbacks only run
        /// when a value changes.
        /// </summary>
        public DuoToneEffect()
        {
            PixelShader = _pixelShader;
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(LightColorProperty);
            UpdateShaderValue(DarkColorProperty);
        }

        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        public static readonly DependencyProperty InputProperty;

        public Color LightColor
        {
            get { return (Color)GetValue(LightColorProperty); }
            set { SetValue(LightColorProperty, value); }
        }

        public static readonly DependencyProperty LightColorProperty;

        public Color DarkColor
        {
            get { return (Color)GetValue(DarkColorProperty); }
            set { SetValue(DarkColorProperty, value); }
        }
        public static readonly DependencyProperty DarkColorProperty;
    }
}
