/*
 * Two samplers that pick, for each target pixel, the nearest source pixel in a caller-owned 32-bit
 * buffer scaled to the target size. One returns the stored word as it is; the other forces its
 * highest byte to 0xFF.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class DirectPixelSampler : PixelSampler
  {
    /// <summary>
    /// The raw pointer is kept without copying, so the memory must stay valid and fixed in place
    /// for the sampler's lifetime.
    /// </summary>
    private readonly unsafe uint* pixels;

    private readonly int targetWidth;

    private readonly int targetHeight;

    private readonly int stride;

    private readonly int sourceWidth;

    private readonly int sourceHeight;

    internal unsafe DirectPixelSampler(uint* pixels, int stride, int sourceWidth, int sourceHeight, int targetWidth, int targetHeight)
    {
      this.pixels = pixels;
      this.sourceWidth = sourceWidth;
      this.sourceHeight = sourceHeight;
      this.targetWidth = targetWidth;
      this.targetHeight = targetHeight;
      this.stride = stride;
    }

    internal override unsafe uint Sample(int x, int y)
    {
      // Pixel centres map to source columns. With source width 100 and target width 50, x = 0
      // gives 0.5*100/50 = 1 and x = 49 gives 99. stride counts uint elements per row, not bytes.
      int num = (int)((0.5f + x) * this.sourceWidth / this.targetWidth);
      int num2 = (int)((0.5f + y) * this.sourceHeight / this.targetHeight);
      return (this.pixels)[this.stride * num2 + num];
    }
  }

  internal class OpaquePixelSampler : PixelSampler
  {
    private readonly unsafe uint* pixels;

    private readonly int targetWidth;

    private readonly int targetHeight;

    private readonly int stride;

    private readonly int sourceWidth;

    private readonly int sourceHeight;

    internal unsafe OpaquePixelSampler(uint* pixels, int stride, int sourceWidth, int sourceHeight, int targetWidth, int targetHeight)
    {
      this.pixels = pixels;
      this.sourceWidth = sourceWidth;
      this.sourceHeight = sourceHeight;
      this.targetWidth = targetWidth;
      this.targetHeight = targetHeight;
      this.stride = stride;
    }

    internal override unsafe uint Sample(int x, int y)
    {
      int num = (int)((0.5f + x) * this.sourceWidth / this.targetWidth);
      int num2 = (int)((0.5f + y) * this.sourceHeight / this.targetHeight);
      // OR-ing in 0xFF000000 sets the top eight bits whatever the stored value is.
      return (this.pixels)[this.stride * num2 + num] | 0xFF000000u;
    }
  }
}
