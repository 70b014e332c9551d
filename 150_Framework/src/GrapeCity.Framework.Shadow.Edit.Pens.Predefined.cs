/*
 * Supplies ready-made solid pens for the named colors of System.Drawing.Color and
 * System.Drawing.SystemColors, with one read-only static property per color. Each getter builds a
 * new SolidPen on every access, so nothing is cached or shared between callers. A caller may
 * change one pen's Color without affecting any other pen. SolidPen creates its GDI handle only
 * inside a drawing call and clears it afterward, so these pens hold no native handle while idle.
 * Results are typed as the GdiDrawer base, so a caller must cast to SolidPen before setting Color.
 */
using System.Drawing;

/// <summary>
/// Pens for the fixed colors of System.Drawing.Color; each property name matches the Color member
/// it wraps, and a second read of a property returns a different instance.
/// </summary>
internal static class PresetColorBrushes
{
    /// <summary>
    /// Color.Transparent has an alpha of zero over white red, green and blue; SolidPen builds its
    /// handle with ColorTranslator.ToWin32, which packs only red, green and blue.
    /// </summary>
    public static GdiDrawer Transparent
    {
        get { return new SolidPen(Color.Transparent); }
    }

    public static GdiDrawer AliceBlue
    {
        get { return new SolidPen(Color.AliceBlue); }
    }

    public static GdiDrawer AntiqueWhite
    {
        get { return new SolidPen(Color.AntiqueWhite); }
    }

    /// <summary>
    /// Aqua has the same red, green and blue as Cyan (0, 255, 255), so pens from both properties
    /// stroke identically once converted with ColorTranslator.ToWin32.
    /// </summary>
    public static GdiDrawer Aqua
    {
        get { return new SolidPen(Color.Aqua); }
    }

    public static GdiDrawer Aquamarine
    {
        get { return new SolidPen(Color.Aquamarine); }
    }

    public static GdiDrawer Azure
    {
        get { return new SolidPen(Color.Azure); }
    }

    public static GdiDrawer Beige
    {
        get { return new SolidPen(Color.Beige); }
    }

    public static GdiDrawer Bisque
    {
        get { return new SolidPen(Color.Bisque); }
    }

    /// <summary>
    /// Black converts to 0 through ColorTranslator.ToWin32, because all three channels are zero.
    /// </summary>
    public static GdiDrawer Black
    {
        get { return new SolidPen(Color.Black); }
    }

    public static GdiDrawer BlanchedAlmond
    {
        get { return new SolidPen(Color.BlanchedAlmond); }
    }

    public static GdiDrawer Blue
    {
        get { return new SolidPen(Color.Blue); }
    }

    public static GdiDrawer BlueViolet
    {
        get { return new SolidPen(Color.BlueViolet); }
    }

    public static GdiDrawer Brown
    {
        get { return new SolidPen(Color.Brown); }
    }

    public static GdiDrawer BurlyWood
    {
        get { return new SolidPen(Color.BurlyWood); }
    }

    public static GdiDrawer CadetBlue
    {
        get { return new SolidPen(Color.CadetBlue); }
    }

    public static GdiDrawer Chartreuse
    {
        get { return new SolidPen(Color.Chartreuse); }
    }

    public static GdiDrawer Chocolate
    {
        get { return new SolidPen(Color.Chocolate); }
    }

    public static GdiDrawer Coral
    {
        get { return new SolidPen(Color.Coral); }
    }

    public static GdiDrawer CornflowerBlue
    {
        get { return new SolidPen(Color.CornflowerBlue); }
    }

    public static GdiDrawer Cornsilk
    {
        get { return new SolidPen(Color.Cornsilk); }
    }

    public static GdiDrawer Crimson
    {
        get { return new SolidPen(Color.Crimson); }
    }

    /// <summary>
    /// Same red, green and blue as Aqua; the two Color values still differ as known colors, so
    /// comparing the pens' Color with == tells them apart even though they draw the same.
    /// </summary>
    public static GdiDrawer Cyan
    {
        get { return new SolidPen(Color.Cyan); }
    }

    public static GdiDrawer DarkBlue
    {
        get { return new SolidPen(Color.DarkBlue); }
    }

    public static GdiDrawer DarkCyan
    {
        get { return new SolidPen(Color.DarkCyan); }
    }

    public static GdiDrawer DarkGoldenrod
    {
        get { return new SolidPen(Color.DarkGoldenrod); }
    }

    /// <summary>
    /// DarkGray (169 per channel) is lighter than Gray (128), which callers choosing a darker gray
    /// can easily get backwards.
    /// </summary>
    public static GdiDrawer DarkGray
    {
        get { return new SolidPen(Color.DarkGray); }
    }

    public static GdiDrawer DarkGreen
    {
        get { return new SolidPen(Color.DarkGreen); }
    }

    public static GdiDrawer DarkKhaki
    {
        get { return new SolidPen(Color.DarkKhaki); }
    }

    public static GdiDrawer DarkMagenta
    {
        get { return new SolidPen(Color.DarkMagenta); }
    }

    public static GdiDrawer DarkOliveGreen
    {
        get { return new SolidPen(Color.DarkOliveGreen); }
    }

    public static GdiDrawer DarkOrange
    {
        get { return new SolidPen(Color.DarkOrange); }
    }

    public static GdiDrawer DarkOrchid
    {
        get { return new SolidPen(Color.DarkOrchid); }
    }

    public static GdiDrawer DarkRed
    {
        get { return new SolidPen(Color.DarkRed); }
    }

    public static GdiDrawer DarkSalmon
    {
        get { return new SolidPen(Color.DarkSalmon); }
    }

    public static GdiDrawer DarkSeaGreen
    {
        get { return new SolidPen(Color.DarkSeaGreen); }
    }

    public static GdiDrawer DarkSlateBlue
    {
        get { return new SolidPen(Color.DarkSlateBlue); }
    }

    public static GdiDrawer DarkSlateGray
    {
        get { return new SolidPen(Color.DarkSlateGray); }
    }

    public static GdiDrawer DarkTurquoise
    {
        get { return new SolidPen(Color.DarkTurquoise); }
    }

    public static GdiDrawer DarkViolet
    {
        get { return new SolidPen(Color.DarkViolet); }
    }

    public static GdiDrawer DeepPink
    {
        get { return new SolidPen(Color.DeepPink); }
    }

    public static GdiDrawer DeepSkyBlue
    {
        get { return new SolidPen(Color.DeepSkyBlue); }
    }

    /// <summary>
    /// DimGray is 105 per channel, the darkest of the named grays above Black.
    /// </summary>
    public static GdiDrawer DimGray
    {
        get { return new SolidPen(Color.DimGray); }
    }

    public static GdiDrawer DodgerBlue
    {
        get { return new SolidPen(Color.DodgerBlue); }
    }

    public static GdiDrawer Firebrick
    {
        get { return new SolidPen(Color.Firebrick); }
    }

    public static GdiDrawer FloralWhite
    {
        get { return new SolidPen(Color.FloralWhite); }
    }

    public static GdiDrawer ForestGreen
    {
        get { return new SolidPen(Color.ForestGreen); }
    }

    /// <summary>
    /// Fuchsia has the same red, green and blue as Magenta (255, 0, 255), so both draw the same.
    /// </summary>
    public static GdiDrawer Fuchsia
    {
        get { return new SolidPen(Color.Fuchsia); }
    }

    public static GdiDrawer Gainsboro
    {
        get { return new SolidPen(Color.Gainsboro); }
    }

    public static GdiDrawer GhostWhite
    {
        get { return new SolidPen(Color.GhostWhite); }
    }

    public static GdiDrawer Gold
    {
        get { return new SolidPen(Color.Gold); }
    }

    public static GdiDrawer Goldenrod
    {
        get { return new SolidPen(Color.Goldenrod); }
    }

    /// <summary>
    /// The named grays from dark to light are DimGray 105, Gray 128, DarkGray 169, Silver 192,
    /// LightGray 211, Gainsboro 220 and WhiteSmoke 245 per channel.
    /// </summary>
    public static GdiDrawer Gray
    {
        get { return new SolidPen(Color.Gray); }
    }

    /// <summary>
    /// Green is half intensity (0, 128, 0); the full-intensity green is Lime (0, 255, 0).
    /// </summary>
    public static GdiDrawer Green
    {
        get { return new SolidPen(Color.Green); }
    }

    public static GdiDrawer GreenYellow
    {
        get { return new SolidPen(Color.GreenYellow); }
    }

    public static GdiDrawer Honeydew
    {
        get { return new SolidPen(Color.Honeydew); }
    }

    public static GdiDrawer HotPink
    {
        get { return new SolidPen(Color.HotPink); }
    }

    public static GdiDrawer IndianRed
    {
        get { return new SolidPen(Color.IndianRed); }
    }

    public static GdiDrawer Indigo
    {
        get { return new SolidPen(Color.Indigo); }
    }

    public static GdiDrawer Ivory
    {
        get { return new SolidPen(Color.Ivory); }
    }

    public static GdiDrawer Khaki
    {
        get { return new SolidPen(Color.Khaki); }
    }

    public static GdiDrawer Lavender
    {
        get { return new SolidPen(Color.Lavender); }
    }

    public static GdiDrawer LavenderBlush
    {
        get { return new SolidPen(Color.LavenderBlush); }
    }

    public static GdiDrawer LawnGreen
    {
        get { return new SolidPen(Color.LawnGreen); }
    }

    public static GdiDrawer LemonChiffon
    {
        get { return new SolidPen(Color.LemonChiffon); }
    }

    public static GdiDrawer LightBlue
    {
        get { return new SolidPen(Color.LightBlue); }
    }

    public static GdiDrawer LightCoral
    {
        get { return new SolidPen(Color.LightCoral); }
    }

    public static GdiDrawer LightCyan
    {
        get { return new SolidPen(Color.LightCyan); }
    }

    public static GdiDrawer LightGoldenrodYellow
    {
        get { return new SolidPen(Color.LightGoldenrodYellow); }
    }

    public static GdiDrawer LightGreen
    {
        get { return new SolidPen(Color.LightGreen); }
    }

    public static GdiDrawer LightGray
    {
        get { return new SolidPen(Color.LightGray); }
    }

    public static GdiDrawer LightPink
    {
        get { return new SolidPen(Color.LightPink); }
    }

    public static GdiDrawer LightSalmon
    {
        get { return new SolidPen(Color.LightSalmon); }
    }

    public static GdiDrawer LightSeaGreen
    {
        get { return new SolidPen(Color.LightSeaGreen); }
    }

    public static GdiDrawer LightSkyBlue
    {
        get { return new SolidPen(Color.LightSkyBlue); }
    }

    public static GdiDrawer LightSlateGray
    {
        get { return new SolidPen(Color.LightSlateGray); }
    }

    public static GdiDrawer LightSteelBlue
    {
        get { return new SolidPen(Color.LightSteelBlue); }
    }

    public static GdiDrawer LightYellow
    {
        get { return new SolidPen(Color.LightYellow); }
    }

    /// <summary>
    /// Lime is the full-intensity green, brighter than the Green property.
    /// </summary>
    public static GdiDrawer Lime
    {
        get { return new SolidPen(Color.Lime); }
    }

    public static GdiDrawer LimeGreen
    {
        get { return new SolidPen(Color.LimeGreen); }
    }

    public static GdiDrawer Linen
    {
        get { return new SolidPen(Color.Linen); }
    }

    /// <summary>
    /// Same red, green and blue as Fuchsia.
    /// </summary>
    public static GdiDrawer Magenta
    {
        get { return new SolidPen(Color.Magenta); }
    }

    /// <summary>
    /// Maroon, Navy, Olive, Purple and Teal are the half-intensity (128) forms of red, blue,
    /// yellow, magenta and cyan.
    /// </summary>
    public static GdiDrawer Maroon
    {
        get { return new SolidPen(Color.Maroon); }
    }

    public static GdiDrawer MediumAquamarine
    {
        get { return new SolidPen(Color.MediumAquamarine); }
    }

    public static GdiDrawer MediumBlue
    {
        get { return new SolidPen(Color.MediumBlue); }
    }

    public static GdiDrawer MediumOrchid
    {
        get { return new SolidPen(Color.MediumOrchid); }
    }

    public static GdiDrawer MediumPurple
    {
        get { return new SolidPen(Color.MediumPurple); }
    }

    public static GdiDrawer MediumSeaGreen
    {
        get { return new SolidPen(Color.MediumSeaGreen); }
    }

    public static GdiDrawer MediumSlateBlue
    {
        get { return new SolidPen(Color.MediumSlateBlue); }
    }

    public static GdiDrawer MediumSpringGreen
    {
        get { return new SolidPen(Color.MediumSpringGreen); }
    }

    public static GdiDrawer MediumTurquoise
    {
        get { return new SolidPen(Color.MediumTurquoise); }
    }

    public static GdiDrawer MediumVioletRed
    {
        get { return new SolidPen(Color.MediumVioletRed); }
    }

    public static GdiDrawer MidnightBlue
    {
        get { return new SolidPen(Color.MidnightBlue); }
    }

    public static GdiDrawer MintCream
    {
        get { return new SolidPen(Color.MintCream); }
    }

    public static GdiDrawer MistyRose
    {
        get { return new SolidPen(Color.MistyRose); }
    }

    public static GdiDrawer Moccasin
    {
        get { return new SolidPen(Color.Moccasin); }
    }

    public static GdiDrawer NavajoWhite
    {
        get { return new SolidPen(Color.NavajoWhite); }
    }

    public static GdiDrawer Navy
    {
        get { return new SolidPen(Color.Navy); }
    }

    public static GdiDrawer OldLace
    {
        get { return new SolidPen(Color.OldLace); }
    }

    public static GdiDrawer Olive
    {
        get { return new SolidPen(Color.Olive); }
    }

    public static GdiDrawer OliveDrab
    {
        get { return new SolidPen(Color.OliveDrab); }
    }

    public static GdiDrawer Orange
    {
        get { return new SolidPen(Color.Orange); }
    }

    public static GdiDrawer OrangeRed
    {
        get { return new SolidPen(Color.OrangeRed); }
    }

    public static GdiDrawer Orchid
    {
        get { return new SolidPen(Color.Orchid); }
    }

    public static GdiDrawer PaleGoldenrod
    {
        get { return new SolidPen(Color.PaleGoldenrod); }
    }

    public static GdiDrawer PaleGreen
    {
        get { return new SolidPen(Color.PaleGreen); }
    }

    public static GdiDrawer PaleTurquoise
    {
        get { return new SolidPen(Color.PaleTurquoise); }
    }

    public static GdiDrawer PaleVioletRed
    {
        get { return new SolidPen(Color.PaleVioletRed); }
    }

    public static GdiDrawer PapayaWhip
    {
        get { return new SolidPen(Color.PapayaWhip); }
    }

    public static GdiDrawer PeachPuff
    {
        get { return new SolidPen(Color.PeachPuff); }
    }

    public static GdiDrawer Peru
    {
        get { return new SolidPen(Color.Peru); }
    }

    public static GdiDrawer Pink
    {
        get { return new SolidPen(Color.Pink); }
    }

    public static GdiDrawer Plum
    {
        get { return new SolidPen(Color.Plum); }
    }

    public static GdiDrawer PowderBlue
    {
        get { return new SolidPen(Color.PowderBlue); }
    }

    public static GdiDrawer Purple
    {
        get { return new SolidPen(Color.Purple); }
    }

    public static GdiDrawer Red
    {
        get { return new SolidPen(Color.Red); }
    }

    public static GdiDrawer RosyBrown
    {
        get { return new SolidPen(Color.RosyBrown); }
    }

    public static GdiDrawer RoyalBlue
    {
        get { return new SolidPen(Color.RoyalBlue); }
    }

    public static GdiDrawer SaddleBrown
    {
        get { return new SolidPen(Color.SaddleBrown); }
    }

    public static GdiDrawer Salmon
    {
        get { return new SolidPen(Color.Salmon); }
    }

    public static GdiDrawer SandyBrown
    {
        get { return new SolidPen(Color.SandyBrown); }
    }

    public static GdiDrawer SeaGreen
    {
        get { return new SolidPen(Color.SeaGreen); }
    }

    public static GdiDrawer SeaShell
    {
        get { return new SolidPen(Color.SeaShell); }
    }

    public static GdiDrawer Sienna
    {
        get { return new SolidPen(Color.Sienna); }
    }

    public static GdiDrawer Silver
    {
        get { return new SolidPen(Color.Silver); }
    }

    public static GdiDrawer SkyBlue
    {
        get { return new SolidPen(Color.SkyBlue); }
    }

    public static GdiDrawer SlateBlue
    {
        get { return new SolidPen(Color.SlateBlue); }
    }

    public static GdiDrawer SlateGray
    {
        get { return new SolidPen(Color.SlateGray); }
    }

    public static GdiDrawer Snow
    {
        get { return new SolidPen(Color.Snow); }
    }

    public static GdiDrawer SpringGreen
    {
        get { return new SolidPen(Color.SpringGreen); }
    }

    public static GdiDrawer SteelBlue
    {
        get { return new SolidPen(Color.SteelBlue); }
    }

    public static GdiDrawer Tan
    {
        get { return new SolidPen(Color.Tan); }
    }

    public static GdiDrawer Teal
    {
        get { return new SolidPen(Color.Teal); }
    }

    public static GdiDrawer Thistle
    {
        get { return new SolidPen(Color.Thistle); }
    }

    public static GdiDrawer Tomato
    {
        get { return new SolidPen(Color.Tomato); }
    }

    public static GdiDrawer Turquoise
    {
        get { return new SolidPen(Color.Turquoise); }
    }

    public static GdiDrawer Violet
    {
        get { return new SolidPen(Color.Violet); }
    }

    public static GdiDrawer Wheat
    {
        get { return new SolidPen(Color.Wheat); }
    }

    /// <summary>
    /// White converts through ColorTranslator.ToWin32 with every channel at 255.
    /// </summary>
    public static GdiDrawer White
    {
        get { return new SolidPen(Color.White); }
    }

    public static GdiDrawer WhiteSmoke
    {
        get { return new SolidPen(Color.WhiteSmoke); }
    }

    public static GdiDrawer Yellow
    {
        get { return new SolidPen(Color.Yellow); }
    }

    public static GdiDrawer YellowGreen
    {
        get { return new SolidPen(Color.YellowGreen); }
    }
}

/// <summary>
/// Pens for the system colors; each getter reads SystemColors at the moment it runs and wraps that
/// Color in a new SolidPen, so a pen taken before the user changes a system setting keeps the Color
/// value it was given.
/// </summary>
internal static class SystemColorBrushes
{
    public static GdiDrawer ActiveBorder
    {
        get { return new SolidPen(SystemColors.ActiveBorder); }
    }

    public static GdiDrawer ActiveCaption
    {
        get { return new SolidPen(SystemColors.ActiveCaption); }
    }

    public static GdiDrawer ActiveCaptionText
    {
        get { return new SolidPen(SystemColors.ActiveCaptionText); }
    }

    public static GdiDrawer AppWorkspace
    {
        get { return new SolidPen(SystemColors.AppWorkspace); }
    }

    /// <summary>
    /// SystemColors.ButtonFace reads the same system setting as SystemColors.Control, so this pen
    /// and the Control pen draw alike.
    /// </summary>
    public static GdiDrawer ButtonFace
    {
        get { return new SolidPen(SystemColors.ButtonFace); }
    }

    /// <summary>
    /// SystemColors.ButtonHighlight reads the same system setting as
    /// SystemColors.ControlLightLight.
    /// </summary>
    public static GdiDrawer ButtonHighlight
    {
        get { return new SolidPen(SystemColors.ButtonHighlight); }
    }

    /// <summary>
    /// SystemColors.ButtonShadow reads the same system setting as SystemColors.ControlDark.
    /// </summary>
    public static GdiDrawer ButtonShadow
    {
        get { return new SolidPen(SystemColors.ButtonShadow); }
    }

    /// <summary>
    /// Control is the face color of three-dimensional elements; ControlDark, ControlDarkDark,
    /// ControlLight and ControlLightLight are its shading partners.
    /// </summary>
    public static GdiDrawer Control
    {
        get { return new SolidPen(SystemColors.Control); }
    }

    public static GdiDrawer ControlDark
    {
        get { return new SolidPen(SystemColors.ControlDark); }
    }

    public static GdiDrawer ControlDarkDark
    {
        get { return new SolidPen(SystemColors.ControlDarkDark); }
    }

    public static GdiDrawer ControlLight
    {
        get { return new SolidPen(SystemColors.ControlLight); }
    }

    public static GdiDrawer ControlLightLight
    {
        get { return new SolidPen(SystemColors.ControlLightLight); }
    }

    public static GdiDrawer ControlText
    {
        get { return new SolidPen(SystemColors.ControlText); }
    }

    public static GdiDrawer Desktop
    {
        get { return new SolidPen(SystemColors.Desktop); }
    }

    public static GdiDrawer GradientActiveCaption
    {
        get { return new SolidPen(SystemColors.GradientActiveCaption); }
    }

    public static GdiDrawer GradientInactiveCaption
    {
        get { return new SolidPen(SystemColors.GradientInactiveCaption); }
    }

    public static GdiDrawer GrayText
    {
        get { return new SolidPen(SystemColors.GrayText); }
    }

    public static GdiDrawer Highlight
    {
        get { return new SolidPen(SystemColors.Highlight); }
    }

    public static GdiDrawer HighlightText
    {
        get { return new SolidPen(SystemColors.HighlightText); }
    }

    public static GdiDrawer HotTrack
    {
        get { return new SolidPen(SystemColors.HotTrack); }
    }

    public static GdiDrawer InactiveBorder
    {
        get { return new SolidPen(SystemColors.InactiveBorder); }
    }

    public static GdiDrawer InactiveCaption
    {
        get { return new SolidPen(SystemColors.InactiveCaption); }
    }

    public static GdiDrawer InactiveCaptionText
    {
        get { return new SolidPen(SystemColors.InactiveCaptionText); }
    }

    public static GdiDrawer Info
    {
        get { return new SolidPen(SystemColors.Info); }
    }

    public static GdiDrawer InfoText
    {
        get { return new SolidPen(SystemColors.InfoText); }
    }

    public static GdiDrawer Menu
    {
        get { return new SolidPen(SystemColors.Menu); }
    }

    public static GdiDrawer MenuBar
    {
        get { return new SolidPen(SystemColors.MenuBar); }
    }

    public static GdiDrawer MenuHighlight
    {
        get { return new SolidPen(SystemColors.MenuHighlight); }
    }

    public static GdiDrawer MenuText
    {
        get { return new SolidPen(SystemColors.MenuText); }
    }

    public static GdiDrawer ScrollBar
    {
        get { return new SolidPen(SystemColors.ScrollBar); }
    }

    public static GdiDrawer Window
    {
        get { return new SolidPen(SystemColors.Window); }
    }

    public static GdiDrawer WindowFrame
    {
        get { return new SolidPen(SystemColors.WindowFrame); }
    }

    public static GdiDrawer WindowText
    {
        get { return new SolidPen(SystemColors.WindowText); }
    }
}
