using System;
using System.Drawing;

// The caret device of an element container, written from its implementers (RootElementContainer.NullCaretDevice,
// ElementContainerControl) and from the older copy of the framework in 094 (CellType.Views.CaretDevice).
namespace GrapeCity.Framework.Views
{
    /// <summary>Base for caret devices; each container supplies one, and the null-host container returns fixed defaults and drops every set.</summary>
    internal abstract class CaretDevice : DeviceBase
    {
        public CaretDevice(IElementContainer owner) : base(owner) { }

        public abstract TimeSpan BlinkTime { get; set; }

        public abstract CaretFace Face { get; set; }

        public abstract Point Position { get; set; }
    }

    /// <summary>The shape of a caret; the constructor is internal, so only this assembly adds shapes.</summary>
    internal abstract class CaretFace
    {
        internal CaretFace() { }

        public abstract int Width { get; }

        public abstract int Height { get; }
    }

    /// <summary>A block caret of a given size; a gray one is drawn with the gray pattern (CreateCaret's bitmap 1).</summary>
    internal sealed class CaretShape : CaretFace
    {
        int _width;
        int _height;

        public CaretShape(int width, int height)
        {
            _width = width;
            _height = height;
        }

        public override int Width => _width;

        public override int Height => _height;

        public bool IsGray { get; set; }
    }

    /// <summary>A caret drawn from an image.</summary>
    internal sealed class BitmapCaretFace : CaretFace
    {
        public BitmapCaretFace(System.Drawing.Image image)
        {
            Image = image;
        }

        public System.Drawing.Image Image { get; set; }

        public override int Width => Image.Width;

        public override int Height => Image.Height;
    }

    /// <summary>
    /// The caret device an element container starts with (DispatchTargets); it only stores the caret settings,
    /// and MessagePipe's CaretController moves the native caret from them. 151's form of 094's ElementCaretDevice.
    /// </summary>
    internal class CaretBase : CaretDevice
    {
        TimeSpan _blinkTime = TimeSpan.Zero;
        CaretFace _face;
        Point _position = Point.Empty;

        public CaretBase(IElementContainer owner) : base(owner) { }

        public override TimeSpan BlinkTime
        {
            get { return _blinkTime; }
            set { _blinkTime = value; }
        }

        public override CaretFace Face
        {
            get { return _face; }
            set { _face = value; }
        }

        public override Point Position
        {
            get { return _position; }
            set { _position = value; }
        }
    }
}
