/*
 * Wraps a native annotation object with its bounds and a flags set of allowed UI edits. Equality
 * and hashing depend only on the wrapped object and the exact runtime type.
 */
using System;

namespace GrapeCity.Viewer.Common.Model.Annotations
{
  public abstract class AnnotationItem : ActiveModel
  {
    public static readonly Size MinSize = new Size(0.5, 0.5);

    private readonly Caps _caps;
    private readonly object _nativeItem;

    protected AnnotationItem(Caps caps, object nativeItem)
    {
      _caps = caps;
      _nativeItem = nativeItem;
    }

    public object NativeItem => _nativeItem;

    /// <summary>
    /// Subclasses can paint outside Bounds by overriding this.
    /// </summary>
    public virtual Rect PaintBounds => Bounds;

    public abstract Rect Bounds { get; set; }

    public Caps UiEditCaps => _caps;

    /// <summary>
    /// The values are bits that combine: MoveResize is 3, and Move | Rotate is 5.
    /// </summary>
    [Flags]
    public enum Caps
    {
      None = 0,
      Move = 1,
      Resize = 2,
      MoveResize = Move | Resize,
      Rotate = 4,
      PropertiesAndDelete = 8,
    }

    protected bool Equals(AnnotationItem other)
    {
      return Equals(_nativeItem, other._nativeItem);
    }

    /// <summary>
    /// Two items are equal when they have the same runtime type and wrap equal native objects.
    /// GetHashCode hashes the same object, or returns 0 for null, to stay consistent with this.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((AnnotationItem)obj);
    }

    public override int GetHashCode()
    {
      return _nativeItem == null ? 0 : _nativeItem.GetHashCode();
    }
  }
}
