/*
 * A delegate in window-enumeration callback shape: it takes a window handle and lParam and returns
 * a bool.
 */
using System;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal delegate bool WindowEnumProc(IntPtr hwnd, IntPtr lparam);
}
