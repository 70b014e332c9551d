namespace Evvazo.SamPlus.Model.DTO
{
    /// <summary>
    /// A location an item is kept at and a device is assigned to (Item.Location, Device.Locations). Written from its callers, which use no member of it.
    /// </summary>
    public class Location
    {
    }
}
