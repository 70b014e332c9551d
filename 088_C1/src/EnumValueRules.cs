/// <summary>
/// Whether a row of EnumValueCollection's rules table is shown (column 1 of a rule): hidden and removed values
/// get no designer row.
/// </summary>
internal enum RowVisibility
{
  Visible,
  Hidden,
  Removed
}

/// <summary>
/// How a row of EnumValueCollection's rules table is edited (column 4 of a rule): a plain value, a flag
/// that can be set and cleared, or the empty value a flag row clears to.
/// </summary>
internal enum RowMode
{
  Normal,
  Flag,
  Empty
}
