/*
 * Theme names with implicit values that count up from 0, so inserting or reordering a member
 * changes every later value and any number already stored for it; Verve ends at 0x37.
 */
namespace GrapeCity.Documents.Excel
{
  internal enum ThemeName
  {
    OfficeTheme = 0, // 0x00000000
    Badge,
    Banded,
    Basis,
    Berlin,
    Celestial,
    Circuit,
    Crop,
    Damask,
    Depth,
    Dividend,
    Droplet,
    Facet,
    Feathered,
    Frame,
    Gallery,
    Headlines, // 0x00000010
    Integral,
    IonBoardroom,
    Ion,
    MainEvent,
    Mesh,
    Metropolitan,
    Organic,
    Parcel,
    Parallax,
    Quotable,
    Retrospect, // 0x0000001B
    Savon, // 0x0000001C
    Slate, // 0x0000001D
    Slice, // 0x0000001E
    VaporTrail, // 0x0000001F
    View,
    Wisp, // 0x00000021
    WoodType, // 0x00000022
    Office2007, // 0x00000023
    /// <summary>
    /// Default is 36, not 0, so default(ThemeName) is OfficeTheme rather than this member.
    /// </summary>
    Default,
    Apex,
    Aspect,
    Civic, // 0x00000027
    Concourse,
    Equity,
    Flow,
    Foundry,
    Median,
    Metro,
    Module, // 0x0000002E
    Opulent, // 0x0000002F
    Oriel,
    Origin,
    Paper,
    Solstice,
    Technic,
    Trek, // 0x00000035
    Urban, // 0x00000036
    Verve, // 0x00000037
  }
}
