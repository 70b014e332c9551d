/*
 * Pairs an integer Value with its Name for lookups.
 */
namespace Evvazo.SamPlus.Model.DTO
{
    public class LookupItem
    {
        public int Value { get; set; }
        public string Name { get; set; }
    }
}
