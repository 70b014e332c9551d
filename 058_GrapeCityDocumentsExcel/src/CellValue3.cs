using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Stores a value corresponding to one cell. The value of the cell can be
  /// <see langword="double"/>, <see langword="bool"/>, <see langword="string"/>, <see cref="CalcError"/>, <see cref="ITableBinding"/>, or <see langword="object"/>.
  /// </summary>
  internal class CellValue3 : ICopyable<CellValue3>, System.IEquatable<CellValue3>
  {
    private double number;
    private bool boolean;
    private string text;
    private CalcError error;
    private ITableBinding formula;
    private object obj;
    /// <summary>
    /// Every setter switches kind. The last setter called decides the kind, and the fields of
    /// earlier kinds keep their old contents.
    /// </summary>
    private ValueKind kind;

    /// <summary>
    /// Gets or sets the number.
    /// </summary>
    public double NumberValue
    {
      get
      {
        return number;
      }

      set
      {
        number = value;
        kind = ValueKind.Number;
      }
    }

    /// <summary>
    /// Gets or sets the boolean value.
    /// </summary>
    public bool BoolValue
    {
      get
      {
        return boolean;
      }

      set
      {
        boolean = value;
        kind = ValueKind.Bool;
      }
    }

    /// <summary>
    /// Gets or sets the string value.
    /// </summary>
    public string TextValue
    {
      get
      {
        return text;
      }

      set
      {
        text = value;
        kind = ValueKind.String;
      }
    }

    /// <summary>
    /// Gets or sets the error.
    /// </summary>
    public CalcError ErrorValue
    {
      get
      {
        return error;
      }

      set
      {
        error = value;
        kind = ValueKind.Error;
      }
    }

    /// <summary>
    /// Gets or sets the formula.
    /// </summary>
    public ITableBinding FormulaValue
    {
      get
      {
        return formula;
      }

      set
      {
        formula = value;
        kind = ValueKind.Formula;
      }
    }

    /// <summary>
    /// Gets or sets the object.
    /// </summary>
    public object ObjectValue
    {
      get
      {
        return obj;
      }

      set
      {
        obj = value;
        kind = ValueKind.Object;
      }
    }

    /// <summary>
    /// Gets the type of the stored value.
    /// </summary>
    internal ValueKind Kind
    {
      get
      {
        return kind;
      }
    }

    /// <summary>
    /// Creates a copy of this value.
    /// </summary>
    /// <returns>A copy of the value.</returns>
    public CellValue3 Clone()
    {
      // kind is assigned directly, so the copy does not go through the public setters.
      var copy = new CellValue3()
      {
        kind = kind
      };
      copy.SetRaw(kind, kind == ValueKind.Formula ? formula : this.GetValue());
      return copy;
    }

    /// <summary>
    /// Determines whether the value equals another object.
    /// </summary>
    /// <param name="other">Another <see cref="CellValue3"/> object.</param>
    /// <returns><see langword="true"/> if the objects are equal; otherwise <see langword="false"/>.</returns>
    public bool Equals(CellValue3 other)
    {
      if (other == null)
        return false;
      // Values of different kinds are never equal, even if their stored fields match.
      if (kind != other.kind)
        return false;
      switch (kind)
      {
        case ValueKind.Number:
          return number == other.number;
        case ValueKind.String:
          return text == other.text;
        case ValueKind.Bool:
          return boolean == other.boolean;
        case ValueKind.Formula:
          // Formulas are compared by reference, so two separately parsed identical formulas are
          // not equal.
          return formula == other.formula;
        case ValueKind.Error:
          return error == other.error;
        case ValueKind.Object: return object.Equals(obj, other.obj);
        // A value whose kind was never set is not equal to anything, including itself.
        default:
          return false;
      }
    }

    public override int GetHashCode()
    {
      // Only the field of the current kind feeds the hash, together with the kind.
      var hash = -997443934;
      hash = hash * -1521134295 + EqualityComparer<object>.Default.GetHashCode(kind == ValueKind.Formula ? formula : GetValue());
      hash = hash * -1521134295 + kind.GetHashCode();
      return hash;
    }

    /// <summary>
    /// Gets the stored value as an object.
    /// </summary>
    /// <returns>The stored value. If the stored value is a <see cref="ITableBinding"/>, the result is <see langword="null"/>.</returns>
    public object GetValue()
    {
      switch (kind)
      {
        case ValueKind.Number:
          return number;
        case ValueKind.String:
          return text;
        case ValueKind.Bool:
          return boolean;
        case ValueKind.Formula:
          return null;
        case ValueKind.Error:
          return error;
        case ValueKind.Object:
          return obj;
        default:
          return null;
      }
    }

    /// <summary>
    /// The cast throws InvalidCastException when the value does not match valueKind. For any kind
    /// not listed, no field is changed.
    /// </summary>
    private void SetRaw(ValueKind valueKind, object value)
    {
      switch (valueKind)
      {
        case ValueKind.Number:
          number = (double)value;
          break;
        case ValueKind.String:
          text = (string)value;
          break;
        case ValueKind.Bool:
          boolean = (bool)value;
          break;
        case ValueKind.Formula:
          formula = (ITableBinding)value;
          break;
        case ValueKind.Error:
          error = (CalcError)value;
          break;
        case ValueKind.Object:
          obj = value;
          break;
      }
    }
  }
}
