using System;
using System.Drawing;

namespace C1.Win.Drawing
{
	/// <summary>
	/// Base class for string renderers that need a device context handle.
	/// </summary>
	internal abstract class StringRendererBase
	{
		protected static IntPtr PrepareHdc(Graphics graphics)
		{
			// A null Graphics gives IntPtr.Zero, which ReleaseHdc then treats as nothing to
			// release.
			if (graphics == null) return IntPtr.Zero;
			return graphics.GetHdc();
		}

		protected static void ReleaseHdc(Graphics graphics, IntPtr hdc)
		{
			// Skips the release for the zero handle from PrepareHdc, so the two calls can always
			// be used as a pair.
			if (graphics != null && hdc != IntPtr.Zero)
			{
				graphics.ReleaseHdcInternal(hdc);
			}
		}
	}
}
