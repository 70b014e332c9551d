/*
 * Pairs a sort definition with the field definition to order by. Both are plain stored references
 * with no checks, either may be null, and replacing one has no effect on the other.
 */
namespace GrapeCity.DataVisualization.Options
{
  using GrapeCity.DataVisualization.Chart;

  public class QueryOrderByOption
  {
    private ISortDefinition _sortDefinition;
    private IDataFieldDefinition _dataFieldDefinition;

    public ISortDefinition sortDefinition
    {
      get
      {
        return this._sortDefinition;
      }
      set
      {
        this._sortDefinition = value;
      }
    }

    public IDataFieldDefinition dataFieldDefinition
    {
      get
      {
        return this._dataFieldDefinition;
      }
      set
      {
        this._dataFieldDefinition = value;
      }
    }

    public QueryOrderByOption(ISortDefinition sortDefinition, IDataFieldDefinition dataFieldDefinition)
    {
      this.sortDefinition = sortDefinition;
      this.dataFieldDefinition = dataFieldDefinition;
    }
  }
}
