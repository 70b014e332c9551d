namespace Evvazo.SamPlus.Model.DTO
{
    /// <summary>
    /// One option of a POS label data field (PosLabelData.OptionList). Written from its callers, which use no member of it.
    /// </summary>
    public class PosLabelDataOption
    {
    }
}
