using System.Drawing;

namespace GrapeCity.Framework
{
    /// <summary>The gesture ids of WM_GESTURE (GID_*); NOTIFY stands for WM_GESTURENOTIFY.
    /// In namespace GrapeCity.Framework so that 094's CellType views and 151's GestureEventArgs and MessagePipe share it.</summary>
    internal enum GestureType : uint
    {
        NOTIFY = 0,
        BEGIN = 1,
        END = 2,
        ZOOM = 3,
        PAN = 4,
        ROTATE = 5,
        TWOFINGERTAP = 6,
        PRESSANDTAP = 7,
    }
}

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    /// <summary>The flags of a gesture (GF_*).</summary>
    internal enum InputNotificationType : uint
    {
        BEGIN = 1,
        INERTIA = 2,
        END = 4,
    }

    /// <summary>A touch gesture: its kind, flags and point, and the pan, zoom or rotation it carries.</summary>
    internal class GestureEventArgs : System.EventArgs
    {
        public GestureEventArgs(GestureDevice device, uint flags, uint gestureID, ulong gestureArguments, Point location)
        {
            Device = device;
            Flags = flags;
            GestureID = gestureID;
            GestureArguments = gestureArguments;
            Location = location;
            Center = location;
        }

        public GestureEventArgs(GestureDevice device, uint flags, uint gestureID, ulong gestureArguments, Point location,
            Size panTranslation, Size panVelocity, Size overPan, uint distanceBetweenFingers)
            : this(device, flags, gestureID, gestureArguments, location)
        {
            PanTranslation = panTranslation;
            PanVelocity = panVelocity;
            OverPan = overPan;
            DistanceBetweenFingers = distanceBetweenFingers;
        }

        public GestureEventArgs(GestureDevice device, uint flags, uint gestureID, ulong gestureArguments, Point location,
            Point center, double zoomFactor, uint distanceBetweenFingers)
            : this(device, flags, gestureID, gestureArguments, location)
        {
            Center = center;
            ZoomFactor = zoomFactor;
            DistanceBetweenFingers = distanceBetweenFingers;
        }

        public GestureEventArgs(GestureDevice device, uint flags, uint gestureID, ulong gestureArguments, Point location, double rotateAngle)
            : this(device, flags, gestureID, gestureArguments, location)
        {
            RotateAngle = rotateAngle;
        }

        public GestureDevice Device { get; }

        public uint Flags { get; }

        public uint GestureID { get; }

        public GestureType Type => (GestureType)GestureID;

        public ulong GestureArguments { get; }

        public Point Location { get; }

        public Point Center { get; }

        public bool IsBegin => (Flags & (uint)InputNotificationType.BEGIN) != 0;

        public bool IsEnd => (Flags & (uint)InputNotificationType.END) != 0;

        public bool IsInertia => (Flags & (uint)InputNotificationType.INERTIA) != 0;

        public double RotateAngle { get; }

        public double ZoomFactor { get; }

        public Size PanTranslation { get; }

        public Size PanVelocity { get; }

        public uint DistanceBetweenFingers { get; }

        public Size OverPan { get; set; }

        public bool Handled { get; set; }

        /// <summary>The same gesture with its points moved by <paramref name="offset"/>, keeping what its kind carries.</summary>
        public static GestureEventArgs TransformArgs(GestureEventArgs e, Point offset)
        {
            Point location = new Point(e.Location.X + offset.X, e.Location.Y + offset.Y);
            switch (e.Type)
            {
                case GestureType.PAN:
                    return new GestureEventArgs(e.Device, e.Flags, e.GestureID, e.GestureArguments, location, e.PanTranslation, e.PanVelocity, e.OverPan, e.DistanceBetweenFingers);
                case GestureType.ROTATE:
                    return new GestureEventArgs(e.Device, e.Flags, e.GestureID, e.GestureArguments, location, e.RotateAngle);
                case GestureType.ZOOM:
                    return new GestureEventArgs(e.Device, e.Flags, e.GestureID, e.GestureArguments, location,
                        new Point(e.Center.X + offset.X, e.Center.Y + offset.Y), e.ZoomFactor, e.DistanceBetweenFingers);
                default:
                    return new GestureEventArgs(e.Device, e.Flags, e.GestureID, e.GestureArguments, location);
            }
        }
    }
}
