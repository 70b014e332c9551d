using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml;

namespace FarPoint.Win
{
    // The grid's side of the editor and serialization contracts that the input cell types (094)
    // implement and call, written from those callers.

    /// <summary>An object that writes itself to and reads itself from the grid's XML.</summary>
    public interface ISerializeSupport
    {
        bool Serialize(XmlTextWriter w);

        bool Deserialize(XmlNodeReader r);
    }

    /// <summary>An editor control that supports touch input (selection grippers, touch toolbar).</summary>
    public interface ITouchEditor
    {
    }

    /// <summary>An editor control whose input scope the grid sets when the cell is edited.</summary>
    public interface IInputScopeSupport
    {
        void InputScope(InputScopeNameValue inputScopeNameValue);
    }

    /// <summary>The input scopes of the text services framework (InputScope.h); the numbers are the system's.</summary>
    public enum InputScopeNameValue
    {
        Default = 0,
        Url = 1,
        EmailSmtpAddress = 5,
        Number = 29,
        TelephoneNumber = 32,
        NumberFullWidth = 39,
        AlphanumericHalfWidth = 40,
        AlphanumericFullWidth = 41,
        Hiragana = 44,
        KatakanaHalfWidth = 45,
        KatakanaFullWidth = 46,
        Hanja = 47,
        HanjaHalfWidth = 48,
        HanjaFullWidth = 49,
        Search = 50,
    }

    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
    }

    /// <summary>Whether the grid draws with the system's visual styles.</summary>
    public enum VisualStyles
    {
        Auto,
        On,
        Off,
    }

    /// <summary>The grid's editor contracts for super edits: arrow key handling and input errors.</summary>
    public static class SuperEdit
    {
        /// <summary>
        /// Which arrow keys an editor keeps for itself instead of leaving them to the grid. Each
        /// editing control reads the names that fit its kind of editing.
        /// </summary>
        public enum AcceptsArrowKeys
        {
            None,
            All,
            Both,
            Spin,
            Edit,
            EditRight,
            Caret,
            CaretMovingOnly,
            SpinnerArrows,
            ControlLeftRight,
            CtrlArrows,
            LeftRight,
            UpDown,
            Multiline,
            MultilineExceptNull,
            AltOnly,
            AltSingleLine,
            Grid,
            Text,
            ShiftText,
            Off,
            Always,
            NoEdit,
            OnlyEdit,
            NoFormula,
        }

        /// <summary>Why an editor refused its input.</summary>
        public enum UserErrorCode
        {
            None,
            InvalidInput,
            InvalidValue,
            OutOfRange,
            MaxLengthExceeded,
        }

        public class UserErrorEventArgs : EventArgs
        {
            public UserErrorEventArgs(UserErrorCode errorCode, string errorMessage)
            {
                ErrorCode = errorCode;
                ErrorMessage = errorMessage;
            }

            public UserErrorCode ErrorCode { get; }

            public string ErrorMessage { get; }
        }

        public delegate void UserErrorEventHandler(object sender, UserErrorEventArgs e);
    }

    /// <summary>
    /// An element the grid shows and selects without a window of its own (a shape, a note, a
    /// chart), with the drawing helpers of such elements.
    /// </summary>
    public abstract partial class ElementWindowless
    {
        /// <summary>The element's name on its sheet.</summary>
        public string Name { get; set; }

        /// <summary>The control that shows the element, or null when it is shown by none.</summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public Control Parent { get; set; }

        /// <summary>The gray of the same brightness (ITU-R BT.601 weights), keeping the alpha.</summary>
        public static Color ToGrayscale(Color color)
        {
            int gray = (int)Math.Round(color.R * 0.299 + color.G * 0.587 + color.B * 0.114);
            return Color.FromArgb(color.A, gray, gray, gray);
        }
    }

    /// <summary>Windowless elements (a sheet's shapes), found by name.</summary>
    public class Elements : System.Collections.ArrayList
    {
        /// <summary>The element of the name, or null.</summary>
        public ElementWindowless Find(string name)
        {
            foreach (object item in this)
                if (item is ElementWindowless element && element.Name == name)
                    return element;
            return null;
        }
    }

    /// <summary>A control that holds windowless elements, one of which may be active (selected).</summary>
    public interface IWindowlessChildSupport
    {
        ElementWindowless ActiveWindowlessObject { get; set; }
    }

    /// <summary>Visual-style decisions and the uxtheme calls the grid draws themed parts with.</summary>
    public static class VisualStyle
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>Whether to draw themed: On and Auto follow the application's visual style state, Off never.</summary>
        public static bool UseVisualStyles(VisualStyleState state, VisualStyles style)
        {
            if (style == VisualStyles.Off)
                return false;
            return Application.RenderWithVisualStyles
                && (state == VisualStyleState.ClientAndNonClientAreasEnabled || state == VisualStyleState.ClientAreaEnabled);
        }

        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, int index);

        [DllImport("uxtheme.dll")]
        public static extern int DrawThemeBackground(IntPtr hTheme, IntPtr hdc, int partId, int stateId, ref RECT rect, ref RECT clipRect);
    }

    /// <summary>An open uxtheme handle for one window class; no handle where themes are off or uxtheme is missing.</summary>
    public class VisualStyleTheme : IDisposable
    {
        public VisualStyleTheme(string classList)
        {
            try
            {
                if (IsAppThemed())
                    hTheme = OpenThemeData(IntPtr.Zero, classList);
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                hTheme = IntPtr.Zero;
            }
        }

        ~VisualStyleTheme()
        {
            Dispose(false);
        }

        public IntPtr hTheme { get; private set; }

        public bool IsThemeActive => hTheme != IntPtr.Zero;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (hTheme != IntPtr.Zero)
            {
                CloseThemeData(hTheme);
                hTheme = IntPtr.Zero;
            }
        }

        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr OpenThemeData(IntPtr hWnd, string classList);

        [DllImport("uxtheme.dll")]
        private static extern int CloseThemeData(IntPtr hTheme);

        [DllImport("uxtheme.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool IsAppThemed();
    }

    internal static class NativeMethods
    {
        [DllImport("msctf.dll")]
        private static extern int SetInputScope(IntPtr hWnd, int inputScope);

        /// <summary>Sets the window's input scope; does nothing where the text services framework is missing.</summary>
        public static void SetInputScope(IntPtr hWnd, InputScopeNameValue inputScope)
        {
            try
            {
                SetInputScope(hWnd, (int)inputScope);
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
            }
        }
    }
}

namespace FarPoint.Win.DPISupporting
{
    /// <summary>The display's DPI, read once from the screen.</summary>
    public static class DPIUtils
    {
        private static SizeF? currentDpi;

        public static SizeF CurrentDPI
        {
            get
            {
                if (currentDpi == null)
                {
                    using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
                        currentDpi = new SizeF(g.DpiX, g.DpiY);
                }
                return currentDpi.Value;
            }
        }

        /// <summary>The display's scale against 96 DPI (1.5 at 144 DPI).</summary>
        public static float ScaleFactor => CurrentDPI.Width / 96f;

        /// <summary>The icon resource's image nearest the size; null when the assembly lacks the resource.</summary>
        public static Icon GetIcon(System.Reflection.Assembly assembly, string resourceName, int width, int height)
        {
            using (System.IO.Stream stream = assembly.GetManifestResourceStream(resourceName))
                return stream == null ? null : new Icon(stream, width, height);
        }
    }
}

namespace FarPoint.Win.Touch
{
    using GrapeCity.Win.MultiTouch;

    /// <summary>
    /// Watches the application's mouse messages and tells which device (mouse, pen or touch)
    /// produced the last button press.
    /// </summary>
    public class MouseTapStylusStatusTracker : IMessageFilter
    {
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_MBUTTONDOWN = 0x0207;
        private bool attached;

        internal User32.MessageDeviceType DeviceType { get; private set; }

        public event EventHandler DeviceTypeChanged;

        public void Attach()
        {
            if (!attached)
            {
                Application.AddMessageFilter(this);
                attached = true;
            }
        }

        public void Detach()
        {
            if (attached)
            {
                Application.RemoveMessageFilter(this);
                attached = false;
            }
        }

        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN || m.Msg == WM_MBUTTONDOWN)
            {
                User32.MessageDeviceType type = User32.GetMessageDevice();
                if (type != DeviceType)
                {
                    DeviceType = type;
                    DeviceTypeChanged?.Invoke(this, EventArgs.Empty);
                }
            }
            return false;
        }
    }
}
