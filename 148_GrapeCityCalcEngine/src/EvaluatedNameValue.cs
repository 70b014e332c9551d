/*
 * A named parameter that serves as its own value: Value returns this instance, Name and Optional
 * come from the constructor, and Override stores another instance in _overrideValue.
 */
using System.Diagnostics;

namespace GrapeCity.CalcEngine
{
  [DebuggerDisplay("{_name,nq}")]
  internal sealed class EvaluatedNameValue : Value, IParameter
  {
    internal string _name;
    internal EvaluatedNameValue _overrideValue;
    internal bool _optional;

    public EvaluatedNameValue(string name, bool optional)
    {
      _name = name;
      _optional = optional;
    }

    public void Override(EvaluatedNameValue existedValue)
    {
      _overrideValue = existedValue;
    }

    #region IParameter Members

    public string Name
    {
      get { return _name; }
    }

    public bool Optional
    {
      get
      {
        return _optional;
      }
    }

    public IValue Value
    {
      get
      {
        return this;
      }
    }
    #endregion
  }
}
