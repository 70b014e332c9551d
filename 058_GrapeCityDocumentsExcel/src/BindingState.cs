/*
 * Binding state attached to one template cell: the cell it derives its source from, a forced flag,
 * a paste mode and bounds. Propagate stores the source and, unless told not to recurse, pushes the
 * same source down the owner's whole dependent tree. Along the way it creates a state for any
 * dependent that has none.
 */
namespace GrapeCity.Documents.Excel
{
  internal class BindingState
  {
    private readonly TemplateCell owner;
    private TemplateCell source;
    public bool IsForced;
    public PasteMode Mode;
    public CellRange4 Bounds;

    public TemplateCell Source => this.source;

    public void Propagate(TemplateCell source, bool recursive = true)
    {
      this.source = source;
      if (!recursive || this.owner.Dependents == null)
        return;
      foreach (TemplateCell dependent in this.owner.Dependents)
      {
        if (dependent.Derivation == null)
          dependent.Derivation = new BindingState(dependent);
        dependent.Derivation.Propagate(source, recursive);
      }
    }

    public BindingState(TemplateCell owner) => this.owner = owner;
  }
}
