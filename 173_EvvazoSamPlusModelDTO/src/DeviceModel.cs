namespace Evvazo.SamPlus.Model.DTO
{
    /// <summary>
    /// The model of a device (Device.DeviceModel). Written from its callers, which use no member of it.
    /// </summary>
    public class DeviceModel
    {
    }
}
