/*
 * Brush with no color of its own, built from a LOGBRUSH whose style field is 1, the same value
 * SolidBrush uses for Transparent or Empty colors; a zero handle throws SystemErrorException, and
 * Clone builds a fresh handle.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
  internal sealed class HollowBrush : Brush
  {
    // Methods
    public HollowBrush()
    {
      this.Handle = this.CreateHandle();
    }


    private IntPtr CreateHandle()
    {
      NativeMethods.LOGBRUSH lBRUSH = new NativeMethods.LOGBRUSH {
          Style = 1
      };
      IntPtr ptr = UnsafeNativeMethods.CreateBrushIndirect(ref lBRUSH);
      if (ptr == IntPtr.Zero)
      {
        throw new SystemErrorException();
      }
      return ptr;
    }

    // Methods
    public override object Clone()
    {
      return new HollowBrush();
    }
  }
}
