using System;

namespace GrapeCity.Win.Core
{
    /// <summary>The Windows hook kinds (WH_*) the input controls install; the numbers are the system's.</summary>
    internal enum HookType
    {
        Keyboard = 2,
        CallWindowProcedure = 4,
        KeyboardLowLevel = 13,
        MouseLowLevel = 14,
    }

    /// <summary>The order a keyboard hook's subscribers are called in.</summary>
    internal enum HookPriority
    {
        High,
        Medium,
        Low,
    }

    /// <summary>A Windows hook procedure (HOOKPROC).</summary>
    internal delegate IntPtr HookProc(int code, IntPtr wParam, IntPtr lParam);
}
