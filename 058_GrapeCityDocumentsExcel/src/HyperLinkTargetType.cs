namespace GrapeCity.Documents.Excel
{
  /// <summary>
  ///  The target of the hyperlink determines where the document pointed
  ///  at by the link will be displayed when the hyperlink is activated
  /// </summary>
  public enum HyperLinkTargetType
  {
    /// <summary>
    /// The members carry no explicit values, so they are numbered 0 to 3 in declaration order.
    /// Reordering them changes every stored value, and Blank is the default.
    /// </summary>
    Blank,
    Self,
    Parent,
    Top,
  }
}
