/*
 * Describes a group-by step: a grouping definition plus the name of the field it groups on. The
 * constructor works out that name once, so groupingField does not follow later changes to
 * groupingDefinition.
 */
namespace GrapeCity.DataVisualization.Options
{
  using GrapeCity.DataVisualization.Chart;
  using GrapeCity.DataVisualization.TypeScript;

  public class QueryGroupByOption
  {
    private IQueryGroupingDefinition _groupingDefinition;
    private string _groupingField;

    public IQueryGroupingDefinition groupingDefinition
    {
      get
      {
        return this._groupingDefinition;
      }
      set
      {
        this._groupingDefinition = value;
      }
    }

    public string groupingField
    {
      get
      {
        return this._groupingField;
      }
      set
      {
        this._groupingField = value;
      }
    }

    /// <summary>
    /// An explicit groupingField wins; otherwise the name comes from the definition's type. For
    /// example, a single-field definition whose data field is named "Region" gives "Region", and a
    /// multi-field definition uses only its first field's name.
    /// </summary>
    public QueryGroupByOption(IQueryGroupingDefinition groupingDefinition, string groupingField = null)
    {
      IDataFieldQueryGroupingDefinition dataFieldQueryGroupingDefinition = default;
      IMultiDataFieldQueryGroupingDefinition multiDataFieldQueryGroupingDefinition = default;
      this.groupingDefinition = groupingDefinition;
      if (groupingField != null)
      {
        this.groupingField = groupingField;
        return;
      }
      // The single-field check runs first, so a definition that implements both interfaces takes
      // this branch.
      if ((groupingDefinition) is IDataFieldQueryGroupingDefinition)
      {
        dataFieldQueryGroupingDefinition = (groupingDefinition) as IDataFieldQueryGroupingDefinition;
        this.groupingField = dataFieldQueryGroupingDefinition._groupingFieldDefinition._dataField._name;
        return;
      }
      // Any other definition type leaves groupingField null.
      if ((groupingDefinition) is IMultiDataFieldQueryGroupingDefinition)
      {
        multiDataFieldQueryGroupingDefinition = (groupingDefinition) as IMultiDataFieldQueryGroupingDefinition;
        this.groupingField = ArrayExtension.get(multiDataFieldQueryGroupingDefinition._groupingFieldDefinitions, 0)._dataField._name;
      }
    }
  }
}
