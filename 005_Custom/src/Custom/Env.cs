/*
 * Reports whether the current process is 64-bit, judged by pointer size.
 */
using System;

namespace Custom
{
	internal static class Env
	{
		public static bool Is64BitProcess
		{
			get
			{
				return IntPtr.Size == 8;
			}
		}
	}
}
