/*
 * Two static catalogues hand out GDI pen wrappers by color name: ColorPens covers the
 * System.Drawing named colors plus Transparent, and SystemColorPens covers SystemColors entries.
 * Every property builds a new SolidPen2 on each read, so nothing is cached and no two callers
 * share an instance. A SolidPen2 holds only its Color until one of its draw methods runs; it then
 * creates a width-0 solid native pen (one pixel wide in GDI), draws with it, and sets the handle
 * back to zero. Callers therefore get a cheap object they may keep, change or discard without
 * touching anyone else's.
 */
using System.Drawing;

/// <summary>
/// Each property maps one to one onto the System.Drawing.Color member of the same name. Apart from
/// Transparent, which leads the list, the properties run in alphabetical order, so a new color
/// belongs at its alphabetical place and takes the same new-instance getter shape.
/// </summary>
internal static class ColorPens
{
    /// <summary>
    /// The arrow body runs on every read, so object.ReferenceEquals(ColorPens.Transparent,
    /// ColorPens.Transparent) is false: the two reads produce two separate SolidPen2 objects.
    /// </summary>
    public static GdiPenBase Transparent =>
        new SolidPen2(Color.Transparent);

    /// <summary>
    /// The declared type is GdiPenBase, so code that wants to read or change the color must cast to
    /// SolidPen2. Changing the color on one returned pen leaves later reads of AliceBlue untouched,
    /// because each read constructs its own object from Color.AliceBlue again.
    /// </summary>
    public static GdiPenBase AliceBlue => 
        new SolidPen2(Color.AliceBlue);

    public static GdiPenBase AntiqueWhite =>
        new SolidPen2(Color.AntiqueWhite);

    public static GdiPenBase Aqua =>
        new SolidPen2(Color.Aqua);

    public static GdiPenBase Aquamarine =>
        new SolidPen2(Color.Aquamarine);

    public static GdiPenBase Azure => 
        new SolidPen2(Color.Azure);

    public static GdiPenBase Beige => 
        new SolidPen2(Color.Beige);

    public static GdiPenBase Bisque =>
        new SolidPen2(Color.Bisque);

    /// <summary>
    /// Worked conversion: Color.Black has red, green and blue all 0. When a draw call passes it
    /// through ColorTranslator.ToWin32, which packs the channels as 0x00BBGGRR, the native pen
    /// receives 0x00000000.
    /// </summary>
    public static GdiPenBase Black => 
        new SolidPen2(Color.Black);

    public static GdiPenBase BlanchedAlmond =>
        new SolidPen2(Color.BlanchedAlmond);

    /// <summary>
    /// Color.Blue has R 0, G 0 and B 255, so the value built at draw time puts 255 in the blue byte
    /// and gives 0x00FF0000, the mirror image of the ARGB ordering.
    /// </summary>
    public static GdiPenBase Blue =>
        new SolidPen2(Color.Blue);

    public static GdiPenBase BlueViolet =>
        new SolidPen2(Color.BlueViolet);

    public static GdiPenBase Brown =>
        new SolidPen2(Color.Brown);

    public static GdiPenBase BurlyWood =>
        new SolidPen2(Color.BurlyWood);

    public static GdiPenBase CadetBlue =>
        new SolidPen2(Color.CadetBlue);

    public static GdiPenBase Chartreuse =>
        new SolidPen2(Color.Chartreuse);

    public static GdiPenBase Chocolate =>
        new SolidPen2(Color.Chocolate);

    public static GdiPenBase Coral => 
        new SolidPen2(Color.Coral);

    public static GdiPenBase CornflowerBlue =>
        new SolidPen2(Color.CornflowerBlue);

    public static GdiPenBase Cornsilk => 
        new SolidPen2(Color.Cornsilk);

    /// <summary>
    /// No native resource is created by these getters; the SolidPen2 constructor only stores the
    /// color. Reading a property inside a loop costs one managed allocation per read but opens no
    /// GDI handle until something is drawn.
    /// </summary>
    public static GdiPenBase Crimson => new SolidPen2(Color.Crimson);

    public static GdiPenBase Cyan => new SolidPen2(Color.Cyan);

    public static GdiPenBase DarkBlue => new SolidPen2(Color.DarkBlue);

    public static GdiPenBase DarkCyan => new SolidPen2(Color.DarkCyan);

    public static GdiPenBase DarkGoldenrod =>
        new SolidPen2(Color.DarkGoldenrod);

    public static GdiPenBase DarkGray => new SolidPen2(Color.DarkGray);

    public static GdiPenBase DarkGreen => new SolidPen2(Color.DarkGreen);

    public static GdiPenBase DarkKhaki => new SolidPen2(Color.DarkKhaki);

    public static GdiPenBase DarkMagenta =>
        new SolidPen2(Color.DarkMagenta);

    public static GdiPenBase DarkOliveGreen =>
        new SolidPen2(Color.DarkOliveGreen);

    public static GdiPenBase DarkOrange => new SolidPen2(Color.DarkOrange);

    public static GdiPenBase DarkOrchid => new SolidPen2(Color.DarkOrchid);

    public static GdiPenBase DarkRed => new SolidPen2(Color.DarkRed);

    public static GdiPenBase DarkSalmon => new SolidPen2(Color.DarkSalmon);

    public static GdiPenBase DarkSeaGreen => new SolidPen2(Color.DarkSeaGreen);

    public static GdiPenBase DarkSlateBlue =>
        new SolidPen2(Color.DarkSlateBlue);

    public static GdiPenBase DarkSlateGray =>
        new SolidPen2(Color.DarkSlateGray);

    public static GdiPenBase DarkTurquoise =>
        new SolidPen2(Color.DarkTurquoise);

    public static GdiPenBase DarkViolet => new SolidPen2(Color.DarkViolet);

    public static GdiPenBase DeepPink => new SolidPen2(Color.DeepPink);

    public static GdiPenBase DeepSkyBlue =>
        new SolidPen2(Color.DeepSkyBlue);

    public static GdiPenBase DimGray => new SolidPen2(Color.DimGray);

    public static GdiPenBase DodgerBlue => new SolidPen2(Color.DodgerBlue);

    public static GdiPenBase Firebrick => new SolidPen2(Color.Firebrick);

    public static GdiPenBase FloralWhite => new SolidPen2(Color.FloralWhite);

    public static GdiPenBase ForestGreen => new SolidPen2(Color.ForestGreen);

    public static GdiPenBase Fuchsia => new SolidPen2(Color.Fuchsia);

    public static GdiPenBase Gainsboro => new SolidPen2(Color.Gainsboro);

    public static GdiPenBase GhostWhite => new SolidPen2(Color.GhostWhite);

    public static GdiPenBase Gold => new SolidPen2(Color.Gold);

    public static GdiPenBase Goldenrod => new SolidPen2(Color.Goldenrod);

    public static GdiPenBase Gray => new SolidPen2(Color.Gray);

    /// <summary>
    /// Green and Lime come straight from System.Drawing, where Green is 0,128,0 and Lime is
    /// 0,255,0; the pen applies no adjustment of its own to either value.
    /// </summary>
    public static GdiPenBase Green => new SolidPen2(Color.Green);

    public static GdiPenBase GreenYellow => new SolidPen2(Color.GreenYellow);

    public static GdiPenBase Honeydew => new SolidPen2(Color.Honeydew);

    public static GdiPenBase HotPink => new SolidPen2(Color.HotPink);

    public static GdiPenBase IndianRed => new SolidPen2(Color.IndianRed);

    public static GdiPenBase Indigo => new SolidPen2(Color.Indigo);

    public static GdiPenBase Ivory => new SolidPen2(Color.Ivory);

    public static GdiPenBase Khaki => new SolidPen2(Color.Khaki);

    public static GdiPenBase Lavender => new SolidPen2(Color.Lavender);

    public static GdiPenBase LavenderBlush =>
        new SolidPen2(Color.LavenderBlush);

    public static GdiPenBase LawnGreen => new SolidPen2(Color.LawnGreen);

    public static GdiPenBase LemonChiffon => new SolidPen2(Color.LemonChiffon);

    public static GdiPenBase LightBlue => new SolidPen2(Color.LightBlue);

    public static GdiPenBase LightCoral => new SolidPen2(Color.LightCoral);

    public static GdiPenBase LightCyan => new SolidPen2(Color.LightCyan);

    public static GdiPenBase LightGoldenrodYellow =>
        new SolidPen2(Color.LightGoldenrodYellow);

    public static GdiPenBase LightGreen => new SolidPen2(Color.LightGreen);

    public static GdiPenBase LightGray => new SolidPen2(Color.LightGray);

    public static GdiPenBase LightPink => new SolidPen2(Color.LightPink);

    public static GdiPenBase LightSalmon => new SolidPen2(Color.LightSalmon);

    public static GdiPenBase LightSeaGreen =>
        new SolidPen2(Color.LightSeaGreen);

    public static GdiPenBase LightSkyBlue => new SolidPen2(Color.LightSkyBlue);

    public static GdiPenBase LightSlateGray =>
        new SolidPen2(Color.LightSlateGray);

    public static GdiPenBase LightSteelBlue =>
        new SolidPen2(Color.LightSteelBlue);

    public static GdiPenBase LightYellow => new SolidPen2(Color.LightYellow);

    public static GdiPenBase Lime => new SolidPen2(Color.Lime);

    public static GdiPenBase LimeGreen => new SolidPen2(Color.LimeGreen);

    public static GdiPenBase Linen => new SolidPen2(Color.Linen);

    public static GdiPenBase Magenta => new SolidPen2(Color.Magenta);

    public static GdiPenBase Maroon => new SolidPen2(Color.Maroon);

    public static GdiPenBase MediumAquamarine =>
        new SolidPen2(Color.MediumAquamarine);

    public static GdiPenBase MediumBlue => new SolidPen2(Color.MediumBlue);

    public static GdiPenBase MediumOrchid => new SolidPen2(Color.MediumOrchid);

    public static GdiPenBase MediumPurple => new SolidPen2(Color.MediumPurple);

    public static GdiPenBase MediumSeaGreen =>
        new SolidPen2(Color.MediumSeaGreen);

    public static GdiPenBase MediumSlateBlue =>
        new SolidPen2(Color.MediumSlateBlue);

    public static GdiPenBase MediumSpringGreen =>
        new SolidPen2(Color.MediumSpringGreen);

    public static GdiPenBase MediumTurquoise =>
        new SolidPen2(Color.MediumTurquoise);

    public static GdiPenBase MediumVioletRed =>
        new SolidPen2(Color.MediumVioletRed);

    public static GdiPenBase MidnightBlue =>
        new SolidPen2(Color.MidnightBlue);

    public static GdiPenBase MintCream => new SolidPen2(Color.MintCream);

    public static GdiPenBase MistyRose => new SolidPen2(Color.MistyRose);

    public static GdiPenBase Moccasin => new SolidPen2(Color.Moccasin);

    public static GdiPenBase NavajoWhite => new SolidPen2(Color.NavajoWhite);

    public static GdiPenBase Navy => new SolidPen2(Color.Navy);

    public static GdiPenBase OldLace => new SolidPen2(Color.OldLace);

    public static GdiPenBase Olive => new SolidPen2(Color.Olive);

    public static GdiPenBase OliveDrab => new SolidPen2(Color.OliveDrab);

    public static GdiPenBase Orange => new SolidPen2(Color.Orange);

    public static GdiPenBase OrangeRed => new SolidPen2(Color.OrangeRed);

    public static GdiPenBase Orchid => new SolidPen2(Color.Orchid);

    public static GdiPenBase PaleGoldenrod =>
        new SolidPen2(Color.PaleGoldenrod);

    public static GdiPenBase PaleGreen => new SolidPen2(Color.PaleGreen);

    public static GdiPenBase PaleTurquoise =>
        new SolidPen2(Color.PaleTurquoise);

    public static GdiPenBase PaleVioletRed =>
        new SolidPen2(Color.PaleVioletRed);

    public static GdiPenBase PapayaWhip => new SolidPen2(Color.PapayaWhip);

    public static GdiPenBase PeachPuff => new SolidPen2(Color.PeachPuff);

    public static GdiPenBase Peru => new SolidPen2(Color.Peru);

    public static GdiPenBase Pink => new SolidPen2(Color.Pink);

    public static GdiPenBase Plum => new SolidPen2(Color.Plum);

    public static GdiPenBase PowderBlue => new SolidPen2(Color.PowderBlue);

    public static GdiPenBase Purple => new SolidPen2(Color.Purple);

    /// <summary>
    /// Red becomes 0x000000FF when converted at draw time: R 255 lands in the low byte while the
    /// green and blue bytes stay 0.
    /// </summary>
    public static GdiPenBase Red => new SolidPen2(Color.Red);

    public static GdiPenBase RosyBrown => new SolidPen2(Color.RosyBrown);

    public static GdiPenBase RoyalBlue => new SolidPen2(Color.RoyalBlue);

    public static GdiPenBase SaddleBrown => new SolidPen2(Color.SaddleBrown);

    public static GdiPenBase Salmon => new SolidPen2(Color.Salmon);

    public static GdiPenBase SandyBrown =>
        new SolidPen2(Color.SandyBrown);

    public static GdiPenBase SeaGreen => new SolidPen2(Color.SeaGreen);

    public static GdiPenBase SeaShell => new SolidPen2(Color.SeaShell);

    public static GdiPenBase Sienna => new SolidPen2(Color.Sienna);

    public static GdiPenBase Silver => new SolidPen2(Color.Silver);

    public static GdiPenBase SkyBlue => new SolidPen2(Color.SkyBlue);

    public static GdiPenBase SlateBlue => new SolidPen2(Color.SlateBlue);

    public static GdiPenBase SlateGray => new SolidPen2(Color.SlateGray);

    public static GdiPenBase Snow => new SolidPen2(Color.Snow);

    public static GdiPenBase SpringGreen => new SolidPen2(Color.SpringGreen);

    public static GdiPenBase SteelBlue => new SolidPen2(Color.SteelBlue);

    public static GdiPenBase Tan => new SolidPen2(Color.Tan);

    public static GdiPenBase Teal => new SolidPen2(Color.Teal);

    public static GdiPenBase Thistle => new SolidPen2(Color.Thistle);

    public static GdiPenBase Tomato => new SolidPen2(Color.Tomato);

    public static GdiPenBase Turquoise => new SolidPen2(Color.Turquoise);

    public static GdiPenBase Violet => new SolidPen2(Color.Violet);

    public static GdiPenBase Wheat => new SolidPen2(Color.Wheat);

    /// <summary>
    /// Because the handle is created inside each draw call and cleared right after, a pen obtained
    /// here can be held across many draws without a GDI pen staying alive in between.
    /// </summary>
    public static GdiPenBase White => new SolidPen2(Color.White);

    public static GdiPenBase WhiteSmoke => new SolidPen2(Color.WhiteSmoke);

    public static GdiPenBase Yellow => new SolidPen2(Color.Yellow);

    public static GdiPenBase YellowGreen =>
        new SolidPen2(Color.YellowGreen);
}

/// <summary>
/// Same scheme as ColorPens, except that each getter reads a SystemColors property at the moment of
/// access rather than a fixed named color. Whatever Color that read returns is stored in the new
/// SolidPen2 and used when the pen later draws.
/// </summary>
internal static class SystemColorPens
{
    /// <summary>
    /// Pens from this class follow the same rules as those from ColorPens: a new object on every
    /// read, solid style with width 0 when drawn, and a native pen created and cleared within each
    /// drawing call.
    /// </summary>
    public static GdiPenBase ActiveBorder =>
        new SolidPen2(SystemColors.ActiveBorder);

    public static GdiPenBase ActiveCaption =>
        new SolidPen2(SystemColors.ActiveCaption);

    public static GdiPenBase ActiveCaptionText =>
        new SolidPen2(SystemColors.ActiveCaptionText);

    public static GdiPenBase AppWorkspace =>
        new SolidPen2(SystemColors.AppWorkspace);

    public static GdiPenBase ButtonFace =>
        new SolidPen2(SystemColors.ButtonFace);

    public static GdiPenBase ButtonHighlight =>
        new SolidPen2(SystemColors.ButtonHighlight);

    public static GdiPenBase ButtonShadow =>
        new SolidPen2(SystemColors.ButtonShadow);

    /// <summary>
    /// Control, ControlDark, ControlDarkDark, ControlLight and ControlLightLight are five separate
    /// SystemColors reads; none of these getters derives one shade from another in code.
    /// </summary>
    public static GdiPenBase Control =>
        new SolidPen2(SystemColors.Control);

    public static GdiPenBase ControlDark =>
        new SolidPen2(SystemColors.ControlDark);

    public static GdiPenBase ControlDarkDark =>
        new SolidPen2(SystemColors.ControlDarkDark);

    public static GdiPenBase ControlLight =>
        new SolidPen2(SystemColors.ControlLight);

    public static GdiPenBase ControlLightLight =>
        new SolidPen2(SystemColors.ControlLightLight);

    /// <summary>
    /// Holding a pen from here keeps the Color captured at the time of the read; reading the
    /// property again is the way to pick up whatever SystemColors returns at that later moment.
    /// </summary>
    public static GdiPenBase ControlText =>
        new SolidPen2(SystemColors.ControlText);

    public static GdiPenBase Desktop =>
        new SolidPen2(SystemColors.Desktop);

    public static GdiPenBase GradientActiveCaption =>
        new SolidPen2(SystemColors.GradientActiveCaption);

    public static GdiPenBase GradientInactiveCaption =>
        new SolidPen2(SystemColors.GradientInactiveCaption);

    public static GdiPenBase GrayText =>
        new SolidPen2(SystemColors.GrayText);

    public static GdiPenBase Highlight =>
        new SolidPen2(SystemColors.Highlight);

    public static GdiPenBase HighlightText =>
        new SolidPen2(SystemColors.HighlightText);

    public static GdiPenBase HotTrack =>
        new SolidPen2(SystemColors.HotTrack);

    public static GdiPenBase InactiveBorder =>
        new SolidPen2(SystemColors.InactiveBorder);

    public static GdiPenBase InactiveCaption =>
        new SolidPen2(SystemColors.InactiveCaption);

    public static GdiPenBase InactiveCaptionText =>
        new SolidPen2(SystemColors.InactiveCaptionText);

    /// <summary>
    /// Info and InfoText, like the other pairs here, are independent getters, so a caller using
    /// both gets two unrelated pen objects that can be changed separately.
    /// </summary>
    public static GdiPenBase Info =>
        new SolidPen2(SystemColors.Info);

    public static GdiPenBase InfoText =>
        new SolidPen2(SystemColors.InfoText);

    public static GdiPenBase Menu =>
        new SolidPen2(SystemColors.Menu);

    public static GdiPenBase MenuBar =>
        new SolidPen2(SystemColors.MenuBar);

    public static GdiPenBase MenuHighlight =>
        new SolidPen2(SystemColors.MenuHighlight);

    public static GdiPenBase MenuText =>
        new SolidPen2(SystemColors.MenuText);

    public static GdiPenBase ScrollBar =>
        new SolidPen2(SystemColors.ScrollBar);

    public static GdiPenBase Window =>
        new SolidPen2(SystemColors.Window);

    public static GdiPenBase WindowFrame =>
        new SolidPen2(SystemColors.WindowFrame);

    /// <summary>
    /// Last entry. Adding another system color needs one more getter of this same shape and no
    /// registration anywhere else in the class.
    /// </summary>
    public static GdiPenBase WindowText =>
        new SolidPen2(SystemColors.WindowText);
}
