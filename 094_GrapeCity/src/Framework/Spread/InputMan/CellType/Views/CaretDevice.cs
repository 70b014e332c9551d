/*
 * Models the text caret for element views. A caret device, tied to an owning container, carries a
 * blink time, a face and a position. A face reports a width and height, either from numbers it
 * stores (block face) or from the current size of an image (image face). ElementCaretDevice keeps
 * whatever values are set on it and does nothing else when they change.
 */
using System;
using System.Drawing;
using System.Security.Permissions;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views {
    internal abstract class CaretDevice : Device {
        public CaretDevice(IElementContainer owner) : base(owner) { }
        public abstract TimeSpan BlinkTime { get; set; }
        public abstract CaretFace Face { get; set; }
        public abstract Point Position { get; set; }
    }

    internal abstract class CaretFace {
        internal CaretFace() { }
        public abstract int Width { get; }
        public abstract int Height { get; }
    }

    internal sealed class BlockCaretFace : CaretFace {
        int _width;
        int _height;
        /// <summary>
        /// Only stored and returned here; nothing in this type reads it to change the reported
        /// size.
        /// </summary>
        bool _isGray;
        public BlockCaretFace(int width, int height) {
            this._width = width;
            this._height = height;
        }
        public override int Width {
            get { return _width; }
        }
        public override int Height {
            get { return _height; }
        }
        public bool IsGray {
            get { return this._isGray; }
            set { this._isGray = value; }
        }
        /// <summary>
        /// Resizes this face in place, so every holder of the same face object sees the new Width
        /// and Height without receiving a new face.
        /// </summary>
        public void SetSize(int width, int height)
        {
            _width = width;
            _height = height;
        }
    }

    internal sealed class ImageCaretFace : CaretFace {
        Image _image;
        
        public ImageCaretFace(Image image) {
            this._image =image;
        }
        public Image Image {
            get { return _image; }
            set { _image = value; }
        }
        /// <summary>
        /// Size is read from the image on every call, so assigning a different Image changes the
        /// reported size at once; Image must be non-null when Width or Height is read.
        /// </summary>
        public override int Width {
            get { return _image.Width; }
        }
        public override int Height {
            get { return _image.Height; }
        }
    }

    internal class ElementCaretDevice : CaretDevice {
        /// <summary>
        /// Until set, blink time is zero, Face is null and Position is (0,0); readers of Face must
        /// allow for null.
        /// </summary>
        TimeSpan _blinkTime = TimeSpan.Zero;
        CaretFace _face;
        Point _position = Point.Empty;

        public ElementCaretDevice(IElementContainer owner) : base(owner)
        {
        }

        public override TimeSpan BlinkTime {
            get { return this._blinkTime; }
            set { this._blinkTime = value; }
        }
        public override CaretFace Face {
            get { return this._face; }
            set { this._face = value; }
        }
        public override Point Position {
            get { return this._position; }
            set { this._position = value; }
        }
    }
}
