/*
 * Abstract base for the form-control builders. It holds the context given at construction and
 * declares four model builders that each take ShapeBounds, plus five hooks that supply a control's
 * names and font.
 */
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Forms
{
  internal abstract class ControlBuilderBase {
    /// <summary>
    /// Set once in the constructor and never reassigned. Subclasses read it through Context to
    /// choose language-dependent text and fonts.
    /// </summary>
    private readonly InvariantFormats context;

    protected ControlBuilderBase(InvariantFormats context) {
      this.context = context;
    }

    protected InvariantFormats Context {
      get
      {
        return this.context;
      }
    }

    /// <summary>
    /// Each of the four builders receives the same ShapeBounds. Subclasses use its ZIndex, Name and
    /// geometry to keep their models consistent with each other.
    /// </summary>
    public abstract AnchoredShape BuildShapeModel(ShapeBounds bounds);

    public abstract VmlShape BuildVmlShape(ShapeBounds bounds);

    public abstract ControlState BuildControlProperties(ShapeBounds bounds);

    public abstract GrapeCity.Documents.Excel.Drawing.ControlItem BuildClientData(ShapeBounds bounds);

    public abstract string ClassName();

    public abstract string DisplayName();

    protected abstract string LocalizedName();

    protected abstract string VmlName();

    protected abstract string FontName();
  }
}
