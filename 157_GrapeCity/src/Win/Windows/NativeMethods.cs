using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;

namespace GrapeCity.Win.Windows
{
    /// <summary>
    /// Holds the arguments of a keyboard hook call and its result.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct KeyboardHookStruct
    {
        /// <summary>
        /// Sequential layout keeps the field order as declared, which matters if this struct is
        /// marshalled.
        /// </summary>
        private int _nCode;
        private IntPtr _wParam;
        private IntPtr _lParam;
        private IntPtr _Result;

        /// <summary>
        /// Constructor with 3 arguments.
        /// </summary>
        /// <param name="code">Code.</param>
        /// <param name="wParam">A wParam.</param>
        /// <param name="lParam">A lParam.</param>
        public KeyboardHookStruct(int code, IntPtr wParam, IntPtr lParam)
        {
            _nCode = code;
            _wParam = wParam;
            _lParam = lParam;
            // The result starts at zero until the handler sets it.
            _Result = IntPtr.Zero;
        }

        /// <summary>
        /// Gets the code.
        /// </summary>
        public int NCode
        {
            get { return _nCode; }
        }

        /// <summary>
        /// Gets the wParam.
        /// </summary>
        public IntPtr WParam
        {
            get { return _wParam; }
        }

        /// <summary>
        /// Gets the lParam.
        /// </summary>
        public IntPtr LParam
        {
            get { return _lParam; }
        }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        public IntPtr Result
        {
            get { return _Result; }
            set { _Result = value; }
        }
    }

    /// <summary>
    /// Represents information about a keyboard event.
    /// </summary>
    internal class KeyboardHookEventArgs : KeyEventArgs
    {
        private bool _hasPressed;

        /// <summary>
        /// Constructor with two arguments.
        /// </summary>
        /// <param name="keyData">The key data.</param>
        /// <param name="hasPressed">Whether the key was pressed.</param>
        public KeyboardHookEventArgs(Keys keyData, bool hasPressed)
            : base(keyData)
        {
            // Records whether the event came from a key press as opposed to a release, since
            // KeyEventArgs has no such flag.
            _hasPressed = hasPressed;
        }

        /// <summary>
        /// Gets whether the key was pressed.
        /// </summary>
        public bool HasPressed
        {
            get { return _hasPressed; }
        }
    }
}
