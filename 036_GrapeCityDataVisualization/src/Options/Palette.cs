/*
 * Named color palettes, split by blank lines into groups. Blank lines do not affect numbering:
 * values run from 0 for Standard to 38 for Aspect in declaration order, so inserting a name shifts
 * every later value.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum Palette
    {
        Standard,
        Cocoa,
        Coral,
        Dark,
        HighContrast,
        Light,
        Midnight,
        Modern,
        Organic,
        Slate,
        Zen,

        Cyborg,
        Superhero,
        Flatly,
        Darkly,
        Cerulan,

        Office,
        Office2010,

        Grayscale,
        BlueWarm,
        Blue,
        Blue2,
        BlueGreen,
        Green,
        GreenYellow,
        Yellow,
        YellowOrange,
        Orange,
        OrangeRed,
        RedOrange,
        Red,
        RedViolet,
        Violet,
        Violet2,

        Median,
        Paper,
        Marquee,
        Slipstream,
        Aspect
    }
}
