/*
 * Shader effects driven by up to two numeric constants. ThresholdEffect binds Input to sampler
 * register 0 and Threshold and Threshold2 to constant registers 0 and 1. It loads its shader by
 * file name through a static cache, so each named shader is created once and shared by all
 * instances. ThresholdDependSizeEffect adds the image size in register 2, and the sealed
 * subclasses only choose the shader name and the number of thresholds, then set the values from
 * their constructor arguments.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace GrapeCity.Spreadsheet.Drawing.PictureEffects
{
    internal abstract class ThresholdEffect : ShaderEffect
    {
        private static Dictionary<string, PixelShader> _pixelShaders;
        public static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty("Input", typeof(ThresholdEffect), 0);

        public static readonly DependencyProperty ThresholdProperty = DependencyProperty.Register("Threshold", typeof(double), typeof(ThresholdEffect), new UIPropertyMetadata(PixelShaderConstantCallback(0)));

        public static readonly DependencyProperty Threshold2Property = DependencyProperty.Register("Threshold2", typeof(double), typeof(ThresholdEffect), new UIPropertyMetadata(PixelShaderConstantCallback(1)));

        static ThresholdEffect()
        {
            _pixelShaders = new();
        }

        /// <summary>
        /// UpdateShaderValue pushes each property's current value into its register, and Threshold2
        /// is pushed only for two-threshold shaders. The subclass constructors run after this and
        /// set the real values, which reach the shader through the property-changed callbacks.
        /// </summary>
        public ThresholdEffect(string effectFileName, int thresholdCount = 1)
        {
            this.PixelShader = GetPixelShader(effectFileName);
            this.UpdateShaderValue(InputProperty);
            this.UpdateShaderValue(ThresholdProperty);
            if (thresholdCount == 2)
            {
                this.UpdateShaderValue(Threshold2Property);
            }
        }

        /// <summary>
        /// Looks up the shader by file name and creates and stores it on first use, so later
        /// effects of the same kind reuse it.
        /// </summary>
        private static PixelShader GetPixelShader(string effectFileName)
        {
            if (!_pixelShaders.TryGetValue(effectFileName, out var shader))
            {
                shader = EffectHelper.CreatePixelShader(effectFileName);
                _pixelShaders.Add(effectFileName, shader);
            }

            return shader;
        }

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

        public double Threshold
        {
            get
            {
                return (double)GetValue(ThresholdProperty);
            }
            set
            {
                SetValue(ThresholdProperty, value);
            }
        }

        public double Threshold2
        {
            get
            {
                return (double)GetValue(Threshold2Property);
            }
            set
            {
                SetValue(Threshold2Property, value);
            }
        }
    }

    internal abstract class ThresholdDependSizeEffect : ThresholdEffect
    {
        /// <summary>
        /// The size goes to register 2 as a width and height pair, and the 0x0 default applies
        /// until a subclass sets it.
        /// </summary>
        public static readonly DependencyProperty ImageSizeProperty = DependencyProperty.Register("ImageSize", typeof(Size), typeof(ThresholdDependSizeEffect), new UIPropertyMetadata(new Size(0, 0), PixelShaderConstantCallback(2)));

        public Size ImageSize
        {
            get
            {
                return (Size)GetValue(ImageSizeProperty);
            }
            set
            {
                SetValue(ImageSizeProperty, value);
            }
        }

        /// <summary>
        /// Pushes the default size after the base constructor has pushed the thresholds.
        /// </summary>
        protected ThresholdDependSizeEffect(string effectFileName, int thresholdCount = 1) : base(effectFileName, thresholdCount)
        {
            this.UpdateShaderValue(ImageSizeProperty);
        }
    }

    internal sealed class ColorTemperatureEffect : ThresholdEffect
    {
        public ColorTemperatureEffect(double temperature) : base("ColorTemperature")
        {
            this.Threshold = temperature;
        }
    }

    internal sealed class SaturationEffect : ThresholdEffect
    {
        public SaturationEffect(double saturation) : base("Saturation")
        {
            this.Threshold = saturation;
        }
    }

    internal sealed class BrightnessContrastEffect : ThresholdEffect
    {
        /// <summary>
        /// Brightness goes to register 0 and contrast to register 1. EffectHelper passes contrast
        /// already shifted, so a model contrast of 0 arrives here as 1.
        /// </summary>
        public BrightnessContrastEffect(double brightness, double contrast) : base("BrightnessContrast", 2)
        {
            this.Threshold = brightness;
            this.Threshold2 = contrast;
        }
    }

    internal sealed class GlowEdgeEffect : ThresholdDependSizeEffect
    {
        /// <summary>
        /// Puts the transparency in register 0 and the image's pixel size in register 2.
        /// </summary>
        public GlowEdgeEffect(double transparency, Size size) : base("GlowEdge")
        {
            this.Threshold = transparency;
            this.ImageSize = size;
        }
    }

    internal sealed class FilmGrainEffect : ThresholdEffect
    {
        /// <summary>
        /// Transparency goes to register 0, and the grain size, already divided by 100 in
        /// EffectHelper, goes to register 1.
        /// </summary>
        public FilmGrainEffect(double transparency, double grainSize) : base("FilmGrain", 2)
        {
            this.Threshold = transparency;
            this.Threshold2 = grainSize;
        }
    }

    internal sealed class BlackAndWhiteEffect : ThresholdEffect
    {
        public BlackAndWhiteEffect(double threshold) : base("BlackAndWhite")
        {
            this.Threshold = threshold;
        }
    }
}
