/*
 * Attribute that carries one name string, fixed at construction and read-only afterwards.
 */
using System;

namespace GrapeCity.Documents.Core
{
  internal class PropertyNameAttribute : Attribute
  {
    private readonly string name;

    /// <summary>
    /// The name is stored as given, with no check, so null passes through.
    /// </summary>
    public PropertyNameAttribute(string name) => this.name = name;

    public string Name => this.name;
  }
}
