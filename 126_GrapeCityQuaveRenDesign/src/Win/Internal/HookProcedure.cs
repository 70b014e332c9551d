/*
 * A delegate in the shape of a Windows hook callback: it takes a code, wParam and lParam and
 * returns an IntPtr result.
 */
using System;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal delegate IntPtr HookProcedure(int ncode, IntPtr wparam, IntPtr lparam);
}
