namespace Evvazo.SamPlus.Model.DTO
{
    /// <summary>
    /// A panel of a POS preset layout (PosPresetLayout.PresetPanels). Written from its callers, which use no member of it.
    /// </summary>
    public class PosPresetPanel
    {
    }
}
