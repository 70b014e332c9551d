/// <summary>
/// Codes 1 to 5 tag the head, maxp, name, cmap and glyf tables, and 0 marks an unknown table.
/// </summary>
internal enum FontTableKind : uint
{
    Unknown = 0u,
    Head = 1u,
    Maxp = 2u,
    Name = 3u,
    Cmap = 4u,
    Glyf = 5u
}
