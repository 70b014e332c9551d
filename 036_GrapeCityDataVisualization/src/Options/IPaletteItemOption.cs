namespace GrapeCity.DataVisualization.Options
{
  ///<summary>
  /// represent the union type PaletteItemType ,  a palette colorItem.
  ///</summary>
  public interface IPaletteItemOption : IOption
  {
    /// <summary>
    /// One palette entry combining type, color and bound data.
    /// </summary>
    PaletteItemType type { get; set; }
    IColorOption color { get; set; }
    DataValueType data { get; set; }
  }
}
