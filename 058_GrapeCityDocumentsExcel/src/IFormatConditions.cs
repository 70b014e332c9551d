/*
 * Collection of conditional format rules, with a factory method for each rule kind, a count, an
 * untyped indexer, Delete, and JSON round-tripping.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IFormatConditions
  {
    /// <summary>
    /// Defaults to the Between operator with null formulas; the result is typed as object, so
    /// callers cast it before use.
    /// </summary>
    object Add(FormatConditionType type, FormatConditionOperator formatConditionOperator = FormatConditionOperator.Between, object formula1 = null, object formula2 = null);

    IAboveAverage AddAboveAverage();

    IColorScale AddColorScale(ColorScaleType colorScaleType);

    IDataBar AddDatabar();

    IIconSetCondition AddIconSetCondition();

    ITop10 AddTop10();

    IUniqueValues AddUniqueValues();

    int Count { get; }

    void Delete();

    void FromJson(string json);

    object this[int index] { get; }

    string ToJson();
  }
}
