/*
 * Many names share four values: Compact through Square are 1, Start through Bottom are 2, and Fill
 * is 3.
 */
namespace GrapeCity.QuaveRen.Core.Document.Support {
    internal enum SectionKind {
        Default = 0,
        Compact = 1,
        Medium = 1,
        Large = 1,
        Wide = 1,
        Tall = 1,
        Square = 1,
        Start = 2,
        Center = 2,
        End = 2,
        Top = 2,
        Middle = 2,
        Bottom = 2,
        Fill = 3
    }
}
