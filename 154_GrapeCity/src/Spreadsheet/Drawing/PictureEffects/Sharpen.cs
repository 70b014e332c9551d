/*
 * A shader effect that runs the compiled Sharpen shader with two inputs: sampler register 0 for
 * the content being rendered and register 1 for an image supplied at construction. The static
 * constructor loads the shader once, and every instance shares it.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;

namespace GrapeCity.Spreadsheet.Drawing.PictureEffects
{
    internal sealed class Sharpen : ShaderEffect
    {
        private static PixelShader _pixelShader;
        public static readonly DependencyProperty InputProperty =
           RegisterPixelShaderSamplerProperty("Input", typeof(Sharpen), 0);
        public static readonly DependencyProperty Input2Property =
            RegisterPixelShaderSamplerProperty("Input2", typeof(Sharpen), 1);

        public Brush Input
        {
            get
            {
                return (Brush)GetValue(InputProperty);
            }
            set
            {
                SetValue(InputProperty, value);
            }
        }

        public Brush Input2
        {
            get
            {
                return (Brush)GetValue(Input2Property);
            }
            set
            {
                SetValue(Input2Property, value);
            }
        }

        /// <summary>
        /// originalImage goes to register 1; EffectHelper passes the image as it was before the
        /// preceding blur. UpdateShaderValue pushes the current sampler values to the shader.
        /// </summary>
        public Sharpen(BitmapSource originalImage)
        {
            this.PixelShader = _pixelShader;
            this.UpdateShaderValue(InputProperty);
            this.UpdateShaderValue(Input2Property);
            this.Input2 = new ImageBrush(originalImage);
        }

        static Sharpen()
        {
           
            _pixelShader = EffectHelper.CreatePixelShader("Sharpen");
        }
    }
}
