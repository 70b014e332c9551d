/*
 * Links a text number to a text box number on an item's label.
 */
namespace Evvazo.SamPlus.Model.DTO
{
    public class ItemLabelText
    {
        public int TextNo { get; set; }
        public int TextBoxNo { get; set; }
    }
}
