/*
 * Adds the first registered entity, if there is one, to the registry's entity set.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
  internal class FirstItemRule : ActionRule
  {
    public override void Apply(ModelBuilder builder)
    {
      TypeRegistry registry = builder.Registry;
      if (registry.Entities.Count <= 0)
        return;
      registry.EntitySet.Add(registry.Entities[0]);
    }
  }
}
