/*
 * Declares the contract for effects that modify a GcBitmap's pixels in place, either over the
 * whole bitmap or over one rectangle.
 */
namespace GrapeCity.Documents.Imaging
{
  public abstract class BaseInplaceEffect
  {
    protected internal abstract void Apply(GcBitmap bitmap);
    protected internal abstract void Apply(GcBitmap bitmap, int x, int y, int width, int height);

    public virtual bool SupportsPremultiplied => false;
  }
}
