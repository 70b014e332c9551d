namespace Evvazo.SamPlus.Model.DTO
{
    /// <summary>
    /// One lookup of a range (Range.Lookups). Written from its callers, which use no member of it.
    /// </summary>
    public class RangeLookup
    {
    }
}
