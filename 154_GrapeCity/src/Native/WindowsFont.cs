using System;
using System.Runtime.InteropServices;
using System.Security;

namespace GrapeCity.Native
{
    /// <summary>
    /// A GDI font handle made by <see cref="WindowsGraphics.GetWindowsFont"/> for one graphics at one
    /// angle. cacheIndex is its slot in the graphics' font cache, or -1 when it is not cached and
    /// Delete destroys the handle at once. Dispose hands it back to the graphics (Delete).
    /// </summary>
    public class WindowsFont : IDisposable
    {
        internal WindowsGraphics graphics;
        internal IntPtr handle;
        internal int angle;
        internal int cacheIndex;
        private OUTLINETEXTMETRIC? outlineTextMetric;

        public WindowsFont(WindowsGraphics graphics, IntPtr handle, int angle, int cacheIndex)
        {
            this.graphics = graphics;
            this.handle = handle;
            this.angle = angle;
            this.cacheIndex = cacheIndex;
        }

        /// <summary>
        /// The font's metrics, read once from the graphics' context with the font selected.
        /// </summary>
        [SecuritySafeCritical]
        internal OUTLINETEXTMETRIC GetOutlineTextMetric()
        {
            if (outlineTextMetric == null)
            {
                IntPtr hdc = graphics.GetHdc(true);
                IntPtr oldFont = GdiNative.SelectObject(hdc, handle);
                IntPtr buffer = IntPtr.Zero;
                try
                {
                    uint size = GdiNative.GetOutlineTextMetrics(hdc, 0, IntPtr.Zero);
                    var metric = default(OUTLINETEXTMETRIC);
                    if (size != 0)
                    {
                        buffer = Marshal.AllocHGlobal((int)size);
                        if (GdiNative.GetOutlineTextMetrics(hdc, size, buffer) != 0)
                        {
                            metric = (OUTLINETEXTMETRIC)Marshal.PtrToStructure(buffer, typeof(OUTLINETEXTMETRIC));
                        }
                    }
                    else
                    {
                        // Not a TrueType font: only the text metrics exist.
                        GdiNative.GetTextMetrics(hdc, out metric.otmTextMetrics);
                    }
                    outlineTextMetric = metric;
                }
                finally
                {
                    if (buffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(buffer);
                    }
                    GdiNative.SelectObject(hdc, oldFont);
                    graphics.ReleaseHdc();
                }
            }
            return outlineTextMetric.Value;
        }

        public int GetAscent()
        {
            return GetOutlineTextMetric().otmTextMetrics.tmAscent;
        }

        public int GetDescent()
        {
            return GetOutlineTextMetric().otmTextMetrics.tmDescent;
        }

        /// <summary>
        /// The height of one line of this font (ascent plus descent).
        /// </summary>
        public int GetLineHeight()
        {
            return GetOutlineTextMetric().otmTextMetrics.tmHeight;
        }

        public int GetInternalLeading()
        {
            return GetOutlineTextMetric().otmTextMetrics.tmInternalLeading;
        }

        /// <summary>The underline's thickness (the font's underscore size).</summary>
        internal int GetUnderlineThickness()
        {
            return GetOutlineTextMetric().otmsUnderscoreSize;
        }

        /// <summary>
        /// How far the glyph of c reaches past its advance (a slanted glyph's right overhang, 0 when
        /// none), measured with this font selected in hdc. The flag is not read: no caller shows
        /// what it changes.
        /// </summary>
        [SecuritySafeCritical]
        internal unsafe float GetCharOverhang(IntPtr hdc, char c, bool flag)
        {
            IntPtr oldFont = GdiNative.SelectObject(hdc, handle);
            ABCFLOAT abc = default(ABCFLOAT);
            bool measured = GdiNative.GetCharABCWidthsFloat(hdc, c, c, &abc);
            GdiNative.SelectObject(hdc, oldFont);
            return measured && abc.abcfC < 0 ? -abc.abcfC : 0f;
        }

        /// <summary>
        /// How far above the text's bottom the underline starts: the descent less the underscore's depth below the baseline
        /// (WindowsGraphics.RichTextAndDevice places the double and the default underline at the block's bottom less this). The row height and
        /// the text layout subtract it from the internal leading as the leading the glyphs use.
        /// </summary>
        internal int GetUnderlineOffset()
        {
            var metric = GetOutlineTextMetric();
            return metric.otmTextMetrics.tmDescent + metric.otmsUnderscorePosition;
        }

        /// <summary>
        /// Whether the font asks for no external leading (the text layout then needs no per-line placement for it and no
        /// shift by GetUnderlineOffset).
        /// </summary>
        internal bool HasNoExternalLeading()
        {
            return GetOutlineTextMetric().otmTextMetrics.tmExternalLeading == 0;
        }

        /// <summary>The font-wide extra width of a slanted (synthesized italic) font.</summary>
        internal float GetItalicOverhang()
        {
            return GetOutlineTextMetric().otmTextMetrics.tmOverhang;
        }

        public void Dispose()
        {
            graphics.Delete(this);
        }
    }
}
