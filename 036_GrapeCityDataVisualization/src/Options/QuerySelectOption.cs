/*
 * Wraps the one field definition a query selects; the constructor and setter store it unchanged,
 * including null.
 */
namespace GrapeCity.DataVisualization.Options
{
  using GrapeCity.DataVisualization.Chart;

  public class QuerySelectOption
  {
    private IDataFieldDefinition _dataFieldDefinition;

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

    public QuerySelectOption(IDataFieldDefinition dataFieldDefinition)
    {
      this.dataFieldDefinition = dataFieldDefinition;
    }
  }
}
