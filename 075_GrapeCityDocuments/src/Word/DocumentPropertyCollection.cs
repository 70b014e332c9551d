using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// A collection of <see cref="DocumentProperty"/> objects.
  /// </summary>
  public class DocumentPropertyCollection : IEnumerable<DocumentProperty>, IEnumerable
  {
    /// <summary>
    /// Holds the value behind Label; nothing in this class reads it.
    /// </summary>
    private string _tag;
    /// <summary>
    /// Keeps insertion order; AssignRanks walks properties in this order.
    /// </summary>
    private List<DocumentProperty> _list = new List<DocumentProperty>();

    internal DocumentPropertyCollection()
    {
    }

    /// <summary>
    /// Both enumerators come straight from the list, so adding or removing while enumerating
    /// throws.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator() => _list.GetEnumerator();

    IEnumerator<DocumentProperty> IEnumerable<DocumentProperty>.GetEnumerator() => _list.GetEnumerator();

    /// <summary>
    /// Returns the number of properties in a collection.
    /// </summary>
    public int Count => _list.Count;

    /// <summary>
    /// Checks if a property with the specified name is present in a collection.
    /// </summary>
    /// <param name="name">The name of the property to search for.</param>
    /// <returns><c>true</c> if the property is found; otherwise, <c>false</c>.</returns>
    public bool Contains(string name) => TryGetValue(name, out var _);

    /// <summary>
    /// Gets the property by its name.
    /// </summary>
    /// <param name="name">The name of the property.</param>
    /// <returns>The <see cref="DocumentProperty"/> object.</returns>
    /// <exception cref="InvalidOperationException"><c>Thrown</c> when property with a specified name is not found.</exception>
    public DocumentProperty this[string name] => _list.First(a => a.Name.Equals(name, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Gets the property by its name.
    /// </summary>
    /// <param name="name">The name of a property.</param>
    /// <param name="property">When this method returns, contains the <see cref="DocumentProperty"/> object,
    /// if a property with the specified name is found; otherwise null. This parameter is passed uninitialized.</param>
    /// <returns><c>True</c> if a property is found, otherwise <c>False</c>.</returns>
    public bool TryGetValue(string name, out DocumentProperty property)
    {
      // Name matching is ordinal and ignores case, so "Title" and "TITLE" are the same property;
      // the first match wins.
      property = _list.FirstOrDefault(a => a.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
      return property != null;
    }

    internal string Label
    {
      get => _tag;
      set => _tag = value;
    }

    internal DocumentProperty AddProperty(DocumentProperty m)
    {
      // Because the check goes through Contains, duplicates are detected without regard to case.
      if (Contains(m.Name))
      {
        throw new ArgumentException(string.Format(LocalizedMessages.Message010, m.Name));
      }

      _list.Add(m);
      return m;
    }

    internal void RemoveProperty(DocumentProperty m)
    {
      // Removal compares by reference; a property not in the list is ignored.
      _list.Remove(m);
    }

    internal void RemoveAll()
    {
      _list.Clear();
    }

    /// <summary>
    /// Gives every property whose Pid is 0 the lowest free Pid at or above max(2, Count). Existing
    /// non-zero Pids are left untouched.
    /// </summary>
    internal void AssignRanks()
    {
      // For example, with three properties that all have Pid 0, max starts at 3 and they get 3, 4
      // and 5. If one already had Pid 3, the other two would get 4 and 5.
      int max = Math.Max(2, _list.Count);
      foreach (var property in _list)
      {
        if (property.PropertyId == 0)
        {
          int index;
          // This skips every value already in use, including Pids assigned earlier in this loop,
          // so no two properties end up sharing a Pid.
          while (_list.FirstOrDefault(a => a.PropertyId == max) != null)
          {
            index = max;
            max = index + 1;
          }

          property.PropertyId = max;
        }
      }
    }
  }
}
