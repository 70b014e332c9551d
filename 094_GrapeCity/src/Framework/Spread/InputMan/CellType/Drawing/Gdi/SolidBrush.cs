/*
 * Single-color GDI brush whose handle is rebuilt whenever Color changes to a different value; the
 * parameterless constructor uses black.
 */
using System;
using System.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
  internal sealed class SolidBrush : Brush
  {
    // Fields
    private Color _color;

    // Methods
    public SolidBrush() : this(Color.Black)
    {
    }

    public SolidBrush(Color color)
    {
      this._color = color;
      this.Handle = this.CreateHandle();
    }


    private IntPtr CreateHandle()
    {
      IntPtr ptr;
      // Transparent and Empty get a LOGBRUSH with style 1, built the same way as in HollowBrush.
      // Any other color goes through ToWin32, which keeps only RGB, so e.g. a red with alpha 128
      // fills as fully opaque red.
      if ((this.Color == Color.Transparent) || (this.Color == Color.Empty))
      {
        NativeMethods.LOGBRUSH lOGBRUSH = new NativeMethods.LOGBRUSH {
          Style = 1
        };
        ptr = UnsafeNativeMethods.CreateBrushIndirect(ref lOGBRUSH);
      }
      else
      {
        ptr = UnsafeNativeMethods.CreateSolidBrush(System.Drawing.ColorTranslator.ToWin32(this.Color));
      }
      if (ptr == IntPtr.Zero)
      {
        throw new SystemErrorException();
      }
      return ptr;
    }

    // Properties
    public Color Color
    {
      get
      {
        return this._color;
      }
      set
      {
        if (this._color != value)
        {
          this._color = value;
          this.Handle = this.CreateHandle();
        }
      }
    }

    // Methods
    public override object Clone()
    {
      // Clone makes a new native handle for the same color.
      return new SolidBrush(this.Color);
    }
  }
}
