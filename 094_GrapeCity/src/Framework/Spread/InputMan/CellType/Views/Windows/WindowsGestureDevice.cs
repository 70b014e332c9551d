using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows
{
    /// <summary>
    /// The gesture device of a window: reads WM_GESTURE (GetGestureInfo) and WM_GESTURENOTIFY into
    /// gesture arguments, and tells the window which gestures it wants (SetGestureConfig).
    /// </summary>
    internal class WindowsGestureDevice : ElementGestureDevice
    {
        private const int WM_GESTURE = 0x0119;
        private const int WM_GESTURENOTIFY = 0x011A;
        private const int GC_ALLGESTURES = 0x00000001;

        [StructLayout(LayoutKind.Sequential)]
        private struct GESTUREINFO
        {
            public uint cbSize;
            public uint dwFlags;
            public uint dwID;
            public IntPtr hwndTarget;
            public short x;
            public short y;
            public uint dwInstanceID;
            public uint dwSequenceID;
            public ulong ullArguments;
            public uint cbExtraArgs;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct GESTURECONFIG
        {
            public uint dwID;
            public uint dwWant;
            public uint dwBlock;
        }

        [DllImport("user32.dll")]
        private static extern bool GetGestureInfo(IntPtr gestureInfo, ref GESTUREINFO info);

        [DllImport("user32.dll")]
        private static extern bool SetGestureConfig(IntPtr hWnd, uint reserved, uint count, GESTURECONFIG[] configs, uint size);

        private GestureType[] _supportedGestures;
        private Point _lastPanLocation;
        private ulong _firstZoomDistance;

        internal WindowsGestureDevice(IElementContainer owner) : base(owner)
        {
        }

        /// <summary>The gestures the window asks for when Windows offers them (WM_GESTURENOTIFY); null asks for all.</summary>
        public GestureType[] SupportedGestures
        {
            get { return _supportedGestures; }
            set { _supportedGestures = value; }
        }

        /// <summary>The GC_PAN_* options the window wants for the pan gesture.</summary>
        public uint FlagPanWant { get; set; } = GC_ALLGESTURES;

        /// <summary>The GC_PAN_* options the window blocks for the pan gesture.</summary>
        public uint FlagPanBlock { get; set; }

        private void ApplyGestureConfig()
        {
            IWin32Window window = Owner as IWin32Window;
            if (window == null || window.Handle == IntPtr.Zero)
                return;
            GESTURECONFIG[] configs = _supportedGestures == null
                ? new[] { new GESTURECONFIG { dwID = 0, dwWant = GC_ALLGESTURES } }
                : Array.ConvertAll(_supportedGestures, g => g == GestureType.PAN
                    ? new GESTURECONFIG { dwID = (uint)g, dwWant = FlagPanWant, dwBlock = FlagPanBlock }
                    : new GESTURECONFIG { dwID = (uint)g, dwWant = GC_ALLGESTURES });
            SetGestureConfig(window.Handle, 0, (uint)configs.Length, configs, (uint)Marshal.SizeOf(typeof(GESTURECONFIG)));
        }

        /// <summary>
        /// Turns a gesture message into its arguments (null for other messages). The result tells
        /// whether the message was a gesture that the window should not pass on.
        /// </summary>
        public bool ProcessMessage(ref Message m, out GestureEventArgs e)
        {
            e = null;
            if (m.Msg == WM_GESTURENOTIFY)
            {
                e = new GestureEventArgs(this, 0, (uint)GestureType.NOTIFY, 0, Point.Empty);
                ApplyGestureConfig();
                return false;
            }
            if (m.Msg != WM_GESTURE)
                return false;
            GESTUREINFO info = new GESTUREINFO { cbSize = (uint)Marshal.SizeOf(typeof(GESTUREINFO)) };
            if (!GetGestureInfo(m.LParam, ref info))
                return false;
            Point location = new Point(info.x, info.y);
            Control control = Owner as Control;
            if (control != null)
                location = control.PointToClient(location);
            switch ((GestureType)info.dwID)
            {
                case GestureType.PAN:
                    {
                        Point previous = (info.dwFlags & (uint)InputNotificationType.BEGIN) != 0 ? location : _lastPanLocation;
                        _lastPanLocation = location;
                        Size translation = new Size(location.X - previous.X, location.Y - previous.Y);
                        e = new GestureEventArgs(this, info.dwFlags, info.dwID, info.ullArguments, location, translation, Size.Empty, Size.Empty, (uint)info.ullArguments);
                    }
                    break;
                case GestureType.ZOOM:
                    if ((info.dwFlags & (uint)InputNotificationType.BEGIN) != 0 || _firstZoomDistance == 0)
                        _firstZoomDistance = info.ullArguments;
                    e = new GestureEventArgs(this, info.dwFlags, info.dwID, info.ullArguments, location, location,
                        _firstZoomDistance == 0 ? 1.0 : (double)info.ullArguments / _firstZoomDistance, (uint)info.ullArguments);
                    break;
                case GestureType.ROTATE:
                    // GID_ROTATE_ANGLE_FROM_ARGUMENT: the argument maps 0..65535 to -2π..2π.
                    e = new GestureEventArgs(this, info.dwFlags, info.dwID, info.ullArguments, location,
                        (info.ullArguments & 0xFFFF) / 65535.0 * 4.0 * Math.PI - 2.0 * Math.PI);
                    break;
                default:
                    e = new GestureEventArgs(this, info.dwFlags, info.dwID, info.ullArguments, location);
                    break;
            }
            return true;
        }
    }
}
