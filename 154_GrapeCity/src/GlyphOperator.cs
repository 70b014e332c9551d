/// <summary>
/// Twenty-seven operator codes whose values equal their numeric suffixes, 0 through 26, so any int
/// in that range casts to a named member.
/// </summary>
internal enum GlyphOperator
{
    Item0 = 0,
    Item1 = 1,
    Item2 = 2,
    Item3 = 3,
    Item4 = 4,
    Item5 = 5,
    Item6 = 6,
    Item7 = 7,
    Item8 = 8,
    Item9 = 9,
    Item10 = 10,
    Item11 = 11,
    Item12 = 12,
    Item13 = 13,
    Item14 = 14,
    Item15 = 15,
    Item16 = 16,
    Item17 = 17,
    Item18 = 18,
    Item19 = 19,
    Item20 = 20,
    Item21 = 21,
    Item22 = 22,
    Item23 = 23,
    Item24 = 24,
    Item25 = 25,
    Item26 = 26
}
