using System;
using System.Runtime.InteropServices;

namespace GrapeCity.Documents.Imaging.Windows
{
  public partial class GallaNixGraphics
  {
    /// <summary>
    /// Base of the segments a GeometryPath buffers for its open figure (line, Bézier, quadratic,
    /// arc data).
    /// </summary>
    private abstract class bc
    {
    }
  }

  /// <summary>
  /// A growable block of unmanaged memory holding values of T, whose address (Ptr) native glyph-run
  /// calls take. Growing moves the block, so Ptr must be read again after EnsureHasLength.
  /// </summary>
  internal unsafe class MemBlock<T> : IDisposable where T : unmanaged
  {
    private IntPtr _ptr;
    private int _length;

    public MemBlock(int length)
    {
      _ptr = Marshal.AllocHGlobal(length * sizeof(T));
      _length = length;
    }

    ~MemBlock()
    {
      Dispose(false);
    }

    public IntPtr Ptr => _ptr;

    public int Length => _length;

    public T this[int index]
    {
      get
      {
        if ((uint)index >= (uint)_length)
          throw new IndexOutOfRangeException();
        return ((T*)_ptr)[index];
      }
      set
      {
        if ((uint)index >= (uint)_length)
          throw new IndexOutOfRangeException();
        ((T*)_ptr)[index] = value;
      }
    }

    /// <summary>Grows the block (keeping its values) to hold at least the given number of values.</summary>
    public void EnsureHasLength(int length)
    {
      if (length <= _length)
        return;
      _ptr = Marshal.ReAllocHGlobal(_ptr, (IntPtr)(length * sizeof(T)));
      _length = length;
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (_ptr != IntPtr.Zero)
      {
        Marshal.FreeHGlobal(_ptr);
        _ptr = IntPtr.Zero;
        _length = 0;
      }
    }
  }

  /// <summary>Glyph indices for a native glyph run.</summary>
  internal sealed class UshortMemBlock : MemBlock<ushort>
  {
    public UshortMemBlock(int length) : base(length)
    {
    }
  }

  /// <summary>Glyph advances or offsets for a native glyph run.</summary>
  internal sealed class FloatMemBlock : MemBlock<float>
  {
    public FloatMemBlock(int length) : base(length)
    {
    }
  }
}
