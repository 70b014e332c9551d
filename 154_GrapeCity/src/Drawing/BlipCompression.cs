/*
 * Compression levels for a blip, numbered from 1, so zero names no member.
 */
namespace GrapeCity.Drawing{
    enum BlipCompression{
        None = 1,
        Email = 2,
        Screen = 3,
        Print = 4,
        HighQuality = 5
    }
}
