/*
 * Base for rules that act on the model builder each time a source generator raises its build
 * event.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
  internal abstract class ActionRule : AttachableRuleBase
  {
    public abstract void Apply(ModelBuilder builder);

    /// <summary>
    /// Each call to Attach adds one more subscription, so attaching twice runs Apply twice per
    /// build.
    /// </summary>
    public override void Attach(SourceGenerator generator) => generator.BuildHandler += new System.Action<ModelBuilder>(this.Apply);
  }
}
