/*
 * Exposes a settable integer Id for any type that implements it.
 */
namespace Evvazo.SamPlus.Model.DTO
{
    public interface IIdentity
    {
        int Id { get; set; }
    }
}
