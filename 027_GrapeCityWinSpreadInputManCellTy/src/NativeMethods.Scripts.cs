using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GrapeCity.Win.Spread.InputMan.CellType.Design;

/// <summary>The font script enumeration (wingdi.h EnumFontFamiliesEx) of the font editors' script list.</summary>
internal static partial class NativeMethods
{
    private const byte DEFAULT_CHARSET = 1;

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct ENUMLOGFONTEX
    {
        public NativeTypes.LOGFONT elfLogFont;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string elfFullName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string elfStyle;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string elfScript;
    }

    private delegate int EnumFontFamExProc(ref ENUMLOGFONTEX font, IntPtr textMetric, int fontType, IntPtr lParam);

    [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
    private static extern int EnumFontFamiliesEx(IntPtr hdc, ref NativeTypes.LOGFONT logFont, EnumFontFamExProc proc, IntPtr lParam, uint flags);

    /// <summary>
    /// The scripts the installed font of this face name supports, each character set once, in the order the
    /// system enumerates them (all character sets of the face: lfCharSet DEFAULT_CHARSET).
    /// </summary>
    public static Script[] GetScripts(string faceName)
    {
        var scripts = new List<Script>();
        var logFont = new NativeTypes.LOGFONT { lfCharSet = DEFAULT_CHARSET, lfFaceName = faceName };
        EnumFontFamExProc proc = (ref ENUMLOGFONTEX font, IntPtr textMetric, int fontType, IntPtr lParam) =>
        {
            int charSet = font.elfLogFont.lfCharSet;
            if (!scripts.Exists(s => s.ID == charSet))
                scripts.Add(new Script(charSet, font.elfScript));
            return 1;
        };
        IntPtr hdc = GetDC(IntPtr.Zero);
        try
        {
            EnumFontFamiliesEx(hdc, ref logFont, proc, IntPtr.Zero, 0);
        }
        finally
        {
            ReleaseDC(IntPtr.Zero, hdc);
        }
        GC.KeepAlive(proc);
        return scripts.ToArray();
    }
}
