namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// A settings object a control exposes as one property: the designer saves it only when a setting differs from its
    /// default and resets all of them at once (GcTextBox's ShouldSerializeDropDownEditor/ResetDropDownEditor).
    /// </summary>
    internal interface IPropertyObject
    {
        bool ShouldSerializeSelf();

        void ResetSelf();
    }
}
