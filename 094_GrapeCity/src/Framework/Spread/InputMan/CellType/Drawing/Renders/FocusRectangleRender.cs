/*
 * Draws focus rectangles, either through ControlPaint or, in DrawInvert, with native calls on the
 * Graphics' device context. Thickness reports one pixel on every side.
 */
using System;using System.Drawing;using System.Drawing.Drawing2D;using System.Windows.Forms;
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders{
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
internal class FocusRectangleRender
{
	public virtual void Draw(Graphics graphics, Rectangle bounds)
	{
		ControlPaint.DrawFocusRectangle(graphics, bounds);
	}

	public virtual void Draw(Graphics graphics, Rectangle bounds, Color backColor)
	{
		ControlPaint.DrawFocusRectangle(graphics, bounds, SystemColors.WindowText, backColor);
	}

	public virtual void DrawInvert(Graphics graphics, Rectangle bounds)
	{
		// Only the translation part of the transform is applied by hand, because the native calls
		// do not see the Graphics transform; scaling or rotation is not reflected.
		Matrix transform = graphics.Transform;
		bounds.Offset((int)transform.OffsetX, (int)transform.OffsetY);
		using Gdi.Region region = new Gdi.Region(graphics.Clip.GetHrgn(graphics));
		// The current clip is copied into a native region and selected before drawing. It is reset
		// with a null region afterwards, and the device context is released in finally even if a
		// call throws.
		IntPtr hdc = graphics.GetHdc();
		try
		{
			UnsafeNativeMethods.ExtSelectClipRgn(hdc, region.Handle, 5);
			NativeMethods.RECT rectangle = new NativeMethods.RECT(bounds);
			UnsafeNativeMethods.DrawFocusRect(hdc, ref rectangle);
			UnsafeNativeMethods.ExtSelectClipRgn(hdc, IntPtr.Zero, 5);
		}
		finally
		{
			if (hdc != IntPtr.Zero)
			{
				graphics.ReleaseHdc(hdc);
			}
		}
	}

	public virtual Padding Thickness => new Padding(1);
}
}
