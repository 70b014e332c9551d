/*
 * Wraps a native host object, held by pointer, so it can be drawn into a device context, edited
 * and disposed. CreateHost allocates and stores the host. Draw, EditObject and Dispose act only
 * once that pointer is set. Draw clips its output to a given rectangle when the object's bounds
 * reach past it, then puts back the context's earlier clip region.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Interop;

public class ManagedWrapper
{
	public ManagedWrapper()
	{
	}
}

namespace GrapeCity.QuaveRen.Interop
{
	public class UOleObject : IDisposable
	{
		protected unsafe Ole2Host* m_pHost;

		public string m_progID;

		public unsafe UOleObject()
		{
			this.m_pHost = null;
		}

		public unsafe void Draw(IntPtr handle, int Left, int Top, int Width, int Height, int clipLeft, int clipTop, int clipW, int clipH)
		{
			if (this.m_pHost != null)
			{
				void* hdcPointer = handle.ToPointer();
				int clipState;
				int savedRgn = 0;

				HRGN__* hgobj = null;
				// Clipping is skipped when the object lies wholly inside the clip rectangle. For
				// example, an object at (10,10) sized 50x50 inside a clip at (0,0) sized 100x100
				// gives 60 <= 100 on both axes, so clipState stays 0.
				if (Top >= clipTop && Left >= clipLeft && Left + Width <= clipLeft + clipW && Top + Height <= clipTop + clipH)
				{
					clipState = 0;
				}
				else
				{
					clipState = 1;
					hgobj = Module1.CreateRectRgn(0, 0, 0, 0);
					// GetClipRgn returns 1 when the context already had a clip region and copies
					// it into hgobj. That result decides what is selected back after drawing.
					savedRgn = Module1.GetClipRgn((HDC__*)hdcPointer, hgobj);
					_ = Module1.IntersectClipRect((HDC__*)hdcPointer, clipLeft, clipTop, clipLeft + clipW, clipTop + clipH);
				}
				Module1.ny(this.m_pHost, (HDC__*)hdcPointer, Left, Top, Width, Height);
				if (clipState == 1)
				{
					// Restore the saved clip region, or remove clipping if the context had none.
					Module1.SelectClipRgn((HDC__*)hdcPointer, savedRgn == 1 ? hgobj : (HRGN__*)null);
					Module1.DeleteObject((void*)hgobj);
				}
			}
		}

		public void CreateObjectFromData(IntPtr parentWindowHandle, Stream stream)
		{
		}

		public unsafe void EditObject(IntPtr parentWindowHandle)
		{
			if (this.m_pHost != null)
			{
				_ = Module1.oq(this.m_pHost, (HWND__*)parentWindowHandle.ToPointer());
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetObjectData(Stream pStream)
		{
			return false;
		}

		unsafe void IDisposable.Dispose()
		{
			Ole2Host* host = this.m_pHost;
			// Without a host there is nothing to release.
			if (host != null)
			{
				if (Module1.IsWindow(*(int*)((nint)host + 4)) != 0)
				{
					_ = Module1.SendMessageA(*(int*)((nint)this.m_pHost + 4), 16u, 0u, null);
					return;
				}
				_ = Module1.ob(this.m_pHost);
			}
		}
		public string ProgIDResult
		{
			get
			{
				return this.m_progID;
			}
		}
		[return: MarshalAs(UnmanagedType.U1)]
		protected unsafe bool CreateHost(IntPtr parentWinHandle)
		{
			Ole2Host* memory = (Ole2Host*)Module1.@new(132u);
			bool constructed = false;
			try
			{
				Ole2Host* host;
				if (memory != null)
				{
					host = Module1.ky(memory);
					constructed = true;
				}
				else
				{
					host = null;
					constructed = true;
				}
				this.m_pHost = host;
				if (this.m_pHost == null)
				{
					return false;
				}
				Module1.ks();
				return Module1.oa(this.m_pHost, (HWND__*)parentWinHandle.ToPointer()) != 0;
			}
			finally
			{
				// The memory is freed only if an exception left construction unfinished. A null
				// allocation also counts as finished.
				if (!constructed)
				{
					Module1.delete(memory);
				}
			}
		}
	}

}
