using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Expressions.ExpressionObjectModel
{
  /// <summary>
  /// Represents a Parameter's value
  /// </summary>
  public sealed class ParameterValue
  {
    /// <summary>
    /// Holds one value with an optional display label. When attached to a parameter, assigned
    /// values are converted to that parameter's data type.
    /// </summary>
    object _value;
    string _label;
    Parameter _parameter;

    /// <summary>
    /// Initializes a new instance of <see cref="ParameterValue"/>
    /// </summary>
    public ParameterValue()
    {
    }

    /// <summary>
    /// Initializes a new instance of <see cref="ParameterValue"/> from another instance of <see cref="ParameterValue"/>
    /// </summary>
    public ParameterValue(ParameterValue p)
    {
      // The label is not copied, only the owning parameter and the value.
      _parameter = p._parameter;
      Value = p.Value;
    }

    /// <summary>
    /// Initializes a new instance of <see cref="ParameterValue"/> for a specific parameter
    /// </summary>
    public ParameterValue(Parameter p)
    {
      _parameter = p;
    }

    internal Parameter Parameter
    {
      set
      {
        _parameter = value; 
      }
    }

    /// <summary>
    /// Gets or sets a value indicating the value  of the parameter in the ParameterValue.
    /// </summary>
    /// <value>
    /// A value that is convertible to (or of type) object.
    /// </value>
    public object Value
    {
      get
      {
        return _value;
      }
      set
      {
        // Values assigned while no parameter is attached are stored unconverted.
        if(_parameter != null)
        {
          bool changed = false;
          if(value != null)
          {
            // When conversion fails, the converted result is still stored and the failure is only
            // traced, not thrown.
            object newVal = Parameter.ConvertValueToDataType(_parameter, value, out bool error);
            // This compares references, so a boxed value converted again counts as changed and
            // triggers validation.
            if(newVal != _value)
            {
              changed = true;
            }
            _value = newVal;
            if(error)
            {
              Trace.TraceError("Unable to convert value '{0}' to type '{1}' for parameter '{2}'.", value, _parameter.DataType, _parameter.Name);
            }
          }
          else
          {
            if(_value != null)
            {
              changed = true;
            }
            _value = null;
          }
          if(changed)
          {
            // Renvozoates the owning parameter only when the stored value changed, including a
            // change to null.
            _parameter.Validate();
          }
        }else
        {
          _value = value;
        }
      }
    }
    /// <summary>
    /// Gets or sets a value that indicates the label for the report parameter.
    /// </summary>
    /// <value>
    /// A value that is convertible to (or of type) object.
    /// </value>
    public string Label
    {
      get
      {
        // With no explicit label, the value's text is shown, or an empty string for null or
        // DBNull.
        if(string.IsNullOrEmpty(_label))
        {
          if(_value == null || _value == DBNull.Value)
            return string.Empty;
            
          return _value.ToString();
        }
        else
        {
          return _label;
        }
      }
      set
      {
        _label = value;
      }
    }

    /// <summary>
    /// Gets a value indicating whether or not this instance has a label set that should be used for display
    /// </summary>
    /// <remarks>
    /// The label will be non-null, and have a length greater than zero.
    /// </remarks>
    internal bool HasLabel
    {
      get
      {
        return !string.IsNullOrEmpty(_label);
      }
    }

    /// <summary>
    /// Null equals only null. Floats are compared as decimal and integers as long, so values of
    /// different numeric types can still match.
    /// </summary>
    static bool ValueEqual(object value1, object value2, ParameterType paramType)
    {
      if (value1 == null || value2 == null)
      {
        return value1 == value2;
      }

      IEqualityComparer comparer;
      switch (paramType)
      {
        case ParameterType.Boolean:
          comparer = EqualityComparer<bool>.Default;
          break;
        case ParameterType.DateTime:
          comparer = EqualityComparer<DateTime>.Default;
          break;
        case ParameterType.Float:
          decimal decValue = Convert.ToDecimal(value1);
          return decValue.Equals(Convert.ToDecimal(value2));
        case ParameterType.Integer:
          long longValue = Convert.ToInt64(value1);
          return longValue.Equals(Convert.ToInt64(value2));
        case ParameterType.String:
          comparer = EqualityComparer<string>.Default;
          break;
        default:
          throw new ArgumentException();
      }

      return comparer.Equals(value1,value2);
    }

    /// <summary>
    /// Compares this instance of <see cref="ParameterValue"/> with another
    /// </summary>
    public override bool Equals(object obj)
    {
        // Equality uses only the values; labels and the owning parameter are ignored.
        if (obj is ParameterValue other)
            return object.Equals(Value, other.Value);
        return false;
    }

    /// <summary>
    /// Gets a hash code for this instance of <see cref="ParameterValue"/>
    /// </summary>
    public override int GetHashCode()
    {
      if (_value != null)
      {
        return _value.GetHashCode();
      }
      // With a null value, the hash falls back to object identity, so two null-valued instances
      // that are Equals can hash differently.
      return base.GetHashCode();
    }
  }

  /// <summary>
  /// A collection of ParameterValues
  /// </summary>
  public class ParameterValueCollection : CollectionBase
  {
    bool _multiValue;

    event EventHandler _changed;

    /// <summary>
    /// Initializes a new instance of <see cref="ParameterValueCollection"/>
    /// </summary>
    public ParameterValueCollection() : this(true)
    {
    }

    /// <summary>
    /// Initializes a new instance of <see cref="ParameterValueCollection"/>
    /// </summary>
    public ParameterValueCollection(bool multiValue)
    {
      _multiValue = multiValue;
    }

    /// <summary>
    /// Gets the parameter at the specified index
    /// </summary>
    public ParameterValue this[int index]
    {
      get
      {
        if (index < 0 || index >= Count)
        {
          throw new ArgumentOutOfRangeException("index");
        }

        return List[index] as ParameterValue;
      }
    }

    /// <summary>
    /// Adds a new <see cref="ParameterValue"/> to the collection
    /// </summary>
    public void Add(ParameterValue item)
    {
      // A single-value collection keeps only the item added last.
      if (!_multiValue)
      {
        List.Clear();
      }
      List.Add(item);
      OnChanged();
    }

    /// <summary>
    /// Adds a range of <see cref="ParameterValue"/> to the collection
    /// </summary>
    public void AddRange(ParameterValue[] items)
    {
      // AddRange ignores the single-value rule and raises Changed once for the whole batch.
      for (int i = 0; i < items.Length; i++)
      {
        List.Add(items[i]);
      }

      OnChanged();
    }

    /// <summary>
    /// Returns true if the object is in the collection, false otherwise
    /// </summary>
    public bool Contains(ParameterValue item)
    {
      return List.Contains(item);
    }

    /// <summary>
    /// Copies all <see cref="ParameterValue"/> to an array, starting at arrayIndex
    /// </summary>
    public void CopyTo(ParameterValue[] array, int arrayIndex)
    {
      List.CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// Gets a  value indicating if the collection is read only
    /// </summary>
    public bool IsReadOnly
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Removes the specified item form the collection
    /// </summary>
    public void Remove(ParameterValue item)
    {
      List.Remove(item);
      OnChanged();
    }

    /// <summary>
    /// Clears the collection of items
    /// </summary>
    public new void Clear()
    {
      // Calls the base Clear and then raises Changed, which the base Clear would not do.
      base.Clear();
      OnChanged();
    }

    internal event EventHandler Changed
    {
      add { _changed += value; }
      remove { _changed -= value; }
    }

    void OnChanged()
    {
      _changed?.Invoke(this, EventArgs.Empty);
    }
  }
}
