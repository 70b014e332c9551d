/*
 * Holds one DataLabelDisplayMode value under the name Effect; Clone is a plain MemberwiseClone, so
 * that value is copied as it stands.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class EffectContainer
  {
    private DataLabelDisplayMode effect;

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.DataLabelDisplayMode Effect
    {
      get => effect;
      set => effect = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.EffectContainer Clone() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.EffectContainer) this.MemberwiseClone();
  }
}
