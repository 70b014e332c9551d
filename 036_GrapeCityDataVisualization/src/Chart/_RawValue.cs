/*
 * Holds one raw value's sort order, its group and the legend item values tied to it, all set
 * through the constructor's calls to the property setters. The order can only be written, while
 * the group and legend item values can be read back; the list is stored as passed, with no copy
 * made.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
  internal class _RawValue
  {
    #region Fields

    private double _order;
    private Options.Group _group;
    private List<_LegendItemValue> _legendItemValues;

    #endregion

    #region Constructor

    public _RawValue(double order, Options.Group group, List<_LegendItemValue> legendItemValues)
    {
      this.order = order;
      this.group = group;
      this.legendItemValues = legendItemValues;
    }

    #endregion

    #region Properties

    public double order
    {
      set
      {
        this._order = value;
      }
    }

    public Options.Group group
    {
      get
      {
        return this._group;
      }
      set
      {
        this._group = value;
      }
    }

    public List<_LegendItemValue> legendItemValues
    {
      get
      {
        return this._legendItemValues;
      }
      set
      {
        this._legendItemValues = value;
      }
    }

    #endregion
  }
}
