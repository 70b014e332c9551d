/*
 * Pairs a filter definition with a list of data field definitions, as one filter step of a query.
 * The list is stored by reference, so later changes to the caller's list show through
 * dataFieldDefinitions.
 */
namespace GrapeCity.DataVisualization.Options
{
  using System.Collections.Generic;
  using GrapeCity.DataVisualization.Chart;

  public class QueryFilterOption
  {
    private List<IDataFieldDefinition> _dataFieldDefinitions;
    private IFilterDefinition _filterDefinition;

    public List<IDataFieldDefinition> dataFieldDefinitions
    {
      get
      {
        return this._dataFieldDefinitions;
      }
      set
      {
        this._dataFieldDefinitions = value;
      }
    }

    public IFilterDefinition filterDefinition
    {
      get
      {
        return this._filterDefinition;
      }
      set
      {
        this._filterDefinition = value;
      }
    }

    /// <summary>
    /// Neither argument is checked, and null is kept as given.
    /// </summary>
    public QueryFilterOption(List<IDataFieldDefinition> dataFieldDefinitions, IFilterDefinition filterDefinition)
    {
      this.dataFieldDefinitions = dataFieldDefinitions;
      this.filterDefinition = filterDefinition;
    }
  }
}
