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

    /// <summary>The codes a hook procedure is called with (HC_*); only HC_ACTION carries a message to process.</summary>
    internal enum HookCode
    {
        HC_ACTION = 0,
        HC_GETNEXT = 1,
        HC_SKIP = 2,
        HC_NOREMOVE = 3,
        HC_SYSMODALON = 4,
        HC_SYSMODALOFF = 5,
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
