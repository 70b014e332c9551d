/*
 * Wraps GDI font constants from GraphicsConst as typed values for choosing a font: family, weight,
 * clip and output precision, pitch and quality. The enums are byte-backed, matching the BYTE width
 * of the corresponding LOGFONT fields in the Win32 API. FontWeight holds int constants instead, so
 * any numeric weight can be passed, not only the named ones. Several names share one value, either
 * as explicit aliases here or through Win32 header definitions.
 */
using System;
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    /// <summary>
    /// The font family is specified in the lower four bits
    /// </summary>   
    internal enum FontFamily : byte
    {
        /// <summary>
        /// DontCare or don't know/don't care
        /// </summary>
        Default = GraphicsConst.FF_DONTCARE,
        /// <summary>
        /// Same value as Default, so Enum.ToString on either may print either name; compare by
        /// value, not by name.
        /// </summary>
        DontCare = GraphicsConst.FF_DONTCARE,
        /// <summary>
        /// With serifs
        /// </summary>
        Roman = GraphicsConst.FF_ROMAN,
        // proportionally spaced, sans serif
        Swiss = GraphicsConst.FF_SWISS,
        /// <summary>
        /// Monospaced
        /// </summary>
        Modern = GraphicsConst.FF_MODERN,
        /// <summary>
        /// Swirling, informal, eg Script, Cursive
        /// </summary>
        Script = GraphicsConst.FF_SCRIPT,
        /// <summary>
        /// Old English
        /// </summary>
        Decorative = GraphicsConst.FF_DECORATIVE,
    }

    /// <summary>
    /// Weights structure
    /// </summary>
    internal static class FontWeight
    {
        public const int Default = GraphicsConst.FW_DONTCARE;
        public const int Thin = GraphicsConst.FW_THIN;
        public const int ExtraLight = GraphicsConst.FW_EXTRALIGHT;
        /// <summary>
        /// In the Win32 headers FW_ULTRALIGHT is defined as FW_EXTRALIGHT.
        /// </summary>
        public const int UltraLight = GraphicsConst.FW_ULTRALIGHT;
        public const int Light = GraphicsConst.FW_LIGHT;
        public const int Normal = GraphicsConst.FW_NORMAL;
        /// <summary>
        /// In the Win32 headers FW_REGULAR is defined as FW_NORMAL.
        /// </summary>
        public const int Regular = GraphicsConst.FW_REGULAR;
        public const int Medium = GraphicsConst.FW_MEDIUM;
        public const int SemiBold = GraphicsConst.FW_SEMIBOLD;
        /// <summary>
        /// In the Win32 headers FW_DEMIBOLD is defined as FW_SEMIBOLD.
        /// </summary>
        public const int DemiBold = GraphicsConst.FW_DEMIBOLD;
        public const int Bold = GraphicsConst.FW_BOLD;
        public const int ExtraBold = GraphicsConst.FW_EXTRABOLD;
        /// <summary>
        /// In the Win32 headers FW_ULTRABOLD is defined as FW_EXTRABOLD.
        /// </summary>
        public const int UltraBold = GraphicsConst.FW_ULTRABOLD;
        public const int Heavy = GraphicsConst.FW_HEAVY;
        /// <summary>
        /// In the Win32 headers FW_BLACK is defined as FW_HEAVY.
        /// </summary>
        public const int Black = GraphicsConst.FW_BLACK;
    }
}

// 094's CellType GDI fonts and 151's FontBuilder/GdiFont share these.
namespace GrapeCity.Framework
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;

    /// <summary>
    /// Font clipping precisions
    /// </summary>
    [Flags]
    internal enum FontClipPrecision : byte
    {
        /// <summary>
        /// In Win32 CLIP_DEFAULT_PRECIS is zero, so as a flag it adds no bits, and HasFlag(Default)
        /// would be true for any value.
        /// </summary>
        Default = GraphicsConst.CLIP_DEFAULT_PRECIS,
        Character = GraphicsConst.CLIP_CHARACTER_PRECIS,
        Stroke = GraphicsConst.CLIP_STROKE_PRECIS,
        /// <summary>
        /// CLIP_MASK selects the precision bits when masking a combined value; it is not a clipping
        /// mode by itself.
        /// </summary>
        Mask = GraphicsConst.CLIP_MASK,
        LeftHandAngles = GraphicsConst.CLIP_LH_ANGLES,
        TrueTypeAlways = GraphicsConst.CLIP_TT_ALWAYS,
        /// <summary>
        /// Aliased CLIP_DFA_OVERRIDE
        /// </summary>
        DefaultDisable = GraphicsConst.CLIP_DFA_DISABLE,
        DefaultOverride = GraphicsConst.CLIP_DFA_OVERRIDE,
        Embedded =GraphicsConst.CLIP_EMBEDDED, 
    }

    /// <summary>
    /// Font output precisions.
    /// </summary>
    internal enum FontOutPrecision : byte
    {
        /// <summary>
        /// This enum has no Flags attribute, so its members are alternatives rather than bits to
        /// combine, unlike the clip precisions above.
        /// </summary>
        Default = GraphicsConst.OUT_DEFAULT_PRECIS,
        String = GraphicsConst.OUT_STRING_PRECIS,
        Character = GraphicsConst.OUT_CHARACTER_PRECIS,
        Stroke =  GraphicsConst.OUT_STROKE_PRECIS,
        TrueType = GraphicsConst.OUT_TT_PRECIS,
        Device = GraphicsConst.OUT_DEVICE_PRECIS,
        Raster = GraphicsConst.OUT_RASTER_PRECIS,
        TrueTypeOnly = GraphicsConst.OUT_TT_ONLY_PRECIS,
        OutLine = GraphicsConst.OUT_OUTLINE_PRECIS,
        ScreenOutLine = GraphicsConst.OUT_SCREEN_OUTLINE_PRECIS,
        PostScriptOnly = GraphicsConst.OUT_PS_ONLY_PRECIS,
    }

    /// <summary>
    /// Font pitches
    /// </summary>
    internal enum FontPitch :byte
    {
        /// <summary>
        /// Win32 stores pitch and family OR-ed together into one byte, as in
        /// FontMetric.PitchAndFamily.
        /// </summary>
        Default = GraphicsConst.DEFAULT_PITCH,
        Fixed = GraphicsConst.FIXED_PITCH,
        Variable = GraphicsConst.VARIABLE_PITCH,
    }

    /// <summary>
    /// Font quality levels
    /// </summary>
    internal enum FontQuality :byte
    {
        Default = GraphicsConst.DEFAULT_QUALITY,
        Draft = GraphicsConst.DRAFT_QUALITY,
        Proof = GraphicsConst.PROOF_QUALITY,
        Nonantialiased = GraphicsConst.NONANTIALIASED_QUALITY,
        Antialiased = GraphicsConst.ANTIALIASED_QUALITY,
        ClearType = GraphicsConst.CLEARTYPE_QUALITY,
        /// <summary>
        /// This is the only member given as a literal instead of a GraphicsConst value.
        /// </summary>
        ClearTypeNatural = 6,
    }
}
