using System;

// The types of 151's Windows hooks (HookBase, KeyboardHook, PreMessageFilter), written from their callers.
namespace GrapeCity.Framework.Views
{
    /// <summary>The Windows hook types (WH_*) the hooks install.</summary>
    internal enum HookType
    {
        WH_KEYBOARD = 2,
        WH_GETMESSAGE = 3,
    }

    /// <summary>When a keyboard hook calls a target's handlers: First before the others, Latest after them.</summary>
    internal enum HookPriority
    {
        Default,
        First,
        Latest,
    }

    /// <summary>The hook procedure handed to SetWindowsHookEx.</summary>
    internal delegate int km(int code, IntPtr wParam, IntPtr lParam);

    /// <summary>Sees a message before the window it is posted to; true stops it.</summary>
    internal delegate bool MessageFilterHandler2(ref System.Windows.Forms.Message m);
}
