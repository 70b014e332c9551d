/*
 * Pairs an integer Type with text Content for lookups.
 */
namespace Evvazo.SamPlus.Model.DTO
{
    public class LookupText
    {
        public int Type { get; set; }
        public string Content { get; set; }
    }
}
