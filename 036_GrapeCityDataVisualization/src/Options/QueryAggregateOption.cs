/*
 * Holds one aggregate request for a query: a field definition, the Aggregate to apply and the
 * aggregateField string. Each property reads and writes its backing field directly, with no
 * checks, so null or any string is stored as given.
 */
namespace GrapeCity.DataVisualization.Options
{
  using GrapeCity.DataVisualization.Chart;

  public class QueryAggregateOption
  {
    private IDataFieldDefinition _dataFieldDefinition;
    private Aggregate _aggregate;
    private string _aggregateField;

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

    public Aggregate aggregate
    {
      get
      {
        return this._aggregate;
      }
      set
      {
        this._aggregate = value;
      }
    }

    public string aggregateField
    {
      get
      {
        return this._aggregateField;
      }
      set
      {
        this._aggregateField = value;
      }
    }

    /// <summary>
    /// Assigns through the public setters, which keep each argument unchanged, including null.
    /// </summary>
    public QueryAggregateOption(IDataFieldDefinition dataFieldDefinition, Aggregate aggregate, string aggregateField)
    {
      this.dataFieldDefinition = dataFieldDefinition;
      this.aggregate = aggregate;
      this.aggregateField = aggregateField;
    }
  }
}
