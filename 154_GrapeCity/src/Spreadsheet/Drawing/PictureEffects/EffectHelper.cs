/*
 * Turns a picture's image brush into a new brush with picture effects baked in, using WPF
 * rendering. ConvertToWpfBitmap decodes the brush, shrinking it on decode when the source is
 * larger than the target, and reports the scale ratio. ConvertToWpfEffect maps each picture effect
 * model to zero or more WPF effects. ApplyEffectToVisual renders the bitmap through each effect on
 * a shared Rectangle into a RenderTargetBitmap. For blur steps the bitmap is first padded with
 * copied edge strips and cropped afterwards, so the blur samples image content at the borders
 * instead of empty space, and the result is encoded into a memory stream that backs the returned
 * brush.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using GrapeCity.Spreadsheet.UI;
using System.Windows.Shapes;
using ImageBrush = GrapeCity.Drawing.ImageBrush;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace GrapeCity.Spreadsheet.Drawing.PictureEffects
{
    using PictureEffect = global::PictureEffect;
    internal static class EffectHelper
    {
        static EffectHelper()
        {
            var xx = Application.Current;
        }

        /// <summary>
        /// A PictureEffectList goes to its own overload. Any other effect is decoded and converted,
        /// and the image is rendered only if the conversion produced WPF effects. When the
        /// conversion yields an empty array, which happens for an unlisted type or a neutral
        /// setting such as zero softness, the original brush is returned as is and nothing is
        /// re-encoded.
        /// </summary>
        public static ImageBrush ApplyEffect(Workbook workbook, ImageBrush imageBrush, int width, int height, PictureEffect effect)
        {
            // A list whose static type is PictureEffect would bind back to this overload, so the
            // pattern match routes it to the list overload explicitly.
            if (effect is PictureEffectList combinedEffect)
            {
                return ApplyEffect(workbook, imageBrush, width, height, combinedEffect);
            }

            var image = ConvertToWpfBitmap(workbook, imageBrush, width, height, out double ratio);
            var effects = ConvertToWpfEffect(workbook, effect, image, ratio);
            if (effects.Length > 0)
            {
                // A fresh Rectangle and a null target let the first render allocate a
                // RenderTargetBitmap sized to the decoded image.
                var rect = new Rectangle();
                RenderTargetBitmap renderBmp = null;
                image = ApplyEffectToVisual(image, effects, rect, ref renderBmp);
                return new ImageBrush(StreamFromBitmapSource(image, true));
            }

            return imageBrush;
        }

        /// <summary>
        /// Renders the picture once through the black-and-white shader with the given threshold,
        /// and always decodes and re-encodes the image.
        /// </summary>
        internal static ImageBrush BlackAndWhite(Workbook workbook, ImageBrush imageBrush, int width, int height, double threshold)
        {
            var image = ConvertToWpfBitmap(workbook, imageBrush, width, height, out double ratio);
            var rect = new Rectangle();
            RenderTargetBitmap renderBmp = null;
            image = ApplyEffectToVisual(image, new Effect[] { new BlackAndWhiteEffect(threshold) }, rect, ref renderBmp);

            return new ImageBrush(StreamFromBitmapSource(image, true));
        }

        /// <summary>
        /// Applies the listed effects in order, each one rendering the output of the previous, so
        /// the sequence matters. The Rectangle and RenderTargetBitmap are shared across steps so
        /// that non-blur steps can reuse one render target, and the result is encoded only once at
        /// the end. An empty list still decodes and re-encodes the image.
        /// </summary>
        public static ImageBrush ApplyEffect(Workbook workbook, ImageBrush imageBrush, int width, int height, PictureEffectList combinedEffect)
        {
            var image = ConvertToWpfBitmap(workbook, imageBrush, width, height, out double ratio);
            var rect = new Rectangle();
            RenderTargetBitmap renderBmp = null;
            // Iterates over the first combinedEffect.Enabled entries and skips any entry whose own
            // Enabled flag is false.
            for (int i = 0, count = combinedEffect.Enabled; i < count; i++)
            {
                var effect = combinedEffect[i];
                if (effect.Enabled)
                {
                    // The current intermediate image is passed on, so Sharpen and the edge-glow
                    // size see the image as it stands at this step.
                    var effects = ConvertToWpfEffect(workbook, effect, image, ratio);
                    image = ApplyEffectToVisual(image, effects, rect, ref renderBmp);
                }
            }

            return new ImageBrush(StreamFromBitmapSource(image, true));
        }

        /// <summary>
        /// Renders one WPF effect over the bitmap and returns the rendered bitmap, which becomes
        /// the next step's input. The Rectangle is filled with the bitmap, given the effect, laid
        /// out at the bitmap's device-independent size and rendered into renderBmp. renderBmp has
        /// the bitmap's pixel size and DPI, so the layout size covers it exactly.
        /// </summary>
        private static BitmapSource ApplyEffectToVisual(BitmapSource background, Effect effect, Rectangle rect, ref RenderTargetBitmap renderBmp)
        {
            int padding = 0;
            int pixelWidth = background.PixelWidth, pixelHeight = background.PixelHeight;
            var isBlurEffect = false;
            // BlurEffect here is the WPF type. A blur reaches Radius pixels beyond each edge, so
            // the bitmap is first enlarged by that many pixels on every side. The radius is
            // truncated, so 4.7 gives a padding of 4.
            if (effect is BlurEffect blurEffect)
            {
                isBlurEffect = true;
                padding = (int)blurEffect.Radius;

                background = AddPadding(background, padding, padding);
            }

            // A new target is needed on the first step and for every blur, because the padded size
            // can differ from the previous target; in all other cases the existing target is
            // reused.
            if (renderBmp is null || isBlurEffect)
            {
                renderBmp = new RenderTargetBitmap(
                background.PixelWidth,
                background.PixelHeight,
                background.DpiX,
                background.DpiY,
                PixelFormats.Pbgra32);
            }

            rect.Fill = new System.Windows.Media.ImageBrush(background);

            rect.Effect = effect;

            // Measure and Arrange give the Rectangle its render size; an element that was never
            // arranged has no size to draw into.
            Size size = new Size(background.Width, background.Height);
            rect.Measure(size);
            rect.Arrange(new Rect(size));

            renderBmp.Render(rect);
            if (isBlurEffect)
            {
                // Cropping the padding off restores the original pixel size. For example, a 100x80
                // image with radius 5 is rendered at 110x90 and then cropped from (5,5) back to
                // 100x80.
                BitmapSource newCroppedBmp = new CroppedBitmap(renderBmp, new Int32Rect(padding, padding, pixelWidth, pixelHeight));

                // The cropped bitmap is built on this target, so the target is dropped rather than
                // reused, and the next step allocates its own.
                renderBmp = null;

                return newCroppedBmp;
            }

            return renderBmp;
        }

        /// <summary>
        /// Maps one picture effect model to the WPF effects that reproduce it, in the order they
        /// must be applied. It returns an empty array for unlisted types and for neutral settings,
        /// and only the cases that need image and shrinkRatio read them.
        /// </summary>
        private static Effect[] ConvertToWpfEffect(Workbook workbook, PictureEffect effect, BitmapSource image = null, double shrinkRatio = 1.0f)
        {
            Size size;
            Effect[] effects = new Effect[] { };
            switch (effect)
            {
                // The radius is scaled by the decode ratio so that it matches the downscaled
                // image; for example, 10 at a ratio of 0.5 gives a radius of 5.
                case BlurEffect2 blurEffect:
                    return new[] { new System.Windows.Media.Effects.BlurEffect { Radius = blurEffect.Enabled * shrinkRatio } };

                case ColorTemperatureEffect2 colorTemperatureEffect:
                    return new Effect[] { new ColorTemperatureEffect(colorTemperatureEffect.Enabled) };

                case SaturationEffect2 saturationEffect:
                    return new Effect[] { new SaturationEffect(saturationEffect.Enabled) };

                // Negative contrast is passed through and positive contrast is tripled, then 1 is
                // added, so 0 maps to 1. For example, 0.2 becomes 1.6 and -0.4 becomes 0.6.
                case BrightnessContrastSettings brightnessContrastEffect:
                    var contrast = brightnessContrastEffect.Contrast;
                    var wpfContrast = (contrast < 0) ? contrast : contrast * 3;
                    return new Effect[] { new BrightnessContrastEffect(brightnessContrastEffect.Brightness, wpfContrast + 1) };

                // Both colors are resolved to ARGB through the workbook set's color manager and
                // then split into bytes by shifting, with alpha taken from the top byte. For
                // example, 0xFF336699 gives alpha 0xFF, red 0x33, green 0x66 and blue 0x99.
                case DuotoneEffect recoloringEffect:
                    var colorManager = workbook._workbookSet._colorManager;
                    Color color = colorManager.ToArgbColor(workbook, recoloringEffect.FirstColor);
                    var darkArgb = color.ToArgb();
                    color = colorManager.ToArgbColor(workbook, recoloringEffect.SecondColor);
                    var lightArgb = color.ToArgb();
                    return new Effect[] { new DuoToneEffect { DarkColor = System.Windows.Media.Color.FromArgb((byte)(darkArgb >> 24), (byte)(darkArgb >> 16), (byte)(darkArgb >> 8), (byte)darkArgb), LightColor = System.Windows.Media.Color.FromArgb((byte)(lightArgb >> 24), (byte)(lightArgb >> 16), (byte)(lightArgb >> 8), (byte)lightArgb) } };

                // Zero gives no effect. A negative value softens with a blur of radius -10 times
                // the value, so -0.5 gives 5. A positive value blurs by 10 times the value and
                // then applies Sharpen, which receives the unblurred input image as its second
                // sampler.
                case SharpenSoftenEffect softnessEffect:
                    if (softnessEffect.Enabled == 0)
                    {
                        return effects;
                    }
                    else if (softnessEffect.Enabled < 0)
                    {
                        return new Effect[] { new System.Windows.Media.Effects.BlurEffect { Radius = (-10.0 * softnessEffect.Enabled) } };
                    }

                    return new Effect[] { new System.Windows.Media.Effects.BlurEffect { Radius = (10.0 * softnessEffect.Enabled) }, new Sharpen(image) };

                // The TransparencyEffect cast reads a different Enabled member than the type's
                // own. The cast value is the transparency, and a transparency of 1 yields no
                // effect. The type's own Enabled, when nonzero, adds a blur of that radius before
                // the edge-glow shader, which also receives the image's pixel size.
                case GlowEdgesEffect shadingEffect:
                    if (((TransparencyEffect)shadingEffect).Enabled == 1)
                    {
                        return effects;
                    }

                    size = new Size(image.PixelWidth, image.PixelHeight);
                    if (shadingEffect.Enabled != 0)
                    {
                        return new Effect[] { new System.Windows.Media.Effects.BlurEffect { Radius = shadingEffect.Enabled }, new GlowEdgeEffect(((TransparencyEffect)shadingEffect).Enabled, size) };
                    }

                    return new Effect[] { new GlowEdgeEffect(((TransparencyEffect)shadingEffect).Enabled, size) };

                // A transparency of 1 yields no effect. Otherwise the grain value from the type's
                // own Enabled is divided by 100, so 50 becomes 0.5.
                case FilmGrainEffect2 grainEffect:
                    if (((TransparencyEffect)grainEffect).Enabled == 1)
                    {
                        return effects;
                    }

                    return new Effect[] { new FilmGrainEffect(((TransparencyEffect)grainEffect).Enabled, grainEffect.Enabled / 100d) };

                // Resolves and splits both colors the same way as the duotone case.
                case ColorChangeEffect2 recolorEffect:
                    colorManager = workbook._workbookSet._colorManager;
                    color = colorManager.ToArgbColor(workbook, recolorEffect.FirstColor);
                    darkArgb = color.ToArgb();
                    color = colorManager.ToArgbColor(workbook, recolorEffect.SecondColor);
                    lightArgb = color.ToArgb();
                    return new Effect[] { new ColorChangeEffect(System.Windows.Media.Color.FromArgb((byte)(darkArgb >> 24), (byte)(darkArgb >> 16), (byte)(darkArgb >> 8), (byte)darkArgb), System.Windows.Media.Color.FromArgb((byte)(lightArgb >> 24), (byte)(lightArgb >> 16), (byte)(lightArgb >> 8), (byte)lightArgb)) };
            }

            // Any other effect type maps to no WPF effect.
            return effects;
        }

        /// <summary>
        /// Decodes the brush into a frozen WPF bitmap and reports through ratio how much it was
        /// shrunk. A non-empty Link is loaded from its URI without resizing, and the Data stream is
        /// used when that load fails. When a target width or height is given and the stream can
        /// seek, the image is shrunk on decode only if it is larger than the target in both
        /// dimensions; in every other case ratio stays 1.
        /// </summary>
        private static BitmapSource ConvertToWpfBitmap(Workbook workbook, ImageBrush imageBrush, int width, int height, out double ratio)
        {
            ratio = 1.0;
            if (!string.IsNullOrEmpty(imageBrush.Link))
            {
                try
                {
                    return new BitmapImage(new Uri(imageBrush.Link));
                }
                catch
                {
                    // getting link file error, convert from stream
                }
            }

            var stream = imageBrush.Data;
            if (width > 0 || height > 0)
            {
                if (stream.CanSeek)
                {
                    var position = stream.Position;
                    BitmapFrame frame;
                    try
                    {
                        // DelayCreation defers decoding, and only the pixel size is read from the
                        // frame here.
                        frame = BitmapFrame.Create(stream, BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
                    }
                    catch (Exception)
                    {
                        // stream may contain image file instead.
                        var uiManager = workbook.WorkbookSet.UIManager;
                        // If BitmapFrame cannot decode the stream, the UI manager builds a brush
                        // from it and the conversion is retried on that brush.
                        var brush = uiManager.CreateImageBrush(stream);
                        return ConvertToWpfBitmap(workbook, brush, width, height, out ratio);
                    }

                    var oldWidth = frame.PixelWidth;
                    var oldHeight = frame.PixelHeight;
                    // Rewinds to where probing started, so the BitmapImage below reads the stream
                    // from the same place.
                    stream.Position = position;
                    // Only one decode dimension is set and the other is left at 0, so the decoder
                    // keeps the aspect ratio. For 400x300 into 200x100, ratio 0.5 is larger than
                    // 0.333, so width 200 is decoded with height 0, giving 200x150. For 400x300
                    // into 100x200, ratio 0.25 is the smaller one, so height becomes
                    // round(300*0.25)=75 with width 0, giving 100x75. In both cases ratio is the
                    // width ratio.
                    if (oldWidth > width && oldHeight > height)
                    {
                        ratio = (double)width / oldWidth;
                        var ratioHeight = (double)height / oldHeight;

                        if (ratio > ratioHeight)
                        {
                            width = (int)Math.Round(oldWidth * ratio, MidpointRounding.AwayFromZero);
                            height = 0; // ratio
                        }
                        else
                        {
                            height = (int)Math.Round(oldHeight * ratio, MidpointRounding.AwayFromZero);
                            width = 0; // ratio
                        }
                    }
                    else
                    {
                        // An image that is not larger than the target in both dimensions is
                        // decoded at full size with ratio 1.
                        width = 0;
                        height = 0;
                    }
                }
                else
                {
                    // A stream that cannot seek cannot be probed and rewound, so it is decoded at
                    // full size.
                    width = 0;
                    height = 0;
                }
            }

            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            if (width > 0)
            {
                bitmap.DecodePixelWidth = width;
            }

            if (height > 0)
            {
                bitmap.DecodePixelHeight = height;
            }

            // OnLoad decodes everything during EndInit, so the stream is not needed afterwards.
            // Freeze makes the bitmap read-only so it can be shared, including across threads.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = stream;
            bitmap.EndInit();
            bitmap.Freeze();

            return bitmap;
        }

        /// <summary>
        /// Encodes the bitmap as PNG when compatible is true and as WMP (JPEG XR) otherwise; every
        /// caller here passes true.
        /// </summary>
        private static Stream StreamFromBitmapSource(BitmapSource bitmapsource, bool compatible)
        {
            Stream stream = new MemoryStream();
            BitmapEncoder encoder;
            if (compatible)
            {
                encoder = new PngBitmapEncoder();
            }
            else
            {
                encoder = new WmpBitmapEncoder();
            }

            encoder.Frames.Add(BitmapFrame.Create(bitmapsource));
            encoder.Save(stream);
            return stream;
        }

        /// <summary>
        /// Builds a shader whose source is the compiled .ps resource of that name in the
        /// PictureEffects/ps folder of the GrapeCity.Spreadsheet assembly. Each call creates a new
        /// PixelShader, so the callers keep one per shader name.
        /// </summary>
        internal static PixelShader CreatePixelShader(string effectFileName)
        {
            var pixelShader = new PixelShader();
            pixelShader.UriSource = new Uri(
                "pack://application:,,,/GrapeCity.Spreadsheet;component/Features/Drawing/PictureEffects/ps/" +
                effectFileName + ".ps");
            return pixelShader;
        }

        /// <summary>
        /// Applies the effects in array order, each rendering the previous result. An empty array
        /// returns the input unchanged and leaves renderBmp as it was.
        /// </summary>
        private static BitmapSource ApplyEffectToVisual(BitmapSource background, Effect[] effects,
            Rectangle rect, ref RenderTargetBitmap renderBmp)
        {
            foreach (var effect in effects)
            {
                background = ApplyEffectToVisual(background, effect, rect, ref renderBmp);
            }

            return background;
        }

        /// <summary>
        /// Returns a copy of the bitmap enlarged by the given padding on each side, with the
        /// padding filled from the image's own edges. The image is drawn at the padding offset,
        /// converted from pixels to device-independent units (pixels*96/dpi), into a Pbgra32
        /// target. That target is then copied into a WriteableBitmap whose back buffer is edited
        /// directly at 4 bytes per pixel.
        /// </summary>
        unsafe private static BitmapSource AddPadding(BitmapSource srcBmp, int paddLeftRight, int paddTopBottom)
        {
            double dpiX = srcBmp.DpiX, dpiY = srcBmp.DpiY;
            DrawingVisual drawingVisual = new DrawingVisual();
            var pixelWidth = srcBmp.PixelWidth;
            var pixelHeight = srcBmp.PixelHeight;
            var newWidth = pixelWidth + 2 * paddLeftRight;
            var newHeight = pixelHeight + 2 * paddTopBottom;
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                drawingContext.DrawImage(srcBmp, new Rect(paddLeftRight * 96 / dpiX, paddTopBottom * 96 / dpiY, srcBmp.Width, srcBmp.Height));
            }

            RenderTargetBitmap rtb = new RenderTargetBitmap(newWidth, newHeight, dpiX, dpiY, PixelFormats.Pbgra32);
            rtb.Render(drawingVisual);
            var wb = new WriteableBitmap(rtb);
            wb.Lock();
            var pAfterImages = (byte*)wb.BackBuffer.ToPointer();

            // These point to the first pixel of the image's top row and bottom row inside the
            // padded buffer.
            var pSrcTopLeft = pAfterImages + paddTopBottom * wb.BackBufferStride + paddLeftRight * 4;
            var pSrcBottomLeft = pAfterImages + (paddTopBottom + pixelHeight - 1) * wb.BackBufferStride + paddLeftRight * 4;

            // 填充顶部和底部
            for (var move = 1; move <= paddTopBottom; move++)
            {
                // Each padding row above and below gets a copy of the nearest image row, move rows
                // away. Only the image's width is copied, and the corners are left for the next
                // loop.
                int stride = move * wb.BackBufferStride;
                byte* topPtr = pSrcTopLeft - stride;
                byte* bottomPtr = pSrcBottomLeft + stride;

                Buffer.MemoryCopy(pSrcTopLeft, topPtr, pixelWidth * 4, pixelWidth * 4);
                Buffer.MemoryCopy(pSrcBottomLeft, bottomPtr, pixelWidth * 4, pixelWidth * 4);
            }

            // 填充左边和右边
            for (int i = 0; i < newHeight; ++i)
            {
                // Runs over every row, padding rows included, so the corners are filled from the
                // rows the first loop wrote. The left padding gets the image's first paddLeftRight
                // columns and the right padding gets its last paddLeftRight columns. For example,
                // with width 100 and padding 5, columns 5-9 go to 0-4 and columns 100-104 go to
                // 105-109.
                var pRowStart = pAfterImages + i * wb.BackBufferStride;
                var pRowRightStart = pRowStart + (paddLeftRight + pixelWidth) * 4;
                var pLeftEdge = pRowStart + paddLeftRight * 4;
                var pRightEdge = pRowStart + pixelWidth * 4;

                Buffer.MemoryCopy(pLeftEdge, pRowStart, paddLeftRight * 4, paddLeftRight * 4);
                Buffer.MemoryCopy(pRightEdge, pRowRightStart, paddLeftRight * 4, paddLeftRight * 4);
            }

            // Marking the padding regions as changed makes the edits visible once the buffer is
            // unlocked.
            wb.AddDirtyRect(new Int32Rect(paddLeftRight, 0, pixelWidth, paddTopBottom));
            wb.AddDirtyRect(new Int32Rect(paddLeftRight, paddTopBottom + pixelHeight, pixelWidth, paddTopBottom));
            wb.AddDirtyRect(new Int32Rect(0, 0, paddLeftRight, newHeight));
            wb.AddDirtyRect(new Int32Rect(paddLeftRight + pixelWidth, 0, paddLeftRight, newHeight));

            wb.Unlock();

            return wb;
        }
    }
}
