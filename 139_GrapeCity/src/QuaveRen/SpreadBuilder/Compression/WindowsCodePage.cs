/*
 * Reads the system ANSI code page through the native GetACP function, returning 1252 whenever that
 * call throws.
 */
using System;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    internal class WindowsCodePage
    {
        [DllImport("Kernel32", EntryPoint = "GetACP")]
        private static extern UInt32 NativeGetACP();
        public static UInt16 GetACP()
        {
            UInt16 acp = 0;
            try
            {
                // The 32-bit native result is narrowed to 16 bits, which is the type callers
                // receive.
                acp =  (UInt16)NativeGetACP();
            }
            catch (Exception)
            {
                //If the call fails, assume the Western European ANSI code page.
                acp = 1252;
            }
            return acp;
        }
    }
}
