using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace GrapeCity.SpreadSheet.Design.Common
{
    /// <summary>
    /// Finds the process that started the current one (the designer process's host environment).
    /// </summary>
    internal static class ParentProcessUtilities
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct ProcessBasicInformation
        {
            public IntPtr ExitStatus;
            public IntPtr PebBaseAddress;
            public IntPtr AffinityMask;
            public IntPtr BasePriority;
            public IntPtr UniqueProcessId;
            public IntPtr InheritedFromUniqueProcessId;
        }

        [DllImport("ntdll.dll")]
        private static extern int NtQueryInformationProcess(IntPtr processHandle, int processInformationClass,
            ref ProcessBasicInformation processInformation, int processInformationLength, out int returnLength);

        public static Process GetParentProcess()
        {
            var info = new ProcessBasicInformation();
            int status = NtQueryInformationProcess(Process.GetCurrentProcess().Handle, 0, ref info, Marshal.SizeOf(info), out _);
            if (status != 0)
                throw new InvalidOperationException($"NtQueryInformationProcess failed with status {status:X8}.");
            return Process.GetProcessById(info.InheritedFromUniqueProcessId.ToInt32());
        }
    }
}
