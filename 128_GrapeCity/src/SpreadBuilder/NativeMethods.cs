using GrapeCity.QuaveRen.Export.Excel.AR;
using System;
using System.Runtime.InteropServices;

namespace GrapeCity.SpreadBuilder
{
    /// <summary>
    ///    Summary description for NativeMethods.
    ///
    ///    This class provides access to native Win32 methods
    /// </summary>
    internal class NativeMethods
    {
        /// <summary>
        /// Windows kernel32 call returning the ANSI code page.
        /// </summary>
        [DllImport("Kernel32", EntryPoint = "GetACP")]
        private static extern uint GetACP_Native();

        /// <summary>
        /// Gets the system-default Windows-ANSI code page identifier.
        /// </summary>
        /// <returns>code page identifier or 1252</returns>
        public static ushort GetACP()
        {
            ushort uRetValue = 0;
            try
            {
                // The cast keeps the low 16 bits of the code page identifier.
                uRetValue = (ushort) GetACP_Native();
            }
            catch (Exception)
            {
                // Any exception from the native call, such as a missing DLL, falls back to 1252.
                uRetValue = 1252;
            }

            return uRetValue;
        }
    }
}
