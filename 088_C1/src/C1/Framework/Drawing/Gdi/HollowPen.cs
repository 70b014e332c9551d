using System;
using System.Drawing;
using C1.Framework.Drawing.Gdi.DeviceContexts;

namespace C1.Framework.Drawing.Gdi
{
	/// <summary>
	/// Represents a hollow pen based on Gdi32.dll methods.
	/// </summary>
	internal sealed class HollowPen : C1.Framework.Drawing.Gdi.Pen
	{
		#region Ctors

		public HollowPen()
		{
			base.Handle = CreateHollowPen();
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// PS_NULL draws nothing, so the colour and width have no effect on output.
		/// </summary>
		private IntPtr CreateHollowPen()
		{
			// The colour is only a placeholder argument for CreatePen.
			IntPtr handle = NativeMethods.CreatePen((int)PenStyle.PS_NULL, 0, ColorTranslator.ToWin32(Color.Empty));
			if (handle == IntPtr.Zero)
			{
				throw new SystemErrorException();
			}
			return handle;
		}
		#endregion

		/// <summary>
		/// Clone the current pen
		/// </summary>
		/// <returns>a copy of the current pen</returns>
		public override Object Clone()
		{
			return new HollowPen();
		}
	}
}
