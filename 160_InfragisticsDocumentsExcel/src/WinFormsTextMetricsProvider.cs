/*
 * Measures cell text sizes, default row heights and underline heights for a workbook, using
 * System.Drawing fonts and a Graphics made on a private 1×1 bitmap. GetFont builds one Font per
 * cell format and caches it until Dispose. Row and underline heights first try native GDI text
 * metrics on the Graphics' device context, and fall back to managed font-family metrics when those
 * calls throw. Text size comes from TextRenderer, with Graphics.MeasureCharacterRanges as the
 * fallback. Most measuring runs inside one static lock that every instance shares, so calls on the
 * shared Graphics are serialized.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace Infragistics.Documents.Excel
{
    internal class WinFormsTextMetricsProvider : TextMetricsProviderBase
    {
        /// <summary>
        /// Keyed by cell format; the provider owns every cached Font and disposes them in Dispose,
        /// and entries are never removed before then.
        /// </summary>
        private readonly Dictionary<WorksheetCellFormatData, Font> _cachedFonts;
        /// <summary>
        /// Drawing target used only for measuring; it is made from _tempBitmap, so that bitmap must
        /// stay alive as long as this Graphics.
        /// </summary>
        private readonly Graphics _graphics;
        private readonly Bitmap _tempBitmap;
        /// <summary>
        /// Only read back through IsDisplayProvider.
        /// </summary>
        private readonly bool _isDisplayProvider;
        /// <summary>
        /// Applied only when GetFont creates a font, so a font already in the cache keeps the size
        /// it was built with.
        /// </summary>
        private float _fontSizeScaleFactor;

        /// <summary>
        /// Lower bound applied only by the managed row-height path, not by the native GDI one.
        /// </summary>
        private const int MinRowHeight = 7;

        /// <summary>
        /// Measuring goes one thread at a time: GDI+ as libgdiplus (Mono) implements it is not
        /// safe to call from several threads at once, even on separate Graphics objects.
        /// </summary>
        private static readonly object MeasureLock = new object();

        public WinFormsTextMetricsProvider(Workbook workbook, bool isForDisplay = false, float fontScaleFactor = 1.0f)
            : base(workbook)
        {
            this._cachedFonts = new Dictionary<WorksheetCellFormatData, Font>();
            this._isDisplayProvider = isForDisplay;
            this._fontSizeScaleFactor = fontScaleFactor;
            this._tempBitmap = new Bitmap(1, 1);
            this._graphics = Graphics.FromImage(this._tempBitmap);
        }

        public override void Dispose()
        {
            // The Graphics is disposed before the bitmap it was created from.
            this._graphics.Dispose();
            this._tempBitmap.Dispose();

            foreach (var font in this._cachedFonts.Values)
            {
                font.Dispose();
            }
        }

        /// <summary>
        /// Returns the cached font for this format, creating it on the first request.
        /// </summary>
        internal Font GetFont(WorksheetCellFormatData format)
        {
            Font font;
            // The lock covers both the lookup and the Add, so two threads can't both miss and then
            // add the same key, which would make Add throw.
            lock (MeasureLock)
            if (!this._cachedFonts.TryGetValue(format, out font))
            {
                // The resolved height is divided by 20 and then scaled; for example 220 gives 11,
                // and with a factor of 1.5 that becomes 16.5.
                font = Utilities.CreateFont(format.FontNameResolved, 
                    format.FontHeightResolved / 20f * this._fontSizeScaleFactor, format.FontBoldResolved, 
                    format.FontItalicResolved, format.FontStrikeoutResolved, format.FontUnderlineStyleResolved);
                this._cachedFonts.Add(format, font);
            }
            return font;
        }

        /// <summary>
        /// GetFont takes MeasureLock itself before this method takes it again; Monitor locks are
        /// reentrant, so a thread holding it can still call GetFont. The native result is an int,
        /// which widens to double.
        /// </summary>
        [SecuritySafeCritical]
        public override double GetDefaultRowHeight(WorksheetCellFormatData format)
        {
            var font = GetFont(format);
            var addUnderlineHeight = ShouldAddUnderlineHeight(format.FontUnderlineStyleResolved);
            // Only these exceptions fall back to managed measurement. Any other exception
            // propagates to the caller.
            lock (MeasureLock)
            try
            {
                return this.GetMeasuredRowHeightUnsafe(font, addUnderlineHeight);
            }
            catch (SecurityException)
            {
                return this.GetMeasuredRowHeightSafe(font, addUnderlineHeight);
            }
            catch (DllNotFoundException)
            {
                return this.GetMeasuredRowHeightSafe(font, addUnderlineHeight);
            }
            catch (EntryPointNotFoundException)
            {
                // A gdi32 without the text metric functions (Mono maps it to libgdiplus).
                return this.GetMeasuredRowHeightSafe(font, addUnderlineHeight);
            }
            catch (ArgumentException)
            {
                return this.GetMeasuredRowHeightSafe(font, addUnderlineHeight);
            }
        }

        /// <summary>
        /// Averages the font height with that height scaled by line spacing over em height. For
        /// example, height 15, spacing 2355 and em 2048 give 17.25, so the average is about 16.12,
        /// before any underline and the floor of 7.
        /// </summary>
        private double GetMeasuredRowHeightSafe(Font font, bool addUnderlineHeight)
        {
            var fontFamilyName = font.FontFamily;
            var fontEmHeight = fontFamilyName.GetEmHeight(font.Style);
            var fontLineSpacing = fontFamilyName.GetLineSpacing(font.Style);
            var fontHeight = font.GetHeight(this._graphics);

            double rowHeight1 = fontHeight * fontLineSpacing / fontEmHeight;
            var rowHeight2 = (fontHeight + rowHeight1) / 2.0;

            if (addUnderlineHeight)
                rowHeight2 += GetUnderlineHeightSafe(font);

            return Math.Max(MinRowHeight, rowHeight2);
        }

        /// <summary>
        /// Reads TEXTMETRIC for the font selected into the Graphics' device context. Every handle
        /// taken here is given back in the finally blocks, even when a native call throws.
        /// </summary>
        [SecurityCritical]
        private int GetMeasuredRowHeightUnsafe(Font font, bool addUnderlineHeight)
        {
            NativeWindowMethods.TEXTMETRIC textMetric;
            int underlineHeight2 = 0;
            var deviceHandle = IntPtr.Zero;
            var oldObjectHandle = IntPtr.Zero;
            var fontHandle = IntPtr.Zero;

            try
            {
                // GetHdc locks the Graphics until ReleaseHdc, so no managed drawing or measuring
                // may happen on it in between.
                deviceHandle = this._graphics.GetHdc();
                fontHandle = font.ToHfont();
                // SelectObject returns the previously selected object, which the finally block
                // puts back before the font handle is deleted.
                oldObjectHandle = NativeWindowMethods.SelectObjectApi(deviceHandle, fontHandle);
                NativeWindowMethods.GetTextMetricsApi(deviceHandle, out textMetric);

                if (addUnderlineHeight)
                {
                    NativeWindowMethods.OUTLINETEXTMETRIC outlineTextMetric;
                    NativeWindowMethods.GetOutlineTextMetricsApi(deviceHandle, out outlineTextMetric);
                    // The underscore stroke size is tripled, the same rule
                    // GetUnderlineHeightUnsafe uses.
                    underlineHeight2 = outlineTextMetric.otmsUnderscoreSize * 3;
                }
            }
            finally
            {
                try
                {
                    if (oldObjectHandle != IntPtr.Zero && deviceHandle != IntPtr.Zero)
                    {
                        NativeWindowMethods.SelectObjectApi(deviceHandle, oldObjectHandle);
                    }
                    if (fontHandle != IntPtr.Zero)
                    {
                        NativeWindowMethods.DeleteObjectApi(fontHandle);
                    }
                }
                finally
                {
                    // GetHdc locks the Graphics, so it must be released before this Graphics is
                    // used again, also where the GDI calls above fail (no gdi32 on this system).
                    if (deviceHandle != IntPtr.Zero)
                        this._graphics.ReleaseHdc();
                }
            }

            // Forces the external leading to an odd value of at least 1: 0 becomes 1, 2 becomes 1,
            // 4 becomes 3, and 3 stays 3.
            var num2 = Math.Max(1, textMetric.tmExternalLeading);
            if (num2 % 2 == 0)
            {
                --num2;
            }
            // For example, ascent 12, descent 3, leading 1 and internal leading 2 give 12 + 6 + 1
            // - 2 = 17. A descent below 2 counts as 2.
            var num3 = textMetric.tmAscent + 2 * Math.Max(2, textMetric.tmDescent) + num2 - textMetric.tmInternalLeading;

            if (addUnderlineHeight)
            {
                num3 += underlineHeight2;
            }

            return num3;
        }


        public override double GetUnderlineHeight(WorksheetCellFormatData format)
        {
            var font = GetFont(format);
            lock (MeasureLock)
                return this.GetUnderlineHeight(font);
        }

        /// <summary>
        /// Any exception from the native path, of any type, falls back to the managed estimate.
        /// </summary>
        private double GetUnderlineHeight(Font font)
        {
            try
            {
                return this.GetUnderlineHeightUnsafe(font);
            }
            catch
            {
                // ignore
            }

            return GetUnderlineHeightSafe(font);
        }

        [SecurityCritical]
        private double GetUnderlineHeightUnsafe(Font font)
        {
            var deviceHandle = IntPtr.Zero;
            var oldObjectHandle = IntPtr.Zero;
            var fontHandle = IntPtr.Zero;

            try
            {
                deviceHandle = this._graphics.GetHdc();
                fontHandle = font.ToHfont();
                oldObjectHandle = NativeWindowMethods.SelectObjectApi(deviceHandle, fontHandle);
                NativeWindowMethods.OUTLINETEXTMETRIC outLineTextMetric;
                NativeWindowMethods.GetOutlineTextMetricsApi(deviceHandle, out outLineTextMetric);
                // Returning from inside the try still runs the finally cleanup before the value
                // reaches the caller.
                return outLineTextMetric.otmsUnderscoreSize * 3;
            }
            finally
            {
                try
                {
                    if (oldObjectHandle != IntPtr.Zero && deviceHandle != IntPtr.Zero)
                    {
                        NativeWindowMethods.SelectObjectApi(deviceHandle, oldObjectHandle);
                    }
                    if (fontHandle != IntPtr.Zero)
                    {
                        NativeWindowMethods.DeleteObjectApi(fontHandle);
                    }
                }
                finally
                {
                    if (deviceHandle != IntPtr.Zero)
                    {
                        this._graphics.ReleaseHdc();
                    }
                }
            }
        }

        /// <summary>
        /// Managed estimate: font.Height divided by line spacing over 130, at least 1, rounded half
        /// away from zero, then tripled. For example, spacing 2355 gives about 18.12, height 15
        /// gives 0.83, which is raised to 1, giving 3.
        /// </summary>
        private double GetUnderlineHeightSafe(Font font)
        {
            double num1 = (double)font.FontFamily.GetLineSpacing(font.Style) / 130.0;
            return MathUtilities.MidpointRoundingAwayFromZero(Math.Max(1.0, (double)font.Height / num1)) * 3.0;
        }

        public override bool IsDisplayProvider
        {
            get { return this._isDisplayProvider; }
        }

        public override Size MeasureText(
            WorksheetCellFormatData format,
            string text,
            Size? proposedSize = null,
            bool scaleForDpi = true,
            bool forceSingleLine = false)
        {
            // Lets text wrap within the proposed width and keeps TextRenderer from adding padding.
            var formatFlags = TextFormatFlags.WordBreak | TextFormatFlags.NoPadding;

            if (forceSingleLine)
                formatFlags |= TextFormatFlags.SingleLine;

            var font = this.GetFont(format);
            Size size;
            lock (MeasureLock)
                size = MeasureTextCore(this._graphics, text, font, formatFlags, proposedSize);

            // The underline height is added after measuring and truncated to int. The base class
            // decides which underline styles count.
            if (TextMetricsProviderBase.ShouldAddUnderlineHeight(format.FontUnderlineStyleResolved))
            {
                size.Height += (int)this.GetUnderlineHeight(font);
            }

            // DPI scaling is applied last, so it also covers the underline height.
            if (scaleForDpi)
            {
                ScaleForDpi(ref size);
            }
            return size;
        }

        private static Size MeasureTextCore(
            Graphics graphics,
            string text,
            Font font,
            TextFormatFlags formatFlags,
            Size? proposedSize = null)
        {
            // With no proposed size, the bound is int.MaxValue in both directions.
            var maxSize = proposedSize ?? MaxSize;
            var safeSize = new Size(
                (int)MathUtilities.MidpointRoundingAwayFromZero(maxSize.Width),
                (int)MathUtilities.MidpointRoundingAwayFromZero(maxSize.Height));

            try
            {
                var size = TextRenderer.MeasureText(graphics, text, font, safeSize, formatFlags);

                // Text box control may be needed to measure text correctly.
                if (size.Width > maxSize.Width && (formatFlags & TextFormatFlags.TextBoxControl) == 0)
                {
                    // Retries once with TextBoxControl; the flag test above keeps a second
                    // recursion from happening.
                    return MeasureTextCore(graphics, text, font, formatFlags | TextFormatFlags.TextBoxControl, proposedSize);
                }
                return new Size(size.Width, size.Height);
            }
            catch (ArgumentException)
            {
                // The fallback gets the unrounded maxSize, so MeasureTextSafe can compare it with
                // MaxSize.
                return MeasureTextSafe(graphics, text, font, maxSize, formatFlags, true);
            }
            catch (Exception ex) when (ex is TypeInitializationException || ex is PlatformNotSupportedException)
            {
                // Windows Forms can't start without a display (Mono on a server); GDI+ alone
                // measures then.
                return MeasureTextSafe(graphics, text, font, maxSize, formatFlags, true);
            }
        }

        private static Size MeasureTextSafe(
            Graphics graphics,
            string text,
            Font font,
            Size proposedSize,
            TextFormatFlags flags,
            bool averageSingleCharacterMeasurements)
        {
            if (text.Length == 0)
            {
                // need to return height of empty string, measureable characters don't help
                Size nonzeroSize = WinFormsTextMetricsProvider.MeasureTextSafe(graphics, "0", font, proposedSize, flags, false);
                return new Size(0, nonzeroSize.Height);
            }

            // With an unbounded size, a single character is measured as ten copies and its width
            // is averaged. For example, a width of 73 for ten characters gives 7 by integer
            // division.
            if (averageSingleCharacterMeasurements && text.Length == 1 && proposedSize == WinFormsTextMetricsProvider.MaxSize)
            {
                // Averaging is off in this call and in the empty-text call, so neither can recurse
                // again.
                Size tenfoldSize = WinFormsTextMetricsProvider.MeasureTextSafe(graphics, new string(text[0], 10), font, proposedSize, flags, false);
                return new Size(tenfoldSize.Width / 10, tenfoldSize.Height);
            }

            if ((flags & TextFormatFlags.SingleLine) != 0)
            {
                // Single-line mode drops carriage returns and line feeds outright rather than
                // turning them into spaces.
                text = text.Replace("\r", string.Empty);
                text = text.Replace("\n", string.Empty);
                if (!Core.StringUtilities.IsNls)
                    text = text.Replace("\r\n", string.Empty);
            }

            var stringFormat = new StringFormat();
            // One range spans the whole string, so the returned array holds exactly one region,
            // which is read at index 0 below.
            stringFormat.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, text.Length) });
            SizeF sizeF = new SizeF((float)proposedSize.Width, (float)proposedSize.Height);
            Region[] regionArray = graphics.MeasureCharacterRanges(text, font, new RectangleF(PointF.Empty, sizeF), stringFormat);

            try
            {
                var charBounds = regionArray[0].GetBounds(graphics);

                // Bounds are rounded up by adding 1 and truncating; for example, a right edge of
                // 52.4 becomes 53.
                return new Size((int)(charBounds.Right + 1f), (int)(charBounds.Bottom + 1f));
            }
            finally
            {
                // Each returned Region wraps a GDI+ object and is disposed even if GetBounds
                // throws.
                for (int i = 0; i < regionArray.Length; ++i)
                {
                    regionArray[i].Dispose();
                }
            }
        }

        /// <summary>
        /// Also works as a marker in MeasureTextSafe: only a size equal to this turns on
        /// single-character averaging.
        /// </summary>
        static readonly Size MaxSize = new Size(int.MaxValue, int.MaxValue);
    }
}
