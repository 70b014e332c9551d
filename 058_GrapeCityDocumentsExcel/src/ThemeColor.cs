namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// A colour slot of the workbook theme's colour scheme. The values are the theme indexes that a
  /// style's colour stores (light before dark, as the cell styles number them); None is no slot.
  /// </summary>
  public enum ThemeColor
  {
    None = -1,
    Light1 = 0,
    Dark1 = 1,
    Light2 = 2,
    Dark2 = 3,
    Accent1 = 4,
    Accent2 = 5,
    Accent3 = 6,
    Accent4 = 7,
    Accent5 = 8,
    Accent6 = 9,
    Hyperlink = 10,
    FollowedHyperlink = 11,
  }
}
