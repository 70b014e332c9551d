/*
 * Links a data value to a symbol shape, tagged with an item type.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface ISymbolItemOption : IOption
    {
        DataValueType data { get; set; }
        ISymbolShapeOption shape { get; set; }
        SymbolItemType type { get; set; }
    }
}
