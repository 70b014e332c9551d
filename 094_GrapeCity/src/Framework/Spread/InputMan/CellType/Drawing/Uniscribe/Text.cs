/*
 * Wraps the Uniscribe string functions around a TextContext. Analyse must run first: it takes the
 * device context's handle, analyses the text into context.TextAnalysis, and records the text in
 * context.Text. The other methods read that analysis to map between character positions and x
 * offsets, to fetch logical attributes, size, widths and visual order, to check validity, and to
 * draw the string with an optional selection and clipping. Native failures are reported by
 * throwing SystemException or SystemErrorException rather than by return codes.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
    internal static class Text
    {
        /// <summary>Analyses the text with no width limit and no control, state or tab settings.</summary>
        public static void Analyse(TextContext context, IDeviceContext deviceContext, string text, int charset, TextAnalyseFlags flags)
        {
            Analyse(context, deviceContext, text, charset, flags, 0, null, null, null);
        }

        /// <summary>
        /// The text must not be null, since its Length is read for the call. The deviceContext may
        /// be null, in which case a zero device handle is passed and no handle is released.
        /// </summary>
        public static void Analyse(
            TextContext context,
            IDeviceContext deviceContext,
            string text,
            int charset,
            TextAnalyseFlags flags,
            int requiredWidth,
            Control? control,
            State? state,
            Tab? tab)
        {
            // The tabWork value is a copy of the caller's Tab and shares its unmanaged stop
            // buffer. It is not disposed here, so freeing the stops stays with the caller.
            // SafeNative keeps the count at zero when there is no buffer.
            Tab tabWork = tab.HasValue ? tab.Value : new Tab();
            tabWork.SafeNative();

            IntPtr dc = (deviceContext == null ? IntPtr.Zero : deviceContext.GetHdc());
            // The analysis handle is written straight into context.TextAnalysis by reference.
            Usp.Result result = Usp.ScriptStringAnalyse(
                dc,
                text,
                text.Length,
                0,
                -1,
                flags,
                requiredWidth,
                control,
                state,
                null,
                ref tabWork,
                null,
                ref context.TextAnalysis);

            // A failure throws before context.Text is assigned, so the stored text stays as it
            // was.
            if (result != Usp.Result.Ok)
                throw new SystemErrorException();

            // GetLogicalWidths and GetOrder size their arrays from this text, so they depend on a
            // successful Analyse.
            context.Text = text;

            if (deviceContext != null)
                deviceContext.ReleaseHdc();
        }

        /// <summary>
        /// Returns the x offset of the leading edge of character cp, or of its trailing edge when
        /// trailing is true, measured in the analysed layout.
        /// </summary>
        public static int CPToX(TextContext context, int cp, bool trailing)
        {
            int xx;
            if ((Usp.ScriptStringCPtoX(context.TextAnalysis, cp, trailing, out xx) != Usp.Result.Ok))
            {
                throw new SystemErrorException();
            }

            return xx;
        }

        public static int GetOutChars(TextContext context)
        {
            // The native call returns a pointer to an int count of characters in the analysed
            // output, and that int is read directly.
            IntPtr intPtr = Usp.ScriptString_pcOutChars(context.TextAnalysis);
            if (intPtr == IntPtr.Zero)
                throw new SystemException();

            return Marshal.ReadInt32(intPtr);
        }

        public static LogicalAttribute[] GetLogicalAttributes(TextContext context)
        {
            IntPtr intPtr = Usp.ScriptString_pLogAttr(context.TextAnalysis);
            if (intPtr == IntPtr.Zero)
                throw new SystemException();

            // There is one attribute per output character. The loop reads each struct and steps
            // the pointer by the marshalled struct size s, so entries come from offsets 0, s, 2s
            // and so on.
            LogicalAttribute[] logicalAttributes = new LogicalAttribute[GetOutChars(context)];

            int attributesSize = Marshal.SizeOf(typeof(LogicalAttribute));
            for (int i = 0; i < logicalAttributes.Length; ++i)
            {
                logicalAttributes[i] = (LogicalAttribute)Marshal.PtrToStructure(
                    intPtr,
                    typeof(LogicalAttribute));

                intPtr = new IntPtr(intPtr.ToInt64() + attributesSize);
            }

            return logicalAttributes;
        }

        public static Size GetSize(TextContext context)
        {
            IntPtr intPtr = Usp.ScriptString_pSize(context.TextAnalysis);
            if (intPtr == IntPtr.Zero)
                throw new SystemException();

            // The pointed-to size is two consecutive ints, with the width at offset 0 and the
            // height at offset 4.
            return new Size(Marshal.ReadInt32(intPtr), Marshal.ReadInt32(intPtr, sizeof(int) * 1));
        }

        public static bool Validate(TextContext context)
        {
            // Ok means valid and False means invalid. Any other result is treated as an error and
            // throws.
            Usp.Result result = Usp.ScriptStringValidate(context.TextAnalysis);

            if (result == Usp.Result.Ok)
                return true;
            else if (result == Usp.Result.False)
                return false;
            else
                throw new SystemException();
        }

        public static int XToCP(TextContext context, int x, out bool trailing)
        {
            int cp, trailingInt;
            if ((Usp.ScriptStringXtoCP(context.TextAnalysis, x, out cp, out trailingInt) != Usp.Result.Ok))
            {
                throw new SystemErrorException();
            }

            // The native trailing flag is an int, and any nonzero value means the x position hit
            // the trailing half of character cp.
            trailing = trailingInt != 0;
            return cp;
        }

        public static int[] GetLogicalWidths(TextContext context)
        {
            // Allocates one width slot for each character of the analysed text.
            int[] advance = new int[context.Text.Length];
            if ((Usp.ScriptStringGetLogicalWidths(context.TextAnalysis, advance) != Usp.Result.Ok))
                throw new SystemException();

            return advance;
        }

        public static int[] GetOrder(TextContext context)
        {
            // Allocates one entry for each character of the analysed text, to be filled by the
            // native call.
            int[] order = new int[context.Text.Length];
            if ((Usp.ScriptStringGetOrder(context.TextAnalysis, order) != Usp.Result.Ok))
                throw new SystemException();

            return order;
        }

        /// <summary>
        /// Each overload fills in defaults (not disabled, and a selection from 0 to 0) and calls
        /// the next, down to the form that reaches native code.
        /// </summary>
        public static void TextOut(TextContext context, Point point)
        {
            TextOut(context, point, false);
        }

        public static void TextOut(TextContext context, Point point, bool disabled)
        {
            TextOut(context, point, 0, 0, disabled);
        }

        public static void TextOut(TextContext context, Point point, int selectionStart, int selectionEnd, bool disabled)
        {
            // Passing option flags 0 and a null rectangle pointer draws with neither clipping nor
            // an opaque background.
            if ((Usp.ScriptStringOut(
                context.TextAnalysis,
                point.X,
                point.Y,
                0,
                IntPtr.Zero,
                selectionStart,
                selectionEnd,
                disabled) != Usp.Result.Ok))
            {
                throw new SystemException();
            }
        }

        /// <summary>
        /// The clipped overloads default to transparent, enabled drawing with a selection from 0 to
        /// 0.
        /// </summary>
        public static void TextOut(TextContext context, Point point, Rectangle clipRectangle)
        {
            TextOut(context, point, clipRectangle, false, false);
        }

        public static void TextOut(TextContext context, Point point, Rectangle clipRectangle, bool opaque, bool disabled)
        {
            TextOut(context, point, clipRectangle, 0, 0, opaque, disabled);
        }

        public static void TextOut(TextContext context, Point point, Rectangle clipRectangle, int selectionStart, int selectionEnd, bool opaque, bool disabled)
        {
            // The managed rectangle is converted to the native RECT passed by reference. Clipping
            // is always on, and ETO_OPAQUE is added only when opaque is true.
            NativeMethods.RECT rect = new NativeMethods.RECT(clipRectangle);
            if ((Usp.ScriptStringOut(
                context.TextAnalysis,
                point.X,
                point.Y,
                Usp.ETO_CLIPPED | (opaque ? Usp.ETO_OPAQUE : 0),
                ref rect,
                selectionStart,
                selectionEnd,
                disabled) != Usp.Result.Ok))
            {
                throw new SystemException();
            }
        }
    }
}
