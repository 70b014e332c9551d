/*
 * Exception that can build its message from the last Win32 error code and the system's text for
 * that code, which it gets from FormatMessage.
 */
using System;
using System.Runtime.InteropServices;

namespace C1.Framework
{
    internal class SystemErrorException : SystemException
    {
        /// <summary>
        /// The message has the form "[code]:description".
        /// </summary>
        public SystemErrorException() : base(string.Concat("[", ErrorCode.ToString(), "]:", GetErrorDescription(ErrorCode))) { }
        public SystemErrorException(string message) : base(message) { }
        public SystemErrorException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Read on each access, so it must be read before another native call can replace the last
        /// error.
        /// </summary>
        public static int ErrorCode => Marshal.GetLastWin32Error();
        const int FORMAT_MESSAGE_ALLOCATE_BUFFER = 0x00000100;
        const int FORMAT_MESSAGE_IGNORE_INSERTS = 0x00000200;
        const int FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;
        public static string GetErrorDescription(int errorCode)
        {
            var buf = IntPtr.Zero;

            // The system allocates the buffer and writes its address into buf; language 0 picks
            // the default language.
            NativeMethods.FormatMessage(
                FORMAT_MESSAGE_ALLOCATE_BUFFER | FORMAT_MESSAGE_IGNORE_INSERTS | FORMAT_MESSAGE_FROM_SYSTEM,
                IntPtr.Zero, errorCode, 0, ref buf,
                0, IntPtr.Zero);

            var ret = Marshal.PtrToStringAnsi(buf);
            // The buffer is freed only after its text has been copied into a managed string.
            NativeMethods.LocalFree(buf);
            return ret;
        }
    }
}
