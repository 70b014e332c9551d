/*
 * A piece of item text content tagged with its TextType.
 */
namespace Evvazo.SamPlus.Model.DTO
{
    public class ItemText
    {
        public TextType Type { get; set; }
        public string Content { get; set; }
    }
}
