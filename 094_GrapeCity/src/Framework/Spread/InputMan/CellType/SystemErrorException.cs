using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using System;
using System.Runtime.InteropServices;

namespace GrapeCity.Framework.Spread.InputMan.CellType
{
	/// <summary>
	/// 表示捕获的给定系统错误代码的异常
	/// </summary>
	internal class SystemErrorException : SystemException
	{
		/// <summary>
		/// 初始化类的一个新的实例
		/// </summary>
		public SystemErrorException() : base("[" + ErrorCode + "]:" + GetErrorDescription(ErrorCode))
		{
		}

		/// <summary>
		/// 用指定的异常信息字符串创建并初始化类的一个新实例
		/// </summary>
		/// <param name="message">异常信息</param>
		public SystemErrorException(string message) : base(message)
		{
		}

		/// <summary>
		/// 用指定的异常信息字符串和对导致这个异常根本原因的异常的引用来创建并初始化类的一个新实例
		/// </summary>
		/// <param name="message">异常信息</param>
		/// <param name="innerException">引起当前异常根本原因的异常的引用</param>
		public SystemErrorException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// 获取最后一次 Win32 调用的错误号
		/// </summary>
		public static int ErrorCode => Marshal.GetLastWin32Error();

	    /// <summary>
		/// 返回指定的错误号的描述
		/// </summary>
		/// <param name="errorCode">错误号</param>
		/// <returns>错误描述</returns>
		public static string GetErrorDescription(int errorCode)
		{
			// With ALLOCATE_BUFFER set, the system allocates the buffer, and it must be freed with
			// LocalFree after it has been copied.
			IntPtr buffer = IntPtr.Zero;
			// ALLOCATE_BUFFER | IGNORE_INSERTS | FROM_SYSTEM
			UnsafeNativeMethods.FormatMessage(0x1300,
											  IntPtr.Zero, errorCode, 0, ref buffer, 0, IntPtr.Zero);

			// The text is read as ANSI, matching the FormatMessage import declared in
			// UnsafeNativeMethods.
			string description = Marshal.PtrToStringAnsi(buffer);
			UnsafeNativeMethods.LocalFree(buffer);

			return description;
		}
	}
}
