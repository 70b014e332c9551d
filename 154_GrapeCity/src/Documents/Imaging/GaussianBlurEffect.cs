namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// Gaussian blur of every channel of a bitmap, in place: each channel is blurred as a
    /// grayscale bitmap (GrayscaleBitmap.ApplyGaussianBlur) and written back. A radius of 0 leaves
    /// the bitmap as it is.
    /// </summary>
    public class GaussianBlurEffect : BaseInplaceEffect
    {
        private readonly int _radius;
        private readonly GaussianBlurBorderMode _borderMode;

        private GaussianBlurEffect(int radius, GaussianBlurBorderMode borderMode)
        {
            _radius = radius;
            _borderMode = borderMode;
        }

        public static GaussianBlurEffect Get(int radius = 9, GaussianBlurBorderMode borderMode = GaussianBlurBorderMode.Default)
        {
            return new GaussianBlurEffect(radius, borderMode);
        }

        protected internal override void Apply(GcBitmap bitmap)
        {
            Apply(bitmap, 0, 0, bitmap.PixelWidth, bitmap.PixelHeight);
        }

        protected internal override void Apply(GcBitmap bitmap, int x, int y, int width, int height)
        {
            if (_radius <= 0 || width <= 0 || height <= 0)
                return;
            // A region is blurred on its own copy and copied back, so pixels outside it stay.
            bool whole = x == 0 && y == 0 && width == bitmap.PixelWidth && height == bitmap.PixelHeight;
            var target = whole ? bitmap : bitmap.Clip(new System.Drawing.Rectangle(x, y, width, height));
            using (var channel = new GrayscaleBitmap(width, height))
            {
                for (var c = ColorChannel.Blue; c <= ColorChannel.Alpha; c++)
                {
                    target.ExportColorChannel(channel, c);
                    channel.ApplyGaussianBlur(_radius, _borderMode);
                    target.ImportColorChannel(channel, c);
                }
            }
            if (!whole)
            {
                bitmap.BitBlt(target, x, y);
                target.Dispose();
            }
        }
    }
}
