using System;
using System.Linq;

namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// A collection of <see cref="DocumentProperty"/> objects.
  /// </summary>
  public class CustomPropertyCollection : DocumentPropertyCollection
  {
    #region Constructors

    internal CustomPropertyCollection()
    {
    }

    #endregion

    /// <summary>
    /// Name of the property that stores the Mark As Final flag.
    /// </summary>
    private const string MarkAsFinalPropertyName = "_MarkAsFinal";

    /// <summary>
    /// Returns null when the flag property is absent. The stored value must be a bool, or the cast
    /// in the getter throws.
    /// </summary>
    internal bool? MarkAsFinal 
    {
      get
      {
        if (TryGetValue(MarkAsFinalPropertyName, out DocumentProperty property))
        {
          // This is an unboxing cast, so a property with this name holding a non-bool value throws
          // InvalidCastException.
          return (bool)property.Value;
        }
        return null;
      }
      set
      {
        // The name lookup ignores case, so a user property named "_markasfinal" is the one updated
        // here.
        TryGetValue(MarkAsFinalPropertyName, out DocumentProperty property);
        if (property == null)
        {
          // The flag is created lazily on first set; assigning a value never removes it.
          AddProperty(new DocumentProperty(MarkAsFinalPropertyName, value, PropertyFormat.Bool));
        }
        else
        {
          property.SetValue(value);
        }
      }
    }

    #region methods

    /// <summary>
    /// Adds a boolean property to <see cref="DocumentPropertyCollection"/>.
    /// </summary>
    /// <param name="name">The name of the property.</param>
    /// <param name="value">The value of the property.</param>
    /// <returns>The <see cref="DocumentProperty"/> object.</returns>
    public DocumentProperty Add(string name, bool value)
    {
      // All Add overloads go through AddProperty, so a name that matches an existing one, ignoring
      // case, throws ArgumentException.
      return AddProperty(new DocumentProperty(name, value, PropertyFormat.Bool));
    }

    /// <summary>
    /// Adds a datetime property to <see cref="DocumentPropertyCollection"/>.
    /// </summary>
    /// <param name="name">The name of the property.</param>
    /// <param name="value">The value of the property.</param>
    /// <returns>The <see cref="DocumentProperty"/> object.</returns>
    public DocumentProperty Add(string name, DateTime value)
    {
      return AddProperty(new DocumentProperty(name, value, PropertyFormat.Date));
    }

    /// <summary>
    /// Adds a double property to <see cref="DocumentPropertyCollection"/>.
    /// </summary>
    /// <param name="name">The name of the property.</param>
    /// <param name="value">The value of the property.</param>
    /// <returns>The <see cref="DocumentProperty"/> object.</returns>
    public DocumentProperty Add(string name, double value)
    {
      return AddProperty(new DocumentProperty(name, value, PropertyFormat.Double));
    }

    /// <summary>
    /// Adds an int property to <see cref="DocumentPropertyCollection"/>.
    /// </summary>
    /// <param name="name">The name of the property.</param>
    /// <param name="value">The value of the property.</param>
    /// <returns>The <see cref="DocumentProperty"/> object.</returns>
    public DocumentProperty Add(string name, int value)
    {
      return AddProperty(new DocumentProperty(name, value, PropertyFormat.Int32));
    }

    /// <summary>
    /// Adds a string property to <see cref="DocumentPropertyCollection"/>.
    /// </summary>
    /// <param name="name">The name of the property.</param>
    /// <param name="value">The value of the property.</param>
    /// <returns>The <see cref="DocumentProperty"/> object.</returns>
    public DocumentProperty Add(string name, string value)
    {
      return AddProperty(new DocumentProperty(name, value, PropertyFormat.Lpwstr));
    }

    /// <summary>
    /// Removes a property from <see cref="DocumentPropertyCollection"/> by its name.
    /// </summary>
    /// <param name="name">The name of the property.</param>
    public void Remove(string name)
    {
      // Checking Contains first makes removal of a missing name a no-op, since the indexer would
      // otherwise throw InvalidOperationException.
      if (Contains(name))
      {
        RemoveProperty(this[name]);
      }
    }

    /// <summary>
    /// Removes all properties from <see cref="DocumentPropertyCollection"/>.
    /// </summary>
    public void Clear()
    {
      // This also removes the _MarkAsFinal property, so MarkAsFinal then reads as null.
      RemoveAll();
    }

    #endregion
  }
}
