/*
 * Abstract source of one 32-bit pixel value per target coordinate.
 */
namespace GrapeCity.Documents.OpenType
{
  internal abstract class PixelSampler
  {
    internal abstract uint Sample(int x, int y);

    protected PixelSampler()
    {
    }
  }
}
