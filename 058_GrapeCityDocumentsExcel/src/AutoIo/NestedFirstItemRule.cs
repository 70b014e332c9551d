/*
 * Adds the target of the first property of the first registered entity to the registry's entity
 * set.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
  internal class NestedFirstItemRule : ActionRule
  {
    public override void Apply(ModelBuilder builder)
    {
      TypeRegistry registry = builder.Registry;
      if (registry.Entities.Count <= 0)
        return;
      registry.EntitySet.Add(registry.Entities[0].Properties[0].Target);
    }
  }
}
