/*
 * Mirrors the element caret onto the Win32 system caret of the owner, which must be a Control.
 * When focus arrives, the caret is created from the current face, placed and shown; when focus is
 * lost, it is destroyed. The BlinkTime, Face and Position setters always store the value in the
 * base class, and they push it to the system caret only while the owner has keyboard focus and a
 * face is set. The GDI bitmap behind an image caret is held in _caretBitmap and deleted when it is
 * replaced or the caret is destroyed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
    internal sealed class WindowsCaretDevice : ElementCaretDevice
    {
        public WindowsCaretDevice(IElementContainer owner)
            : base(owner)
        {
            Owner.MessagePipe.Processor.PreProcess += new CancelDispatchingElementMessageProcessEventHandler(Processor_PreProcess);
        }

        void Processor_PreProcess(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m, CancelEventArgs option)
        {
            // Both the message and the keyboard's Focused state must agree before the caret is
            // created or destroyed.
            if (m.Message == KeyboardDevice.GotFocusMessage && Owner.Keyboard.Focused)
            {
                if (Face != null)
                {
                    SystemCreateCaret();
                    SystemCaretPosition = Position;
                    SystemShowCaret();
                }
            }
            else if (m.Message == KeyboardDevice.LostFocusMessage && !Owner.Keyboard.Focused)
            {
                SystemDestroyCaret();
            }
        }

        /// <summary>
        /// Native failures of GetCaretPos or SetCaretPos surface as SystemErrorException.
        /// </summary>
        private Point SystemCaretPosition
        {
            get
            {
                NativeMethods.POINT point = new NativeMethods.POINT();
                if (!UnsafeNativeMethods.GetCaretPos(ref point))
                {
                    throw new SystemErrorException();
                }
                return new Point(point.X, point.Y);
            }
            set
            {
                if (!UnsafeNativeMethods.SetCaretPos(value.X, value.Y))
                {
                    throw new SystemErrorException();
                }
            }
        }

        private TimeSpan SystemCaretBlinkTime
        {
            get
            {
                // The blink time is read as whole milliseconds.
                return new TimeSpan(0, 0, 0, 0, (int)UnsafeNativeMethods.GetCaretBlinkTime());
            }
            set
            {
                // Fractional milliseconds are truncated; for example, 500.7 ms becomes 500.
                uint milliseconds = (uint)value.TotalMilliseconds;
                if (!UnsafeNativeMethods.SetCaretBlinkTime(milliseconds))
                {
                    throw new SystemErrorException();
                }
            }
        }

        /// <summary>
        /// Builds the caret shape from the face. An image face becomes a GDI bitmap passed to
        /// CreateCaret. Any other face is treated as a BlockCaretFace with a width and height, and
        /// a handle of 1 requests the gray caret that Win32 CreateCaret defines.
        /// </summary>
        internal void SystemCreateCaret()
        {
            if (Face is ImageCaretFace)
            {
                ImageCaretFace imageCaretFace = (ImageCaretFace)Face;
                // Images that are not already Bitmaps are copied into a new Bitmap so their pixels
                // can be locked.
                Bitmap bitmap = imageCaretFace.Image is Bitmap ? (Bitmap)imageCaretFace.Image : new Bitmap(imageCaretFace.Image); //get the bitmap of the image
                int bitsPerPixel;
                // Maps the pixel format to the bits-per-pixel value passed to CreateBitmap; any
                // format not listed is treated as 32.
                switch (bitmap.PixelFormat)
                {
                    case System.Drawing.Imaging.PixelFormat.Format16bppArgb1555:
                    case System.Drawing.Imaging.PixelFormat.Format16bppGrayScale:
                    case System.Drawing.Imaging.PixelFormat.Format16bppRgb555:
                    case System.Drawing.Imaging.PixelFormat.Format16bppRgb565:
                        bitsPerPixel = 16;
                        break;
                    case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                        bitsPerPixel = 24;
                        break;
                    case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
                        bitsPerPixel = 1;
                        break;
                    case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
                        bitsPerPixel = 48;
                        break;
                    case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
                        bitsPerPixel = 4;
                        break;
                    case System.Drawing.Imaging.PixelFormat.Format64bppArgb:
                    case System.Drawing.Imaging.PixelFormat.Format64bppPArgb:
                    case System.Drawing.Imaging.PixelFormat.Max:
                        bitsPerPixel = 64;
                        break;
                    case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
                        bitsPerPixel = 8;
                        break;
                    case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                    case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
                    case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
                    default:
                        bitsPerPixel = 32;
                        break;
                }
                System.Drawing.Imaging.BitmapData data = bitmap.LockBits(new Rectangle(Point.Empty, imageCaretFace.Image.Size), System.Drawing.Imaging.ImageLockMode.ReadOnly, bitmap.PixelFormat);
                IntPtr pImage = data.Scan0;
                // Rows are copied one by one, each padded to whole 16-bit words; for example a 2x10
                // image at 16 bpp gives 10 rows of 4 bytes = 40 bytes.
                int rowLength = (bitmap.Width * bitsPerPixel + 15) / 16 * 2;
                int length = rowLength * bitmap.Height;
                Byte[] BitmapBits = new byte[length];
                for (int y = 0; y < bitmap.Height; y++)
                {
                    // Each scanline starts Stride bytes after the previous one, and only rowLength
                    // bytes of it are copied. For example, a 3-pixel-wide 24 bpp row gives
                    // rowLength (72+15)/16*2 = 10, while the GDI+ stride is 12, so 2 padding bytes
                    // per row are skipped.
                    System.Runtime.InteropServices.Marshal.Copy(new IntPtr(pImage.ToInt64() + (long)y * data.Stride), BitmapBits, y * rowLength, rowLength);
                }
                bitmap.UnlockBits(data); //unlock the data
                // The bitmap is created with one plane; it must stay alive while the caret uses
                // it, so it is kept rather than deleted here.
                IntPtr clipArea = UnsafeNativeMethods.CreateBitmap(bitmap.Width, bitmap.Height, 1, bitsPerPixel, BitmapBits); //create a bitmap in Windows and get the pointer
                if (!UnsafeNativeMethods.CreateCaret((Owner as Control).Handle, clipArea, 0, 0)) //generate a new caret
                {
                    // On failure the new bitmap is deleted before throwing, so its handle is not
                    // left without an owner.
                    UnsafeNativeMethods.DeleteObject(clipArea);
                    throw new SystemErrorException();
                }
                // The new handle is stored and any earlier caret bitmap is deleted.
                ReplaceCaretBitmap(clipArea);
            }
            else
            {
                BlockCaretFace blockCaretFace = Face as BlockCaretFace;
                if (!UnsafeNativeMethods.CreateCaret((Owner as Control).Handle, blockCaretFace.IsGray ? new IntPtr(1) : IntPtr.Zero, blockCaretFace.Width, blockCaretFace.Height))
                {
                    throw new SystemErrorException();
                }
                // A block caret owns no bitmap; storing zero releases any bitmap from an earlier
                // image caret.
                ReplaceCaretBitmap(IntPtr.Zero);
            }
        }

        private IntPtr _caretBitmap = IntPtr.Zero;

        /// <summary>
        /// Keeps at most one GDI bitmap handle, deleting the previous one whenever a new value is
        /// stored.
        /// </summary>
        private void ReplaceCaretBitmap(IntPtr newBitmap)
        {
            if (_caretBitmap != IntPtr.Zero)
            {
                UnsafeNativeMethods.DeleteObject(_caretBitmap);
            }
            _caretBitmap = newBitmap;
        }

        internal void SystemDestroyCaret()
        {
            // The caret is destroyed before its bitmap is deleted, so the bitmap is no longer in
            // use when it is released.
            UnsafeNativeMethods.DestroyCaret();
            ReplaceCaretBitmap(IntPtr.Zero);
        }

        internal void SystemShowCaret()
        {
            // A failed ShowCaret throws, while the result of HideCaret below is ignored.
            if (!UnsafeNativeMethods.ShowCaret((Owner as Control).Handle))
            {
                throw new SystemErrorException();
            }
        }

        public void SystemHideCaret()
        {
            UnsafeNativeMethods.HideCaret((Owner as Control).Handle);
        }

        private bool IsActive
        {
            get
            {
                return Owner.Keyboard.Focused;
            }
        }

        public override TimeSpan BlinkTime
        {
            get
            {
                return base.BlinkTime;
            }
            set
            {
                // The base value is always updated, so it takes effect the next time focus creates
                // the caret.
                base.BlinkTime = value;
                if (IsActive && Face != null)
                {
                    SystemCaretBlinkTime = value;
                }
            }
        }

        public override CaretFace Face
        {
            get
            {
                return base.Face;
            }
            set
            {
                // The old caret is hidden before the face changes. A new caret is then created,
                // and because a freshly created caret starts hidden, the position is reapplied and
                // the caret is shown again.
                if (IsActive && Face != null)
                {
                    SystemHideCaret();
                }
                base.Face = value;
                if (IsActive && Face != null)
                {
                    SystemCreateCaret();
                    SystemCaretPosition = Position;
                    SystemShowCaret();
                }
            }
        }

        public override System.Drawing.Point Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                // The system caret is moved only while active; otherwise the stored position is
                // applied on the next GotFocus.
                base.Position = value;
                if (IsActive && Face != null)
                {
                    SystemCaretPosition = Position;
                }
            }
        }
    }
}
