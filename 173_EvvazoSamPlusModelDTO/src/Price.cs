namespace Evvazo.SamPlus.Model.DTO
{
    /// <summary>
    /// The base of ItemPrice and StoreGroupPrice. Written from its callers, which use no member of it.
    /// </summary>
    public class Price
    {
    }
}
