/*
 * A Price for one store group, carrying the group's id and name.
 */
namespace Evvazo.SamPlus.Model.DTO
{
    public class StoreGroupPrice : Price
    {
        // Denormalized for easier GETs
        public int StoreGroupId { get; set; }
        public string StoreGroupName { get; set; }
    }
}
