/*
 * Builds drawing pens on demand from colors: the first static class maps each named
 * System.Drawing.Color to a pen, and the second does the same for the SystemColors values. Every
 * property getter creates a new ColorPen from its color on each call and returns it typed as Pen.
 * Nothing is cached and no state is shared, so the properties can be read in any order and as
 * often as needed. Callers get a fresh object every time and hold nothing in common with other
 * callers.
 */
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    /// <summary>
    /// Exposes one pen property per named color in System.Drawing.Color. The members are properties
    /// rather than static fields, so reading one allocates a new ColorPen each time. Reading the
    /// same property twice gives two distinct instances that are not reference-equal. A caller
    /// drawing many strokes with one color should read the property once and reuse the result
    /// rather than reading it inside a loop.
    /// </summary>
    internal static class Pens
    {
        /// <summary>
        /// Color.Transparent has an alpha of 0, so its channels carry no visible color. How a pen
        /// built from it draws depends on how ColorPen treats alpha. It sits first, ahead of the
        /// alphabetical run that follows.
        /// </summary>
        public static Pen Transparent { get { return new ColorPen(Color.Transparent); } }
        /// <summary>
        /// From here to the end of the class the properties run in alphabetical order, matching the
        /// order of the Color named colors. A new entry should be placed to keep that order.
        /// </summary>
        public static Pen AliceBlue { get { return new ColorPen(Color.AliceBlue); } }
        public static Pen AntiqueWhite { get { return new ColorPen(Color.AntiqueWhite); } }
        /// <summary>
        /// Aqua and Cyan, further down, wrap colors with the same ARGB value. They are still
        /// different known colors, so the two Color values compare unequal with == even though
        /// ToArgb returns the same number for both.
        /// </summary>
        public static Pen Aqua { get { return new ColorPen(Color.Aqua); } }
        public static Pen Aquamarine { get { return new ColorPen(Color.Aquamarine); } }
        public static Pen Azure { get { return new ColorPen(Color.Azure); } }
        public static Pen Beige { get { return new ColorPen(Color.Beige); } }
        public static Pen Bisque { get { return new ColorPen(Color.Bisque); } }
        public static Pen Black { get { return new ColorPen(Color.Black); } }
        public static Pen BlanchedAlmond { get { return new ColorPen(Color.BlanchedAlmond); } }
        public static Pen Blue { get { return new ColorPen(Color.Blue); } }
        public static Pen BlueViolet { get { return new ColorPen(Color.BlueViolet); } }
        public static Pen Brown { get { return new ColorPen(Color.Brown); } }
        public static Pen BurlyWood { get { return new ColorPen(Color.BurlyWood); } }
        public static Pen CadetBlue { get { return new ColorPen(Color.CadetBlue); } }
        public static Pen Chartreuse { get { return new ColorPen(Color.Chartreuse); } }
        public static Pen Chocolate { get { return new ColorPen(Color.Chocolate); } }
        public static Pen Coral { get { return new ColorPen(Color.Coral); } }
        public static Pen CornflowerBlue { get { return new ColorPen(Color.CornflowerBlue); } }
        public static Pen Cornsilk { get { return new ColorPen(Color.Cornsilk); } }
        public static Pen Crimson { get { return new ColorPen(Color.Crimson); } }
        public static Pen Cyan { get { return new ColorPen(Color.Cyan); } }
        public static Pen DarkBlue { get { return new ColorPen(Color.DarkBlue); } }
        public static Pen DarkCyan { get { return new ColorPen(Color.DarkCyan); } }
        public static Pen DarkGoldenrod { get { return new ColorPen(Color.DarkGoldenrod); } }
        /// <summary>
        /// In the named-color set, DarkGray is lighter than Gray. DarkGray has red, green and blue
        /// at 169 each, while Gray has 128 each. Choose by value rather than by name when a darker
        /// line is wanted.
        /// </summary>
        public static Pen DarkGray { get { return new ColorPen(Color.DarkGray); } }
        public static Pen DarkGreen { get { return new ColorPen(Color.DarkGreen); } }
        public static Pen DarkKhaki { get { return new ColorPen(Color.DarkKhaki); } }
        public static Pen DarkMagenta { get { return new ColorPen(Color.DarkMagenta); } }
        public static Pen DarkOliveGreen { get { return new ColorPen(Color.DarkOliveGreen); } }
        public static Pen DarkOrange { get { return new ColorPen(Color.DarkOrange); } }
        public static Pen DarkOrchid { get { return new ColorPen(Color.DarkOrchid); } }
        public static Pen DarkRed { get { return new ColorPen(Color.DarkRed); } }
        public static Pen DarkSalmon { get { return new ColorPen(Color.DarkSalmon); } }
        public static Pen DarkSeaGreen { get { return new ColorPen(Color.DarkSeaGreen); } }
        public static Pen DarkSlateBlue { get { return new ColorPen(Color.DarkSlateBlue); } }
        public static Pen DarkSlateGray { get { return new ColorPen(Color.DarkSlateGray); } }
        public static Pen DarkTurquoise { get { return new ColorPen(Color.DarkTurquoise); } }
        public static Pen DarkViolet { get { return new ColorPen(Color.DarkViolet); } }
        public static Pen DeepPink { get { return new ColorPen(Color.DeepPink); } }
        public static Pen DeepSkyBlue { get { return new ColorPen(Color.DeepSkyBlue); } }
        public static Pen DimGray { get { return new ColorPen(Color.DimGray); } }
        public static Pen DodgerBlue { get { return new ColorPen(Color.DodgerBlue); } }
        public static Pen Firebrick { get { return new ColorPen(Color.Firebrick); } }
        public static Pen FloralWhite { get { return new ColorPen(Color.FloralWhite); } }
        public static Pen ForestGreen { get { return new ColorPen(Color.ForestGreen); } }
        /// <summary>
        /// Fuchsia and Magenta share one ARGB value but are distinct known colors, just like Aqua
        /// and Cyan. Their Color values are therefore not equal under ==.
        /// </summary>
        public static Pen Fuchsia { get { return new ColorPen(Color.Fuchsia); } }
        public static Pen Gainsboro { get { return new ColorPen(Color.Gainsboro); } }
        public static Pen GhostWhite { get { return new ColorPen(Color.GhostWhite); } }
        public static Pen Gold { get { return new ColorPen(Color.Gold); } }
        public static Pen Goldenrod { get { return new ColorPen(Color.Goldenrod); } }
        public static Pen Gray { get { return new ColorPen(Color.Gray); } }
        /// <summary>
        /// Green is the half-intensity web green, with red 0, green 128 and blue 0. The
        /// full-intensity green is Lime, with a green channel of 255.
        /// </summary>
        public static Pen Green { get { return new ColorPen(Color.Green); } }
        public static Pen GreenYellow { get { return new ColorPen(Color.GreenYellow); } }
        public static Pen Honeydew { get { return new ColorPen(Color.Honeydew); } }
        public static Pen HotPink { get { return new ColorPen(Color.HotPink); } }
        public static Pen IndianRed { get { return new ColorPen(Color.IndianRed); } }
        public static Pen Indigo { get { return new ColorPen(Color.Indigo); } }
        public static Pen Ivory { get { return new ColorPen(Color.Ivory); } }
        public static Pen Khaki { get { return new ColorPen(Color.Khaki); } }
        public static Pen Lavender { get { return new ColorPen(Color.Lavender); } }
        public static Pen LavenderBlush { get { return new ColorPen(Color.LavenderBlush); } }
        public static Pen LawnGreen { get { return new ColorPen(Color.LawnGreen); } }
        public static Pen LemonChiffon { get { return new ColorPen(Color.LemonChiffon); } }
        public static Pen LightBlue { get { return new ColorPen(Color.LightBlue); } }
        public static Pen LightCoral { get { return new ColorPen(Color.LightCoral); } }
        public static Pen LightCyan { get { return new ColorPen(Color.LightCyan); } }
        public static Pen LightGoldenrodYellow { get { return new ColorPen(Color.LightGoldenrodYellow); } }
        public static Pen LightGreen { get { return new ColorPen(Color.LightGreen); } }
        public static Pen LightGray { get { return new ColorPen(Color.LightGray); } }
        public static Pen LightPink { get { return new ColorPen(Color.LightPink); } }
        public static Pen LightSalmon { get { return new ColorPen(Color.LightSalmon); } }
        public static Pen LightSeaGreen { get { return new ColorPen(Color.LightSeaGreen); } }
        public static Pen LightSkyBlue { get { return new ColorPen(Color.LightSkyBlue); } }
        public static Pen LightSlateGray { get { return new ColorPen(Color.LightSlateGray); } }
        public static Pen LightSteelBlue { get { return new ColorPen(Color.LightSteelBlue); } }
        public static Pen LightYellow { get { return new ColorPen(Color.LightYellow); } }
        public static Pen Lime { get { return new ColorPen(Color.Lime); } }
        public static Pen LimeGreen { get { return new ColorPen(Color.LimeGreen); } }
        public static Pen Linen { get { return new ColorPen(Color.Linen); } }
        public static Pen Magenta { get { return new ColorPen(Color.Magenta); } }
        public static Pen Maroon { get { return new ColorPen(Color.Maroon); } }
        public static Pen MediumAquamarine { get { return new ColorPen(Color.MediumAquamarine); } }
        public static Pen MediumBlue { get { return new ColorPen(Color.MediumBlue); } }
        public static Pen MediumOrchid { get { return new ColorPen(Color.MediumOrchid); } }
        public static Pen MediumPurple { get { return new ColorPen(Color.MediumPurple); } }
        public static Pen MediumSeaGreen { get { return new ColorPen(Color.MediumSeaGreen); } }
        public static Pen MediumSlateBlue { get { return new ColorPen(Color.MediumSlateBlue); } }
        public static Pen MediumSpringGreen { get { return new ColorPen(Color.MediumSpringGreen); } }
        public static Pen MediumTurquoise { get { return new ColorPen(Color.MediumTurquoise); } }
        public static Pen MediumVioletRed { get { return new ColorPen(Color.MediumVioletRed); } }
        public static Pen MidnightBlue { get { return new ColorPen(Color.MidnightBlue); } }
        public static Pen MintCream { get { return new ColorPen(Color.MintCream); } }
        public static Pen MistyRose { get { return new ColorPen(Color.MistyRose); } }
        public static Pen Moccasin { get { return new ColorPen(Color.Moccasin); } }
        public static Pen NavajoWhite { get { return new ColorPen(Color.NavajoWhite); } }
        public static Pen Navy { get { return new ColorPen(Color.Navy); } }
        public static Pen OldLace { get { return new ColorPen(Color.OldLace); } }
        public static Pen Olive { get { return new ColorPen(Color.Olive); } }
        public static Pen OliveDrab { get { return new ColorPen(Color.OliveDrab); } }
        public static Pen Orange { get { return new ColorPen(Color.Orange); } }
        public static Pen OrangeRed { get { return new ColorPen(Color.OrangeRed); } }
        public static Pen Orchid { get { return new ColorPen(Color.Orchid); } }
        public static Pen PaleGoldenrod { get { return new ColorPen(Color.PaleGoldenrod); } }
        public static Pen PaleGreen { get { return new ColorPen(Color.PaleGreen); } }
        public static Pen PaleTurquoise { get { return new ColorPen(Color.PaleTurquoise); } }
        public static Pen PaleVioletRed { get { return new ColorPen(Color.PaleVioletRed); } }
        public static Pen PapayaWhip { get { return new ColorPen(Color.PapayaWhip); } }
        public static Pen PeachPuff { get { return new ColorPen(Color.PeachPuff); } }
        public static Pen Peru { get { return new ColorPen(Color.Peru); } }
        public static Pen Pink { get { return new ColorPen(Color.Pink); } }
        public static Pen Plum { get { return new ColorPen(Color.Plum); } }
        public static Pen PowderBlue { get { return new ColorPen(Color.PowderBlue); } }
        public static Pen Purple { get { return new ColorPen(Color.Purple); } }
        public static Pen Red { get { return new ColorPen(Color.Red); } }
        public static Pen RosyBrown { get { return new ColorPen(Color.RosyBrown); } }
        public static Pen RoyalBlue { get { return new ColorPen(Color.RoyalBlue); } }
        public static Pen SaddleBrown { get { return new ColorPen(Color.SaddleBrown); } }
        public static Pen Salmon { get { return new ColorPen(Color.Salmon); } }
        public static Pen SandyBrown { get { return new ColorPen(Color.SandyBrown); } }
        public static Pen SeaGreen { get { return new ColorPen(Color.SeaGreen); } }
        public static Pen SeaShell { get { return new ColorPen(Color.SeaShell); } }
        public static Pen Sienna { get { return new ColorPen(Color.Sienna); } }
        public static Pen Silver { get { return new ColorPen(Color.Silver); } }
        public static Pen SkyBlue { get { return new ColorPen(Color.SkyBlue); } }
        public static Pen SlateBlue { get { return new ColorPen(Color.SlateBlue); } }
        public static Pen SlateGray { get { return new ColorPen(Color.SlateGray); } }
        public static Pen Snow { get { return new ColorPen(Color.Snow); } }
        public static Pen SpringGreen { get { return new ColorPen(Color.SpringGreen); } }
        public static Pen SteelBlue { get { return new ColorPen(Color.SteelBlue); } }
        public static Pen Tan { get { return new ColorPen(Color.Tan); } }
        public static Pen Teal { get { return new ColorPen(Color.Teal); } }
        public static Pen Thistle { get { return new ColorPen(Color.Thistle); } }
        public static Pen Tomato { get { return new ColorPen(Color.Tomato); } }
        public static Pen Turquoise { get { return new ColorPen(Color.Turquoise); } }
        public static Pen Violet { get { return new ColorPen(Color.Violet); } }
        public static Pen Wheat { get { return new ColorPen(Color.Wheat); } }
        public static Pen White { get { return new ColorPen(Color.White); } }
        public static Pen WhiteSmoke { get { return new ColorPen(Color.WhiteSmoke); } }
        public static Pen Yellow { get { return new ColorPen(Color.Yellow); } }
        public static Pen YellowGreen { get { return new ColorPen(Color.YellowGreen); } }
    }

    /// <summary>
    /// Exposes one pen per SystemColors member, in the same new-on-every-call manner as the
    /// named-color pens. The color comes from the current system display settings, so a property
    /// read after those settings change builds its pen from whatever SystemColors returns at that
    /// moment. This class does not rebuild a pen that a caller already holds.
    /// </summary>
    internal static class SystemPens
    {
        /// <summary>
        /// The members are grouped roughly alphabetically, with blank lines separating a few
        /// related families. Several members pair a background color with the text color meant to
        /// be drawn on it, for example ActiveCaption with ActiveCaptionText.
        /// </summary>
        public static Pen ActiveBorder { get { return new ColorPen(SystemColors.ActiveBorder); } }
        public static Pen ActiveCaption { get { return new ColorPen(SystemColors.ActiveCaption); } }
        public static Pen ActiveCaptionText { get { return new ColorPen(SystemColors.ActiveCaptionText); } }
        public static Pen AppWorkspace { get { return new ColorPen(SystemColors.AppWorkspace); } }
        public static Pen ButtonFace { get { return new ColorPen(SystemColors.ButtonFace); } }
        public static Pen ButtonHighlight { get { return new ColorPen(SystemColors.ButtonHighlight); } }
        public static Pen ButtonShadow { get { return new ColorPen(SystemColors.ButtonShadow); } }

        /// <summary>
        /// These are the shades of the standard control face. ControlDarkDark is the darkest and
        /// ControlLightLight the lightest, with ControlDark, Control and ControlLight in between.
        /// ControlText is the text color drawn on the Control face.
        /// </summary>
        public static Pen Control { get { return new ColorPen(SystemColors.Control); } }
        public static Pen ControlDark { get { return new ColorPen(SystemColors.ControlDark); } }
        public static Pen ControlDarkDark { get { return new ColorPen(SystemColors.ControlDarkDark); } }
        public static Pen ControlLight { get { return new ColorPen(SystemColors.ControlLight); } }
        public static Pen ControlLightLight { get { return new ColorPen(SystemColors.ControlLightLight); } }
        public static Pen ControlText { get { return new ColorPen(SystemColors.ControlText); } }

        public static Pen Desktop { get { return new ColorPen(SystemColors.Desktop); } }
        public static Pen GradientActiveCaption { get { return new ColorPen(SystemColors.GradientActiveCaption); } }
        public static Pen GradientInactiveCaption { get { return new ColorPen(SystemColors.GradientInactiveCaption); } }
        public static Pen GrayText { get { return new ColorPen(SystemColors.GrayText); } }
        /// <summary>
        /// Highlight and HighlightText form a background and foreground pair for selected items.
        /// Info and InfoText below form the same kind of pair for tooltip-style content.
        /// </summary>
        public static Pen Highlight { get { return new ColorPen(SystemColors.Highlight); } }
        public static Pen HighlightText { get { return new ColorPen(SystemColors.HighlightText); } }
        public static Pen HotTrack { get { return new ColorPen(SystemColors.HotTrack); } }
        public static Pen InactiveBorder { get { return new ColorPen(SystemColors.InactiveBorder); } }
        public static Pen InactiveCaption { get { return new ColorPen(SystemColors.InactiveCaption); } }
        public static Pen InactiveCaptionText { get { return new ColorPen(SystemColors.InactiveCaptionText); } }
        public static Pen Info { get { return new ColorPen(SystemColors.Info); } }
        public static Pen InfoText { get { return new ColorPen(SystemColors.InfoText); } }

        /// <summary>
        /// These are the menu colors. MenuText is the text drawn on Menu, and MenuHighlight is the
        /// selected-item color.
        /// </summary>
        public static Pen Menu { get { return new ColorPen(SystemColors.Menu); } }
        public static Pen MenuBar { get { return new ColorPen(SystemColors.MenuBar); } }
        public static Pen MenuHighlight { get { return new ColorPen(SystemColors.MenuHighlight); } }
        public static Pen MenuText { get { return new ColorPen(SystemColors.MenuText); } }

        /// <summary>
        /// Window and WindowText pair the client-area background with the text drawn on it.
        /// WindowFrame is the window border color.
        /// </summary>
        public static Pen ScrollBar { get { return new ColorPen(SystemColors.ScrollBar); } }
        public static Pen Window { get { return new ColorPen(SystemColors.Window); } }
        public static Pen WindowFrame { get { return new ColorPen(SystemColors.WindowFrame); } }
        public static Pen WindowText { get { return new ColorPen(SystemColors.WindowText); } }
    }
}
