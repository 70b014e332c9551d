/*
 * Holds a named report parameter and its list of values. The single-value constructor stores the
 * value even when it is null, the collection constructor copies only a non-empty collection, and
 * the name-only constructor leaves the list empty.
 */
using System.Collections.Generic;
using GrapeCity.Viewer.Common;
namespace GrapeCity.QuaveRen.Viewer.Win
{
  public sealed class ReportParameter : IParameter
  {
    private readonly string _name;
    private readonly List<object> _values = new List<object>();
    public ReportParameter(string name, object value)
    {
      _name = name;
      _values.Add(value);
    }
    public ReportParameter(string name, ICollection<object> values)
    {
      _name = name;
      if (values != null && values.Count > 0)
      {
        _values.AddRange(values);
      }
    }
    public ReportParameter(string name)
    {
      _name = name;
    }
    /// <summary>
    /// Gets name of the parameter
    /// </summary>
    public string Name
    {
      get { return _name; }
    }
    public IEnumerable<object> Values
    {
      get { return _values; }
    }
  }
}
