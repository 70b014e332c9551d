// Graphics32: 157's drawing surface over a GDI device context (HDC), written from its callers (the button, image,
// scroll bar and text painters, DoubleBuffer, Region32, the note tip). It draws with gdi32 and hands image drawing to
// System.Drawing over the same HDC. Windows-only calls stay as Windows calls (Mono's libgdiplus does not serve gdi32).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using GrapeCity.Win.Drawing.Win32;

namespace GrapeCity.Win.Drawing
{
    internal sealed class Graphics32 : IDisposable
    {
        private IntPtr _hdc;
        private Graphics _source;
        private bool _ownsSource;
        private bool _ownsDC;
        private readonly List<Graphics> _created = new List<Graphics>();

        private Graphics32(IntPtr hdc, Graphics source, bool ownsSource, bool ownsDC)
        {
            _hdc = hdc;
            _source = source;
            _ownsSource = ownsSource;
            _ownsDC = ownsDC;
        }

        /// <summary>Draws on the Graphics' device context until disposed (the Graphics itself stays the caller's).</summary>
        public static Graphics32 FromGraphics(Graphics graphics)
        {
            return new Graphics32(graphics.GetHdc(), graphics, false, false);
        }

        /// <summary>Draws on a device context the caller owns.</summary>
        public static Graphics32 FromHdc(IntPtr hdc)
        {
            return new Graphics32(hdc, null, false, false);
        }

        /// <summary>Draws into the image until disposed.</summary>
        public static Graphics32 FromImage(Image image)
        {
            Graphics graphics = Graphics.FromImage(image);
            return new Graphics32(graphics.GetHdc(), graphics, true, false);
        }

        public IntPtr Hdc
        {
            get { return _hdc; }
        }

        /// <summary>
        /// A System.Drawing surface over the same device context; each one is kept until ClearCreatedGraphics or Dispose
        /// (a caller may dispose it earlier).
        /// </summary>
        public Graphics Graphics
        {
            get
            {
                Graphics graphics = Graphics.FromHdc(_hdc);
                _created.Add(graphics);
                return graphics;
            }
        }

        /// <summary>Images are drawn straight onto this surface rather than through a compatible memory DC.</summary>
        public bool ImageDirectDraw { get; set; }

        /// <summary>Images are drawn in gray scale.</summary>
        public bool ImageGrayScale { get; set; }

        /// <summary>The scale of the device against 96 DPI (1 on the screen at 96 DPI).</summary>
        public SizeF ScaleSize
        {
            get
            {
                return new SizeF(Gdi32.GetDeviceCaps(_hdc, LOGPIXELSX) / 96f, Gdi32.GetDeviceCaps(_hdc, LOGPIXELSY) / 96f);
            }
        }

        public GraphicsMode GraphicsMode
        {
            get { return (GraphicsMode)Native.GetGraphicsMode(_hdc); }
            set { Native.SetGraphicsMode(_hdc, (int)value); }
        }

        /// <summary>The device context's world transform (GDI applies it in the advanced graphics mode).</summary>
        public Drawing2D.TransformMatrix WorldTransform
        {
            get
            {
                XFORM x = new XFORM();
                if (!Native.GetWorldTransform(_hdc, ref x))
                {
                    return new Drawing2D.TransformMatrix();
                }
                return new Drawing2D.TransformMatrix(x.eM11, x.eM12, x.eM21, x.eM22, x.eDx, x.eDy);
            }
            set
            {
                XFORM x = new XFORM { eM11 = value.M11, eM12 = value.M12, eM21 = value.M21, eM22 = value.M22, eDx = value.Dx, eDy = value.Dy };
                Native.SetWorldTransform(_hdc, ref x);
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct XFORM
        {
            public float eM11;
            public float eM12;
            public float eM21;
            public float eM22;
            public float eDx;
            public float eDy;
        }

        /// <summary>A copy of the clip region (IntPtr.Zero when nothing clips); setting selects a copy of the given region.</summary>
        public IntPtr ClipHandle
        {
            get
            {
                IntPtr region = NativeMethods.CreateRectRgn(0, 0, 0, 0);
                if (Native.GetClipRgn(_hdc, region) != 1)
                {
                    NativeMethods.DeleteObject(region);
                    return IntPtr.Zero;
                }
                return region;
            }
            set { Native.SelectClipRgn(_hdc, value); }
        }

        public void ClearCreatedGraphics()
        {
            foreach (Graphics graphics in _created)
            {
                graphics.Dispose();
            }
            _created.Clear();
        }

        /// <summary>A memory device context compatible with this one (disposed by the caller).</summary>
        public Graphics32 ToCompatible()
        {
            return new Graphics32(Native.CreateCompatibleDC(_hdc), null, false, true);
        }

        public IntPtr SelectObject(IntPtr gdiObject)
        {
            return Native.SelectObject(_hdc, gdiObject);
        }

        public IntPtr SelectObject(GdiBase gdiObject)
        {
            return Native.SelectObject(_hdc, gdiObject.Handle);
        }

        public void SetClip(Rectangle rectangle)
        {
            SetClip(rectangle, CombineMode.Replace);
        }

        public void SetClip(Rectangle rectangle, CombineMode combineMode)
        {
            IntPtr region = NativeMethods.CreateRectRgn(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
            Native.ExtSelectClipRgn(_hdc, region, ToRegionMode(combineMode));
            NativeMethods.DeleteObject(region);
        }

        public void IntersectClip(Rectangle rectangle)
        {
            Native.IntersectClipRect(_hdc, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
        }

        public void ExcludeClip(Rectangle rectangle)
        {
            Native.ExcludeClipRect(_hdc, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
        }

        /// <summary>Moves the origin of what is drawn by (dx, dy).</summary>
        public void TranslateTransform(int dx, int dy)
        {
            POINT old = new POINT();
            Native.OffsetViewportOrgEx(_hdc, dx, dy, ref old);
        }

        public void Flush()
        {
            Native.GdiFlush();
        }

        public void FillRectangle(Color color, Rectangle rectangle)
        {
            FillRectangle(color, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        public void FillRectangle(Color color, int x, int y, int width, int height)
        {
            using (SolidBrush32 brush = new SolidBrush32(color))
            {
                FillRectangle(brush, x, y, width, height);
            }
        }

        public void FillRectangle(GdiBase brush, Rectangle rectangle)
        {
            FillRectangle(brush, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        public void FillRectangle(GdiBase brush, int x, int y, int width, int height)
        {
            RECT r = new RECT(x, y, x + width, y + height);
            Native.FillRect(_hdc, ref r, brush.Handle);
        }

        /// <summary>A one-pixel line from (x1, y1) up to, not including, (x2, y2), in the colour.</summary>
        public void DrawLine(Color color, int x1, int y1, int x2, int y2)
        {
            using (SystemPen32 pen = new SystemPen32(color))
            {
                DrawLine(pen, x1, y1, x2, y2);
            }
        }

        public void DrawLine(GdiBase pen, int x1, int y1, int x2, int y2)
        {
            IntPtr old = Native.SelectObject(_hdc, pen.Handle);
            POINT p = new POINT();
            Native.MoveToEx(_hdc, x1, y1, ref p);
            Native.LineTo(_hdc, x2, y2);
            Native.SelectObject(_hdc, old);
        }

        public void DrawLine(GdiBase pen, Point point1, Point point2)
        {
            DrawLine(pen, point1.X, point1.Y, point2.X, point2.Y);
        }

        public void DrawLines(GdiBase pen, Point[] points)
        {
            IntPtr old = Native.SelectObject(_hdc, pen.Handle);
            Native.Polyline(_hdc, points, points.Length);
            Native.SelectObject(_hdc, old);
        }

        /// <summary>The outline of the rectangle, its right and bottom edges inside it.</summary>
        public void DrawRectangle(Color color, Rectangle rectangle)
        {
            DrawRectangle(color, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        public void DrawRectangle(Color color, int x, int y, int width, int height)
        {
            using (SolidBrush32 brush = new SolidBrush32(color))
            {
                DrawRectangle(brush, x, y, width, height);
            }
        }

        public void DrawRectangle(GdiBase brush, Rectangle rectangle)
        {
            DrawRectangle(brush, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        public void DrawRectangle(GdiBase brush, int x, int y, int width, int height)
        {
            RECT r = new RECT(x, y, x + width, y + height);
            Native.FrameRect(_hdc, ref r, brush.Handle);
        }

        public void DrawImage(Image image, Rectangle rectangle)
        {
            using (Graphics graphics = Graphics.FromHdc(_hdc))
            {
                graphics.DrawImage(image, rectangle);
            }
        }

        public void DrawImageUnscaled(Image image, int x, int y)
        {
            using (Graphics graphics = Graphics.FromHdc(_hdc))
            {
                graphics.DrawImage(image, x, y, image.Width, image.Height);
            }
        }

        /// <summary>Copies a block of the source surface to (x, y) of this one.</summary>
        public void Copy(Graphics32 source, int x, int y, int width, int height, int sourceX, int sourceY)
        {
            NativeMethods.BitBlt(_hdc, x, y, width, height, source.Hdc, sourceX, sourceY, NativeMethods.BitBltRop.SRCCOPY);
        }

        /// <summary>Blends a block of the source surface onto (x, y) of this one with a constant opacity.</summary>
        public void AlphaBlend(Graphics32 source, int x, int y, int width, int height, int sourceX, int sourceY, byte alpha)
        {
            int blend = alpha << 16; // BLENDFUNCTION: AC_SRC_OVER, no flags, SourceConstantAlpha, no per-pixel alpha
            Native.AlphaBlend(_hdc, x, y, width, height, source.Hdc, sourceX, sourceY, width, height, blend);
        }

        /// <summary>The size of one line of text in the font on this device context.</summary>
        public Size MeasureStringSingleLine(string s, Font32 font)
        {
            GrapeCity.Win.Calendar.Private.NativeMethods.Kernel32.SIZE size = new GrapeCity.Win.Calendar.Private.NativeMethods.Kernel32.SIZE();
            IntPtr old = Native.SelectObject(_hdc, font.Handle);
            GrapeCity.Win.Calendar.Private.NativeMethods.GDI32.GetTextExtentPoint32(_hdc, s ?? string.Empty, s == null ? 0 : s.Length, ref size);
            Native.SelectObject(_hdc, old);
            return new Size(size.cx, size.cy);
        }

        /// <summary>
        /// Writes one line of text with its top left at the point, in the font and colour, with a 3D effect as 094's calendar
        /// writes it (effect = GrapeCity.Win.Spread.InputMan.CellType.TextEffect: Flat, Inset, Raised, InsetLite, RaisedLite;
        /// white light and gray shade copies one pixel off); the text colour is put back afterwards.
        /// </summary>
        public void DrawStringSingleLineAtPoint(string s, Font32 font, Point point, int effect, Color color)
        {
            if (string.IsNullOrEmpty(s))
            {
                return;
            }
            IntPtr oldFont = Native.SelectObject(_hdc, font.Handle);
            int oldColor = Native.SetTextColor(_hdc, 0);
            int light = ColorTranslator.ToWin32(Color.White);
            int shade = ColorTranslator.ToWin32(Color.Gray);
            int text = ColorTranslator.ToWin32(color);
            int x = point.X, y = point.Y;
            switch ((GrapeCity.Win.Spread.InputMan.CellType.TextEffect)effect)
            {
                case GrapeCity.Win.Spread.InputMan.CellType.TextEffect.Flat:
                    TextOut(text, x, y, s);
                    break;
                case GrapeCity.Win.Spread.InputMan.CellType.TextEffect.Inset:
                    TextOut(light, x + 1, y + 1, s);
                    TextOut(shade, x - 1, y - 1, s);
                    TextOut(text, x, y, s);
                    break;
                case GrapeCity.Win.Spread.InputMan.CellType.TextEffect.Raised:
                    TextOut(shade, x + 1, y + 1, s);
                    TextOut(light, x - 1, y - 1, s);
                    TextOut(text, x, y, s);
                    break;
                case GrapeCity.Win.Spread.InputMan.CellType.TextEffect.InsetLite:
                    TextOut(light, x + 1, y + 1, s);
                    TextOut(text, x, y, s);
                    break;
                case GrapeCity.Win.Spread.InputMan.CellType.TextEffect.RaisedLite:
                    TextOut(light, x - 1, y - 1, s);
                    TextOut(text, x, y, s);
                    break;
            }
            Native.SetTextColor(_hdc, oldColor);
            Native.SelectObject(_hdc, oldFont);
        }

        private void TextOut(int colorref, int x, int y, string s)
        {
            Native.SetTextColor(_hdc, colorref);
            GrapeCity.Win.Calendar.Private.NativeMethods.GDI32.TextOut(_hdc, x, y, s, s.Length);
        }

        public void Dispose()
        {
            ClearCreatedGraphics();
            if (_hdc == IntPtr.Zero)
            {
                return;
            }
            if (_source != null)
            {
                _source.ReleaseHdc(_hdc);
                if (_ownsSource)
                {
                    _source.Dispose();
                }
            }
            else if (_ownsDC)
            {
                Native.DeleteDC(_hdc);
            }
            _hdc = IntPtr.Zero;
        }

        private const int LOGPIXELSX = 88;
        private const int LOGPIXELSY = 90;

        private static int ToRegionMode(CombineMode combineMode)
        {
            switch (combineMode)
            {
                case CombineMode.Intersect: return (int)RGN_COMBINE.RGN_AND;
                case CombineMode.Union: return (int)RGN_COMBINE.RGN_OR;
                case CombineMode.Xor: return (int)RGN_COMBINE.RGN_XOR;
                case CombineMode.Exclude: return (int)RGN_COMBINE.RGN_DIFF;
                default: return (int)RGN_COMBINE.RGN_COPY;
            }
        }

        private static class Native
        {
            [DllImport("gdi32.dll")] public static extern IntPtr SelectObject(IntPtr hdc, IntPtr h);
            [DllImport("gdi32.dll")] public static extern IntPtr CreateCompatibleDC(IntPtr hdc);
            [DllImport("gdi32.dll")] public static extern bool DeleteDC(IntPtr hdc);
            [DllImport("gdi32.dll")] public static extern int GetGraphicsMode(IntPtr hdc);
            [DllImport("gdi32.dll")] public static extern int SetTextColor(IntPtr hdc, int color);
            [DllImport("gdi32.dll")] public static extern bool GetWorldTransform(IntPtr hdc, ref XFORM xform);
            [DllImport("gdi32.dll")] public static extern bool SetWorldTransform(IntPtr hdc, ref XFORM xform);
            [DllImport("gdi32.dll")] public static extern int SetGraphicsMode(IntPtr hdc, int mode);
            [DllImport("gdi32.dll")] public static extern int GetClipRgn(IntPtr hdc, IntPtr hrgn);
            [DllImport("gdi32.dll")] public static extern int SelectClipRgn(IntPtr hdc, IntPtr hrgn);
            [DllImport("gdi32.dll")] public static extern int ExtSelectClipRgn(IntPtr hdc, IntPtr hrgn, int mode);
            [DllImport("gdi32.dll")] public static extern int IntersectClipRect(IntPtr hdc, int left, int top, int right, int bottom);
            [DllImport("gdi32.dll")] public static extern int ExcludeClipRect(IntPtr hdc, int left, int top, int right, int bottom);
            [DllImport("gdi32.dll")] public static extern bool OffsetViewportOrgEx(IntPtr hdc, int x, int y, ref POINT old);
            [DllImport("gdi32.dll")] public static extern bool GdiFlush();
            [DllImport("gdi32.dll")] public static extern bool MoveToEx(IntPtr hdc, int x, int y, ref POINT old);
            [DllImport("gdi32.dll")] public static extern bool LineTo(IntPtr hdc, int x, int y);
            [DllImport("gdi32.dll")] public static extern bool Polyline(IntPtr hdc, Point[] points, int count);
            [DllImport("user32.dll")] public static extern int FillRect(IntPtr hdc, ref RECT rect, IntPtr brush);
            [DllImport("user32.dll")] public static extern int FrameRect(IntPtr hdc, ref RECT rect, IntPtr brush);
            [DllImport("msimg32.dll")] public static extern bool AlphaBlend(IntPtr hdcDest, int xDest, int yDest, int wDest, int hDest, IntPtr hdcSrc, int xSrc, int ySrc, int wSrc, int hSrc, int blendFunction);
        }
    }
}
