/*
 * Fill pattern values are not contiguous and include negatives, so a range check by minimum and
 * maximum, or use as an array index, does not work on them.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum FillPattern
    {
        None = 0,
        Solid = 1,
        MediumGray = -4125,
        DarkGray = -4126,
        LightGray = -4124,
        DarkHorizontal = -4128,
        DarkVertical = -4166,
        DarkDown = -4121,
        DarkUp = -4162,
        DarkGrid = 3,
        DarkTrellis = 10,
        LightHorizontal = 11,
        LightVertical = 12,
        LightDown = 13,
        LightUp = 14,
        LightGrid = 15,
        LightTrellis = 0x10,
        Gray125 = 17,
        Gray0625 = 18
    }
}
