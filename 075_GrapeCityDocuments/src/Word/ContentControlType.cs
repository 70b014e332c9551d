/*
 * Codes content control kinds with contiguous values 0 to 15. An unset value reads as RichText,
 * and any integer outside that range casts to an unnamed value.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum ContentControlType
    {
        RichText = 0,
        Text = 1,
        Picture = 2,
        ComboBox = 3,
        DropdownList = 4,
        BuildingBlockGallery = 5,
        BuildingBlock = 6,
        Date = 7,
        Group = 8,
        CheckBox = 9,
        Equation = 10,
        Bibliography = 11,
        Citation = 12,
        RepeatingSection = 13,
        RepeatingSectionItem = 14,
        ExternalContentEntityPicker = 15,
    }
#pragma warning restore 1591
}
