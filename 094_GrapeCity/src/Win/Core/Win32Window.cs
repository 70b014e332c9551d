using System;
using System.Runtime.InteropServices;

namespace GrapeCity.Win.Core
{
    /// <summary>A native window by its handle, and its root ancestor (the top-level window it lies in).</summary>
    internal sealed class Win32Window
    {
        private const int GA_ROOT = 2;

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool IsWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern IntPtr GetAncestor(IntPtr hWnd, int flags);

        private Win32Window(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }

        /// <summary>The window of <paramref name="handle"/>; null when it is no window.</summary>
        public static Win32Window FromHandle(IntPtr handle)
        {
            if (handle == IntPtr.Zero || !IsWindow(handle))
            {
                return null;
            }
            return new Win32Window(handle);
        }

        /// <summary>The top-level window this one lies in (itself when it is top-level).</summary>
        public Win32Window Ancestor
        {
            get { return FromHandle(GetAncestor(Handle, GA_ROOT)); }
        }
    }
}
