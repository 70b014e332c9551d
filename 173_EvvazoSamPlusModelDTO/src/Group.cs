namespace Evvazo.SamPlus.Model.DTO
{
    /// <summary>
    /// A group a promotion condition matches (PromoCondition.Groups). Written from its callers, which use no member of it.
    /// </summary>
    public class Group
    {
    }
}
