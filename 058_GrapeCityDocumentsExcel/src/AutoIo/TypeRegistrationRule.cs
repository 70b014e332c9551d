/*
 * Collects types and, when the build event runs, adds each type's cached entity to the registry's
 * entity set.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo
{
  internal class TypeRegistrationRule : ActionRule
  {
    private readonly HashSet<Type> registeredTypes = new HashSet<Type>();

    /// <summary>
    /// The HashSet drops duplicate registrations, so each type is added once.
    /// </summary>
    public void Register<T>() => this.registeredTypes.Add(typeof (T));

    public override void Apply(ModelBuilder builder)
    {
      TypeRegistry registry = builder.Registry;
      foreach (Type type in this.registeredTypes)
      {
        CacheableType entity = registry.TypeEntityMap[type];
        registry.EntitySet.Add(entity);
      }
    }
  }
}
