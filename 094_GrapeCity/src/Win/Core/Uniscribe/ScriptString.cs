/*
 * Wraps the Uniscribe string-level calls: Analyse lays out a whole string into a native analysis
 * held by a TextContext, and the other Text methods query or draw that analysis, so a context must
 * go through Analyse before any of them is used. Most query methods turn a native failure into an
 * exception, while Analyse and the unclipped TextOut ignore the final status. TextContext owns the
 * native analysis handle and frees it on Dispose or finalization.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;
using GrapeCity.Win.Platform;

namespace GrapeCity.Win.Core.Uniscribe
{
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static class Text
    {
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        public static void Analyse(TextContext context, IDeviceContext deviceContext, string text, int charset, TextAnalyseFlags flags, int requiredWidth, Control? control, State? state, Tab? tab)
        {
            // A null tab becomes a default Tab with no stops and no buffer.
            var tabDef = tab.GetValueOrDefault();
            // A null device context is passed as a zero handle, and only a non-null one is
            // released at the end.
            var hdc = deviceContext == null ? IntPtr.Zero : deviceContext.GetHdc();
            // The glyph buffer is sized at 1.5 times the text length plus 16, so 10 characters
            // give 31; -1 is passed as the character set, and text must not be null.
            var result = Usp.ScriptStringAnalyse(hdc, text, text.Length, (int)(1.5 * text.Length) + 16, -1,
                flags, requiredWidth, control, state, null, ref tabDef, null, ref context.TextAnalysis);
            if (result != Usp.Result.Ok)
            {
                // 解析に失敗した場合は、ダミーのデバイスコンテキストに置き換えて解析をやり直す。
                using (IDeviceContext dummyDeviceContext = new DummyDeviceContext())
                {
                    // The retry handle belongs to the dummy context and is released before that
                    // context is disposed.
                    hdc = dummyDeviceContext.GetHdc();
                    result = Usp.ScriptStringAnalyse(hdc, text, text.Length, (int)(1.5 * text.Length) + 16, -1,
                        flags, requiredWidth, control, state, null, ref tabDef, null, ref context.TextAnalysis);
                    dummyDeviceContext.ReleaseHdc();
                }
            }

            if (deviceContext != null)
            {
                deviceContext.ReleaseHdc();
            }
        }

        public static int CPToX(TextContext context, int cp, bool trailing)
        {
            int x;
            // The bool is passed as 1 or 0; a failure status raises SystemErrorException rather
            // than SystemException.
            if (Usp.ScriptStringCPtoX(context.TextAnalysis, cp, Convert.ToInt32(trailing), out x) != Usp.Result.Ok)
            {
                throw new SystemErrorException();
            }
            return x;
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        public static int GetOutChars(TextContext context)
        {
            var outChars = Usp.ScriptString_pcOutChars(context.TextAnalysis);
            if (outChars == IntPtr.Zero)
            {
                throw new SystemException();
            }
            // The native side returns a pointer to the count, not the count, so the value is read
            // through it; the result sizes the arrays of the later query methods.
            return Marshal.ReadInt32(outChars);
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        public static LogicalAttribute[] GetLogicalAttributes(TextContext context)
        {
            var outLogicalAttrs = Usp.ScriptString_pLogAttr(context.TextAnalysis);
            if (outLogicalAttrs == IntPtr.Zero)
            {
                throw new SystemException();
            }
            var logicalAttributes = new LogicalAttribute[GetOutChars(context)];
            var size = Marshal.SizeOf(typeof(LogicalAttribute));
            for (var i = 0; i < logicalAttributes.Length; i++)
            {
                // Entries are copied one at a time, moving the pointer by the marshalled size of
                // LogicalAttribute, one byte, for each character.
                logicalAttributes[i] = (LogicalAttribute)Marshal.PtrToStructure(outLogicalAttrs, typeof(LogicalAttribute));
                outLogicalAttrs = new IntPtr(outLogicalAttrs.ToInt64() + size);
            }

            return logicalAttributes;
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        public static Size GetSize(TextContext context)
        {
            var outSize = Usp.ScriptString_pSize(context.TextAnalysis);
            if (outSize == IntPtr.Zero)
            {
                throw new SystemException();
            }
            // Width is the int at the pointer, and height is the int 4 bytes after it.
            return new Size(Marshal.ReadInt32(outSize), Marshal.ReadInt32(outSize, sizeof(int)));
        }

        public static bool Validate(TextContext context)
        {
            var status = Usp.ScriptStringValidate(context.TextAnalysis);
            // Ok maps to true, the False status to false, and any other status throws.
            if (status == Usp.Result.Ok)
            {
                return true;
            }
            if (status == Usp.Result.False)
            {
                return false;
            }
            throw new SystemException();
        }

        public static int XToCP(TextContext context, int x, out bool trailing)
        {
            int cp, _trailing;
            if (Usp.ScriptStringXtoCP(context.TextAnalysis, x, out cp, out _trailing) != Usp.Result.Ok)
            {
                throw new SystemErrorException();
            }
            // The native int becomes a bool: any nonzero value means the trailing edge.
            trailing = _trailing != 0;
            return cp;
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        public static int[] GetLogicalWidths(TextContext context)
        {
            // Sized from GetOutChars, so it throws in the same way when the analysis gives no
            // count.
            var logicalWidths = new int[GetOutChars(context)];
            if (Usp.ScriptStringGetLogicalWidths(context.TextAnalysis, logicalWidths) != Usp.Result.Ok)
            {
                throw new SystemException();
            }
            return logicalWidths;
        }

        public static int[] GetOrder(TextContext context)
        {
            // Filled with a visual position for each logical character, again sized from
            // GetOutChars.
            var logicalToVisual = new int[GetOutChars(context)];
            if (Usp.ScriptStringGetOrder(context.TextAnalysis, logicalToVisual) != Usp.Result.Ok)
            {
                throw new SystemException();
            }
            return logicalToVisual;
        }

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
            // Without a clip rectangle, no output options are set, a zero rectangle pointer is
            // passed and the native status is discarded; the overloads above pass 0 for both
            // selection bounds.
            Usp.ScriptStringOut(context.TextAnalysis, point.X, point.Y, 0, IntPtr.Zero, selectionStart, selectionEnd, Convert.ToInt32(disabled));
        }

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
            var rect = new NativeMethods.RECT(clipRectangle);
            // Output is always clipped to the rectangle, and opaque is added when asked for;
            // unlike the unclipped form, a failure throws.
            if (Usp.ScriptStringOut(context.TextAnalysis, point.X, point.Y,
                Usp.ETO_CLIPPED | (opaque ? Usp.ETO_OPAQUE : 0), ref rect, selectionStart, selectionEnd, Convert.ToInt32(disabled)) != Usp.Result.Ok)
            {
                throw new SystemException();
            }
        }
    }

    internal sealed class TextContext : IDisposable
    {
        /// <summary>
        /// Native string analysis written by Text.Analyse through a ref and read by every other
        /// Text method.
        /// </summary>
        internal IntPtr TextAnalysis;

        ~TextContext()
        {
            if (this.TextAnalysis != IntPtr.Zero)
            {
                // release handle
                Usp.ScriptStringFree(ref this.TextAnalysis);
            }
        }

        public void Dispose()
        {
            // Finalization is suppressed before freeing, which leaves Dispose as the only release
            // path.
            GC.SuppressFinalize(this);

            if (this.TextAnalysis != IntPtr.Zero)
            {
                // release handle
                Usp.ScriptStringFree(ref this.TextAnalysis);
            }
        }
    }
}
