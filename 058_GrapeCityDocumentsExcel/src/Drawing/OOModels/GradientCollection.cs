/*
 * Wraps a list of gradient fills that starts empty; the setter stores the given list reference, so
 * the list may become null or be shared with the caller.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class GradientCollection
  {
    private System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.GradientFill> gradients;

    public GradientCollection() => this.gradients = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.GradientFill>();

    public System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.GradientFill> Gradients
    {
      get => this.gradients;
      set => this.gradients = value;
    }
  }
}
