/*
 * Returns the Windows ANSI code page from Kernel32 GetACP, truncated to ushort. If the call
 * throws, for example because Kernel32 cannot be loaded, it returns 0x4e4 instead.
 */
using System;
using System.Runtime.InteropServices;

namespace GrapeCity.SpreadBuilder
{
    internal class NativeMethods
    {
        [DllImport("Kernel32", EntryPoint="GetACP")]
        private static extern uint GetACP_Native();
        public static ushort GetACP()
        {
            ushort num = 0;
            try
            {
                num = (ushort) GetACP_Native();
            }
            catch (Exception)
            {
                num = 0x4e4;
            }
            return num;
        }
    }
}
