/*
 * Numbers the built-in icon sets; the hex literals 0x10 to 0x15 are just 16 to 21. IconSetTable
 * depends on these values: GetIcons reads row value minus one and IsExtended tests 18 to 21.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum IconSetType2
    {
        CustomSet = 0,
        Icon3Arrows = 1,
        Icon3ArrowsGray = 2,
        Icon3Flags = 3,
        Icon3TrafficLights1 = 4,
        Icon3TrafficLights2 = 5,
        Icon3Signs = 6,
        Icon3Symbols = 7,
        Icon3Symbols2 = 8,
        Icon4Arrows = 9,
        Icon4ArrowsGray = 10,
        Icon4RedToBlack = 11,
        Icon4Rating = 12,
        Icon4TrafficLights = 13,
        Icon5Arrows = 14,
        Icon5ArrowsGray = 15,
        Icon5Rating = 0x10,
        Icon5Quarters = 0x11,
        Icon3Stars = 0x12,
        Icon3Triangles = 0x13,
        Icon5Boxes = 20,
        IconNoIcons = 0x15
    }
}
